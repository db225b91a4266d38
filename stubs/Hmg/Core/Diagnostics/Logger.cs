// Stand-in for the maker's logging library (Hmg.Core.Diagnostics.Logging): a named logger with the NLog-shaped
// overloads the parts call. A message is formatted only when arguments are given.
using System;
using System.Globalization;

namespace Hmg.Core.Diagnostics.Logging
{
    public class Logger
    {
        public Logger()
            : this("Logger")
        {
        }

        public Logger(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public void Log(LogLevel level, string message, params object[] args)
        {
            Write(level, null, null, message, args);
        }

        public void Log(LogLevel level, Exception exception, string message, params object[] args)
        {
            Write(level, exception, null, message, args);
        }

        public void Trace(string message, params object[] args)
        {
            Write(LogLevel.Trace, null, null, message, args);
        }

        public void Debug(IFormatProvider formatProvider, string message, params object[] args)
        {
            Write(LogLevel.Debug, null, formatProvider, message, args);
        }

        public void Info(string message, params object[] args)
        {
            Write(LogLevel.Info, null, null, message, args);
        }

        public void Info(IFormatProvider formatProvider, string message, params object[] args)
        {
            Write(LogLevel.Info, null, formatProvider, message, args);
        }

        public void Warn(string message, params object[] args)
        {
            Write(LogLevel.Warn, null, null, message, args);
        }

        public void Warn(IFormatProvider formatProvider, string message, params object[] args)
        {
            Write(LogLevel.Warn, null, formatProvider, message, args);
        }

        public void Warn(Exception exception, IFormatProvider formatProvider, string message, params object[] args)
        {
            Write(LogLevel.Warn, exception, formatProvider, message, args);
        }

        public void Error(string message, params object[] args)
        {
            Write(LogLevel.Error, null, null, message, args);
        }

        public void Error(IFormatProvider formatProvider, string message, params object[] args)
        {
            Write(LogLevel.Error, null, formatProvider, message, args);
        }

        public void Error(Exception exception, string message, params object[] args)
        {
            Write(LogLevel.Error, exception, null, message, args);
        }

        public void Fatal(string message, params object[] args)
        {
            Write(LogLevel.Fatal, null, null, message, args);
        }

        private void Write(LogLevel level, Exception exception, IFormatProvider formatProvider, string message, object[] args)
        {
            string text = message;
            if (args != null && args.Length > 0)
            {
                try
                {
                    text = string.Format(formatProvider ?? CultureInfo.InvariantCulture, message, args);
                }
                catch (FormatException)
                {
                    text = message + " " + string.Join(", ", args);
                }
            }
            if (exception != null)
                text += "|" + exception;
            LogManager.Write(Name, level, text);
        }
    }
}
