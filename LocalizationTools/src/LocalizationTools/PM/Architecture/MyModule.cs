/*
 * Implements IArchitectureElementOwner with constant identity: Id and FullId return equal
 * constants, port registration calls discard their arguments, the data folder path is empty, and
 * error notification throws.
 */
using System;
using ArchitectureLayer.Architecture;

namespace LocalizationTools.PM.Architecture
{
    internal class MyModule :IArchitectureElementOwner
    {
        #region IArchitectureElementOwner Members
        /// <summary>
        /// FullId and Id hold the same text, so code comparing the two finds them equal.
        /// </summary>
        private const string fullId = "Dummy";
        private const string id = "Dummy";

        public string Id
        {
            get { return id; }
        }

        public string FullId
        {
            get { return fullId; }
        }

        public void RegisterConsumedPort(string architectureElementId, string consumedPortId, Type consumedportType)
        {
        }

        public void RegisterProvidedPort(string architectureElementId, string providedPortId, IFunctionalPort providedPort)
        {
        }

        public void UnregisterConsumedPorts(string architectureElementId)
        {
        }

        public void UnregisterProvidedPorts(string architectureElementId)
        {
        }

        public string DataFolderRelativePath
        {
            // Path.Combine with this empty value returns the other path unchanged.
            get { return string.Empty; }
        }
        #endregion
        #region IProvidedPortOwner Members

        /// <summary>
        /// The only member of this class that throws; every other member returns quietly.
        /// </summary>
        public void NotifyErrorMessage(ArchitectureLayer.Architecture.ErrorMessage errorMessage)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
