/*
 * Writes timestamped log lines to a file and to the trace listeners. Each level method builds its
 * text with Format and hands the level and text to Write. Write stamps the line and, under one
 * lock, sends it to Trace and appends it to the file. LogMessageBuilder assembles multi-line text
 * for Debug(Action) using the same Format. ExecutionLogger logs a start line when created and an
 * end line with the elapsed milliseconds on Dispose, so a using block around an operation yields
 * both lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace com.aldalin.brasalor.Commons.Logging
{
    /// <summary>
    /// Static log of the application: each message goes, with its time, level and thread, to the log file
    /// (Logs\&lt;program&gt;.log beside the program) and to the trace listeners.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Held while writing, so lines from concurrent threads reach the file and the listeners
        /// whole and in the same order.
        /// </summary>
        private static readonly object SyncRoot = new object();

        private static string filePath;

        /// <summary>Full path of the log file; set it to write elsewhere.</summary>
        public static string FilePath
        {
            get
            {
                // The default is computed on first read and cached; assigning null makes the next
                // read compute it again.
                if (filePath == null)
                {
                    var assembly = System.Reflection.Assembly.GetEntryAssembly();
                    // GetEntryAssembly can return null, and the name then falls back to
                    // "application"; for a program named Foo the path is
                    // BaseDirectory\Logs\Foo.log.
                    var name = assembly != null ? assembly.GetName().Name : "application";
                    filePath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"), name + ".log");
                }
                return filePath;
            }
            set { filePath = value; }
        }

        public static void Trace(string format, params object[] args)
        {
            Write("TRACE", Format(format, args));
        }

        public static void Debug(string format, params object[] args)
        {
            Write("DEBUG", Format(format, args));
        }

        /// <summary>
        /// No level filter exists, so the callback runs on every call.
        /// </summary>
        public static void Debug(Action<LogMessageBuilder> build)
        {
            var builder = new LogMessageBuilder();
            build(builder);
            Write("DEBUG", builder.ToString());
        }

        public static void Info(string format, params object[] args)
        {
            Write("INFO", Format(format, args));
        }

        public static void Error(Exception exception)
        {
            // Convert.ToString gives the exception's type, message and stack trace, and an empty
            // string for null.
            Write("ERROR", Convert.ToString(exception));
        }

        public static void Error(string format, params object[] args)
        {
            Write("ERROR", Format(format, args));
        }

        internal static string Format(string format, object[] args)
        {
            // A null format logs an empty message, and with no arguments the format is returned
            // untouched, so braces in a plain message are safe.
            if (format == null) return string.Empty;
            if (args == null || args.Length == 0) return format;
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                // Mismatched placeholders don't throw: Format("{0} {1}", 5) gives "{0} {1} 5".
                return format + " " + string.Join(" ", args);
            }
        }

        private static void Write(string level, string message)
        {
            // The time is taken before the lock, so under contention a line may land after one
            // with a later time. The level is padded to five characters so that messages line up.
            var line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2,-5} {3}",
                DateTime.Now, Thread.CurrentThread.ManagedThreadId, level, message);
            lock (SyncRoot)
            {
                // Trace goes first, so the listeners still get the line when the file write fails.
                System.Diagnostics.Trace.WriteLine(line);
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                    // IO and access errors are dropped, so a locked or read-only log file does not
                    // make a log call throw.
                    File.AppendAllText(FilePath, line + Environment.NewLine, Encoding.UTF8);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }

    /// <summary>Collects the lines of one multi-line log message.</summary>
    public class LogMessageBuilder
    {
        private readonly StringBuilder builder = new StringBuilder();

        public LogMessageBuilder Append(string format, params object[] args)
        {
            builder.Append(Log.Format(format, args));
            return this;
        }

        public LogMessageBuilder AppendFormat(string format, params object[] args)
        {
            // Same as Append: neither method adds a line break.
            return Append(format, args);
        }

        public LogMessageBuilder AppendLine()
        {
            builder.AppendLine();
            return this;
        }

        public LogMessageBuilder AppendLine(string format, params object[] args)
        {
            builder.AppendLine(Log.Format(format, args));
            return this;
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }

    /// <summary>
    /// Logs the start of an operation and, on Dispose, its end with the time it took and the messages
    /// appended meanwhile.
    /// </summary>
    public class ExecutionLogger : IDisposable
    {
        private readonly string operation;

        private readonly Stopwatch stopwatch;

        private readonly StringBuilder messages = new StringBuilder();

        private ExecutionLogger(string operation)
        {
            this.operation = operation;
            // The stopwatch starts after Start has written its line, so that write is not counted
            // in the elapsed time.
            stopwatch = Stopwatch.StartNew();
        }

        public static ExecutionLogger Start(string operation, string description = null)
        {
            // The description, when given, goes in parentheses after the start word.
            Log.Debug("{0}: начало{1}", operation, string.IsNullOrEmpty(description) ? string.Empty : " (" + description + ")");
            return new ExecutionLogger(operation);
        }

        public ExecutionLogger AppendMessage(string format, params object[] args)
        {
            // Each message starts with a line break, so in the end line every message sits on its
            // own line below the header.
            messages.AppendLine().Append(Log.Format(format, args));
            return this;
        }

        public void Dispose()
        {
            stopwatch.Stop();
            Log.Debug("{0}: завершено за {1} мс{2}", operation, stopwatch.ElapsedMilliseconds, messages);
        }
    }
}
