using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.IO.IsolatedStorage;
namespace CommonTools.IO
{
    /// <summary>
    /// Gives access to application folders, to data files that may be on disk or inside a zip
    /// archive, to isolated storage copies and to per-brick temp files.
    /// </summary>
    public interface IFilesManager
    {
        string BinFolderAbsolutePath { get; }

        /// <summary>
        /// Returns the created path, or an empty string if creation failed. The path is tracked
        /// under brickFullIdPath.
        /// </summary>
        string CreateTempFile(string fileName, string brickFullIdPath);

        string DataFolderAbsolutePath { get; }

        bool DataFolderZipped { get; }
        
        string BitmapsFolderAbsolutePath { get; }

        #region Temporary Files
        /// <summary>
        /// An empty id deletes every tracked file. Any other id must have been used with
        /// CreateTempFile. Returns the number of deletions performed.
        /// </summary>
        int DeleteTempFiles(string brickFullId);
        #endregion

        /// <summary>
        /// When the data folder is zipped, no schema is attached.
        /// </summary>
        XmlReaderSettings BuildXmlReaderSettings(string schemaPath, ValidationEventHandler validationState);

        /// <summary>
        /// Unzip the file into the data folder.
        /// </summary>
        /// <param name="dataPath"></param>
        void UnzipFile(string dataPath);

        /// <summary>
        /// This will create a file in isolated storage on basis of data path and returns the absolute path of the file. 
        /// Extractfile and extractfiletoisolatedstorage are heavy functions, so avoid calling them frequently.
        /// </summary>
        /// <param name="srcdataPath"></param>
        /// <returns></returns>
        string[] ExtractFileToIsoLatedStorage(string srcdataPath) ;

        /// <summary>
        ///This will create a file in isolated storage on basis of data path and specific file name and returns the absolute path of the file. 
        ///Extractfile and extractfiletoisolatedstorage are heavy functions, so avoid calling them frequently.
        /// </summary>
        /// <param name="srcdataPath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        string[] ExtractFileToIsoLatedStorage(string srcdataPath, string fileName);

        /// <summary>
        /// This function Deletes the extracted file from isolated storage.
        /// </summary>
        /// <param name="filename"> The name of file in isolated file system.</param>
        void DeleteIsolatedStorageFile(string filename);

        XmlReaderSettings BuildXmlReaderSettings(XmlReaderSettings readerSettings, ValidationEventHandler validationState, params string[] absolutSchemaPath);

        /// <summary>
        /// Returns null for a null path when the data is not zipped. Paths must contain "data" when
        /// the data is zipped.
        /// </summary>
        XmlReader BuildXmlReader(string dataPath, XmlReaderSettings readerSettings);

        XmlDocument BuildXmlDocument(string dataPath, XmlDocument document);

        /// <summary>
        /// Disk-style paths of the file entries under the given folder inside the archive.
        /// </summary>
        string[] GetAbsoulteDataPathFromZip(string dataFolderPath);

        string BuildStringReader(string dataPath);

        StreamReader BuildStreamReader(string dataPath);

        /// <summary>
        /// Checks if the file exist in zipfile.
        /// </summary>
        /// <param name="dataPath"></param>
        /// <returns></returns>
        bool IsFileExist(string dataPath);

        /// <summary>
        /// in zip folder returns true if Directory exist
        /// </summary>
        /// <param name="dataPath"></param>
        /// <returns></returns>
        bool IsDirectoryExist(string dataPath);

        /// <summary>
        /// Controls in zippedFile contains a directory / folder
        /// </summary>
        /// <param name="dataPath">The path of the file in zippedFile</param>
        /// <returns>is directory exist in zipped file</returns>
        bool IsDirectory(string dataPath);

        /// <summary>
        /// The stream is empty when the data is not zipped.
        /// </summary>
        MemoryStream BuildMemoryReader(string dataPath);

        /// <summary>
        /// Currently does nothing. The archive stays open for the lifetime of the instance.
        /// </summary>
        void DisposeZipFile();
    }
}
