using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Localization.Tools;
using System.Windows.Forms;

namespace LocalizationTools
{
	/// <summary>
	/// Builds or updates the localization project file listing text, .NET assembly and native
	/// resource sources.
	/// </summary>
	public class SlpGenerator
	{
        private ILog logger;
		private XmlDocument doc = new XmlDocument();
        private ICollection<string> languages = new List<string>();
		private List<string> textSources = new List<string>();
		private List<string> resxSources = new List<string>();
		private List<string> cAssemblySources = new List<string>();
		private List<string> dotNetAssemblySources = new List<string>();
		/// <summary>
		/// Used as the line break replacement in ConvertSisulizerString.
		/// </summary>
		private const string retourChariot = "\n\r";
		private const string tabulation = "\t";

		private XmlNode mappings = new XmlDocument();


        public SlpGenerator(ILog logger_p)
		{
			logger = logger_p;

			LoadMappings();
		}

		private void LoadMappings()
		{

            XmlDocument doc = new XmlDocument();
            doc.Load(new System.IO.DirectoryInfo(System.Windows.Forms.Application.ExecutablePath).Parent.FullName.ToString() + "\\data\\ComponentsMapping.xml");
			mappings = doc.GetElementsByTagName("mappings")[0];
		}

		public void addTextSource(string dataDir_p, string file_p)
		{
			// Plain text replace of the root folder with "." gives a relative path; e.g.
			// "C:\d\a.txt" with root "C:\d" becomes ".\a.txt".
			file_p = file_p.Replace(dataDir_p, ".");
			textSources.Add(file_p);
		}

		public void addLang(string file_p)
		{
            languages.Add(file_p);
		}

		public void addDotNetResource(string file_p)
		{
			resxSources.Add(file_p);
		}

		public void addDotNetAssemblySource(string dataDir_p, string file_p)
		{
			file_p = file_p.Replace(dataDir_p, ".");
			dotNetAssemblySources.Add(file_p);
		}

		public void addCAssemblySource(string dataDir_p, string file_p)
		{
			file_p = file_p.Replace(dataDir_p, ".");
			cAssemblySources.Add(file_p);
		}

	    /// <summary>
		/// sISULizer sLP file generation
		/// </summary>
		public void generate()
		{
			// Timestamp uses "hh", a 12-hour clock, so morning and evening runs format alike.
			XmlElement root = XmlUtils.generateElement(doc, "document", null, new string[] {"version", "2.0.279", "scan", "1", "scanned", formattedDate(DateTime.Now)});
			doc.AppendChild(root);

            foreach (string lang in languages)
            {
                root.AppendChild(XmlUtils.generateElement(doc, "lang", null, new string[] { "id", lang }));
            }
            // Sources are emitted by kind: text first, then .NET assemblies, then native binaries;
            // resx entries are never written.
            textSources.ForEach(this.generateTextSource);
            dotNetAssemblySources.ForEach(this.generateDotNetAssemblySource);
            cAssemblySources.ForEach(this.generateCAssemblySource);
		}

		private void generateTextSource(string sourceFile)
		{
			XmlElement xe = XmlUtils.generateElement(doc, "source", null, new string[] {"class", "TTextSource","name",sourceFile,"original","en"});
            xe.AppendChild(XmlUtils.textSourceDefinition(doc));
			// Appends under the root element, the document's first child.
			doc.FirstChild.AppendChild(xe);
		}

		private void generateResxSource(string sourceFile)
		{
			XmlElement xe = XmlUtils.generateElement(doc, "source", null, new string[] { "class", "TNetResourceSource", "name", sourceFile, "original", "en"});
			xe.AppendChild(doc.ImportNode(mappings, true));
			doc.FirstChild.AppendChild(xe);
		}

		private void generateDotNetAssemblySource(string sourceFile)
		{
			XmlElement xe = XmlUtils.generateElement(doc, "source", null, new string[] { "class", "TNetAssemblySource", "name", sourceFile, "original", "en"});
			xe.AppendChild(doc.ImportNode(mappings, true));
			doc.FirstChild.AppendChild(xe);
		}

