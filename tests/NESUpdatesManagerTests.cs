/*
 * Tests NESUpdatesManager's catalog of setup files. ProcessUpdates walks a setups tree and writes
 * the catalog XML into the given folder. GetVersionForSetupRef reads, increments or adds a file's
 * version, and MarkAsDelete sets it to "DELETED". Because setup files are given by path, each test
 * creates the matching "Setups\dir\name" file in its folder. Failures return "-1" or false and
 * leave a code and message, each cleared once read.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using RENMETO.NE.Util;
using RENMETO.NE.Util.XML;
using Xunit;

namespace RENMETO.Tests
{
    /// <summary>
    /// The manager splits paths at backslashes, as on Windows. Here a backslash is a plain file
    /// name character, so each entry below the setups folder is named "\name", and a setup file
    /// is the one file "Setups\JobSetups\name.zip".
    /// </summary>
    public class NESUpdatesManagerTests
    {
        readonly string folder = TestFolder.Create();
        readonly NESUpdatesManager manager = new NESUpdatesManager();
        readonly string catalog;

        public NESUpdatesManagerTests()
        {
            // The catalog sits directly in the test folder, joined with a backslash as the manager
            // joins its paths.
            catalog = folder + "\\" + manager.GetUpdateFilename();
        }

        static string Entry(string parent, string name)
        {
            // The leading backslash makes the name start with one, so the manager sees it as its
            // own path segment.
            return Path.Combine(parent, "\\" + name);
        }

        static void Touch(string file)
        {
            File.WriteAllText(file, "");
        }

        /// <summary>
        /// JobSetups holds two zips, a .txt file the catalog must skip, and nested Shuffle and Deep
        /// folders with one zip each; the '#' in "a#1.zip" checks how names are escaped.
        /// </summary>
        string Setups()
        {
            string setups = Path.Combine(folder, "setups");
            string job = Directory.CreateDirectory(Entry(setups, "JobSetups")).FullName;
            Touch(Entry(job, "a#1.zip"));
            Touch(Entry(job, "b.zip"));
            Touch(Entry(job, "notes.txt"));
            string shuffle = Directory.CreateDirectory(Entry(job, "Shuffle")).FullName;
            Touch(Entry(shuffle, "c.zip"));
            Touch(Entry(Directory.CreateDirectory(Entry(shuffle, "Deep")).FullName, "d.zip"));
            Touch(Entry(Directory.CreateDirectory(Entry(setups, "PageSetups")).FullName, "p.zip"));
            return setups;
        }

        string SetupFile(string directory, string name)
        {
            // One file whose name holds the backslashes, e.g. "Setups\JobSetups\a#1.zip", which
            // the manager splits into directory and file name.
            string file = Path.Combine(folder, "Setups\\" + directory + "\\" + name);
            Touch(file);
            return file;
        }

        [Fact]
        public void ProcessUpdatesCatalogsEachSetupFolderOnce()
        {
            Assert.True(manager.ProcessUpdates(Setups(), folder));
            NESSetups ns = ObjectXMLSerializer<NESSetups>.Load(catalog);
            Assert.Equal(new[] { "JobSetups", "PageSetups" }, ns.arrNESSetups.Cast<NESSetup>().Select(s => s.Directory).OrderBy(d => d));
            NESSetup job = ns.arrNESSetups.Cast<NESSetup>().Single(s => s.Directory == "JobSetups");
            // '#' is stored as "$%P^&", so "a#1.zip" becomes "a$%P^&1.zip"; every new file starts
            // at version "0", and notes.txt is absent.
            Assert.Equal(new[] { "a$%P^&1.zip", "b.zip" }, job.arrFiles.Cast<NESFile>().Select(f => f.Name).OrderBy(n => n));
            Assert.All(job.arrFiles.Cast<NESFile>(), f => Assert.Equal("0", f.Version));
            // Folders nest: JobSetups lists Shuffle, which lists Deep as a subfolder, each with
            // its own files.
            NESFolder shuffle = (NESFolder)job.arrJobFolders.Cast<NESFolder>().Single();
            Assert.Equal("Shuffle", shuffle.FolderName);
            Assert.Equal("c.zip", ((NESFile)shuffle.arrFiles[0]).Name);
            NESFolder deep = (NESFolder)shuffle.arrSubFolders[0];
            Assert.Equal("Deep", deep.FolderName);
            Assert.Equal("d.zip", ((NESFile)deep.arrFiles[0]).Name);

            // Overwriting the catalog and running again shows that an existing catalog is left
            // untouched while the call still returns true.
            File.WriteAllText(catalog, "kept");
            Assert.True(manager.ProcessUpdates(Setups(), folder));
            Assert.Equal("kept", File.ReadAllText(catalog));
        }

        [Fact]
        public void GetVersionForSetupRefReadsIncrementsAndAddsVersions()
        {
            manager.ProcessUpdates(Setups(), folder);
            string a = SetupFile("JobSetups", "a#1.zip");
            // false reads the version; true increments, saves and returns the new value, so 0 is
            // followed by 1 and 2, and a read then gives 2.
            Assert.Equal("0", manager.GetVersionForSetupRef(catalog, a, false));
            Assert.Equal("1", manager.GetVersionForSetupRef(catalog, a, true));
            Assert.Equal("2", manager.GetVersionForSetupRef(catalog, a, true));
            Assert.Equal("2", manager.GetVersionForSetupRef(catalog, a, false));

            // Two threads incrementing the same entry lose no update.
            Thread[] threads = Enumerable.Range(0, 2).Select(t => new Thread(() =>
            {
                for (int k = 0; k < 10; k++)
                    new NESUpdatesManager().GetVersionForSetupRef(catalog, a, true);
            })).ToArray();
            Array.ForEach(threads, t => t.Start());
            Array.ForEach(threads, t => t.Join());
            // 2 plus two threads times 10 increments gives 22, each made through its own manager,
            // so no in-memory state is shared between them.
            Assert.Equal("22", manager.GetVersionForSetupRef(catalog, a, false));

            // A file new to a known directory is added at 1 and saved.
            string n = SetupFile("PageSetups", "new.zip");
            // A zip new to a known directory is added at version 1 even on a read, and the second
            // read finds it saved at 1.
            Assert.Equal("1", manager.GetVersionForSetupRef(catalog, n, false));
            Assert.Equal("1", manager.GetVersionForSetupRef(catalog, n, false));

            Assert.True(manager.MarkAsDelete(catalog, a));
            Assert.True(manager.MarkAsDelete(catalog, SetupFile("JobSetups", "b.zip")));
            NESSetup job = ObjectXMLSerializer<NESSetups>.Load(catalog).arrNESSetups.Cast<NESSetup>().Single(s => s.Directory == "JobSetups");
            Assert.All(job.arrFiles.Cast<NESFile>(), f => Assert.Equal("DELETED", f.Version));
            // A file marked deleted restarts at version 1 when incremented.
            Assert.Equal("1", manager.GetVersionForSetupRef(catalog, SetupFile("JobSetups", "b.zip"), true));
        }

        [Fact]
        public void GetVersionForSetupRefRefusesWithAnErrorCode()
        {
            manager.ProcessUpdates(Setups(), folder);
            // A file missing from the catalog's directory gives "-1" and NELOG_CS_RA7; the code
            // then reads 0 and the message empty.
            Assert.Equal("-1", manager.GetVersionForSetupRef(catalog, Path.Combine(folder, "Setups\\JobSetups\\missing.zip"), false));
            Assert.Equal(NELogger.NELOG_CS_RA7, manager.GetLastErrorCode());
            Assert.Equal(0, manager.GetLastErrorCode());
            Assert.Contains("Setup does not exist", manager.GetLastError());
            Assert.Equal("", manager.GetLastError());

            // A directory the catalog does not know gives NELOG_CS_RA5.
            Assert.Equal("-1", manager.GetVersionForSetupRef(catalog, SetupFile("Unknown", "x.zip"), false));
            Assert.Equal(NELogger.NELOG_CS_RA5, manager.GetLastErrorCode());

            string single = Path.Combine(folder, "Single\\x.zip");
            Touch(single);
            // A path of folder and name only, without the directory level, gives NELOG_CS_RA6.
            Assert.Equal("-1", manager.GetVersionForSetupRef(catalog, single, false));
            Assert.Equal(NELogger.NELOG_CS_RA6, manager.GetLastErrorCode());

            // A missing catalog file gives NELOG_CS_RA4.
            Assert.Equal("-1", manager.GetVersionForSetupRef(folder + "\\none.xml", SetupFile("JobSetups", "b.zip"), false));
            Assert.Equal(NELogger.NELOG_CS_RA4, manager.GetLastErrorCode());

            // Unlike GetVersionForSetupRef, MarkAsDelete does not add an unlisted file; it fails
            // with the same code as an unknown directory.
            Assert.False(manager.MarkAsDelete(catalog, SetupFile("JobSetups", "other.zip")));
            Assert.Equal(NELogger.NELOG_CS_RA5, manager.GetLastErrorCode());
        }
    }
}
