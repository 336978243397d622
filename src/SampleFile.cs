/*
 * Makes throwaway sample databases in temporary folders and runs the tool's Main in this process
 * with its console output captured.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;
using NUnit.Framework;

namespace AccessExport
{
    /// <summary>
    /// Test helper: Access files made from stubs/sample.sql in a temporary folder, and the tool run
    /// as from the command line with its output captured.
    /// </summary>
    static class SampleFile
    {
        public static string NewFolder()
        {
            // The GUID in "N" form gives each call a new folder name.
            string dir = Path.Combine(Path.GetTempPath(), "accessexport-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Create(string dir)
        {
            string file = Path.Combine(dir, "sample.mdb");
            // The SQLite connection creates sample.mdb if it is missing; sample.sql is read from
            // the test output folder.
            using (var conn = new SqliteConnection("Data Source=" + file))
            using (var cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "sample.sql"));
                cmd.ExecuteNonQuery();
            }
            return file;
        }

        public static string Capture(Action action)
        {
            TextWriter previous = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Console.Out is restored in finally, so a throwing action leaves no output
                // redirected; the exception still propagates.
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        public static string Run(params string[] args)
        {
            // Main is found by reflection as a non-public static method; an exception it throws
            // reaches the caller wrapped in a TargetInvocationException.
            MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            return Capture(() => main.Invoke(null, new object[] { args }));
        }
    }
}