		private void generateCAssemblySource(string sourceFile)
		{
			XmlElement xe = XmlUtils.generateElement(doc, "source", null, new string[] { "class", "TWindowsResourceBinarySource", "name", sourceFile, "original", "en"});
			xe.AppendChild(doc.ImportNode(mappings, true));
			doc.FirstChild.AppendChild(xe);
		}

    	private string formattedDate(DateTime dt)
		{
			// Output has the form yyyyMMddhhmmss, e.g. 20240105031500.
			return dt.ToString("yyyyMMddhhmmss");
		}

		public void generate(string file_p)
		{
			generate();
			doc.Save(file_p);

		}

		/// <summary>
		/// Gestion des mise à jour du sLP
		/// </summary>
		/// <param name="file_p"> se sera le chemin du fchier sLP</param>
		/// <param name="files4slp"> Ce sera la liste des fichiers mis à jour qu'il faudrat récuperer par Sisulizer</param>
		public bool Update(string dataDir_p, string file_p, IList<string> files4slp, IList<string> dllFiles)
		{

            string path;

			XmlDocument doc_p = new XmlDocument();
			doc_p.XmlResolver = null;
			doc_p.Load(file_p);

			// Mise à jour des textSources
			XmlNodeList textSourcesNodes = doc_p.SelectNodes("/document/source[@class='TTextSource']");
			foreach (XmlNode node in textSourcesNodes)
			{
				string att = node.Attributes["name"].Value;
				foreach (string file in files4slp)
				{
					string relativePath = file.Replace(dataDir_p,".");
					// Match is a substring test, so one existing name can cover several files.
					if (relativePath.Contains(att))
					{
						// Editing the list during foreach is allowed only because the loop breaks
						// right after; removal also changes the caller's list.
						files4slp.Remove(file);
						break;
					}
				}
			 
			}


			foreach (string s in files4slp)  // pour tout les fichers à ajouter,on récupère le chemin relatif et on l'ajoute en tant que noeud 
			{
                string relativePath = s.Replace(dataDir_p, ".");
				XmlElement xe = XmlUtils.generateElement(doc_p, "source", null, new string[] {"class", "TTextSource","name",relativePath,"original","en"});
				xe.AppendChild(XmlUtils.textSourceDefinition(doc_p));
                // LastChild must be the document element, so the file must not end with a comment
                // or other trailing node.
                doc_p.LastChild.AppendChild(xe);
                StatTrad.AddFileAdded(relativePath);
			}

			// Mise à jour des AssemblySource
            XmlNodeList resNodes = doc_p.SelectNodes("/document/source[@class='TNetAssemblySource'] | " + "/document/source[@class='TWindowsResourceBinarySource']");
            foreach (XmlNode node in resNodes)
            {
                string att = node.Attributes["name"].Value;
                foreach (string dllFile in dllFiles)
                {
                    string relativePath = dllFile.Replace(dataDir_p, ".");
                    if (relativePath.Contains(att))
                    {
                        dllFiles.Remove(dllFile);
                        break;
                    }
                }

            }

            foreach (string s in dllFiles)  // pour tout les fichers à ajouter,on récupère le chemin relatif et on l'ajoute en tant que noeud 
            {
                // Opens each file to read its header; a missing or truncated file throws here.
                if (IsDotNetAssembly(s))
                {
                    path = s.Replace(dataDir_p, ".");
                    XmlElement newElement = XmlUtils.generateElement(doc_p, "source", null, new string[] {"class", "TNetAssemblySource","name",path,"original","en"});
                    newElement.AppendChild(doc_p.ImportNode(mappings, true));
                    doc_p.LastChild.AppendChild(newElement);
                }
                else
                {
                    path = s.Replace(dataDir_p, ".");
                    XmlElement newElement = XmlUtils.generateElement(doc_p, "source", null, new string[] {"class", "TWindowsResourceBinarySource","name",path,"original","en"});
                    newElement.AppendChild(doc_p.ImportNode(mappings, true));
                    doc_p.LastChild.AppendChild(newElement);
                }
             
                StatTrad.AddFileAdded(path);
            }


      
			//enleve les nodes qui sont explicitement exclus
			XmlUtils.includeExcludeNodes(doc_p, "/document/source/row");
			XmlUtils.includeExcludeNodes(doc_p, "/document/component/row");

			// on sauvegarde le doc sLP avant de le retourner.
			doc_p.Save(file_p);

			return true;

		}

