/*
 * Writes log lines to one text file, keeping only the levels that are enabled. FileLoggerOptions
 * holds the file name, the folder and the level mask. FileLoggerProvider hands the same options
 * object to each FileLogger it creates, so a later change to the options reaches every logger
 * already made. Each public log method passes its level and an optional calling method to Write.
 * Write checks the mask, formats one line and appends it under a lock held by that logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EldaTo
{
    /// <summary>
    /// Log levels a FileLogger writes
    /// </summary>
    [Flags]
    public enum FileLogLevel
    {
        /// <summary>
        /// Each level is a distinct bit, so LogLevels can hold any combination of them; None
        /// enables nothing.
        /// </summary>
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 4,
        Exception = 8,
        SQL = 16
    }

    public interface IFileLoggerOptions
    {
        string FilePath { get; set; }

        string FolderPath { get; set; }

        FileLogLevel LogLevels { get; set; }

        void EnableDefaultLogLevels();
    }

    [ComVisible(false)]
    public class FileLoggerOptions : IFileLoggerOptions
    {
        public string FilePath { get; set; } = "";

        public string FolderPath { get; set; } = "";

        /// <summary>
        /// With the default None, Write drops every message until a caller sets levels or calls
        /// EnableDefaultLogLevels.
        /// </summary>
        public FileLogLevel LogLevels { get; set; } = FileLogLevel.None;

        public void EnableDefaultLogLevels()
        {
            // Turns on all five levels: 1 + 2 + 4 + 8 + 16 = 31.
            LogLevels = FileLogLevel.Info | FileLogLevel.Warning | FileLogLevel.Error | FileLogLevel.Exception | FileLogLevel.SQL;
        }
    }

    public interface IFileLoggerProvider
    {
        IFileLogger CreateLogger();
    }

    [ComVisible(false)]
    public class FileLoggerProvider : IFileLoggerProvider
    {
        private readonly IFileLoggerOptions m_options;

        /// <summary>
        /// Keeps a reference to the caller's options object, so the logger sees later changes to
        /// the path and levels.
        /// </summary>
        public FileLoggerProvider(IFileLoggerOptions options)
        {
            m_options = options;
        }

        public IFileLogger CreateLogger()
        {
            return new FileLogger(m_options);
        }
    }

    public interface IFileLogger
    {
        void LogInfo(string message, params object[] args);

        void LogInfo(MethodBase method, string message, params object[] args);

        void LogWarning(MethodBase method, string message, params object[] args);

        void LogError(MethodBase method, string message, params object[] args);

        void LogException(string message, params object[] args);

        void LogException(MethodBase method, string message, params object[] args);

        void LogSQL(MethodBase method, string message, params object[] args);
    }

    /// <summary>
    /// Appends one line a call to FolderPath/FilePath: time, level, class.method and message
    /// </summary>
    [ComVisible(false)]
    public class FileLogger : IFileLogger
    {
        private readonly IFileLoggerOptions m_options;
        /// <summary>
        /// The lock belongs to this logger, so it orders appends from this logger only; two loggers
        /// writing the same file do not share it.
        /// </summary>
        private readonly object m_lock = new object();

        public FileLogger(IFileLoggerOptions options)
        {
            m_options = options;
        }

        public void LogInfo(string message, params object[] args)
        {
            Write(FileLogLevel.Info, null, message, args);
        }

        public void LogInfo(MethodBase method, string message, params object[] args)
        {
            Write(FileLogLevel.Info, method, message, args);
        }

        public void LogWarning(MethodBase method, string message, params object[] args)
        {
            Write(FileLogLevel.Warning, method, message, args);
        }

        public void LogError(MethodBase method, string message, params object[] args)
        {
            Write(FileLogLevel.Error, method, message, args);
        }

        public void LogException(string message, params object[] args)
        {
            Write(FileLogLevel.Exception, null, message, args);
        }

        public void LogException(MethodBase method, string message, params object[] args)
        {
            Write(FileLogLevel.Exception, method, message, args);
        }

        public void LogSQL(MethodBase method, string message, params object[] args)
        {
            Write(FileLogLevel.SQL, method, message, args);
        }

        /// <summary>
        /// Renders the pairs as {key = value, ...} in the dictionary's enumeration order; an empty
        /// dictionary gives {}.
        /// </summary>
        public string FormatDictionary<TValue>(IDictionary<string, TValue> dict)
        {
            return "{" + string.Join(", ", dict.Select(pair => pair.Key + " = " + pair.Value)) + "}";
        }

        /// <summary>
        /// Renders the items as [a, b, ...]; an empty list gives [].
        /// </summary>
        public string FormatList(List<string> list)
        {
            return "[" + string.Join(", ", list) + "]";
        }

        private void Write(FileLogLevel level, MethodBase method, string message, object[] args)
        {
            // A call passes only if its level bit is set. For example, LogLevels = Info | Error
            // (5) and a Warning (2) give 5 & 2 = 0, so the call returns before any formatting.
            if ((m_options.LogLevels & level) == 0)
            {
                return;
            }

            // A message without arguments is written as it is, even where it holds "{0}"
            string text = (args == null || args.Length == 0) ? message : string.Format(message, args);
            // Without a method the line has no source prefix; with one the prefix is the type name
            // and method name plus a colon, e.g. "FormLayoutManager.StoreLayout: ".
            string source = method == null ? "" : method.DeclaringType.Name + "." + method.Name + ": ";
            // The line holds the local time to the millisecond, the level's enum name in brackets
            // such as [Warning], the source, the text and a closing newline.
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}{4}", DateTime.Now, level, source, text, Environment.NewLine);

            lock (m_lock)
            {
                // An empty folder leaves the file name relative to the current directory, so no
                // directory is created.
                if (m_options.FolderPath != "")
                {
                    // CreateDirectory does nothing when the folder already exists, so calling it
                    // on every write is harmless.
                    Directory.CreateDirectory(m_options.FolderPath);
                }
                // AppendAllText opens, appends to and closes the file on each call, so no handle
                // stays open between lines.
                File.AppendAllText(Path.Combine(m_options.FolderPath, m_options.FilePath), line);
            }
        }
    }
}
