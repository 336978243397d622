/*
 * The common shape of every exported control: type tag, name, size and position.
 */
namespace AccessExport.Models
{
    public interface Control
    {
        string ClassType { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        string Name { get; set; }
        int Top { get; set; }
        int Left { get; set; }
    }
}
