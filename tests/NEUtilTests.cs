/*
 * Exercises the client utility library: the client configuration file with its sync and current
 * server entries, event log writing through the logger, the pound-sign substitution helpers, and
 * version and timestamp comparison on a file record. The configuration test works in the process's
 * current directory and leaves its file there. The logger test first points Mono's local event log
 * at a fresh temp folder through an environment variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using RENMETO.NE.Util;
using Xunit;

namespace RENMETO.Tests
{
    public class NEUtilTests
    {
        [Fact]
        public void ClientConfigurationKeepsBothServersInTheWorkingFolder()
        {
            ClientConfigurationManager.CreateConfigFile("http://sync", "http://current");
            // CreateConfigFile puts the file in a System subfolder of
            // Environment.CurrentDirectory, so ConfigFile depends on the directory the test runner
            // starts in.
            Assert.Equal(Path.Combine(Environment.CurrentDirectory, "System\\NEClient.cfg"), ClientConfigurationManager.ConfigFile);
            ClientConfigurationManager.SetLastSyncServerPath("http://sync2");
            Assert.Equal("http://sync2", ClientConfigurationManager.GetLastSyncServerPath());
            Assert.Equal("http://current", ClientConfigurationManager.GetCurrentServerPath());
            // The file holds exactly two lines, the sync server first, each written as a key, a
            // colon and the URL.
            Assert.Equal(new[] { "SYNCSERVER:http://sync2", "CURRENTSERVER:http://current" }, File.ReadAllLines(ClientConfigurationManager.ConfigFile));

            // A setter keeps the other value that the file holds, not the one last read here.
            File.WriteAllLines(ClientConfigurationManager.ConfigFile, new[] { "SYNCSERVER:http://other", "CURRENTSERVER:http://current" });
            ClientConfigurationManager.SetCurrentServerPath("http://current2");
            Assert.Equal(new[] { "SYNCSERVER:http://other", "CURRENTSERVER:http://current2" }, File.ReadAllLines(ClientConfigurationManager.ConfigFile));
        }

        [Fact]
        public void LoggerWritesEventLogEntries()
        {
            // Mono's local event log stands in for the Windows one.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + TestFolder.Create());
            // LogW takes a message, a source and an event id, and the id 72 is read back below as
            // InstanceId.
            NELogger.LogW("disk low", "NETestSource", 72);
            NELogger.LogE("failed");
            EventLogEntry[] entries = new EventLog(EventLog.LogNameFromSourceName("NETestSource", ".")).Entries.Cast<EventLogEntry>().ToArray();
            EventLogEntry warning = entries.Single(e => e.Source == "NETestSource");
            Assert.Equal("disk low", warning.Message);
            Assert.Equal(EventLogEntryType.Warning, warning.EntryType);
            Assert.Equal(72, warning.InstanceId);
            // LogE is given no source, yet its entry is expected under the source NEClient with
            // NELogger.NELOG_EX as its id.
            EventLogEntry error = entries.Single(e => e.Source == "NEClient");
            Assert.Equal(EventLogEntryType.Error, error.EntryType);
            Assert.Equal(NELogger.NELOG_EX, error.InstanceId);
            // An empty source can't be written; the logger swallows that.
            NELogger.LogI("lost", "", 1);
        }

        [Fact]
        public void PoundSignsAreSubstitutedAndReplaced()
        {
            Assert.Equal("a$%P^&b$%P^&", SpecialCharsHelper.PoundSubstitute("a#b#"));
            Assert.Equal("a#b#", SpecialCharsHelper.PoundReplace("a$%P^&b$%P^&"));
            Assert.Equal("plain", SpecialCharsHelper.PoundSubstitute("plain"));
            Assert.True(SpecialCharsHelper.HasPound("a#"));
            Assert.False(SpecialCharsHelper.HasPoundSubstitute("a#"));
        }

        [Fact]
        public void FileVersionsAndDatesCompare()
        {
            NESFile file = new NESFile();
            file.Version = "1.10";
            Assert.Equal(0, file.compareVersion("1.10"));
            // Parts compare as numbers, not as text: 10 is greater than 9, so 1.10 is newer than
            // 1.9.
            Assert.Equal(1, file.compareVersion("1.9"));
            Assert.Equal(-1, file.compareVersion("2.0.1"));
            Assert.Equal(-1, file.compareVersion("2.0"));
            file.Version = "1.2";
            // With 1.2 against 12, the first parts are 1 and 12, so the result is -1.
            Assert.Equal(-1, file.compareVersion("12"));

            file.TimeStamp = new DateTime(2024, 1, 1, 12, 0, 0);
            // A gap of 10 seconds counts as equal. From 11 seconds on, the result is the stored
            // timestamp minus the argument in ticks, which is negative when the argument is later.
            Assert.Equal(0, file.compareDateEx(file.TimeStamp.AddSeconds(10)));
            Assert.Equal(-TimeSpan.FromSeconds(11).Ticks, file.compareDateEx(file.TimeStamp.AddSeconds(11)));
            Assert.Equal(TimeSpan.FromMinutes(1).Ticks, file.compareDateEx(file.TimeStamp.AddMinutes(-1)));
        }
    }
}
