/*
 * Implements IKernel as a small standalone host: a fixed domain id, a files manager created for
 * that id, an informations manager, and a services manager that shares the constructor's log.
 * Relative data and binary paths resolve against the folder of the running executable. Callers can
 * rely only on the manager properties, DomainId and the two path methods, since the database,
 * bitmap, notification and user-level members all throw when reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonTools.IO;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Architecture.States;
using ArchitectureLayer.Informations;
using ArchitectureLayer.Services;
using System.Windows.Forms;
using KernelInterfaces.Architecture;

namespace LocalizationTools.PM.Architecture
{
    /// <summary>
    /// Minimal kernel host. The modules, states and message properties return null, files are read
    /// from disk, and most members throw NotSupportedException.
    /// </summary>
    internal class MyKernel : IKernel
    {
        private readonly ILog log;
        /// <summary>
        /// Being const, this single value both builds the files manager and is returned by
        /// DomainId, so the two always agree.
        /// </summary>
        private const string domainId = "MyDomain";
        /// <summary>
        /// Assigned in the constructor rather than in a field initializer because it needs the log
        /// passed in.
        /// </summary>
        private IServicesManager servicesManager;
        private IFilesManager filesManager = new FilesManager(domainId);
        private readonly IInformationsManager informationsManager = new MyInformationsManager();

        public MyKernel(ILog log)
        {
            this.log = log;
            // The same log instance is kept by the kernel and handed to the services manager; null
            // is not checked here.
            servicesManager = new MyServicesManager(log);
        }

        #region IKernel Members
        /// <summary>
        /// Always null, so any caller reading modules through this kernel must handle a null
        /// manager.
        /// </summary>
        public IModulesManager ModulesManager
        {
            get
            {
                return null;
            }
        }

        public IFilesManager FilesManager
        {
            get
            {
                return this.filesManager;
            }
        }

        public IInformationsManager InformationsManager
        {
            get { return informationsManager; }
        }

        public IServicesManager ServicesManager
        {
            get { return servicesManager; }
        }

        public IStatesManager StatesManager
        {
            get
            {
                return null;
            }
        }

        public IMessageExecutor MessageExecutor
        {
            get { return null; }
        }

        public string DomainId
        {
            get { return domainId; }
        }

        /// <summary>
        /// For example, with the executable at C:\App\tool.exe and "data\strings.xml" passed in,
        /// the result is C:\App\data\strings.xml.
        /// </summary>
        public string GetFullAbsoluteDataPath(IArchitectureElement archiElement, string dataRelativePath)
        {
            // Data paths resolve against the executable's folder; archiElement is ignored.
            FileInfo parent = new FileInfo(Application.ExecutablePath);
            // Path.Combine returns dataRelativePath unchanged when it is already rooted.
            return Path.Combine(parent.Directory.FullName, dataRelativePath);
        }

        /// <summary>
        /// Resolves exactly like data paths: "bin\x.dll" beside C:\App\tool.exe gives
        /// C:\App\bin\x.dll, and a rooted path comes back unchanged.
        /// </summary>
        public string GetFullAbsoluteBinPath(string binRelativePath)
        {
            FileInfo parent = new FileInfo(Application.ExecutablePath);
            return Path.Combine(parent.Directory.FullName, binRelativePath);
        }

        /// <summary>
        /// Every PS3DB read, write and sub-property query on this kernel throws, so code using them
        /// cannot run under this host.
        /// </summary>
        public string ReadPS3DBValue(string relativePath)
        {
            throw new NotSupportedException();
        }

        public bool WritePS3DBValue(string relativePath, string propertyValue)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Throws, so any component that raises architecture updates fails when hosted here.
        /// </summary>
        public void NotifyArchitectureUpdated()
        {
            throw new NotSupportedException();
        }

        public ElementsProvider ElementsProvider
        {
            get { throw new NotSupportedException(); }
        }

        public string GetFullAbsoluteBitmapsPath(string bitmapRelativePath)
        {
            throw new NotSupportedException();
        }

        public string ReadPS3DBValueFromRoot(string path)
        {
            throw new NotSupportedException();
        }

        public Dictionary<string, string> GetPS3DBSubProperties(string propertyName)
        {
            throw new NotSupportedException();
        }

        public List<string> GetPS3DBSubPropertiesKeys(string propertyName)
        {
            throw new NotSupportedException();
        }

        public string SystemTag
        {
            get { throw new NotSupportedException(); }
        }


        /// <summary>
        /// Both accessors throw, so even assigning a level fails.
        /// </summary>
        public UserLevel UserLevel
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Although the type is nullable, the getter throws rather than returning any value, null
        /// included.
        /// </summary>
        public bool? ModuleIdUpdateRequired
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }
}
