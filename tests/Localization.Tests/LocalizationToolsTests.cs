using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using DtmLocalization;
using Localization.Tools;
using Localization.Tools.dependency;
using Localization.Tools.PM;
using Localization.Tools.PS3DB;
using LocalizationTools;
using ProductDatabaseAccess;
using Xunit;

namespace Localization.Tests
{
    public class LocalizationToolsTests : IDisposable
    {
        private const string MotorModel =
            "<Model id=\"Motor\" isPersistent=\"true\" releaseDescriptors=\"false\">" +
            "<Properties><Property id=\"IsLocalizable\" dataTypeId=\"Boolean\" defaultValue=\"false\" /></Properties>" +
            "<Attributes><Attribute id=\"Label\" dataTypeId=\"String\" defaultValue=\"\">" +
            "<Property propertyId=\"IsLocalizable\" defaultValue=\"true\" /></Attribute>" +
            "<Attribute id=\"Value\" dataTypeId=\"UInt16\" defaultValue=\"0\" /></Attributes>" +
            "<Parameters><Parameter id=\"Speed\"><Attribute attributeId=\"Label\" defaultValue=\"Speed\" />" +
            "<Attribute attributeId=\"Value\" /></Parameter></Parameters>" +
            "<Configurations><Configuration id=\"Main\" isPersistent=\"true\"><Parameter parameterId=\"Speed\" />" +
            "</Configuration></Configurations></Model>";

        private readonly string dtmDir = Path.Combine(Path.GetTempPath(), "Localization.Tests", Guid.NewGuid().ToString());
        private readonly string modelFile;

        public LocalizationToolsTests()
        {
            Directory.CreateDirectory(Path.Combine(dtmDir, "data", "Motor"));
            modelFile = Path.Combine(dtmDir, "data", "Motor", "Motor.PM.xml");
            File.WriteAllText(modelFile, MotorModel);
        }

        public void Dispose()
        {
            Directory.Delete(dtmDir, true);
        }

        [Fact]
        public void ModelTextsGoIntoATranslationProject()
        {
            string project = Path.Combine(dtmDir, "Motor.slp");
            Assert.Equal("", RunJob("extract", dtmDir, project));

            Assert.Equal(new[] { "MDL#Motor|CFG#Main|PRM#Speed|ATB#Label\tSpeed\t" }, File.ReadAllLines(modelFile + ".4slp"));
            XmlDocument slp = new XmlDocument();
            slp.Load(project);
            Assert.Equal(2, slp.SelectNodes("/document/lang").Count);
            XmlElement source = (XmlElement)slp.SelectSingleNode("/document/source[@class='TTextSource']");
            Assert.Equal(modelFile.Replace(dtmDir, ".") + ".4slp", source.GetAttribute("name"));
        }

        [Fact]
        public void AFileWhoseModelDoesNotLoadStopsTheExtraction()
        {
            File.WriteAllText(Path.Combine(dtmDir, "data", "Motor", "Broken.PM.xml"), "<Model id=\"Broken\"><Attributes><Attribute id=\"Label\" dataTypeId=\"NoSuchType\" /></Attributes></Model>");

            Assert.Contains("Broken.PM.xml contains 0 model(s).", RunJob("extract", dtmDir, Path.Combine(dtmDir, "Motor.slp")));
        }

        [Fact]
        public void ATranslationIsWrittenBackIntoTheModel()
        {
            Assert.Equal("", RunJob("translate", dtmDir, WriteTranslatedProject()));

            XmlDocument french = new XmlDocument();
            french.Load(Path.Combine(dtmDir, "data", "Motor", "Motor.PM_1036.xml"));
            Assert.Equal("Vitesse", french.SelectSingleNode("/Model/Parameters/Parameter[@id='Speed']/Attribute[@attributeId='Label']/@defaultValue").Value);
            XmlDocument german = new XmlDocument();
            german.Load(Path.Combine(dtmDir, "data", "Motor", "Motor.PM_1031.xml"));
            Assert.Equal("Speed", german.SelectSingleNode("/Model/Parameters/Parameter[@id='Speed']/Attribute[@attributeId='Label']/@defaultValue").Value);
            Assert.Equal(MotorModel, File.ReadAllText(modelFile));
        }

