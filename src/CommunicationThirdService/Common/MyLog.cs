/*
 * Writes log lines to files named by the current date (yyyy-MM-dd.txt) under AllLog/ExceptionLog,
 * AllLog/ShowInfoLog or AllLog/PushLog, relative to the process's current directory. Each call
 * creates the folder if needed, opens the file for appending, writes one line and closes it. Any
 * I/O failure is swallowed, so logging does not throw to the caller. Instance methods go through
 * the single Instance, while Info, Warn and ShowInfoLog are static.
 */
using System;
using System.IO;

namespace CommunicationThirdService.Common
{
    /// <summary>
    /// 自定义日志类
    /// </summary>
    public class MyLog
    {
        /// <summary>
        /// The only instance, because the constructor is private.
        /// </summary>
        public static readonly MyLog Instance = new MyLog();
        private const string SError = "Error";
        private const string SWarn = "Warn";
        private const string DefaultName = "Info";

        private MyLog()
        { }

        public void Error(string errorStr)
        {
            try
            {
                // ExceptionLog already swallows its own errors, so this catch only covers what
                // escapes it.
                ExceptionLog(errorStr);
            }
            catch (Exception ex_)
            {
                Console.WriteLine(ex_.ToString());
            }
        }

        /// <summary>
        /// Info and Warn both write to the ShowInfoLog file with no level marker, so their lines
        /// look the same.
        /// </summary>
        public static void Info(string infoStr)
        {
            ShowInfoLog(infoStr);
        }

        public static void Warn(string infoStr)
        {
            ShowInfoLog(infoStr);
        }
        public void CommunicationLog(string msg)
        {
            try
            {
                if (!Directory.Exists("AllLog/PushLog"))
                {
                    Directory.CreateDirectory("AllLog/PushLog");
                }
                // The date at the time of the call picks the file, so lines written after midnight
                // go to a new file.
                string logTime = DateTime.Now.ToString("yyyy-MM-dd");
                using (StreamWriter _sw = new StreamWriter("AllLog/PushLog/" + logTime + ".txt", true))
                {
                    // The message follows the timestamp with no separator, and the milliseconds
                    // are not zero-padded: 5 ms prints as ".5" and 50 ms as ".50". Unlike the
                    // other two logs, an empty message still writes a line.
                    _sw.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + "." + DateTime.Now.Millisecond.ToString() + msg);
                    _sw.Dispose();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 异常处理日志
        /// </summary>
        /// <param name="Log"></param>
        public void ExceptionLog(string Log)
        {
            try
            {
                string msg = Log;
                if (!Directory.Exists("AllLog/ExceptionLog"))
                {
                    Directory.CreateDirectory("AllLog/ExceptionLog");
                }
                string logTime = DateTime.Now.ToString("yyyy-MM-dd");
                using (StreamWriter _sw = new StreamWriter("AllLog/ExceptionLog/" + logTime + ".txt", true))
                {
                    // An empty or null message still creates the folder and the file but adds no
                    // line.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        _sw.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + "." + DateTime.Now.Millisecond.ToString() + "错误：  " + msg);
                    }
                    _sw.Dispose();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 界面显示日志
        /// </summary>
        /// <param name="Log">Log</param>
        public static void ShowInfoLog(string Log)
        {
            // Same pattern as ExceptionLog, without the error prefix.
            try
            {
                string msg = Log;
                if (!Directory.Exists("AllLog/ShowInfoLog"))
                {
                    Directory.CreateDirectory("AllLog/ShowInfoLog");
                }
                string logTime = DateTime.Now.ToString("yyyy-MM-dd");
                using (StreamWriter _sw = new StreamWriter("AllLog/ShowInfoLog/" + logTime + ".txt", true))
                {
                    if (!string.IsNullOrEmpty(msg))
                    {
                        _sw.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + "." + DateTime.Now.Millisecond.ToString() + msg);
                    }
                    _sw.Dispose();
                }
            }
            catch
            {

            }
        }
    }
}