		/// <summary>
		///  Vérifie si le dll est un dll .net
		/// </summary>
		/// <param name="nameFile"></param>
		/// <returns></returns>
		public bool IsDotNetAssembly(string nameFile)
		{
			Stream myStream = new
			FileStream(nameFile, FileMode.Open, FileAccess.Read);
			BinaryReader myReader = new BinaryReader(myStream);
			// http://www.codeproject.com/cs/library/mono_dot_net_assembly_style.asp
			//  http://www.codeguru.com/csharp/csharp/cs_network/sockets/article.php/c9111
			myStream.Position = 0x3c;
			// The offset stored at 0x3C points to the PE signature.
			uint headerOffset = myReader.ReadUInt32();

			myStream.Position = headerOffset;
			uint headerSignature = myReader.ReadUInt32();

			//http://www.mono-project.com/Mono_C_Sharp_Manual:_DLL_Import

			// Manage some basic file header
			// http://www.microsoft.com/winser/Misc/PEBrowse.mspx 
			ushort machine = myReader.ReadUInt16();         // 2  4;034h  04Ch
			ushort numberOfSections = myReader.ReadUInt16();// 2  6;036h  04Eh
			uint timeStamp = myReader.ReadUInt32();         // 4  8;038h  050h
			uint pointerToSymbolTable = myReader.ReadUInt32(); // 4  12;03ch  054h
			uint numberOfSymbols = myReader.ReadUInt32();   // 4  16;040h  058h
			ushort sizeOfOptionalHeader = myReader.ReadUInt16();// 2  18;042h  05ah
			ushort characteristics = myReader.ReadUInt16();  // 2  20;044h  05ch

			// 96 bytes into the optional header is where the data directories start in the 32-bit
			// layout, 112 bytes in the 64-bit (PE32+) layout.
			long optionalHeaderStart = myStream.Position;
			ushort optionalMagic = myReader.ReadUInt16();
			ushort offset = System.Convert.ToUInt16(System.Convert.ToUInt16(optionalHeaderStart) + (optionalMagic == 0x20b ? 112 : 96));


			// Determine position of data directories.  They are the last 124 bytes in the header.
			// 15 of them.  The 15th element is COR_HEADER
			myStream.Position = offset; // reset to start of data directories

			uint[] virtualAddress = new uint[16];
			uint[] size = new uint[16];
			// Reads 15 pairs; index 14 is the CLR runtime header.
			for (int i = 0; i < 15; i++)
			{
				virtualAddress[i] = myReader.ReadUInt32();
				size[i] = myReader.ReadUInt32();
			}
			bool retour = false;
			// If the address of COR_HEADER is non-zero then this is a .NET assembly
			if (0 == virtualAddress[14])
			{
				retour = false;
			}
			else
			{
				retour = true;
			}
			myStream.Close();
			return retour;
		}

		/// <summary>
		/// Unescapes the tool's markers in one pass from left to right, so an escaped "#" ("##")
		/// does not start a new sequence: "##n" gives "#n".
		/// </summary>
		public static string ConvertSisulizerString(ref string text)
		{
			text = System.Text.RegularExpressions.Regex.Replace(text, "##|#n|#c#l|#t", m => m.Value == "##" ? "#" : (m.Value == "#t" ? tabulation : retourChariot));
			return text;
		}
	}
}