        [Fact]
        public void ATranslationBecomesARuleOfTheLanguage()
        {
            Assert.Equal("", RunJob("rules", dtmDir, WriteTranslatedProject()));

            XmlDocument rules = new XmlDocument();
            rules.Load(Directory.GetFiles(dtmDir, "1036_MotorProvider#MDL#Motor.xml", SearchOption.AllDirectories)[0]);
            Assert.Equal("1036", rules.SelectSingleNode("/Dependencies/Applications/App/Condition/Operation[@name='Equal']/Constant/@value").Value);
            XmlNode set = rules.SelectSingleNode("/Dependencies/Applications/App/Action/Operation[@name='Set']");
            Assert.Equal("MDL#Motor|CFG#Main|PRM#Speed|ATB#Label", set.SelectSingleNode("Attribute/@path").Value);
            Assert.Equal("Vitesse", set.SelectSingleNode("Constant/@value").Value);
        }

        /// <summary>
        /// Writes a help database with the Manual item in each language given, writes back a translation project
        /// whose French text for it is the one given, and reads the database again.
        /// </summary>
        private Dictionary<string, string> HelpAfterTheFrenchTranslation(string french, params string[] languages)
        {
            string helpFile = Path.Combine(dtmDir, "help.ps3db");
            Dictionary<string, string> help = new Dictionary<string, string>();
            foreach (string language in languages)
            {
                help.Add(@"Demo\Languages\" + language + @"\Help", "<HelpProviders><HelpItem><FileItem id=\"Manual\" displayedName=\"Manual\" /></HelpItem></HelpProviders>");
            }
            File.WriteAllText(helpFile, ProductDataBaseAccess.WritePropertiesToXML(help));
            string project = Path.Combine(dtmDir, "Motor.slp");
            File.WriteAllText(project,
                "<document><source class=\"TTextSource\" name=\".\\help.ps3db.4slp\">" +
                "<row id=\"HelpProviders/HelpItem/FileItem/@displayedName_Manual\"><native>Manual</native><lang id=\"fr\">" + french + "</lang></row>" +
                "</source></document>");

            new PS3DBReaderWriter(null, dtmDir).GeneratPS3DBFileFromSlp(project);

            using (XmlReader reader = XmlReader.Create(helpFile))
            {
                return ProductDataBaseAccess.RetrievePropertiesAndValuesFromXmlReader(reader);
            }
        }

        [Fact]
        public void ATranslationIsWrittenBackIntoTheHelpDatabase()
        {
            Dictionary<string, string> help = HelpAfterTheFrenchTranslation("Manuel", "1033", "1036");
            Assert.Contains("displayedName=\"Manuel\"", help[@"Demo\Languages\1036\Help"]);
            Assert.Contains("displayedName=\"Manual\"", help[@"Demo\Languages\1033\Help"]);
        }

        [Fact]
        public void AnEmptyTranslationLeavesTheHelpDatabaseText()
        {
            Assert.Contains("displayedName=\"Manual\"", HelpAfterTheFrenchTranslation("", "1036")[@"Demo\Languages\1036\Help"]);
        }

        [Fact]
        public void ScanOfAGeneratedProjectRunsTheBuilder()
        {
            string project = Path.Combine(dtmDir, "Motor.slp");
            string[] trace = RunJob("scan", dtmDir, project, "generate").Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            Assert.True(File.Exists(project));
            Assert.Contains("True", trace);
            Assert.Contains(trace, line => line.EndsWith("] - Scanning " + modelFile.Replace(dtmDir, ".") + ".4slp"));
        }

        [Fact]
        public void ScanOfAMissingProjectFails()
        {
            string project = Path.Combine(dtmDir, "Deleted.slp");
            string[] trace = RunJob("scan", dtmDir, project).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

            Assert.Contains("False", trace);
            Assert.Contains(trace, line => line.EndsWith("] - Error: project file " + project + " not found"));
        }

