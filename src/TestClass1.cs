using System;
using System.IO;
using System.Linq;
using AccessExport.Components;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace AccessExport
{
    /// <summary>
    /// Integration tests that run a full export against Access files made from stubs/sample.sql.
    /// </summary>
    [TestFixture]
    public class TestClass1
    {
        /// <summary>
        /// Each test gets a new folder holding a fresh sample Access file, and TearDown deletes the
        /// folder with everything in it.
        /// </summary>
        string dir;
        string file;

        [SetUp]
        public void SetUp()
        {
            dir = SampleFile.NewFolder();
            file = SampleFile.Create(dir);
        }

        [TearDown]
        public void TearDown()
        {
            Directory.Delete(dir, true);
        }

        [Test]
        public void TestMethod()
        {
            // The lookup database is a copy of the sample, so the export and the lookups open
            // separate files.
            string wdata = Path.Combine(dir, "wdata.mdb");
            File.Copy(file, wdata);
            string path = Path.Combine(dir, "export") + "/";
            using (Export export = new Export(file, null, wdata))
            {
                export.ExportToFile(path);
            }

            // The output folder is expected to hold exactly one file, f_main.json, since only that
            // form passes the lookup filter.
            Assert.That(Directory.GetFiles(path).Select(Path.GetFileName), Is.EqualTo(new[] { "f_main.json" }));
        }

        [Test]
        public void TestExportAll()
        {
            var path = file;
            using (Export export = new Export(path))
            {
                // The one-argument constructor opens no lookup database, so the test sets and
                // opens the shared static adb itself before exporting.
                Export.adb = new AccessDB(path);
                Export.adb.Open();
                export.ExportToFile(Path.Combine(dir, "export json") + "/");
            }

            var form = JObject.Parse(File.ReadAllText(Path.Combine(dir, "export json", "f_main.json")));
            Assert.That(form["Title"].ToString(), Is.EqualTo("Orders"));
        }

        [Test]
        public void TestForms()
        {
            var path = file;
            string output;
            using (Export export = new Export(path, null, path))
            {
                // Everything ExportWindowList writes to the console is captured and compared as
                // one exact string.
                output = SampleFile.Capture(export.ExportWindowList);
            }

            Assert.That(output, Is.EqualTo("[{\"window_name\":\"f_main\"}]"));
        }

        /// <summary>
        /// For "=[varchar_60]" the capture is "varchar_60", and the second part of the split is "60".
        /// </summary>
        [Test]
        public void TestRegex()
        {
            string str = "=[varchar_60]";
            var regex = new System.Text.RegularExpressions.Regex(@"=\[(.+?)\]");
            Assert.That(regex.Match(str).Groups[1].Value.Split('_')[1], Is.EqualTo("60"));
        }
    }
}
