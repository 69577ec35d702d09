// Stands in for the logging infrastructure library. ApiLoggerFactory stands in for the remote log
// service: it writes its entries to a local file instead of sending them.
namespace Dial.Infrastructure.Logging
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error,
        Exception
    }

    public interface ILogger
    {
        void Log(LogLevel level, string message, Exception exception = null);

        void Info(string message) => Log(LogLevel.Info, message);

        void Error(string message) => Log(LogLevel.Error, message);

        void Error(Exception exception, string message) => Log(LogLevel.Exception, message, exception);
    }

    public interface ILoggerFactory
    {
        ILogger Create(string name);

        ILogger CreateForType<T>() => Create(typeof(T).Name);
    }
}

namespace Dial.Infrastructure.Logging.Impl
{
    public class DevNullLogger : ILogger
    {
        public DevNullLogger(string name)
        {
        }

        public void Log(LogLevel level, string message, Exception exception = null)
        {
        }
    }

    public class DevNullLoggerFactory : ILoggerFactory
    {
        public ILogger Create(string name) => new DevNullLogger(name);
    }

    /// <summary>
    /// Appends one line an entry to its file.
    /// </summary>
    public class SimpleTextLoggerFactory : ILoggerFactory
    {
        private static readonly object FileLock = new object();
        private readonly string _file;

        public SimpleTextLoggerFactory(string file)
        {
            _file = file;
        }

        public ILogger Create(string name) => new TextLogger(_file, name);

        private class TextLogger(string file, string name) : ILogger
        {
            public void Log(LogLevel level, string message, Exception exception = null)
            {
                lock (FileLock)
                {
                    System.IO.File.AppendAllText(file,
                        $"{DateTime.Now:s} {level} {name}: {message}{(exception == null ? "" : " " + exception)}{Environment.NewLine}");
                }
            }
        }
    }

    public class LogLevelFilterFactory : ILoggerFactory
    {
        private readonly ILoggerFactory _inner;
        private readonly LogLevel _minimum;

        public LogLevelFilterFactory(ILoggerFactory inner, LogLevel minimum)
        {
            _inner = inner;
            _minimum = minimum;
        }

        public ILogger Create(string name) => new FilterLogger(_inner.Create(name), _minimum);

        private class FilterLogger(ILogger inner, LogLevel minimum) : ILogger
        {
            public void Log(LogLevel level, string message, Exception exception = null)
            {
                if (level >= minimum)
                {
                    inner.Log(level, message, exception);
                }
            }
        }
    }

    public class CompositeLoggerFactory : ILoggerFactory
    {
        private readonly List<ILoggerFactory> _factories;

        public CompositeLoggerFactory(List<ILoggerFactory> factories)
        {
            _factories = factories;
        }

        public ILogger Create(string name) => new CompositeLogger(_factories.Select(f => f.Create(name)).ToList());

        private class CompositeLogger(List<ILogger> loggers) : ILogger
        {
            public void Log(LogLevel level, string message, Exception exception = null)
            {
                loggers.ForEach(l => l.Log(level, message, exception));
            }
        }
    }
}

namespace Dial.Infrastructure.Logging.RemoteLogging
{
    using Dial.Infrastructure.Logging.Impl;

    public class ApiLoggerFactory : ILoggerFactory
    {
        private readonly ILoggerFactory _file;
        private readonly string _prefix;

        public ApiLoggerFactory(string manufacturerName, string application, Guid setupGuid, Version version)
        {
            var path = Path.Combine(Path.GetTempPath(), $"RemoteLog_{manufacturerName}.txt");
            _file = new SimpleTextLoggerFactory(path);
            _prefix = $"{application} {version} {setupGuid}";
        }

        public ILogger Create(string name) => _file.Create($"{_prefix} {name}");
    }
}
