/*
 * Tests loading a remote batch task. The task file names a job setup root, the job's config file
 * is found under that root, and the config's JobRoot joined with the job and batch names gives the
 * scanned images folder. Other tests read and write the batch INFO file and its log, and rewrite
 * single keys in the task and config files while ignoring any leftover .tmp file. Each failure
 * leaves a message that GetLastError returns once.
 */
using System.IO;
using RENMETO.NE.Util;
using Xunit;

namespace RENMETO.Tests
{
    /// <summary>
    /// The task names a job setup root ending in a separator; the job's JOBCFG.info and batch
    /// folder are joined with backslashes, which are plain file name characters here.
    /// </summary>
    public class RemoteBatchTaskTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own temp folder and
        /// freshly written task and config files.
        /// </summary>
        readonly string folder = TestFolder.Create();
        readonly string taskFile;
        readonly string configFile;
        readonly string imagesFolder;
        readonly RemoteBatchTask task = new RemoteBatchTask();

        /// <summary>
        /// {0} is filled with the temp folder, so JobRoot points at its jobs subfolder. KeepBatch,
        /// ExportRoot and Enable are read back in the tests, and [Other] shows which sections
        /// survive a rewrite.
        /// </summary>
        const string Config = "[General]\nJobRoot = {0}/jobs/\nKeepBatch = 0\n[Remote]\nExportRootSelectType = 1\nExportRoot = SERVER1\nEnable = 1\n[Other]\nKey = 1\n";

        public RemoteBatchTaskTests()
        {
            taskFile = Path.Combine(folder, "task.tsk");
            File.WriteAllText(taskFile, "[Task Content]\nJobSetupRootPath = " + folder + "/\nJobName = JobA\nBatchName = B001\n");
            configFile = Path.Combine(folder, "JobA\\JOBCFG.info");
            File.WriteAllText(configFile, string.Format(Config, folder));
            // The images folder is JobRoot joined with JobName and BatchName by a backslash, here
            // folder/jobs/JobA\B001.
            imagesFolder = Path.Combine(folder, "jobs", "JobA\\B001");
            Directory.CreateDirectory(imagesFolder);
        }

        [Fact]
        public void LoadsATaskAndItsJobConfig()
        {
            Assert.True(task.LoadBatchTask(taskFile));
            Assert.Equal("JobA", task.GetJobName());
            Assert.Equal("B001", task.GetBatchName());
            Assert.Equal(configFile, task.GetJobConfigFilename());
            Assert.Equal(imagesFolder, task.GetScannedImagesLocation());
            Assert.Equal("0", task.GetKeepBatch());
            Assert.Equal("SERVER1", task.GetTaskServerName());
            Assert.True(task.OutputTypeIsServer());
            Assert.Equal("JobA", new RemoteBatchTask().GetJobName(taskFile));

            // [Remote] at byte 1000 crosses the end of the reader's first buffer.
            string general = string.Format(Config, folder);
            // The text is cut just before [Remote], padded with semicolons to 999 characters and
            // given a newline, which puts the section header at index 1000.
            general = general.Substring(0, general.IndexOf("[Remote]")).PadRight(999, ';') + "\n";
            File.WriteAllText(configFile, general + Config.Substring(Config.IndexOf("[Remote]")));
            Assert.True(new RemoteBatchTask().LoadBatchTask(taskFile));

            task.SetServerDomainName("https://ne1:443/svc");
            // The scheme and the path are dropped and the host is upper-cased, while the port
            // stays.
            Assert.Equal("NE1:443", task.GetServerDomainName());
        }

