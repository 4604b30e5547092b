using ArchitectureLayer.Architecture;

namespace ParametersManager.Valorizations.Files
{
    /// <summary>
    /// Abstract base class for encoding file content, depend on format type.
    /// </summary>
    public abstract class FileEncoder
    {
        #region Setter

        /// <summary>
        /// Set kernel access for searching reference element and constructing element during data decoding.
        /// </summary>
        public IKernel Kernel
        {
            // The property is write-only; derived encoders read the protected field instead, and
            // it stays null until it is set.
            set { kernel = value; }
        }
        #endregion Setter

        #region Functions

        /// <summary>
        /// Encode the file content returning a data buffer of encoded file content.
        /// </summary>
        /// <param name="fileToEncode">file to encode.</param>
        /// <returns>The buffer containing encoded file content.</returns>
        public abstract byte[] EncodeContent(IFileContent fileToEncode);

        /// <summary>
        /// Check if data are writable. Checks if data are compatible with file content.
        /// </summary>
        /// <param name="fileToWriteOn">File that will receive data.</param>
        /// <param name="fileData">Data to write inside file.</param>
        /// <returns>True if the data are writable, false otherwise.</returns>
        public abstract bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData);

        /// <summary>
        /// Write data inside of file.
        /// </summary>
        /// <param name="fileToEncode">The file to write into.</param>
        /// <param name="fileData">Date to write into file.</param>
        /// <remarks>Use method CanWriteData() to check that data are valid before calling this function.</remarks>
        public abstract void WriteInFile(IFileContent fileToEncode, byte[] fileData);
        #endregion Functions

        /// <summary>
        /// Access to kernel.
        /// </summary>
        protected IKernel kernel;
    }
}
