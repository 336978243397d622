using System;
using NUnit.Framework;

namespace AccessExport
{
    /// <summary>
    /// Integration tests that run a full export against local Access files.
    /// </summary>
    [TestFixture]
    public class TestClass1
    {
        [Test]
        public void TestMethod()
        {
            string file = @"D:\seldero\urs-2021-09-22.mdb";
            string wdata = @"D:\seldero\urs-2021-09-22 - 副本.mdb";
            string path = @"D:\seldero\export\";
            using (Export export = new Export(file, null, wdata))
            {
                export.ExportToFile(path);
            }

            Assert.Pass("Your first passing test");
        }

        [Test]
        public void TestExportAll()
        {
            var path = @"C:\Users\Bellelin IDE\Documents\urs\20200928\urs.mdb";
            using (Export export = new Export(path))
            {
                export.ExportToFile(@"C:\Users\Bellelin IDE\Documents\export json");
            }

            Assert.Pass("Your first passing test");
        }

        [Test]
        public void TestForms()
        {
            var path = @"E:\Developer\microsoft_projects\torvaTro.mdb";
            using (Export export = new Export(path, null, path))
            {
                export.ExportWindowList();
            }
        }

        /// <summary>
        /// For "=[varchar_60]" the capture is "varchar_60", and the second part of the split prints
        /// "60".
        /// </summary>
        [Test]
        public void TestRegex()
        {
            string str = "=[varchar_60]";
            var regex = new System.Text.RegularExpressions.Regex(@"=\[(.+?)\]");
            Console.WriteLine(regex.Match(str).Groups[1].Value.Split('_')[1]);
        }
    }
}
