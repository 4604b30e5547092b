/*
 * Writes log entries to a text file beside the executing assembly through a lazily created
 * singleton. An IsLogEnable key in the appSettings of a config file found in the files manager's
 * bin folder gates logging, and this key is read again on each LogMessage call. Entries are queued
 * to the thread pool and written under the lock that also guards singleton creation. Dispose,
 * Close and the finalizer all close the file after writing an end marker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using CommonTools.IO;
using System.Threading;


namespace TeSysUUtilities
{
    public class Logger : ILogger, IDisposable
    {
        #region constants
        /// <summary>
        /// The first two are appSettings key names, matched exactly with Equals; the rest are
        /// labels written into the log lines.
        /// </summary>
        private String LOG_FILE_FULL_PATH = "LogFileFullPath";
        private String IS_LOG_ENABLE = "IsLogEnable";
        private String SENDER = "Sender";
        private String MESSAAGE = "Message";
        private String TIME = "Time";
        private String LOG_START = "Log Start";
        private String LOG_END = "Log End";
        #endregion

        #region members
        /// <summary>
        /// Null when logging was disabled at the moment the singleton was created, or after
        /// CloseLog; HelpLogMessage then writes nothing.
        /// </summary>
        private TextWriter textWriter;
        private IFilesManager filesManager;
        #endregion

        #region singleton implementation

        private static volatile Logger instance = null;
        /// <summary>
        /// Guards both the creation of the singleton and every write to or close of the text
        /// writer.
        /// </summary>
        private static object syncRoot = new Object();

        public static Logger Instance
        {           
            get 
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Checked again inside the lock so that two threads racing on first use
                        // create only one Logger; volatile lets the outer check see a completed
                        // instance.
                        if (instance == null)
                        {
                            instance = new Logger();
                        }
                     }
                }
                return instance;
            }
        }

        private Logger() 
        {            
            // The files manager supplies the bin folder in which the config file is looked up.
            filesManager = new FilesManager("TeSysU");
            // The log file is opened only here, so enabling logging in the config after
            // construction still writes nothing.
            OpenLog();
        }
        #endregion

        #region destructor
        /// <summary>
        /// Also closes the log, so the end marker is written even when Dispose was never called,
        /// provided logging is still enabled.
        /// </summary>
        ~Logger()
        {
            Dispose(false);
        }
        #endregion
        #region ILogger Members


        #region IDisposable members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);            
        }

        /// <summary>
        /// Same effect as Dispose.
        /// </summary>
        public void Close()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
            
        /// <summary>
        /// The config file is loaded and parsed on every call. The entry is then written later on a
        /// pool thread, so the order of calls and the order of writes need not match.
        /// </summary>
        public void LogMessage(Object sender, string message, DateTime timeStamp)
        {
            if (IsLogEnable())
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(HelpLogMessageCallback), new LogMessage(sender,message,timeStamp));
            }   
        }

        private void HelpLogMessageCallback(Object state)
        {
            // Any other state type is ignored.
            LogMessage logMessage = state as LogMessage;

            if (logMessage != null)
            {
                HelpLogMessage(logMessage.Sender, logMessage.Message, logMessage.TimeStamp);
            }
        }

        private void HelpLogMessage(Object sender, string message, DateTime timeStamp)
        {
            lock (syncRoot)
            {
                if (textWriter != null)
                {
                    // A null sender is written as an empty string.
                    textWriter.WriteLine(SENDER + " : " + Convert.ToString(sender));
                    textWriter.WriteLine(MESSAAGE + " : " + message);
                    textWriter.WriteLine(TIME + " : " + timeStamp.ToLongTimeString());
                    textWriter.WriteLine("------------------------------------------------------------------------------------------");
                }
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// A missing or unreadable config file yields an empty document with no appSettings, so
        /// logging is off. A value other than true or false makes Boolean.Parse throw to the
        /// caller.
        /// </summary>
        private bool IsLogEnable()
        {
            bool isLogEnable = false;
            XmlDocument config = LoadConfigDocument();

            //Now read IsLogEnable key from the appSetting part
            XmlNode configFileAppSettings = config.SelectSingleNode("//appSettings");

            if (configFileAppSettings != null)
            {
                foreach (XmlNode currentXmlNode in configFileAppSettings)
                {
                    // Children of appSettings without a key attribute, such as comments, are skipped.
                    if(currentXmlNode.Attributes != null && currentXmlNode.Attributes["key"] != null && currentXmlNode.Attributes["key"].Value.Equals(IS_LOG_ENABLE))
                    {
                        isLogEnable = Boolean.Parse(currentXmlNode.Attributes["value"].Value.ToString());
                        break;
                    }
                }
            }
            return isLogEnable;
        }

        /// <summary>
        /// Returns the LogFileFullPath setting, or an empty string when the key is absent.
        /// </summary>
        private string GetLogFilePath()
        {
            string logFilePath = String.Empty;
            XmlDocument config = LoadConfigDocument();

            //Now read LogFilePath key from the appSetting part
            XmlNode configFileAppSettings = config.SelectSingleNode("//appSettings");

            if (configFileAppSettings != null)
            {
                foreach (XmlNode currentXmlNode in configFileAppSettings)
                {               
                    if(currentXmlNode.Attributes["key"].Value.Equals(LOG_FILE_FULL_PATH))
                    {
                        logFilePath = currentXmlNode.Attributes["value"].Value.ToString();
                        break;
                    }
                }
            }
            return logFilePath;
        }

        private string GetLogFilePathInCurrentRunningApp()
        {
            // Cuts the assembly location at its last backslash: X\bin\A.dll gives X\bin, and the
            // log goes to X\bin\TeSysTLog.txt.
            string path = Assembly.GetExecutingAssembly().Location.Remove(Assembly.GetExecutingAssembly().Location.LastIndexOf("\\"));
         
            return (path + "\\TeSysTLog.txt");
        }

        private string GetConfigFilePath()
        {
            string filePath = null;
            
            // The file name is appended directly, so the bin path must already end with a
            // separator; null is returned when the file is absent.
            if (File.Exists(filesManager.BinFolderAbsolutePath.ToString() + "TeSysUtilities.DLL.config"))
            {
                filePath = filesManager.BinFolderAbsolutePath.ToString()+ "TeSysUtilities.DLL.config";
            }
            return filePath;
        }

        private XmlDocument LoadConfigDocument()
        {
            XmlDocument xmlDoc = null;

            try
            {
                // The document is created before Load, so when Load throws, for example on a null
                // path, an empty document is returned rather than null.
                xmlDoc = new XmlDocument();
                xmlDoc.Load(GetConfigFilePath());
            }
            catch
            {
            }

            return xmlDoc;
        }

        /// <summary>
        /// disposing is not looked at: calls from Dispose and from the finalizer both just close
        /// the log.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            CloseLog();                    
        }

        private void OpenLog()
        {
            // Opening is skipped if a writer already exists.
            if ((IsLogEnable()) && (textWriter == null))
            {
                // This StreamWriter overwrites any earlier file and buffers writes until Close.
                textWriter = new StreamWriter(GetLogFilePathInCurrentRunningApp());
                textWriter.WriteLine(LOG_START + " : " + TIME + DateTime.Now.ToLongTimeString());
                textWriter.WriteLine("------------------------------------------------------------------------------------------");
            }
        }

        private void CloseLog()
        {
            // The end marker is written and the file closed only while the config still enables
            // logging.
            if (IsLogEnable())
            {
                lock (syncRoot)
                {
                    try
                    {
                        if (textWriter != null)
                        {
                            textWriter.WriteLine(LOG_END + " : " + TIME + DateTime.Now.ToLongTimeString());
                            textWriter.WriteLine("------------------------------------------------------------------------------------------");
                            textWriter.Close();
                            // Cleared so that a second Dispose or the finalizer does nothing
                            // further.
                            textWriter = null;
                        }
                    }
                    catch
                    { }
                }
            }
        }
        #endregion
    }
}
