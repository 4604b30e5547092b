// Stand-in for SlMake.exe, the command-line builder of the outside translation project tool that the localization
// tool (Localization.Dtm) starts for its Scan and Build steps; that program is not on this machine. It reads the project file that
// the tool wrote, prints a line per step it takes, and prints an error line (exit code 1) when the file is missing
// or is not such a project. It scans and builds nothing.
using System;
using System.IO;
using System.Xml;

namespace SlMake
{
    static class Program
    {
        // Usage: SlMake scan|build [-q] <project file>; -q leaves out the lines about each language's sources.
        static int Main(string[] args)
        {
            bool quiet = args.Length == 3 && args[1] == "-q";
            if (args.Length != (quiet ? 3 : 2) || (args[0] != "scan" && args[0] != "build"))
            {
                return Fail("Error: usage is SlMake scan|build [-q] <project file>");
            }
            string project = args[args.Length - 1];
            if (!File.Exists(project))
            {
                return Fail("Error: project file " + project + " not found");
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(project);
            }
            catch (XmlException e)
            {
                return Fail("Error: " + project + " is not a translation project: " + e.Message);
            }
            XmlNodeList sources = doc.SelectNodes("/document/source");
            XmlNodeList languages = doc.SelectNodes("/document/lang");
            if (languages.Count == 0)
            {
                return Fail("Error: " + project + " is not a translation project (no language in it)");
            }

            Console.WriteLine("Opening project " + project);
            if (args[0] == "scan")
            {
                foreach (XmlElement source in sources)
                {
                    Console.WriteLine("Scanning " + source.GetAttribute("name"));
                }
                Console.WriteLine(sources.Count + " source(s) scanned");
            }
            else
            {
                foreach (XmlElement language in languages)
                {
                    Console.WriteLine("Building language " + language.GetAttribute("id"));
                    if (!quiet)
                    {
                        foreach (XmlElement source in sources)
                        {
                            Console.WriteLine("  " + source.GetAttribute("name"));
                        }
                    }
                }
                Console.WriteLine(languages.Count + " language(s) built");
            }
            return 0;
        }

        private static int Fail(string message)
        {
            Console.WriteLine(message);
            return 1;
        }
    }
}
