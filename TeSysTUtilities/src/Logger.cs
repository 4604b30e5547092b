using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Threading;
using CommonTools.IO;

namespace TeSysTUtilities
{
    /// <summary>
    /// Singleton Logger implementation. Provides a centralized logging capability that can be used
    /// throughout the application without requiring an instance of the logger.
    /// </summary>
    public class Logger : ILogger, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Marked volatile so the double-checked lock below never hands out a reference to a Logger
        /// that is not fully built.
        /// </summary>
        private static volatile Logger instance = null;
        /// <summary>
        /// One lock serves both creating the instance and every write to the file, so log lines
        /// from pool threads do not interleave.
        /// </summary>
        private static object syncRoot = new object();
        private TextWriter textWriter;

        private IFilesManager filesManager;

        string LOG_FILE_FULL_PATH = "LogFileFullPath";
        string IS_LOG_ENABLE = "IsLogEnable";

        string SENDER = "Sender";
        string MESSAAGE = "Message";
        string TIME = "Time";

        string LOG_START = "Log Start";
        string LOG_END = "Log End";

        #endregion

        #region Constructor
        /// <summary>
        /// Setup the Log Listener
        /// </summary>
        private Logger()
        {
            this.filesManager = new FilesManager("TeSysT");
            // The file is opened only if logging is enabled when the singleton is first created;
            // turning it on later does not open a writer.
            OpenLog();
        }
        #endregion

        #region Public Members

