/*
 * One visible combo box column: its pixel width and its field.
 */
namespace AccessExport.Models
{
    class ComboBoxColumn
    {
        public int Width;
        public string Field;
    }
}
