/*
 * Keeps log entries in an in-memory XML document, one LogEntry element per call. The whole
 * document is written to LogFilePath by a one-second timer, on application exit or on FlushLog.
 * Every public logging call, static or instance, goes to the single static instance built by the
 * static constructor. An object made with the five-argument constructor therefore only sets
 * Company, Product, the event source and log, and the file path on that shared state. Appending
 * and saving are serialized on the document's monitor, and failures inside the logger are caught
 * and reported through Trace or the Windows Event Log instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Timers;
using System.Threading;
using System.Windows;
using System.Xml;
using Timer = System.Timers.Timer;
using WDLogUtilities;

namespace WDLog
{
    /// <summary>
    /// The Logger logs messages to a file when the LogFilePath property is set and also writes errors to the Trace (Output Window)
    /// To Use: 
    ///     If using trace, set System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.TextWriterTraceListener("TextBoxTrace.txt"));
    ///     Call Log() whenever you need logging
    /// </summary>    
    public class Logger
    {
        /// <summary>
        /// Each entry stores the severity by name in its Severity attribute through ToString, e.g.
        /// WARNING.
        /// </summary>
        public enum Severity
        {
            INFORMATION,
            WARNING,
            ERROR,
            FATALERROR
        }

        #region Static Members

        /// <summary>
        /// Shared instance behind every public logging method, created by the static constructor
        /// with the parameterless constructor.
        /// </summary>
        static private Logger _logger;
        static private string _LogFilePath;
        static private bool _alsoLogToOutputWindow;

        private XmlDocument _logFile;
        private XmlElement _rootNode;
        private Timer _saveTimer;
        private int _numberOfLogEntries;
        private string _eventSource;
        private string _eventLog;

        static Logger()
        {
            // Runs before Company and Product can be set, so this instance starts with a null
            // event source and log until the five-argument constructor fills them in.
            _logger = new Logger();
            // Static fields start null, so this reads null back, and no file is written until
            // LogFilePath is set.
            _LogFilePath = Logger.LogFilePath;
            _alsoLogToOutputWindow = true;
        }

        #endregion

        #region Constructors

        public Logger()
        {
            _logFile = new XmlDocument();
            // The single root element; Save compares its child count with _numberOfLogEntries to
            // decide whether anything is new.
            _rootNode = _logFile.CreateElement("Logger");
            _logFile.AppendChild(_rootNode);

            // 1000 ms interval; System.Timers.Timer raises Elapsed on a thread-pool thread, so
            // saves can run alongside logging calls, which is why DoLog and Save take locks.
            _saveTimer = new Timer(1000);
            _saveTimer.Elapsed += OnSaveTimerElapsed;

            _numberOfLogEntries = 0;

            // Without a WPF application there is no exit hook, so pending entries then depend on
            // the timer or FlushLog.
            if (Application.Current != null)
            {
                Application.Current.Exit += new ExitEventHandler(OnApplicationExit);
            }

            _eventSource = Company;
            _eventLog = Product;

            _saveTimer.Enabled = true;
        }

        /// <summary>
        /// The program's logger: its entries go through the shared instance's document and save
        /// timer to logFolder\logFileName, and company and product name the Event Log source and log.
        /// </summary>
        public Logger(LogType type, string company, string product, string logFileName, string logFolder)
        {
            // This constructor does not chain to the parameterless one, so this object's own
            // document and timer stay null; it only configures the shared instance, which all of
            // its methods use.
            Company = company;
            Product = product;
            _logger._eventSource = company;
            _logger._eventLog = product;
            // Goes through the LogFilePath setter, so the folder is created if missing; if that
            // fails, the previous path, initially null, is kept and nothing is saved.
            LogFilePath = Path.Combine(logFolder, logFileName);
        }

        #endregion

        #region Properties

        static public string LogFilePath
        {
            get { return _LogFilePath; }

            set
            {
                try
                {
                    // E.g. the value C:\Logs\app.xml gives the directory C:\Logs, which is created
                    // here if absent. A null or malformed path makes FileInfo throw, and the empty
                    // catch swallows the exception.
                    FileInfo fileInfo = new FileInfo(value);

                    if (!fileInfo.Directory.Exists)
                    {
                        Directory.CreateDirectory(fileInfo.Directory.FullName);
                    }

                    // Assigned only after the directory step succeeds, so a failing path leaves
                    // the old value in place.
                    _LogFilePath = value;
                }
                catch
                {
                    // don't log here, could be recursive
                    // this will only really ever happen on initial construction. 
                    // we want to fail silently
                }
            }
        }

        public static string Company
        {
            get;
            set;
        }

        public static string Product
        {
            get;
            set;
        }

        #endregion

        #region Public Methods

        static public void Log(string location, Severity severity, string message, Exception e = null)
        {
            _logger.DoLog(location, severity, message, e);
        }

        static public bool AlsoLogToOutputWindow
        {
            get { return _alsoLogToOutputWindow; }
            set { _alsoLogToOutputWindow = value; }
        }

        public bool LogToOutputWindow
        {
            get { return AlsoLogToOutputWindow; }
            set { AlsoLogToOutputWindow = value; }
        }

        public void Log(string location, string message, Exception e = null)
        {
            // Records the entry at INFORMATION even when an exception is passed.
            _logger.DoLog(location, Severity.INFORMATION, message, e);
        }

        public void Log(string location, string message, Exception e, WDLogMsgType type)
        {
            _logger.DoLog(location, Severity.ERROR, message, e);
        }

        public void LogError(string location, string message, Exception e = null)
        {
            _logger.DoLog(location, Severity.ERROR, message, e);
        }

        public void LogError(string location, string message, Exception e, WDLogMsgType type)
        {
            _logger.DoLog(location, Severity.ERROR, message, e);
        }

        public void LogWarning(string location, string message)
        {
            _logger.DoLog(location, Severity.WARNING, message);
        }

        /// <summary>
        /// Writes the entries waiting for the save timer now.
        /// </summary>
        public void FlushLog()
        {
            _logger.Save();
        }

        #endregion

        #region Private Methods

        private void DoLog(string location, Severity severity, string message, Exception e = null)
        {
            // Both locks are held for the whole build-and-append. Save also takes _logFile, so an
            // entry is never appended while the document is being written out.
            Monitor.Enter(_logFile);
            Monitor.Enter(_rootNode);

            try
            {
                XmlElement element = _logFile.CreateElement("LogEntry");

                if (e == null)
                {
                    AddElementNodes(ref element, location, severity, message, "");
                }
                else
                {
                    // With an exception, the Message attribute becomes message plus a comma and
                    // space plus e.Message, Source becomes e.Source, and the element's text
                    // becomes the stack trace.
                    AddElementNodes(ref element, location, severity, message + ", " + e.Message, e.Source);
                    element.InnerText = e.StackTrace;

                    if (e.InnerException != null)
                    {
                        // Walks the chain outermost first: for e wrapping A wrapping B, the entry
                        // gets two InnerException children, A then B.
                        for (Exception temp = e.InnerException; temp != null; temp = temp.InnerException)
                        {
                            AddExceptionDetails(element, temp);
                        }
                    }
                }

                // Appending raises the child count above _numberOfLogEntries, and that is what
                // makes the next Save write the file.
                _rootNode.AppendChild(element);
            }
            catch (Exception ex)
            {
                string logError = "Logger::DoLog(): Error while logging" + ex.Message;

                Trace.WriteLine(logError);
                LogToEvent(logError, ex);
            }
            finally
            {
                Monitor.Exit(_logFile);
                Monitor.Exit(_rootNode);
            }
        }

        private void AddElementNodes(ref XmlElement element, string location, Severity severity, string message, string value)
        {
            XmlAttribute attribute;

            try
            {
                attribute = _logFile.CreateAttribute("Time");
                // Local time in the current culture's default format.
                attribute.Value = DateTime.Now.ToString();
                // Prepend puts each new attribute first, so the five attributes end up in reverse
                // order of creation: Source, Message, Location, Severity, Time.
                element.Attributes.Prepend(attribute);

                attribute = _logFile.CreateAttribute("Severity");
                attribute.Value = severity.ToString();
                element.Attributes.Prepend(attribute);

                attribute = _logFile.CreateAttribute("Location");
                attribute.Value = location;
                element.Attributes.Prepend(attribute);

                attribute = _logFile.CreateAttribute("Message");
                attribute.Value = message;
                element.Attributes.Prepend(attribute);

                attribute = _logFile.CreateAttribute("Source");
                attribute.Value = value;
                element.Attributes.Prepend(attribute);
            }
            catch (Exception ex)
            {
                string logError = "Logger::AddElementNodes(): Error while adding element nodes" + ex.Message;

                Trace.WriteLine(logError);
                LogToEvent(logError, ex);
            }
        }

        private void AddExceptionDetails(XmlElement parentElement, Exception e)
        {
            try
            {
                XmlElement element = _logFile.CreateElement("InnerException");

                XmlAttribute attribute = _logFile.CreateAttribute("Message");
                attribute.Value = e.Message;
                // Append keeps the order Message then Source on inner exception elements.
                element.Attributes.Append(attribute);

                attribute = _logFile.CreateAttribute("Source");
                attribute.Value = e.Source;
                element.Attributes.Append(attribute);

                element.InnerText = e.StackTrace;
                parentElement.AppendChild(element);
            }
            catch (Exception ex)
            {
                string logError = "Logger::AddExceptionDetails(): Error while adding exception details " + ex.Message;

                Trace.WriteLine(logError);
                LogToEvent(logError, ex);
            }
        }

        private bool Save()
        {
            bool succesfulSaving = true;

            // xml document inner xml is not thread safe so lock it
            Monitor.Enter(_logFile);

            try
            {
                // Writes only when entries were added since the last save: e.g. with 3 saved and 5
                // now present, it writes the whole document and records 5. While no path is set
                // the count is left unchanged, so pending entries are written once a path exists.
                if (_numberOfLogEntries < _rootNode.ChildNodes.Count)
                {
                    if (_LogFilePath != null)
                    {
                        _numberOfLogEntries = _rootNode.ChildNodes.Count;

                        lock (this)
                        {
                            // XmlDocument.Save rewrites the whole file each time rather than
                            // appending to it.
                            _logFile.Save(_LogFilePath);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The full document text is passed as the message, so the Event Log entry carries
                // every entry held in memory.
                LogToEvent(_logFile.InnerXml, e);
                succesfulSaving = false;
            }
            finally
            {
                Monitor.Exit(_logFile);
            }

            return succesfulSaving;
        }

        private void LogToEvent(string errorMessage, Exception e)
        {
            try
            {
                // Adds Message, Source, Target site and Stack trace sections for the exception and
                // then for each inner exception in turn.
                while (e != null)
                {
                    errorMessage = errorMessage + "Message" + "\r\n";
                    errorMessage = errorMessage + e.Message.ToString() + "\r\n\r\n";

                    errorMessage = errorMessage + "Source" + "\r\n";
                    errorMessage = errorMessage + e.Source + "\r\n\r\n";

                    errorMessage = errorMessage + "Target site" + "\r\n";
                    errorMessage = errorMessage + e.TargetSite.ToString() + "\r\n\r\n";

                    errorMessage = errorMessage + "Stack trace" + "\r\n";
                    errorMessage = errorMessage + e.StackTrace + "\r\n\r\n";

                    e = e.InnerException;
                }

                // Creating an event source needs administrative rights; without them this throws,
                // and the empty catch drops the report.
                if (!EventLog.SourceExists(_eventSource))
                {
                    EventLog.CreateEventSource(_eventSource, _eventLog);
                }

                if (EventLog.SourceExists(_eventSource))
                {
                    EventLog eventLog = new EventLog(_eventLog) { Source = _eventSource };
                    eventLog.WriteEntry("An error occurred: " + _eventSource + "\r\n\r\n" + errorMessage, EventLogEntryType.Error);
                }
            }
            catch (Exception)
            {

            }
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Methods that are called when the application closes.
        /// </summary>
        private void OnApplicationExit(object sender, ExitEventArgs e)
        {
            // Stopped first so no further timer saves run after this final one.
            _saveTimer.Enabled = false;

            // save entries waiting to be written to disk before closing application

            Save();
        }

        /// <summary>
        /// Methods that are called when the _saveTimer.Elapsed event is raised
        /// </summary>
        private void OnSaveTimerElapsed(object sender, ElapsedEventArgs e)
        {
              try
            {
                // Saves the shared instance rather than this one; for the shared instance the two
                // are the same object.
                _logger.Save();
            }
            catch (Exception ex)
            {
                string logError = "Logger::OnSaveTimerElapsed(): Error while saving log, Please see EventLog for information. "  + ex.Message;
                Trace.WriteLine(logError);
                LogToEvent(logError, ex);
            }
        }

        #endregion
    }
}
