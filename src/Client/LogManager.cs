/*
 * Wraps Unity logging. The static wrappers add a tag and timestamp, send the message to Unity's
 * console and to an optional in-game console delegate. A lazily created persistent instance
 * subscribes to Unity's threaded log event and appends each message to a per-type file under
 * persistentDataPath/log. It rotates a file once it passes 1 MiB. Per-file lock objects serialise
 * appends and moves because that event can fire on any thread.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Client
{
    public class LogManager : MonoBehaviour
    {
        /// <summary>
        /// Payload handed to the console delegate; log carries the tagged string.
        /// </summary>
        public struct ConsoleLogData
        {
            public LogType type;
            public object log;
        }

        public delegate void AddLogInConsoleDelegate(ConsoleLogData logData);

        /// <summary>
        /// First access creates a GameObject and adds this component. Unity runs Awake during
        /// AddComponent, so the event subscription and file paths are ready before the getter
        /// returns.
        /// </summary>
        public static LogManager Singleton
        {
            get
            {
                if (m_LogManager_ == null)
                {
                    m_LogManager_ = new GameObject { name = typeof(LogManager).Name }.AddComponent<LogManager>();
                }
                return m_LogManager_;
            }
        }

        /// <summary>
        /// ClientApp overwrites this from isDebugBuild; when it is false, every wrapper returns
        /// early.
        /// </summary>
        public bool m_IsShowLog = true;

        private static LogManager m_LogManager_ = null;

        private static AddLogInConsoleDelegate m_sAddLogInConsoleDelegate_;

        private static string m_sLogStorePath_ = null;
        private static string[] m_sLogFilePath_ = null;
        /// <summary>
        /// Six rotation counters, one per file path: indexes 0 to 4 follow LogType Error to
        /// Exception, and the last is for Record. They restart at zero on each run.
        /// </summary>
        private static int[] m_sLogFileCount_ = new int[(int)LogType.Exception + 2];
        /// <summary>
        /// Set while OutPutLog runs on the current thread, so messages logged from inside it are not written again.
        /// </summary>
        [ThreadStatic]
        private static bool m_sInOutPutLog_;
        /// <summary>
        /// Keyed by bare file name, which is how GetLogLocker looks them up; the keys match the six
        /// paths built in Awake.
        /// </summary>
        private static Dictionary<string, object> m_sLogFileLocker_ = new Dictionary<string, object>
        {
            { Path.ChangeExtension(LogType.Error.ToString(),"log"), new object() },
            { Path.ChangeExtension(LogType.Assert.ToString(),"log"), new object() },
            { Path.ChangeExtension(LogType.Warning.ToString(),"log"), new object() },
            { Path.ChangeExtension(LogType.Log.ToString(),"log"), new object() },
            { Path.ChangeExtension(LogType.Exception.ToString(), "log"), new object() },
            { Path.ChangeExtension("Record", "log"), new object() },
        };

        /// <summary>
        /// Replaces any earlier delegate rather than adding to it; passing null turns forwarding
        /// off.
        /// </summary>
        public static void SetAddLogInConsoleDelegate(AddLogInConsoleDelegate dele)
        {
            m_sAddLogInConsoleDelegate_ = dele;
        }

        private void Awake()
        {
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
            Application.logMessageReceivedThreaded += OutPutLog;

            m_sLogStorePath_ = Application.persistentDataPath + "/log/";
            // The order must follow LogType's values, because OutPutLog indexes this array with
            // (int)type.
            m_sLogFilePath_ = new string[]{
                Path.ChangeExtension(Path.Combine(m_sLogStorePath_,LogType.Error.ToString()),"log"),
                Path.ChangeExtension(Path.Combine(m_sLogStorePath_,LogType.Assert.ToString()),"log"),
                Path.ChangeExtension(Path.Combine(m_sLogStorePath_,LogType.Warning.ToString()),"log"),
                Path.ChangeExtension(Path.Combine(m_sLogStorePath_,LogType.Log.ToString()),"log"),
                Path.ChangeExtension(Path.Combine(m_sLogStorePath_,LogType.Exception.ToString()),"log"),
                Path.ChangeExtension(Path.Combine(m_sLogStorePath_,"Record"),"log")
            };
        }
        public void Destroy()
        {
            if (m_LogManager_ != null)
            {
                Application.logMessageReceived -= OutPutLog;
                Application.logMessageReceivedThreaded -= OutPutLog;
                UnityEngine.Object.DestroyImmediate(m_LogManager_.gameObject);
                m_LogManager_ = null;
            }
        }

        public static void Log(string o)
        {
            // Unlike the other wrappers, Log is also suppressed outside debug builds.
            if (!Debug.isDebugBuild) return;
            if (!Singleton.m_IsShowLog) return;
            string tag = StringUtils.LinkText("D/[ClientLog]:", System.DateTime.Now.ToString(), ":", o);

            Debug.Log(tag);
            Singleton.AddLogInConsole(LogType.Log, tag);
        }

        public static void LogWarning(string o)
        {
            if (!Singleton.m_IsShowLog) return;
            string tag = StringUtils.LinkText("W/[ClientLog]:", System.DateTime.Now.ToString(), ":", o);

            Debug.LogWarning(tag);
            Singleton.AddLogInConsole(LogType.Warning, tag);
        }

        public static void LogError(string o)
        {
            if (!Singleton.m_IsShowLog) return;
            string tag = StringUtils.LinkText("E/[ClientLog]:", System.DateTime.Now.ToString(), ":", o);

            Debug.LogError(tag);
            Singleton.AddLogInConsole(LogType.Error, tag);
        }

        public static void LogException(System.Exception e)
        {
            if (!Singleton.m_IsShowLog) return;
            string tag = StringUtils.LinkText("FAULT_[ClientLog]:", System.DateTime.Now.ToString(), ":", e.ToString());

            // The original exception goes to Unity, while the console delegate gets the tagged
            // text.
            Debug.LogException(e);
            Singleton.AddLogInConsole(LogType.Exception, tag);
        }

        public static void LogException(string message)
        {
            if (!Singleton.m_IsShowLog) return;
            string tag = StringUtils.LinkText("FAULT_[ClientLog]:", System.DateTime.Now.ToString(), ":", message);

            // The tagged message is wrapped in a new Exception because Debug.LogException takes an
            // exception object.
            Debug.LogException(new Exception(tag));
            Singleton.AddLogInConsole(LogType.Exception, tag);
        }

        private void OutPutLog(string condition, string stackTrace, LogType type)
        {
            if (m_sInOutPutLog_) return;
            m_sInOutPutLog_ = true;
            try
            {
                var time = System.DateTime.Now.ToString();
                var log = string.Format("{0} [{1}] {2}\n{3}\n", time, type.ToString(), condition, stackTrace);

                // LogType runs from Error=0 to Exception=4, so this range admits every type and
                // each message goes to the file at index (int)type.
                if (LogType.Error <= type && type <= LogType.Exception)
                {
                    //Store in the file.
                    DirectoryCreate(m_sLogStorePath_);
                    FileAppendText(m_sLogFilePath_[(int)type], log);

                    var logForCurType = new FileInfo(m_sLogFilePath_[(int)type]);
                    // After each append the file size is checked. Above 1 << 20 = 1,048,576 bytes,
                    // the file is renamed using that type's counter, the counter increments, and
                    // the next append starts a fresh file.
                    if (logForCurType != null && logForCurType.Length > (1 << 20))
                    {
                        FileMove(m_sLogFilePath_[(int)type], Path.ChangeExtension(string.Format("{0}_{1}", Path.ChangeExtension(m_sLogFilePath_[(int)type], string.Empty), m_sLogFileCount_[(int)type]++), "log"));
                    }
                }
            }
            catch (IOException e)
            {
                // Only I/O failures are caught. Logging one re-enters OutPutLog on this thread,
                // which returns at once because the flag is still set.
                LogException(e);
            }
            finally
            {
                m_sInOutPutLog_ = false;
            }
        }

        /// <summary>
        /// Appends to the Record file, the last path, without adding a timestamp, and rotates it by
        /// the same 1 MiB rule using the last counter.
        /// </summary>
        private void OutPutRecordLog(string condition)
        {
            DirectoryCreate(m_sLogStorePath_);
            string log_file = m_sLogFilePath_[m_sLogFilePath_.Length - 1];
            FileAppendText(log_file, condition);

            var logForCurType = new FileInfo(log_file);
            if (logForCurType != null && logForCurType.Length > (1 << 20))
            {
                FileMove(log_file, Path.ChangeExtension(string.Format("{0}_{1}", Path.ChangeExtension(log_file, string.Empty), m_sLogFileCount_[m_sLogFileCount_.Length - 1]++), "log"));
            }
        }

        private void AddLogInConsole(LogType type, object context)
        {
            // Nothing is forwarded until SetAddLogInConsoleDelegate supplies a handler.
            if (m_sAddLogInConsoleDelegate_ == null) return;
            ConsoleLogData data;
            data.type = type;
            data.log = context;
            m_sAddLogInConsoleDelegate_(data);
        }

        private void DirectoryCreate(string dirName)
        {
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }
        }

        private void FileMove(string sourceFileName, string destFileName)
        {
            // Does nothing when the source is missing; the destination folder is created if
            // needed.
            if (!File.Exists(sourceFileName)) return;
            string dirName = Path.GetDirectoryName(destFileName);
            if (!Directory.Exists(dirName)) Directory.CreateDirectory(dirName);
            var locker = GetLogLocker(sourceFileName);
            if (locker != null)
            {
                lock (locker)
                {
                    File.Move(sourceFileName, destFileName);
                }
            }
            else File.Move(sourceFileName, destFileName);
        }

        private void FileAppendText(string fileName, string content)
        {
            var locker = GetLogLocker(fileName);
            if (locker != null)
            {
                lock (locker)
                {
                    File.AppendAllText(fileName, content);
                }
            }
            else File.AppendAllText(fileName, content);
        }

        /// <summary>
        /// Returns a lock only for files directly in the log folder whose names are in the lock
        /// table; other paths get null and are written unlocked. m_sLogStorePath_ ends in "/", so
        /// GetDirectoryName yields the log folder itself to compare against.
        /// </summary>
        private object GetLogLocker(string fileName)
        {
            object locker = null;
            if (!string.Equals(Path.GetDirectoryName(fileName), Path.GetDirectoryName(m_sLogStorePath_))) return locker;
            var path = Path.GetFileName(fileName);
            if (m_sLogFileLocker_.TryGetValue(path, out locker)) return locker;
            return null;
        }
    }
}
