/*
 * Checks KcEnv's static paths and scanner IDs against the real environment. The application root
 * falls back to the working folder, the user document root comes from HOME, and a REDIR section in
 * System/env.info can replace a folder's default. KcEdition is static state shared by every test,
 * so tests that read edition-dependent paths set it first, and EditionNames puts the old value
 * back.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using RENMETO.Util;
using Xunit;

namespace RENMETO.Tests
{
    public class KcEnvTests
    {
        [Fact]
        public void SystemRootAndDocumentFoldersResolve()
        {
            // No install key in the registry: the working folder is the install root.
            Assert.Equal(Environment.CurrentDirectory, KcEnv.AppRootPath);
            // The expected value ends in a backslash, which on Linux is part of the folder name
            // rather than a separator.
            Assert.Equal(Path.Combine(Environment.CurrentDirectory, "System\\"), KcEnv.SystemRootPath);

            string documents = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents");
            Assert.Equal(documents, KcEnv.MyDocumentsRootPath);
            // The common documents root must be a folder that differs from the user's Documents
            // and already exists once its getter is read.
            Assert.NotEqual(documents, KcEnv.CommonDocumentsRootPath);
            Assert.True(Directory.Exists(KcEnv.CommonDocumentsRootPath));

            // The workstation path depends on the edition, so the edition is set before it is
            // read; the getter leaves the folder existing.
            KcEnv.KcEdition = KcEdition.edition_office;
            string workstation = KcEnv.WorkstationRootPath;
            Assert.StartsWith(documents, workstation);
            Assert.Contains("KCS Office", workstation);
            Assert.True(Directory.Exists(workstation));
        }

        [Fact]
        public void ARedirectInEnvInfoReplacesTheDefaultAndExpandsTags()
        {
            Directory.CreateDirectory(KcEnv.SystemRootPath);
            // The redirect uses a forward slash and the <%approot%> tag, so
            // "<%approot%>/Redirected Help" becomes the working folder plus "/Redirected Help",
            // with a trailing "/" appended.
            File.WriteAllText(Path.Combine(KcEnv.SystemRootPath, "env.info"), "[REDIR]\nHelp = <%approot%>/Redirected Help\n");
            string help = KcEnv.HelpRootPath;
            Assert.Equal(Path.Combine(Environment.CurrentDirectory, "Redirected Help") + "/", help);
            Assert.True(Directory.Exists(help));
            // A folder without a redirect keeps its default.
            Assert.Contains("Extras", KcEnv.ExtrasRootPath);
        }

        [Fact]
        public void ScannerIDsFoldTheMakerAndEndInThirtyTwoHexDigits()
        {
            string id = null;
            // The maker "VELNETO Imaging" is folded to "Velneto" at the front of the ID, and the
            // ID ends in 32 uppercase hex digits.
            Assert.True(KcEnv.GetScannerID("Scanner 1", "VELNETO Imaging", "X100", ref id));
            Assert.Matches("^Velneto-X100-[0-9A-F]{32}$", id);
            string again = null;
            KcEnv.GetScannerID("Scanner 1", "Other", "X100", ref again);
            // The hex tail depends on the scanner name and not on the maker: a new maker keeps it,
            // while "Scanner 2" below changes it.
            Assert.Equal(id.Substring(id.Length - 32), again.Substring(again.Length - 32));
            Assert.StartsWith("Other-X100-", again);
            KcEnv.GetScannerID("Scanner 1", "EMC Captiva", "X100", ref again);
            Assert.StartsWith("Captiva-X100-", again);
            KcEnv.GetScannerID("Scanner 2", "Other", "X100", ref again);
            Assert.NotEqual(id.Substring(id.Length - 32), again.Substring(again.Length - 32));

            // An empty scanner name fails, sets id to an empty string, and gives an empty profile
            // path.
            Assert.False(KcEnv.GetScannerID("", "Velneto", "X100", ref id));
            Assert.Equal("", id);
            Assert.Equal("", KcEnv.GetScannerProfilePath("", "Velneto", "X100"));
        }

        [Fact]
        public void EditionNames()
        {
            // The edition is static and shared, so it is saved here and restored at the end;
            // edition_oem has no name of its own and reads as "Unknown".
            KcEdition kept = KcEnv.KcEdition;
            KcEnv.KcEdition = KcEdition.edition_pro_index;
            Assert.Equal("Pro", KcEnv.EditionName);
            KcEnv.KcEdition = KcEdition.edition_lite;
            Assert.Equal("Desktop", KcEnv.EditionName);
            KcEnv.KcEdition = KcEdition.edition_network;
            Assert.Equal("Network", KcEnv.EditionName);
            KcEnv.KcEdition = KcEdition.edition_oem;
            Assert.Equal("Unknown", KcEnv.EditionName);
            KcEnv.KcEdition = kept;
        }
    }
}
