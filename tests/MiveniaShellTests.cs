/*
 * Tests miveniaShell's static methods on real files in a fresh temporary directory, collecting
 * Trace output in a StringWriter so logged lines can be matched. xUnit builds a new instance for
 * each test, so each test gets its own directory and listener, and Dispose removes both.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace com.mivenia.shell.tests
{
    /// <summary>One class: Trace listeners and the methods' warning flags are process-wide.</summary>
    public class MiveniaShellTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
        private readonly StringWriter _log = new StringWriter();
        private readonly TextWriterTraceListener _listener;

        public MiveniaShellTests()
        {
            _listener = new TextWriterTraceListener(_log);
            Trace.Listeners.Add(_listener);
        }

        public void Dispose()
        {
            // Trace.Listeners is shared by the whole process; without this removal, listeners of
            // finished tests would keep collecting output.
            Trace.Listeners.Remove(_listener);
            Directory.Delete(_dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void GetLinkedApplicationFollowsExecuteBitAndScriptLine()
        {
            Assert.Equal("/bin/sh", miveniaShell.GetLinkedApplication(Write("run.sh", "#!/bin/sh\necho\n")));
            // Relies on a Unix-like machine where /bin/ls is present.
            Assert.True(miveniaShell.IsApplicationLinked("/bin/ls"));

            string text = Write("plain.txt", "text");
            Assert.Equal("", miveniaShell.GetLinkedApplication(text));
            Assert.False(miveniaShell.IsApplicationLinked(text));
            Assert.Equal("", miveniaShell.GetLinkedApplication(Path.Combine(_dir, "none.txt")));
        }

        [Fact]
        public void IsSymbolicLinkIsTrueForLinkOnly()
        {
            string target = Write("target.txt", "x");
            string link = Path.Combine(_dir, "link");
            File.CreateSymbolicLink(link, target);

            Assert.True(miveniaShell.IsSymbolicLink(link));
            Assert.False(miveniaShell.IsSymbolicLink(target));
        }

        [Fact]
        public void FirstFailureLogsAtWarnLaterOnesAtDebug()
        {
            // The parent folder does not exist, so the call fails; the test expects false rather
            // than an exception.
            string missing = Path.Combine(_dir, "none", "file");

            Assert.False(miveniaShell.IsSymbolicLink(missing));
            Assert.False(miveniaShell.IsSymbolicLink(missing));

            // Only the first failure in the process is expected at WARN, so this holds only while
            // no earlier test has made IsSymbolicLink fail.
            Assert.Matches(@"^WARN miveniaShell: Fehler in IsSymbolicLink: .*\nDEBUG miveniaShell: Fehler in IsSymbolicLink: ", _log.ToString());
        }

        [Fact]
        public void GetVideoAttributesReadsVideoGivesFalseForTextAndRethrows()
        {
            // tiny.mp4 must be in the test output directory.
            FileInfo video = new FileInfo(Path.Combine(AppContext.BaseDirectory, "tiny.mp4"));
            Assert.True(miveniaShell.GetVideoAttributes(video, out string duration, out string width, out string height));
            Assert.Equal(("00:00:03", "64", "48"), (duration, width, height));

            Assert.False(miveniaShell.GetVideoAttributes(new FileInfo(Write("notes.txt", "text")), out duration, out width, out height));

            FileInfo missing = new FileInfo(Path.Combine(_dir, "none", "a.mp4"));
            // Unlike the text file, a missing file's failure is expected to escape, after a
            // warning has been logged.
            Assert.ThrowsAny<Exception>(() => miveniaShell.GetVideoAttributes(missing, out _, out _, out _));
            Assert.Contains("WARN miveniaShell: Fehler in GetVideoAttributes", _log.ToString());
        }
    }
}