        [Fact]
        public void FilterOfAProjectNamedWithoutExtensionLimitsItsRows()
        {
            // No dot anywhere in its path: the DTM folder's own name has one.
            string project = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.Copy(WriteTranslatedProject(), project);
            try
            {
                using (Form1 tool = new Form1())
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                    ((System.Windows.Forms.Control)typeof(Form1).GetField("lblSlpFile", flags).GetValue(tool)).Text = project;
                    Assert.True((bool)typeof(Form1).GetMethod("FilterProject", flags).Invoke(tool, null));
                }

                XmlDocument filtered = new XmlDocument();
                filtered.Load(project);
                Assert.Equal("400", filtered.SelectSingleNode("/document/source/row/@pixels").Value);
            }
            finally
            {
                File.Delete(project);
            }
        }

        /// <summary>
        /// A translated project as the translation tool saves it, and the provider list that names
        /// the model file.
        /// </summary>
        private string WriteTranslatedProject()
        {
            string project = Path.Combine(dtmDir, "Motor.slp");
            File.WriteAllText(project,
                "<document><lang id=\"en\" /><lang id=\"fr\" /><source class=\"TTextSource\" name=\".\\data\\Motor\\Motor.PM.xml.4slp\">" +
                "<row id=\"MDL##Motor|CFG##Main|PRM##Speed|ATB##Label\"><native>Speed</native><lang id=\"fr\">Vitesse</lang></row>" +
                "</source></document>");
            File.WriteAllText(Path.Combine(dtmDir, "FMK.cfg"), ".\\data\\Motor\\Motor.PM.xml\tMotorProvider\n");
            return project;
        }

        /// <summary>
        /// Runs one job in a process of its own, in the DTM folder, and returns what it wrote to
        /// its error output.
        /// </summary>
        private static string RunJob(params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Localization.Tests.exe") + "\" \"" + string.Join("\" \"", args) + "\"");
            start.WorkingDirectory = args[1];
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            using (Process process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return error;
            }
        }

        /// <summary>
        /// The jobs as the tool's controller runs them: "extract" puts the texts of the DTM
        /// folder's models into a new translation project, "translate" writes the project's
        /// translations into per-language model files, "rules" into per-language rule files.
        /// </summary>
        private static void Main(string[] args)
        {
            ILog log = ConsoleLog.INSTANCE;
            try
            {
                if (args[0] == "extract")
                {
                    PMHandler handler = new PMHandler(args[1], log);
                    handler.setAttributeFilter(new MonitoringAttributeFilter(log));
                    SlpGenerator generator = new SlpGenerator(log);
                    generator.addLang("en");
                    generator.addLang("fr");
                    foreach (string textFile in handler.loadModels())
                    {
                        generator.addTextSource(args[1], textFile);
                    }
                    generator.generate(args[2]);
                }
                else if (args[0] == "translate")
                {
                    CfgFile.initCfgFileList();
                    new PMUpdator(args[2], new List<string>(), args[1], log).UpdatePMFiles(new List<string>());
                }
                else if (args[0] == "scan")
                {
                    Scan(args[1], args[2], args.Length > 3);
                }
                else
                {
                    CfgFile.initCfgFileList();
                    new DEFileGenerator(args[2], new List<string>(), args[1], false, log).generateDeFiles(new List<string>());
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// The tool's Scan step on its project: the tool's form, with the DTM folder and project set as the user sets
        /// them, optionally generates the project first, then runs the builder; writes the result and the trace.
        /// </summary>
        private static void Scan(string dataDir, string project, bool generate)
        {
            using (Form1 tool = new Form1())
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
                ((System.Windows.Forms.Control)typeof(Form1).GetField("lblDataDir", flags).GetValue(tool)).Text = dataDir;
                ((System.Windows.Forms.Control)typeof(Form1).GetField("lblSlpFile", flags).GetValue(tool)).Text = project;
                if (generate)
                {
                    typeof(Form1).GetMethod("GenerateSisuProject", flags).Invoke(tool, null);
                }
                Console.Error.WriteLine(typeof(Form1).GetMethod("StartSisu", flags).Invoke(tool, new object[] { "scan" }));
                foreach (string line in (List<string>)typeof(Form1).GetField("resultMess", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
                {
                    Console.Error.WriteLine(line);
                }
            }
        }
    }
}