        [Fact]
        public void LoadFailsWithAReason()
        {
            Assert.False(task.LoadBatchTask(taskFile + ".missing"));
            Assert.StartsWith("Task File", task.GetLastError());
            // Reading the error clears it.
            Assert.Equal("", task.GetLastError());

            File.WriteAllText(configFile, "[General]\nJobRoot = " + folder + "/jobs/\nKeepBatch = 0\n");
            Assert.False(task.LoadBatchTask(taskFile));
            Assert.Contains("Could not find Remote Batch information", task.GetLastError());

            Directory.Delete(imagesFolder);
            // With both the images folder and the [Remote] section gone, the parse error is the
            // one reported.
            Assert.False(task.LoadBatchTask(taskFile));
            Assert.StartsWith("Error parsing Config file", task.GetLastError());

            // Holding the config open with FileShare.None makes the loader's own open fail for as
            // long as the handle is held.
            using (File.Open(configFile, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.False(task.LoadBatchTask(taskFile));
                Assert.StartsWith("IO Exception", task.GetLastError());
            }

            File.Delete(configFile);
            Assert.False(task.LoadBatchTask(taskFile));
            // Once the config is deleted, the failure comes from the step that builds the config
            // filename.
            Assert.Contains("Could not build Job Config Filename", task.GetLastError());

            File.WriteAllText(taskFile, "[Task Content]\nJobName = JobA\n");
            // JobName alone is not enough: without JobSetupRootPath the name comes back empty.
            Assert.Equal("", task.GetJobName(taskFile));
        }

        [Fact]
        public void BatchStateErrorAndOutputServerInTheInfoFile()
        {
            string info = imagesFolder + "\\info";
            string log = imagesFolder + "\\log";
            File.WriteAllText(info, "batch.state = SCANNED\nbatch.errorstate = NONE\n");
            // SetBatchStatus rewrites both batch.state and batch.errorstate, and the getters read
            // them back.
            Assert.True(task.SetBatchStatus(info, "UPLOADED", "OK"));
            Assert.Equal("UPLOADED", task.GetBatchState(info));
            Assert.Equal("OK", task.GetBatchError(info));
            Assert.Equal("", task.GetBatchState(info + ".missing"));
            Assert.StartsWith("Invalid INFO file", task.GetLastError());

            // Without a log file the INFO file is still rewritten, but the call fails.
            Assert.False(task.SetBatchError(imagesFolder, "first"));
            Assert.Equal("ERROR", task.GetBatchState(info));
            Assert.Equal("PROCESSINGERROR", task.GetBatchError(info));
            File.WriteAllText(log, "");
            // With a log present, the message is appended after a colon and a space.
            Assert.True(task.SetBatchError(imagesFolder, "boom"));
            Assert.EndsWith(": boom", File.ReadAllText(log).Trim());
            // A batch folder that does not exist is expected to return true.
            Assert.True(task.SetBatchError(Path.Combine(folder, "nowhere"), "boom"));

            // The SetBatchOutputServerName calls below take no path, and no task is loaded in this
            // test, so they rely on this call having been made on the same instance.
            task.SetBatchError(imagesFolder, "again");
            Assert.True(task.SetBatchOutputServerName("OUT1"));
            Assert.True(task.SetBatchOutputServerName("OUT2"));
            string text = File.ReadAllText(info);
            Assert.Contains("batch.OutputServerName = OUT2", text);
            // A second name replaces the first line instead of adding another one.
            Assert.DoesNotContain("OUT1", text);
        }

        [Fact]
        public void RewritesJobNameAndJobRoot()
        {
            // Only the JobName line is rewritten, and the later SetJobSetupRootPath check shows
            // JobB carried through.
            Assert.True(task.SetJobName(taskFile, "JobB"));
            Assert.Contains("JobName = JobB", File.ReadAllText(taskFile));
            Assert.False(task.SetJobName(taskFile + ".missing", "JobB"));
            Assert.Contains("does not exist", task.GetLastError());

            Assert.True(task.SetJobRoot(configFile, "/new/root"));
            // The given root is stored with a backslash appended.
            Assert.Contains("JobRoot = /new/root\\", File.ReadAllText(configFile));

            // A temp file left by an earlier failure is not carried into the result.
            File.WriteAllText(configFile + ".tmp", "stale\n");
            Assert.True(task.SetJobRootAndRemoveRemoteOutput(configFile, "/other"));
            string text = File.ReadAllText(configFile);
            Assert.Contains("JobRoot = /other\\", text);
            // The whole [Remote] section goes, keys included, while the [Other] section after it
            // stays.
            Assert.DoesNotContain("[Remote]", text);
            Assert.DoesNotContain("ExportRoot", text);
            Assert.Contains("[Other]", text);
            Assert.DoesNotContain("stale", text);

            // A [Remote] section without its Enable line ends at the next header, which stays.
            File.WriteAllText(configFile, "[General]\nJobRoot = a\n[Remote]\nExportRootSelectType = 1\nExportRoot = S\n[Other]\nKey = 1\n");
            Assert.True(task.SetJobRootAndRemoveRemoteOutput(configFile, "/b"));
            // Only the lines from [Remote] up to the line before [Other] are removed, and every
            // other line comes out unchanged.
            Assert.Equal("[General]\nJobRoot = /b\\\n[Other]\nKey = 1\n", File.ReadAllText(configFile));

            File.WriteAllText(taskFile + ".tmp", "stale\n");
            Assert.True(task.SetJobSetupRootPath(taskFile, "/setups"));
            // JobName is JobB from the first step, and the root again gets a trailing backslash.
            Assert.Equal("[Task Content]\nJobSetupRootPath = /setups\\\nJobName = JobB\nBatchName = B001\n", File.ReadAllText(taskFile));

            File.WriteAllText(configFile, "[General]\nKeepBatch = 0\n");
            Assert.False(task.SetJobRoot(configFile, "/x"));
            Assert.StartsWith("SetJobRoot(", task.GetLastError());
            // A config without a JobRoot key fails, and the file is left exactly as it was.
            Assert.Equal("[General]\nKeepBatch = 0\n", File.ReadAllText(configFile));
        }
    }
}
