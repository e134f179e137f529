// Stand-in for the maker's logging framework, which can't be had here: each logger writes its
// messages, with the level and the logger's name, through System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace com.mivenia.framework.common.logging
{
    public interface ILog
    {
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Error(string message);
    }

    public static class LogManager
    {
        public static ILog GetLogger(Type type)
        {
            return new TraceLog(type.Name);
        }

        private class TraceLog : ILog
        {
            private readonly string _name;

            public TraceLog(string name)
            {
                _name = name;
            }

            public void Debug(string message) { Write("DEBUG", message); }
            public void Info(string message) { Write("INFO", message); }
            public void Warn(string message) { Write("WARN", message); }
            public void Error(string message) { Write("ERROR", message); }

            private void Write(string level, string message)
            {
                Trace.WriteLine(level + " " + _name + ": " + message);
            }
        }
    }
}
