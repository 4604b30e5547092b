/*
 * Gives the application one way to read its data files, whether they sit in a plain data folder on
 * disk or inside a zip archive in that folder, and keeps a record of temporary files for each
 * brick. The constructors resolve the data, temp, bin and bitmaps folder paths through
 * ApplicationInformation. The constructor that takes an archive list can switch on zip mode and
 * open the archive. In zip mode, each read or existence method turns a disk-style path into an
 * entry name: it cuts the path at "data", changes backslashes to slashes, resolves "." and "..",
 * and strips "data/", then reads the entry into a memory stream. Otherwise it reads straight from
 * disk. CreateTempFile fills the per-brick TempFile dictionary and DeleteTempFiles empties it,
 * while static helpers cover folder paths and gzip-plus-Base64 text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Reflection;
using System.IO.IsolatedStorage;
using Ionic.Zip;
using CommonTools.Application;
using System.IO.Compression;
using System.Security.Policy;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace CommonTools.IO
{
    /// <summary>
    /// Every zip-mode method repeats the path-to-entry-name steps inline, with small differences:
    /// only some strip "/." and only some remove the ParameterModel segments. A change to the
    /// conversion has to be made in each copy, or the methods will stop agreeing on which entry a
    /// path names.
    /// </summary>
    public class FilesManager : IFilesManager
    {
        #region Private Constants

        /// <summary>
        /// DeleteTempFiles compares the brick id length with this value to choose between deleting
        /// one brick's files and deleting all of them.
        /// </summary>
        const int _iStringZeroLentgh = 0;
        const int _iNoitem = 0;
        /// <summary>
        /// The data, bin and temp keys are passed to ApplicationInformation.GetAppInformation,
        /// together with the vendor name and app id, to pick each folder path.
        /// </summary>
        private const string _APP_DATA_KEY = "Data";
        private const string _DEFAULT_VENDOR_NAME = "Zallanex Electric";
        private const string _APP_BIN_KEY = "Bin";
        private const string _APP_TEMP_KEY = "Temp";
        /// <summary>
        /// This subfolder name is joined onto the bin folder path, not the data folder path.
        /// </summary>
        private const string _BITMAPS_FOLDER_PATH = "Bitmaps";

        #endregion

        #region Private Fields

        /// <summary>
        /// When true, the finalizer recursively deletes the data folder and the temp folder.
        /// </summary>
        private bool bTempFoldersCreator = false;
        private string dataFolderAbsolutePath = null;
        private string binFolderAbsolutePath = null;
        private string fileTempFolderAbsolutePath = null;
        /// <summary>
        /// Maps a brick id path to the paths of the temp files created for it. CreateTempFile adds
        /// a path before it tries to create the file, so a path can be listed even when its
        /// creation failed.
        /// </summary>
        private Dictionary<string, List<string>> TempFile;
        private Dictionary<string, string> BrickPathInfo;
        private string bitmapsFolderAbsolutePath = null;
      
        /// <summary>
        /// Only the archive-list constructor can set this flag. Most read methods use it to choose
        /// between the archive and the disk.
        /// </summary>
        private bool dataFolderZipped = false;
        private string zipfolderName = string.Empty;
        /// <summary>
        /// Backing field for zippedFile. The archive-list constructor fills it at once; otherwise
        /// the getter fills it on first access.
        /// </summary>
        private ZipFile _zippedFile;

        #endregion

        public string DataFolderAbsolutePath
        {
            get { return this.dataFolderAbsolutePath; }
        }

        public string BinFolderAbsolutePath
        {
            get { return this.binFolderAbsolutePath; }
        }
        public string BitmapsFolderAbsolutePath
        {
            get { return this.bitmapsFolderAbsolutePath; }
        }

        public bool DataFolderZipped
        {
            get { return dataFolderZipped; }
        }

        /// <summary>
        /// Creates the archive object on first access and never yields null, so the "zippedFile !=
        /// null" tests in the methods always pass. Reading the property in those tests is what
        /// opens the archive. Where dataFolderZipped is tested first, a false flag short-circuits
        /// the condition and the archive is never opened.
        /// </summary>
        private ZipFile zippedFile
        {
            get
            {
                if (_zippedFile == null)
                {

                    _zippedFile = new ZipFile(Path.Combine(this.dataFolderAbsolutePath, this.zipfolderName));
                    Debug.WriteLine("Zip: _zippedFile instance is created");

                }
                return _zippedFile;
            }

        }

        /// <summary>
        /// Constructor of FilesManager.
        /// </summary>
        /// <param name="appId">The application Id of the current running application</param>
        public FilesManager(string appId)
        {
            // Zip mode stays off with this constructor, so reads go to disk; the archive is only
            // opened if a method reads zippedFile.
            this.dataFolderAbsolutePath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_DATA_KEY);
            this.fileTempFolderAbsolutePath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_TEMP_KEY);
            Initialize(appId);
        }
        /// <summary>
        /// archiveFileList is read as [bool, name]. For example, new object[] { true, "pkg.zip" }
        /// turns zip mode on and opens DataFolder\pkg.zip. If there are fewer than two items, the
        /// first is not a bool, or the second is null, the flag stays false; a non-string second
        /// item makes the name null through "as".
        /// </summary>
        public FilesManager(string appId, object[] archiveFileList) 
        {
            Initialize(appId);
            if (archiveFileList != null && archiveFileList.Length > 1 && 
                          archiveFileList[0] is bool && (archiveFileList[1] != null))
            {
                this.dataFolderZipped = (bool)archiveFileList[0];
                this.zipfolderName = archiveFileList[1] as string;
            }
            // The data and temp paths are set after Initialize; this is safe because Initialize
            // uses only the bin key.
            this.dataFolderAbsolutePath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_DATA_KEY);
            this.fileTempFolderAbsolutePath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_TEMP_KEY);
            // The archive object is built here whatever the flag says, from the data folder joined
            // with zipfolderName.
            _zippedFile = new ZipFile(Path.Combine(this.dataFolderAbsolutePath, this.zipfolderName));
            Debug.WriteLine("Zip: _zippedFile instance is created");
        }
        /// <summary>
        /// Sets up both dictionaries and the bin path. The bitmaps path is derived from the bin
        /// path, so the bin path must be assigned first.
        /// </summary>
        private void Initialize(string appId)
        {
            this.BrickPathInfo = new Dictionary<string, string>(); 
            this.TempFile = new Dictionary<string, List<string>>();
           
            this.binFolderAbsolutePath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_BIN_KEY);
           
            // For example, a bin folder "C:\App\Bin" gives "C:\App\Bin\Bitmaps".
            this.bitmapsFolderAbsolutePath = Path.Combine(binFolderAbsolutePath, _BITMAPS_FOLDER_PATH);
            
        }

        /// <summary>
        /// un archive .Job files in to data folder
        /// </summary>
        /// <param name="archiveFileList"></param>
        private void Unarchive(string[] archiveFileList)
        {
            // Each archive name is resolved against the bin folder and extracted by ArchiveManager
            // into DataFolder\data.
            for (int i = 0; i < archiveFileList.Length; ++i)
            {
                string archiveFilePath = Path.Combine(binFolderAbsolutePath, archiveFileList[i]);
                ArchiveManager.Unarchive(archiveFilePath,//Extractzipfilename
                                                        Path.Combine(dataFolderAbsolutePath, Constants.Data));//ExtractDir
            }             
        }

        /// <summary>
        /// Destructor of FilesManager. Delete the Data folder.
        /// </summary>
        ~FilesManager()
        {
            // A finalizer runs on the collector's thread at an unpredictable time, so the folders
            // vanish only after this instance is collected, and everything under them is removed
            // recursively.
            if (bTempFoldersCreator)
            {
                Directory.Delete(dataFolderAbsolutePath, true);
                Directory.Delete(fileTempFolderAbsolutePath, true);
            }
        }

        /// <summary>
        /// Create a temp file that will be destroyed when the GFI UI client is destroyed
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string CreateTempFile(string fileName, string brickFullIdPath)
        {
            // The name comes from GetRandomFileName and the file goes in the temp folder, so
            // repeated calls for the same brick give different paths.
            string tempFilePath = System.IO.Path.Combine(this.fileTempFolderAbsolutePath, System.IO.Path.GetRandomFileName());
            // The first call for a brick id creates its list; later calls append to that list.
            bool brickPathIsPresent = this.TempFile.ContainsKey(brickFullIdPath);
            if (brickPathIsPresent == false)
            {
                List<string> listOfFileNames = new List<string>();
                this.TempFile.Add(brickFullIdPath, listOfFileNames);
            }
            // The path is recorded before the file exists, so DeleteTempFiles will also try to
            // delete paths whose creation failed.
            TempFile[brickFullIdPath].Add(tempFilePath);
            try
            {
                // Disposing at once releases the handle, which leaves an empty file that can later
                // be opened or deleted.
                System.IO.File.Create(tempFilePath).Dispose();
            }
            catch (System.IO.IOException)
            {
                // Only an IOException is turned into an empty return value; any other exception
                // from File.Create reaches the caller.
                tempFilePath = string.Empty;
            }
            return tempFilePath;
        }

        /// <summary>
        /// Loads into the caller's document and returns that same instance. In zip mode,
        /// "C:\App\data\x\..\y\a.xml" becomes "data\x\..\y\a.xml", then "data/x/../y/a.xml", then
        /// "data/y/a.xml", and finally the entry name "y/a.xml".
        /// </summary>
        public XmlDocument BuildXmlDocument(string dataPath, XmlDocument document)
        {
            if (dataFolderZipped && zippedFile != null && !string.IsNullOrEmpty(dataPath))
            {
                // The cut is made at the first occurrence of "data" anywhere in the path. A path
                // without "data" gives IndexOf -1, and Substring then throws
                // ArgumentOutOfRangeException.
                string removeDataPath = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                string formatedDataPath = (removeDataPath.Contains("\\")) ? removeDataPath.Replace("\\", "/") : removeDataPath;
                // Parent folders are resolved before "data/" is stripped, so a ".." step can still
                // remove a folder that comes right after "data".
                formatedDataPath = ResolveParentFolders(formatedDataPath);

                // Replace removes every occurrence of "data/", not only the leading one.
                formatedDataPath = (formatedDataPath.Contains(Constants.DatawithEscChar)) ?
                    formatedDataPath.Replace(Constants.DatawithEscChar, string.Empty) : formatedDataPath;

                formatedDataPath = formatedDataPath.Contains(Constants.CharFrontSlash) ?
                    formatedDataPath.Replace(Constants.CharFrontSlash, string.Empty) : formatedDataPath;

                // The indexer looks the entry up by its exact name and yields null when there is
                // none, which is turned into an exception here.
                ZipEntry xmlDataEntry = zippedFile[formatedDataPath];
                if (xmlDataEntry is null)
                    throw new ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");

                // The entry is extracted to memory, so nothing is written to disk. Position must
                // go back to 0 because Extract leaves the stream at its end, and Load would
                // otherwise read nothing.
                MemoryStream destMemoryStream = new MemoryStream();
                xmlDataEntry.Extract(destMemoryStream);
                destMemoryStream.Position = 0;
                document.Load(destMemoryStream);
            }
            else
                if(dataPath is not null)
                    document.Load(dataPath);
            return document;
        }
        
        /// <summary>
        /// Builds parameters for validation using schema of the document.
        /// </summary>
        /// <param name="schemaPath"> schema path.</param>
        /// <param name="validationEventHandler"> Action on Validation Event.</param>
        /// <returns> Reader settings.</returns>
        public XmlReaderSettings BuildXmlReaderSettings(string schemaPath, ValidationEventHandler validationEventHandler)
        {
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
			// Customize settings
            xmlReaderSettings.IgnoreComments = true;
            xmlReaderSettings.IgnoreWhitespace = true;
            xmlReaderSettings.IgnoreProcessingInstructions = true;

            // In zip mode the returned settings keep only the three ignore flags, so no schema is
            // attached and no validation is done.
            if (dataFolderZipped && !string.IsNullOrEmpty(dataFolderAbsolutePath))
            {
            }
            else
            {
                // Passing null as the namespace makes the schema set take the target namespace
                // from the schema file itself.
                xmlReaderSettings.Schemas.Add(null, schemaPath);
                if (validationEventHandler is not null)
                {
                    xmlReaderSettings.ValidationEventHandler += validationEventHandler;
                }
                else
                {
                    // With no handler given, the private handler is attached, which turns each
                    // reported validation event into an exception.
                    xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(readerSettings_ValidationEventHandler);
                }
                xmlReaderSettings.ValidationType = ValidationType.Schema;
                // CloseInput makes closing the reader also close the stream it reads, including
                // the memory streams that BuildXmlReader builds.
                xmlReaderSettings.CloseInput = true;
            }
            return xmlReaderSettings;
        }
        /// <summary>
        /// Provides the xml reader setting to validate the schema.
        /// </summary>
        /// <param name="readerSettings"> reader settings.</param>
        /// <param name="validationEventHandler"> Event Handler on Validation.</param>
        /// <param name="absolutSchemaPath"> absolute paths.</param>
        /// <returns> Reader Settings.</returns>
        public XmlReaderSettings BuildXmlReaderSettings(XmlReaderSettings readerSettings, ValidationEventHandler validationEventHandler, params string[] absolutSchemaPath)
        {
            // Changes the caller's settings and returns the same instance. Calling it twice on one
            // settings object adds the schemas again and attaches the handler a second time. A
            // null path array leaves the settings untouched.
            if (dataFolderZipped && !string.IsNullOrEmpty(dataFolderAbsolutePath))
            { }
            else
                if (absolutSchemaPath is not null)
                {
                    foreach (string d in absolutSchemaPath)
                    {
                        // Path.Combine with an empty first part returns d unchanged, so each
                        // schema path is used exactly as given.
                        readerSettings.Schemas.Add(null, System.IO.Path.Combine("", d));
                    }
                    if (validationEventHandler is not null)
                        readerSettings.ValidationEventHandler += validationEventHandler;
                    else
                        readerSettings.ValidationEventHandler += new ValidationEventHandler(readerSettings_ValidationEventHandler);
                    readerSettings.ValidationType = ValidationType.Schema;
                    readerSettings.CloseInput = true;
                }
            return readerSettings;
        }
        #region Reader Setting
        /// <summary>
        /// readerSettings_ValidationEventHandler.
        /// </summary>
        /// <param name="sender"> object sender.</param>
        /// <param name="e"> e as ValidationEventArgs.</param>
        private void readerSettings_ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            // Throwing here ends the read or load at the first reported event, with the inner
            // exception's text in the message.
            throw new XmlSchemaValidationException("Error occured while parsing xml buffer : " + e.Exception);
        }
        #endregion

        /// <summary>
        /// Lists the files under a folder in the archive and maps each one back to a disk-style
        /// path under dataFolderPath. It does not test the zip flag, and it returns an empty array
        /// for a null or empty path. Unlike the read methods, it does not strip "/.".
        /// </summary>
        public string[] GetAbsoulteDataPathFromZip(string dataFolderPath)
        {
            List<string> datafiles = new List<string>();
            if (!string.IsNullOrEmpty(dataFolderPath) && zippedFile != null)
            {
                string removeDataPath = dataFolderPath.Substring(dataFolderPath.IndexOf(Constants.Data));
                string formatedDataPath = (removeDataPath.Contains(Constants.CharBackSlash)) ? removeDataPath.Replace(Constants.CharBackSlash, "/") : removeDataPath;
                formatedDataPath = ResolveParentFolders(formatedDataPath);
                formatedDataPath = (formatedDataPath.Contains(Constants.DatawithEscChar)) ?
                    formatedDataPath.Replace(Constants.DatawithEscChar, string.Empty) : formatedDataPath;

                // Scans every entry, so the cost grows with the size of the archive.
                foreach (ZipEntry e in zippedFile)
                {
                    // This is a prefix test on the entry's ToString text, so "x" does not match
                    // "x2/a.xml" or "y/x/b.xml".
                    if (!e.IsDirectory && e.ToString().StartsWith("ZipEntry::" + formatedDataPath + "/", StringComparison.Ordinal))
                    {
                        // This relies on the entry's ToString format "ZipEntry::" followed by the
                        // name. For example, with dataFolderPath C:\App\data\x, the entry x/a.xml
                        // maps to C:\App\data\x\a.xml. Only entries that start with the
                        // formatted prefix reach this point.
                        string filePath = e.ToString().Replace("ZipEntry::" + formatedDataPath + "/", dataFolderPath + "\\");
                        datafiles.Add(filePath);
                    }
                }
            }
            return datafiles.ToArray();
        }

        /// <summary>
        /// The caller's settings decide whether validation runs. In zip mode,
        /// "C:\App\data\ParameterModel\..\x.xml" loses the segment "\ParameterModel\.." together
        /// with its "..", which gives "data\x.xml" and then the entry name "x.xml".
        /// </summary>
        public XmlReader BuildXmlReader(string dataPath, XmlReaderSettings readerSettings)
        {
            XmlReader reader = null;
            if (dataFolderZipped && !string.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                string removeDataPath = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                string srcpath;
                // Only one of the two segments is removed, with the ExtraDataParameterModel form
                // checked first; a path holding both loses just that one.
                if (removeDataPath.Contains(Constants.ExtraDataParameterModel))
                {
                    srcpath = removeDataPath.Replace(Constants.ExtraDataParameterModel,string.Empty);
                }
                else if (removeDataPath.Contains(Constants.ParameterModel))
                {
                    srcpath = removeDataPath.Replace(Constants.ParameterModel, string.Empty);
                }
                else
                {
                    srcpath = removeDataPath;
                }
                MemoryStream destMemoryStream = new MemoryStream();
                string formatedDataPath = (srcpath.Contains(Constants.CharBackSlash)) ? srcpath.Replace(Constants.CharBackSlash, "/") : srcpath;
                formatedDataPath = ResolveParentFolders(formatedDataPath);
                formatedDataPath = (formatedDataPath.Contains(Constants.DatawithEscChar)) ?
                    formatedDataPath.Replace(Constants.DatawithEscChar, string.Empty) : formatedDataPath;
                formatedDataPath = (formatedDataPath.Contains(Constants.CharFrontSlash)) ?
                    formatedDataPath.Replace(Constants.CharFrontSlash, string.Empty) : formatedDataPath;
                // Same lookup and strip steps as BuildXmlDocument, so both methods map the same
                // path to the same entry.
                ZipEntry xmlDataEntry = zippedFile[formatedDataPath];
                if (xmlDataEntry is null)
                    throw new ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                xmlDataEntry.Extract(destMemoryStream);
                destMemoryStream.Position = 0;
                // The reader holds the memory stream; if the settings set CloseInput, disposing
                // the reader also releases the stream.
                reader = XmlReader.Create(destMemoryStream, readerSettings);
            }
            else
                if(dataPath is not null)
                    reader = XmlReader.Create(dataPath, readerSettings);
            return reader;
        }
        public void DisposeZipFile()
        {
            
        }
        #region Build StringReader

        /// <summary>
        /// Builds string reader from extracted file.
        /// </summary>
        /// <param name="dataPath"> source data path.</param>
        /// <returns></returns>
        public string BuildStringReader(string dataPath)
        {
            // Unlike BuildXmlDocument, this method cuts at "data" only when the path contains it.
            string xmlContent = null;
            if (dataFolderZipped && !string.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                // A path without "data" is used whole as the entry name after slash conversion,
                // instead of throwing.
                string removeDataPath = (dataPath.Contains(Constants.Data))?dataPath.Substring(dataPath.IndexOf(Constants.Data)):dataPath;
                string formatedDataPath=(removeDataPath.Contains(Constants.CharBackSlash))?removeDataPath.Replace(Constants.CharBackSlash,"/"):removeDataPath;
                formatedDataPath = ResolveParentFolders(formatedDataPath);
                formatedDataPath = (formatedDataPath.Contains(Constants.DatawithEscChar)) ?
                    formatedDataPath.Replace(Constants.DatawithEscChar, string.Empty) : formatedDataPath;
                formatedDataPath = (formatedDataPath.Contains(Constants.CharFrontSlash)) ?
                    formatedDataPath.Replace(Constants.CharFrontSlash, string.Empty) : formatedDataPath;
                ZipEntry xmlDataEntry = zippedFile[formatedDataPath];
                if (xmlDataEntry is null)
                    throw new ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                MemoryStream destMemoryStream = new MemoryStream();
                xmlDataEntry.Extract(destMemoryStream);
                destMemoryStream.Position = 0;
                // StreamReader detects the encoding from a byte-order mark and reads UTF-8
                // otherwise.
                StreamReader reader = new StreamReader(destMemoryStream);
                xmlContent = reader.ReadToEnd();
            }
            else
                if(dataPath is not null)
                    xmlContent = File.ReadAllText(dataPath);
            return xmlContent;
        }
        /// <summary>
        /// Returns an open reader that the caller must dispose. In zip mode the whole entry is held
        /// in memory before the reader is returned.
        /// </summary>
        public StreamReader BuildStreamReader(string dataPath)
        {
            StreamReader streamReader = null;
            if (dataFolderZipped && !string.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                string removeDataPath = (dataPath.Contains(Constants.Data)) ? dataPath.Substring(dataPath.IndexOf(Constants.Data)) : dataPath;
                string formatedDataPath = (removeDataPath.Contains(Constants.CharBackSlash)) ? removeDataPath.Replace(Constants.CharBackSlash, "/") : removeDataPath;
                formatedDataPath = ResolveParentFolders(formatedDataPath);
                formatedDataPath = (formatedDataPath.Contains(Constants.DatawithEscChar)) ?
                    formatedDataPath.Replace(Constants.DatawithEscChar, string.Empty) : formatedDataPath;
                formatedDataPath = (formatedDataPath.Contains(Constants.CharFrontSlash)) ?
                    formatedDataPath.Replace(Constants.CharFrontSlash, string.Empty) : formatedDataPath;
                ZipEntry xmlDataEntry = zippedFile[formatedDataPath];
                if (xmlDataEntry is null)
                    throw new ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                MemoryStream destMemoryStream = new MemoryStream();
                xmlDataEntry.Extract(destMemoryStream);
                destMemoryStream.Position = 0;
                streamReader = new StreamReader(destMemoryStream);
            }
            else if(dataPath is not null)
            {
                // A null path yields null rather than a reader.
                streamReader = new StreamReader(dataPath);
            }
            return streamReader;
        }
        
        #endregion

        #region Build MemoryReader
        /// <summary>
        /// Builds memory stream from extracted file.
        /// </summary>
        /// <param name="dataPath"> source data path.</param>
        /// <returns></returns>
        public MemoryStream BuildMemoryReader(string dataPath)
        {
            // Never returns null. When zip mode is off or the path is null or empty, the result is
            // an empty stream, and the disk is not read.
            MemoryStream destMemoryStream = new MemoryStream();
            if (dataFolderZipped && !string.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                string removeDataPath = (dataPath.Contains(Constants.Data)) ? dataPath.Substring(dataPath.IndexOf(Constants.Data)) : dataPath;
                string formatedDataPath = (removeDataPath.Contains(Constants.CharBackSlash)) ? removeDataPath.Replace(Constants.CharBackSlash, "/") : removeDataPath;
                formatedDataPath = ResolveParentFolders(formatedDataPath);
                formatedDataPath = (formatedDataPath.Contains(Constants.DatawithEscChar)) ?
                    formatedDataPath.Replace(Constants.DatawithEscChar, string.Empty) : formatedDataPath;
                formatedDataPath = (formatedDataPath.Contains(Constants.CharFrontSlash)) ?
                    formatedDataPath.Replace(Constants.CharFrontSlash, string.Empty) : formatedDataPath;
                ZipEntry xmlDataEntry = zippedFile[formatedDataPath];
                if (xmlDataEntry is null)
                    throw new ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                // The stream made at the start is replaced here, so the returned stream always
                // holds the extracted entry.
                destMemoryStream = new MemoryStream();
                xmlDataEntry.Extract(destMemoryStream);
                destMemoryStream.Position = 0;
            }
            return destMemoryStream;
        }
        #endregion
       
        #region Unzip File
        /// <summary>
        /// UnzipFile from data folder inside the zipped file.
        /// </summary>
        /// <param name="dataPath"> source data Path.</param>
        public void UnzipFile(string dataPath)
        {
            // The condition checks the data folder path, not dataPath, so a null dataPath reaches
            // IndexOf and throws NullReferenceException.
            if (dataFolderZipped && !string.IsNullOrEmpty(dataFolderAbsolutePath) && zippedFile != null)
            {
                string removeDataPath = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                string formatedDataPath = (removeDataPath.Contains(Constants.CharBackSlash)) ? removeDataPath.Replace(Constants.CharBackSlash, "/") : removeDataPath;
                formatedDataPath = ResolveParentFolders(formatedDataPath);
                formatedDataPath = (formatedDataPath.Contains(Constants.DatawithEscChar)) ?
                    formatedDataPath.Replace(Constants.DatawithEscChar, string.Empty) : formatedDataPath;
                ZipEntry xmlDataEntry = zippedFile[formatedDataPath];
                if (xmlDataEntry is null)
                    throw new ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                // Makes sure DataFolder\data exists before extracting into it.
                if (!Directory.Exists(dataFolderAbsolutePath + @"\" + Constants.Data))
                    Directory.CreateDirectory(dataFolderAbsolutePath + @"\" + Constants.Data);
                // The entry keeps its path inside the archive, so "y/a.xml" lands at
                // DataFolder\data\y\a.xml. An existing file at that place is left as it is.
                xmlDataEntry.Extract(dataFolderAbsolutePath + @"\" + Constants.Data, ExtractExistingFileAction.DoNotOverwrite);
            }
        }
        #endregion

        /// <summary>
        /// Extracts and creates a file in Isolated storage. 
        /// It will assign a random file name.
        /// </summary>
        /// <param name="srcdataPath">data path, extract the file based on this path.</param>
        /// <returns>absolute path, iso storage file name</returns>
        public string[] ExtractFileToIsoLatedStorage(string srcdataPath)
        {
            // Index 0 receives the full disk path of the stored file and index 1 its name in the
            // store; either can stay null.
            string[] storageInfo = new string[2];
            string isoFilename = System.IO.Path.GetRandomFileName();
            try
            {
                // The store is scoped to the current user and the calling assembly.
                IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForAssembly();
                IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(isoFilename, FileMode.Create, isf);
                string isoFileName = isoFilename;
                // The full disk path is read from a non-public field by reflection. If the field
                // is not found, index 0 stays null, no content is written, and only the name is
                // returned.
                FieldInfo fs = isfs.GetType().GetField("m_FullPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (fs != null)
                {
                    string absolutePath = fs.GetValue(isfs).ToString();
                    // When zip mode is off, BuildMemoryReader returns an empty stream, so the
                    // stored file ends up empty.
                    MemoryStream mms = this.BuildMemoryReader(srcdataPath);
                    byte[] bytes = new byte[mms.Length];
                    mms.Read(bytes, 0, (int)mms.Length);
                    isfs.Write(bytes, 0, (int)mms.Length);
                    mms.Close();
                    isfs.Close();
                    storageInfo[0] = absolutePath;
                    
                }
                // The name is set whether or not the field was found.
                storageInfo[1] = isoFileName;
                
            }
            catch (System.Exception)
            {
            }
            // All exceptions are swallowed. A failure before the name is set returns two nulls,
            // and a failure after it returns only the name.
            return storageInfo;
        }
        /// <summary>
        /// Extracts and creates a file in Isolated storage with the specified file name.
        /// </summary>
        /// <param name="srcdataPath">data path, extract the file based on this path.</param>
        /// <param name="fileName">file name as specified.</param>
        /// <returns> the absolute path .i.e the URI of the file created. and storage filename</returns>
        public string[] ExtractFileToIsoLatedStorage(string srcdataPath,string fileName)
        {
            // Same steps as the other overload, but with a name the caller chooses;
            // FileMode.Create overwrites a stored file that already has that name.
            string[] storageInfo = new  string[2];
            try
            {
                IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForAssembly();
                IsolatedStorageFileStream isfs = new IsolatedStorageFileStream(fileName, FileMode.Create, isf);
                string isoFileName = fileName;
                FieldInfo fi = isfs.GetType().GetField("m_FullPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (fi != null)
                {
                    string absolutePath = fi.GetValue(isfs).ToString();
                    MemoryStream mms = this.BuildMemoryReader(srcdataPath);
                    byte[] bytes = new byte[mms.Length];
                    mms.Read(bytes, 0, (int)mms.Length);
                    isfs.Write(bytes, 0, (int)mms.Length);
                    mms.Close();
                    isfs.Close();
                    storageInfo[0]=absolutePath;
                }
                storageInfo[1] = isoFileName;
            }
            catch (System.Exception)
            {
              
            }
            return storageInfo;
        }
        /// <summary>
        /// Delete IsolatedStorage File that was created..
        /// </summary>
        /// <param name="filename"></param>
        public void DeleteIsolatedStorageFile(string filename)
        {
           
            // A null or empty name does nothing.
            if (!string.IsNullOrEmpty(filename))
            {
                IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForAssembly();
                // GetFileNames treats its argument as a search pattern, and the equality check
                // below makes sure only a file with exactly that name is deleted.
                string[] names = isf.GetFileNames(filename);
                for (int i = 0; i < names.Length; i++)
                {
                    if (names[i] == filename)
                    {
                        try
                        {
                            // A failed delete is ignored, so the caller gets no sign that the file
                            // remains.
                            isf.DeleteFile(filename);
                        }
                        catch (IsolatedStorageException)
                        {
                            // ignore
                        }
                    }
                }
            }
        }
        /// <summary>
        /// in zip folder returns true if File exist
        /// </summary>
        /// <param name="dataPath"></param>
        /// <returns></returns>
        public bool IsFileExist(string dataPath)
        {
            // Does not test the zip flag, and returns true for any entry with the exact name,
            // directory entries included. dataPath must contain "data" or Substring throws.
            bool fileExist = false;
            if (!string.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                string removeDataPath = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                // For example, "C:\App\data\ExtraDataParameterModel\..\k.xml" becomes "data\k.xml"
                // and then the entry name "k.xml".
                if (removeDataPath.Contains(Constants.ExtraDataParameterModel))
                {
                    removeDataPath = removeDataPath.Replace(Constants.ExtraDataParameterModel, string.Empty);
                }
                else if (removeDataPath.Contains(Constants.ParameterModel))
                {
                    removeDataPath = removeDataPath.Replace(Constants.ParameterModel, string.Empty);
                }
                string formatedDataPath = (removeDataPath.Contains(Constants.CharBackSlash)) ? removeDataPath.Replace(Constants.CharBackSlash, "/") : removeDataPath;
                formatedDataPath = ResolveParentFolders(formatedDataPath);
                formatedDataPath = formatedDataPath.Contains(Constants.DatawithEscChar) ?
                    formatedDataPath.Replace(Constants.DatawithEscChar, string.Empty) : formatedDataPath;
                ZipEntry compFileEntry = zippedFile[formatedDataPath];
                if (compFileEntry is not null)
                {
                    fileExist = true;
                }
            }
            return fileExist;
        }

        /// <summary>
        /// True only when an entry with the exact converted name exists and is marked as a
        /// directory.
        /// </summary>
        public bool IsDirectoryExist(string dataPath)
        {
            bool fileExist = false;
            if (!string.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                string removeDataPath = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                string formatedDataPath = (removeDataPath.Contains(Constants.CharBackSlash)) ? removeDataPath.Replace(Constants.CharBackSlash, "/") : removeDataPath;
                formatedDataPath = ResolveParentFolders(formatedDataPath);
                formatedDataPath = formatedDataPath.Contains(Constants.DatawithEscChar) ? formatedDataPath.Replace(Constants.DatawithEscChar, string.Empty) : formatedDataPath;
                ZipEntry compFileEntry = zippedFile[formatedDataPath];
                if (compFileEntry is not null && compFileEntry.IsDirectory)
                {
                    fileExist = true;
                }
            }
            return fileExist;
        }

        /// <summary>
        /// Controls in zippedFile contains a directory / folder
        /// </summary>
        /// <param name="dataPath">The path of the file in zippedFile</param>
        /// <returns>is directory exist in zipped file</returns>
        public bool IsDirectory(string dataPath)
        {
            // Unlike IsDirectoryExist, this is a substring test over every entry's text, so any
            // entry whose name contains the converted path, files included, makes it true.
            bool isDirectory = false;
            if (!string.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                string removeDataPath = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                string formatedDataPath = (removeDataPath.Contains(Constants.CharBackSlash)) ? removeDataPath.Replace(Constants.CharBackSlash, "/") : removeDataPath;
                formatedDataPath = ResolveParentFolders(formatedDataPath);
                formatedDataPath = formatedDataPath.Contains(Constants.DatawithEscChar) ? formatedDataPath.Replace(Constants.DatawithEscChar, string.Empty) : formatedDataPath;

                foreach (ZipEntry zipEntry in zippedFile)
                {
                    // For example, the converted path "y" matches "xy/a.xml" and "b/y.xml", as
                    // well as "y/".
                    if (zipEntry.ToString().Contains(formatedDataPath))
                    {
                        isDirectory = true;
                        break;
                    }
                }
            }
            return isDirectory;
        }

        /// <summary>
        /// Deletes the temp files of a brick, or all temp files when the id is empty
        /// </summary>
        public int DeleteTempFiles(string brickFullId)
        {
            // A null id throws on Length. An id that has no temp files listed makes the dictionary
            // indexer throw KeyNotFoundException.
            bool BrickFullIdIsEmpty = false;
            int FilesDeleted = 0;
            if (brickFullId.Length == _iStringZeroLentgh)
            {
                BrickFullIdIsEmpty = true;
            }
            if (BrickFullIdIsEmpty != true)
            {
                foreach (string tempFile in this.TempFile[brickFullId])
                {
                    try
                    {
                        File.Delete(tempFile);
                        // File.Delete does not throw for a missing file, so such paths are still
                        // counted. Only IOException is skipped; other exceptions stop the loop.
                        FilesDeleted++;
                    }
                    catch (IOException)
                    {
                    }
                }
                // The brick's list is dropped even if some deletes failed, so those files are no
                // longer tracked.
                this.TempFile.Remove(brickFullId);
            }
            else
            {
                foreach (KeyValuePair<string, List<string>> values in this.TempFile)
                {
                    List<string> listContent = values.Value;
                    foreach (string valueContent in listContent)
                    {
                        try
                        {
                            File.Delete(valueContent);
                            FilesDeleted++;
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
                // The whole dictionary is cleared after the loop; clearing it inside the loop
                // would break the enumeration.
                this.TempFile.Clear();
            }
            return FilesDeleted;
        }
      
        /// <summary>
        /// Return parent folder path from file path
        /// </summary>
        /// <param name="filePath">Complete path of file which needs to be obtained from</param>
        /// <returns>Folder path</returns>
        /// <summary>
        /// Resolves the "." and ".." folders of a zip entry path ("data/a/b/../c.xml" gives
        /// "data/a/c.xml"), as the file system does for the same path on disk.
        /// </summary>
        private static string ResolveParentFolders(string entryPath)
        {
            // For example, "data/./x/../y.xml" resolves to "data/y.xml". Empty segments from
            // doubled slashes are kept.
            List<string> folders = new List<string>();
            foreach (string folder in entryPath.Split('/'))
            {
                // A ".." with nothing before it is kept as a segment, so "../a" stays "../a", and
                // a later ".." can then remove it.
                if (folder == ".." && folders.Count > 0)
                    folders.RemoveAt(folders.Count - 1);
                else if (folder != ".")
                    folders.Add(folder);
            }
            return string.Join("/", folders);
        }

        /// <summary>
        /// For example, "C:\a\b.xml" has the name "b.xml" at index 5; stepping back over the
        /// separator to 4 gives "C:\a". A bare "b.xml" has index 0 and returns an empty string.
        /// </summary>
        public static string GetFolderPathOfFile(string filePath)
        {
            string remFileName = null;
            FileInfo fileInfo = new FileInfo(filePath);
            int lastFileNameOccuranceIndex = filePath.LastIndexOf(fileInfo.Name);
            if (lastFileNameOccuranceIndex > 0)
            {
                lastFileNameOccuranceIndex--;
            }
            remFileName = filePath.Remove(lastFileNameOccuranceIndex);
            return remFileName;
        }

        /// <summary>
        /// Output layout: a 4-byte count of the uncompressed UTF-8 bytes, in BitConverter's byte
        /// order, then the gzip data, all encoded as Base64. For "abc" the count is 3.
        /// </summary>
        public static string Compress(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            MemoryStream memoryStream = new MemoryStream();
            // leaveOpen is true so the memory stream can still be read after the gzip stream is
            // disposed. Disposing it is what flushes the last compressed block.
            using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
            {
                gZipStream.Write(buffer, 0, buffer.Length);
            }
            // Rewinds so the compressed bytes are read from the start.
            memoryStream.Position = 0;

            byte[] compressedData = new byte[memoryStream.Length];
            memoryStream.Read(compressedData, 0, compressedData.Length);

            byte[] gZipBuffer = new byte[compressedData.Length + 4];
            Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
            // The length prefix is written after the data copy because the two copies cover
            // separate ranges of the buffer.
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
            return Convert.ToBase64String(gZipBuffer);
        }
        /// <summary>
        /// Expects the layout that Compress produces: the length prefix, then gzip data.
        /// </summary>
        public static string Decompress(string compressedText)
        {
            byte[] gZipBuffer = Convert.FromBase64String(compressedText);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The prefix sets the size of the output buffer; if the gzip data ends early, the
                // remaining bytes stay zero and decode as NUL characters.
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                // Only the bytes after the 4-byte prefix go into the stream that the gzip reader
                // decompresses.
                memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);
                byte[] buffer = new byte[dataLength];
                memoryStream.Position = 0;
                using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    // Reads repeatedly, because a single Read call may return fewer bytes than
                    // requested.
                    int totalRead = 0;
                    int read;
                    while (totalRead < buffer.Length && (read = gZipStream.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                    {
                        totalRead += read;
                    }
                }
                // The whole buffer, whose size was set from the prefix, is decoded as UTF-8.
                return Encoding.UTF8.GetString(buffer);
            }
        }
    }
}
