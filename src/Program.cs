/*
 * Command-line entry point. It parses the options, then either prints the window list as JSON
 * (--windows) or exports the selected forms to JSON files. Errors are printed as messages instead
 * of ending the program with an exception.
 */
using System;
using AccessExport.Models;
using CommandLine;
using Newtonsoft.Json;
using NUnit.Framework;
using AccessExport.Components;

namespace AccessExport
{
    class Program
    {
        static Options execArgs;

        static void Main(string[] args)
        {
            try
            {
                Parser.Default
                    .ParseArguments<Options>(args)
                    .WithParsed(o =>
                    {
                        // The parser already requires ExportFile; this check rejects a value given
                        // as empty.
                        if (o.ExportFile == "")
                        {
                            throw new Exception("need export access file");
                        }

                        if (o.FormFilter != "")
                        {
                            // A comma-separated list such as f_a,f_b becomes the exact-name
                            // filter. The empty default leaves Filter null, so every f_ form is
                            // exported.
                            o.Filter = o.FormFilter.Split(',');
                        }

                        // execArgs is set only when parsing succeeds. Otherwise it stays null, the
                        // next line throws, and the outer catch prints the message.
                        execArgs = o;
                    });
                if (execArgs.ExportWindows)
                {
                    // The window list uses the Access file itself as the lookup database.
                    // Returning inside the using block still disposes it and quits Access.
                    using (var export = new Export(execArgs.ExportFile, execArgs.Filter, execArgs.ExportFile))
                    {
                        export.ExportWindowList();
                        return;
                    }
                }

                using (var export = new Export(execArgs.ExportFile, execArgs.Filter, execArgs.DataBaseFile))
                {
                    // Export errors are printed inside the using block, so Access is still closed
                    // afterwards.
                    try
                    {
                        export.ExportToFile(execArgs.ExportDir);
                    }
                    catch (Exception ex)
                    {
                        Console.OutputEncoding = System.Text.Encoding.UTF8;
                        Console.WriteLine(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.OutputEncoding = System.Text.Encoding.UTF8;
                Console.WriteLine(ex.Message);
            }
        }

        public class Options
        {
            [Option('f', "file", Required = true, HelpText = "export access file path")]
            public string ExportFile { get; set; }

            [Option('w', "wdata", Required = false, HelpText = "WDatabase access file path")]
            public string DataBaseFile { get; set; }

            /// <summary>
            /// The default ends in a slash because ExportToFile appends file names directly to it.
            /// </summary>
            [Option('d', "export", Default = "export/", Required = false, HelpText = "export dir")]
            public string ExportDir { get; set; }

            [Option("filter", Default = "", Required = false, HelpText = "export form filter")]
            public string FormFilter { get; set; }
            /// <summary>
            /// Not read by the parser; Main fills it from FormFilter after parsing.
            /// </summary>
            public string[] Filter;

            [Option("windows", Default = false, Required = false, HelpText = "just export window list")]
            public bool ExportWindows { get; set; }
        }
    }
}
