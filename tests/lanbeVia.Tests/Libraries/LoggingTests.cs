/*
 * Checks the file Logger and the GetProtocolText exception formatting. Each test writes into its
 * own temporary directory, which the constructor creates and Dispose deletes. xUnit builds a new
 * class instance for every test, so no log files are shared between tests. ReadLog joins every
 * file in the directory, so lines that roll over into more than one file are still found.
 */
using System;
using System.IO;
using System.Linq;
using BRATEDOR.Common.Logging;
using Xunit;

namespace lanbeVia.Tests.Libraries
{
    public class LoggingTests : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "lanbeVia-log-" + Guid.NewGuid().ToString("N"));

        public LoggingTests() => Directory.CreateDirectory(_directory);

        public void Dispose() => Directory.Delete(_directory, true);

        /// <summary>
        /// All files are read, not just app.log, so lines moved into rolled-over files are counted.
        /// </summary>
        private string ReadLog() => string.Join("\n", Directory.GetFiles(_directory).Select(File.ReadAllText));

        private static Exception Thrown(Exception exception)
        {
            // Throwing and catching the exception fills in its stack trace, so the StackTrace
            // detail has something to print.
            try { throw exception; }
            catch (Exception e) { return e; }
        }

        [Fact]
        public void LoggerWritesMessagesAndExceptionsToTheFile()
        {
            // Level 0 keeps every line, and 1 << 20 (1 MiB) is far above what this test writes.
            var logger = new Logger(new FileLoggerParams(Path.Combine(_directory, "app.log"), 0, 1 << 20));
            logger.WriteInfo("started");
            logger.WriteError("rebook failed", new InvalidOperationException("boom", new ArgumentException("bad id")));
            logger.Dispose();

            var text = ReadLog();
            Assert.Contains("started", text);
            Assert.Contains("rebook failed", text);
            Assert.Contains("boom", text);
            // An inner exception is logged with its type and its HResult in hex.
            Assert.Contains("[ArgumentException(0x80070057)] bad id", text);
        }

        [Fact]
        public void NoLineIsLostWhenTheFileIsFullWithinOneSecond()
        {
            // The 2000-byte limit is small on purpose. Each line is "line NNN " plus 80 x's, 89
            // characters, so 100 lines come to about 8900 bytes and fill the file several times in
            // quick succession.
            var logger = new Logger(new FileLoggerParams(Path.Combine(_directory, "app.log"), 0, 2000, System.Text.Encoding.UTF8, TimeSpan.FromDays(2), 100));
            for (var i = 0; i < 100; i++)
                logger.WriteInfo($"line {i:000} " + new string('x', 80));
            logger.Dispose();

            var text = ReadLog();
            // Each numbered line must appear somewhere across all the files.
            Assert.All(Enumerable.Range(0, 100), i => Assert.Contains($"line {i:000} ", text));
        }

        [Fact]
        public void LinesBelowTheProtocolLevelAreDropped()
        {
            // ProtocolLevel is on the old scale: Info 1, Warning 5, Error 10.
            var logger = new Logger(new FileLoggerParams(Path.Combine(_directory, "app.log"), 5, 1 << 20));
            logger.WriteInfo("info line");
            logger.WriteWarning("warning line");
            logger.WriteError("error line");
            logger.Dispose();

            var text = ReadLog();
            Assert.DoesNotContain("info line", text);
            Assert.Contains("warning line", text);
            Assert.Contains("error line", text);
        }

        [Fact]
        public void ProtocolTextListsMessageLinesAndInnerExceptions()
        {
            var exception = new InvalidOperationException("first\nsecond", new ArgumentException("bad id"));

            // Four lines come out: the caller's text, the message's two lines, and the inner
            // exception.
            var lines = exception.GetProtocolText(false, "rebook failed", ExceptionProtocolDetails.None).Split(Environment.NewLine);

            Assert.Equal(4, lines.Length);
            Assert.Equal("rebook failed", lines[0]);
            // The first message line carries a prefix before " first"; its width is measured here
            // for the next check.
            Assert.EndsWith(" first", lines[1]);
            // A continuation line starts with '|', then blanks as wide as the version prefix.
            Assert.Equal("|" + new string(' ', lines[1].Length - " first".Length) + " second", lines[2]);
            // The inner exception line begins with a single space before its type and HResult.
            Assert.Equal(" [ArgumentException(0x80070057)] bad id", lines[3]);
        }

        [Theory]
        [InlineData(ExceptionProtocolDetails.None, false, false)]
        [InlineData(ExceptionProtocolDetails.StackTrace, false, true)]
        [InlineData(ExceptionProtocolDetails.All, true, true)]
        public void DetailsAreAddedOnlyForTheirFlags(ExceptionProtocolDetails details, bool help, bool stackTrace)
        {
            var exception = Thrown(new InvalidOperationException("boom") { HelpLink = "HELP-42" });

            var text = exception.GetProtocolText(false, details);

            // With these flags, the help link appears only for All, and the stack trace for
            // StackTrace and All.
            Assert.Equal(help, text.Contains("Help:       HELP-42"));
            Assert.Equal(stackTrace, text.Contains("StackTrace: "));
        }
    }
}
