using System.Diagnostics;
using System.Collections.Generic;

namespace ParametersManager.Valorizations.Files
{
    /// <summary>
    /// File implementation.
    ///  This implementation can be used in several context as simple container.
    /// </summary>
    sealed class File : IFile, IFileContent
    {
        #region Fields

        readonly string fileName;
        readonly string version;
        /// <summary>
        /// Elements are kept in insertion order, and that order is the order the encoder sees
        /// through GetContent.
        /// </summary>
        readonly List<FileContentElement> contents;
        /// <summary>
        /// File encoder to use for encode / decode data file.
        /// </summary>
        FileEncoder encoder;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="name">File name.</param>
        /// <param name="version">version.</param>
        public File(string name, string version)
        {
            fileName = name;
            this.version = version;
            contents = new List<FileContentElement>();
        }

        #endregion Constructor

        #region IFileContent Members

        /// <summary>
        /// Add content element inside file.
        /// </summary>
        /// <param name="elementToAdd">Content element.</param>
        public void AddContentElement(FileContentElement elementToAdd)
        {
            contents.Add(elementToAdd);
        }

        /// <summary>
        /// Add several content element inside file.
        /// </summary>
        /// <param name="elements">the elements list to add into file content.</param>
        public void AddContentElements(IEnumerable<FileContentElement> elements)
        {
            contents.AddRange(elements);
        }

        /// <summary>
        /// Set the file encoder to use to transcode data.
        /// </summary>
        /// <param name="fileEncoder"></param>
        public void SetFileEncoder(FileEncoder fileEncoder)
        {
            encoder = fileEncoder;
        }

        /// <summary>
        /// Gives access to the buffer which contains the file content to write.
        /// </summary>
        /// <returns>The buffer which contains the file's data.</returns>
        public byte[] EncodeFileContent()
        {
            // No default encoder exists, so SetFileEncoder must be called before encoding or
            // writing; in release builds a missing encoder throws NullReferenceException.
            Debug.Assert(encoder!=null);
            return encoder.EncodeContent(this);
        }

        /// <summary>
        /// Give a buffer of data to the file in order to maintain its internal content
        /// for future read / write operations.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <returns>True if the data is valid, false otherwise.</returns>
        public bool SetFileContent(byte[] content)
        {
            Debug.Assert(encoder != null);

            // result.
            bool writabled = encoder.CanWriteData(this, content);

            if (writabled)
            {
                // write if valid.
                encoder.WriteInFile(this, content);
            }

            return writabled;
        }

        #endregion

        #region IFile Members

        /// <summary>
        /// Name of the file.
        /// </summary>
        /// <returns>The name of the file.</returns>
        public string GetName()
        {
            return fileName;
        }

        /// <summary>
        /// The version of the file.
        /// </summary>
        /// <returns>the file version.</returns>
        public string GetVersion()
        {
            return version;
        }

        /// <summary>
        /// Returns the file content sequence element.
        /// </summary>
        /// <returns>The file content, containing all element in order.</returns>
        public IList<FileContentElement> GetContent()
        {
            // This returns the live internal list, not a copy, so changes made through it alter
            // the file content directly.
            return contents;
        }
        #endregion
    }
}