        /// <summary>
        /// Get Logger instance.
        /// </summary>
        public static Logger Instance
        {
            get
            {
                // The first check skips the lock once the instance exists; the second check inside
                // the lock stops two threads from both creating one.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new Logger();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion

        #region Destructor
        /// <summary>
        /// insures that the finalized method is overriden.
        /// </summary>
        ~Logger()
        {
            // Also writes the end marker and closes the writer; Dispose(false) takes the same path
            // as Dispose(true).
            Dispose(false);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose the Logger Instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            //Take this object off the finalization queue and prevent finalization code from executing twice
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Closes the Logger Instance.
        /// </summary>
        public void Close()
        {
            // Close behaves the same as Dispose.
            Dispose(true);
            //Take this object off the finalization queue and prevent finalization code from executing twice
            GC.SuppressFinalize(this);
        }
        #endregion

        #region ILogger Members

        /// <summary>
        /// Logging API.
        /// </summary>
        /// <param name="sender">The sender of the message to be logged</param>
        /// <param name="message">The message.</param>
        /// <param name="timeStamp">The time stamp of the message.</param>
        public void LogMessage(object sender, string message, DateTime timeStamp)
        {
            // The config file is loaded and parsed on every call, so turning logging off in the
            // config takes effect at once.
            if (IsLogEnable())
            {
                // Writing happens on a pool thread, so entries may reach the file in a different
                // order than the calls were made.
                ThreadPool.QueueUserWorkItem(new WaitCallback(HelpLogMessageCallback), new LogMessage(sender, message, timeStamp));
            }
        }

        private void HelpLogMessageCallback(object state)
        {
            // Anything other than a LogMessage passed as state is silently ignored.
            LogMessage logMessage = state as LogMessage;
            if (logMessage != null)
            {
                HelpLogMessage(logMessage.Sender, logMessage.Message, logMessage.TimeStamp);
            }
        }

        private void HelpLogMessage(object sender, string message, DateTime timeStamp)
        {
            lock (syncRoot)
            {
                // When logging was disabled at start-up the writer is null, so messages are
                // dropped even if logging is later enabled.
                if (textWriter != null)
                {
                    // A null sender is written as an empty string.
                    textWriter.WriteLine(SENDER + " : " + sender);
                    textWriter.WriteLine(MESSAAGE + " : " + message);
                    // Only the time of day is written, not the date.
                    textWriter.WriteLine(TIME + " : " + timeStamp.ToLongTimeString());
                    textWriter.WriteLine("------------------------------------------------------------------------------------------");
                }
            }
        }

        #endregion

        #region ILogger memebers

        private bool IsLogEnable()
        {
            bool isLogEnable = false;

            // When the config cannot be loaded the document is still returned, empty, so the
            // lookup finds nothing and logging stays disabled.
            XmlDocument doc = LoadConfigDocument();
            XmlNode node = doc.SelectSingleNode("//appSettings");

            if (node != null)
            {
                foreach (XmlNode childNode in node)
                {
                    // A child without both a key and a value attribute, such as a comment node, is
                    // skipped.
                    if (childNode.Attributes == null || childNode.Attributes["key"] == null || childNode.Attributes["value"] == null)
                        continue;
                    string key = childNode.Attributes["key"].Value;
                    string value = childNode.Attributes["value"].Value;

                    if (key.Equals(IS_LOG_ENABLE))
                    {
                        // A value that bool.Parse cannot read, such as "yes", throws here.
                        isLogEnable = bool.Parse(value);
                        break;
                    }
                }
            }

            return isLogEnable;
        }

        private string GetLogFilePath()
        {
            // An empty string is returned when no LogFileFullPath key is present.
            string logFilePath = string.Empty;

            XmlDocument doc = LoadConfigDocument();
            XmlNode node = doc.SelectSingleNode("//appSettings");

            if (node != null)
            {
                foreach (XmlNode childNode in node)
                {
                    string key = childNode.Attributes["key"].Value;
                    string value = childNode.Attributes["value"].Value;

                    if (key.Equals(LOG_FILE_FULL_PATH))
                    {
                        logFilePath = value;
                        break;
                    }
                }
            }

            return logFilePath;
        }

        private string GetLogFilePathInCurrentRunningApp()
        {
            // Get the full qualified path of the current running executable.
            string FullPathOfCurrentRunningApp = Assembly.GetExecutingAssembly().Location;
            // Retrieve the folder path
            string FolderPathOfCurrentRunningApp = FullPathOfCurrentRunningApp.Remove(FullPathOfCurrentRunningApp.LastIndexOf(@"\"));

            // The log file always sits next to this assembly; the LogFileFullPath setting is not
            // used for it.
            return FolderPathOfCurrentRunningApp + @"\TeSysTLog.txt";
        }

        private string GetConfigFilePath()
        {
            string path = null;
            // Assumes BinFolderAbsolutePath ends with a separator, since the file name is joined
            // directly onto it.
            if (File.Exists(this.filesManager.BinFolderAbsolutePath.ToString() + "TeSysTUtilities.DLL.config"))
            {
                path = this.filesManager.BinFolderAbsolutePath.ToString() + "TeSysTUtilities.DLL.config";
            }

            // Null when the config file is missing; loading it then fails and is handled by the
            // caller.
            return path;
        }

        private XmlDocument LoadConfigDocument()
        {
            XmlDocument doc = null;
            try
            {
                doc = new XmlDocument();
                // A null resolver stops the loader from fetching external DTDs or entities while
                // reading the config.
                doc.XmlResolver = null;
                doc.Load(GetConfigFilePath());
                return doc;
            }
            catch (System.Exception )
            {
                // On any load failure the new, empty document is returned instead of null.
                return doc;
            }
        }

        #endregion

        #region Helper

        /// <summary>
        /// Closes the log writer and releases any resources it is using.
        /// </summary>
        /// <param name="disposing">True when called from Dispose() and false when called from the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Runs for both disposing and finalizing; the writer is closed in either case.
            CloseLog();
        }

        private void OpenLog()
        {
            if (IsLogEnable())
            {
                if (textWriter == null)
                {
                    // The StreamWriter overwrites any existing file, so each run starts a new log.
                    textWriter = new StreamWriter(GetLogFilePathInCurrentRunningApp());
                    textWriter.WriteLine(LOG_START + " : " + TIME + DateTime.Now.ToLongTimeString());
                    textWriter.WriteLine("------------------------------------------------------------------------------------------");
                }
            }
        }

        private void CloseLog()
        {
            // If logging was turned off after start-up the writer is never closed and the end
            // marker is never written.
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
                            // Set to null so that later messages and repeated disposal skip the
                            // writer.
                            textWriter = null;
                        }
                    }
                    catch (System.Exception )
                    {}
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// An immutable carrier that holds the three values queued to the pool thread.
    /// </summary>
    internal class LogMessage
    {
        #region Fields

        private readonly object sender;
        private readonly string message;
        private readonly DateTime timeStamp;

        public object Sender
        {
            get { return sender; }
        }

        public string Message
        {
            get { return message; }
        }

        public DateTime TimeStamp
        {
            get { return timeStamp; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A message made this way has a null sender, which the writer logs as an empty string.
        /// </summary>
        public LogMessage()
        {
            sender = null;
            message = string.Empty;
            timeStamp = DateTime.Now;
        }

        public LogMessage(object sender, string message, DateTime timeStamp)
        {
            this.sender = sender;
            this.message = message;
            this.timeStamp = timeStamp;
        }

        #endregion
    }
}
