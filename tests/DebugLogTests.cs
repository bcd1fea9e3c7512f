/*
 * Exercises the file logger through the static DebugLog calls and through a DebugLogger instance,
 * each test pointing LogPath into its own random temp folder. DebugLog.LogPath is set through the
 * type, so every test sets it before logging. Dispose deletes the folder with everything written
 * into it.
 */
using System;
using System.IO;
using System.Linq;
using GaldaRex.Valridor.Logging;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class DebugLogTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void LogWithoutExtraDataWritesTheExceptionTextAlone()
        {
            DebugLog.LogPath = Path.Combine(_folder, "app.log");

            DebugLog.LogWithoutExtraData(new Exception("boom"), "raw exc");

            Assert.Equal("raw exc - exception occurred: System.Exception: boom", File.ReadAllText(DebugLog.LogPath));
        }

        [Fact]
        public void RolloverKeepsTheNewestMaxBackupsArchivesBesideTheLogFile()
        {
            string logPath = Path.Combine(_folder, "app.log");
            DebugLogger logger = new DebugLogger { LogPath = logPath, MaxLogFileSize = 10 };
            // Six dated archives already sit beside the log; their names sort by date, so ordinal
            // order is age order.
            for (int day = 1; day <= 6; day++)
            {
                File.WriteAllText(logPath + ".2020010" + day + "-000000", "old");
            }

            // The nineteen-byte write passes MaxLogFileSize of 10, so the log is moved to a new
            // dated archive; of the seven archives the two oldest are deleted, leaving five.
            logger.LogRaw("more than ten bytes");

            string[] archives = Directory.GetFiles(_folder).OrderBy(x => x).ToArray();
            // No live log file remains: its name is a prefix of every archive name, so it would
            // sort first and take index 0.
            Assert.Equal(5, archives.Length);
            Assert.Equal(logPath + ".20200103-000000", archives[0]);
            Assert.Equal("more than ten bytes", File.ReadAllText(archives[4]));
        }

        [Fact]
        public void LogWritesEachSeverityAndDebugOnlyUnderADebugger()
        {
            DebugLog.LogPath = Path.Combine(_folder, "app.log");

            DebugLog.LogInfo("one");
            DebugLog.LogWarning("two");
            DebugLog.LogError(new Exception("boom"), "three");
            DebugLog.LogFatal("four");
            // LogDebug writes only when a debugger is attached, so a normal test run gets five
            // lines from these six calls.
            DebugLog.LogDebug("five");
            DebugLog.LogWithoutExtraData("six ë");

            string[] lines = File.ReadAllLines(DebugLog.LogPath);
            Assert.Equal(5, lines.Length);
            // The first line pins the layout: a timestamp with six fractional digits, an
            // eleven-digit thread id, and the level padded so every level column has the same
            // width.
            Assert.Matches(@"^\d\d-\d\d-\d{4} \d\d:\d\d:\d\d\.\d{6} \| Thread id: \d{11} \| INFO    \| one$", lines[0]);
            Assert.EndsWith("| WARNING | two", lines[1]);
            Assert.EndsWith("| ERROR   | three - exception occurred: System.Exception: boom", lines[2]);
            Assert.EndsWith("| FATAL   | four", lines[3]);
            // LogWithoutExtraData writes the message with no timestamp or level, and the non-ASCII
            // letter survives the round trip through the file.
            Assert.Equal("six ë", lines[4]);
        }
    }
}
