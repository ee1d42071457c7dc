/*
 * Works out where the application keeps its data on Windows. It reads the install root from the
 * registry once and caches it, asks the shell for the documents folders, and builds a tree of data
 * folders from templates that refer to one another. Each folder getter hands GetPath a level, a
 * default template and an optional redirect key. GetPath reads overrides from env.info through the
 * shared KcScriptReader, then expands <%tag%> placeholders by calling every getter of a lower
 * level, and creates the folder. Because of that eager expansion, resolving one deep folder also
 * creates the folders behind every lower-level tag. The static edition feeds default folder names,
 * so it should be set before any paths are read.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace RENMETO.Util
{
    public static partial class KcEnv
    {
        /// <summary>
        /// Name of the redirect file, looked up in the System folder under the install root the
        /// first time a path is resolved.
        /// </summary>
        private static readonly string EnvFileName;
        /// <summary>
        /// Shared reader for env.info. Its FilePath stays empty until a load succeeds, which is how
        /// GetPath knows whether to try loading.
        /// </summary>
        private static KcScriptReader script;
        /// <summary>
        /// Cache for AppRootPath; null means the registry has not been consulted yet.
        /// </summary>
        private static string appRoot;
        private static KcEdition edition;
        /// <summary>
        /// Shell folder identifiers and flags for SHGetFolderPath. The create flag is ORed with a
        /// folder id so the shell creates the folder if it is absent.
        /// </summary>
        private static readonly int CSIDL_COMMON_DOCUMENTS;
        private static readonly int CSIDL_FLAG_CREATE;
        private static readonly uint SHGFP_TYPE_CURRENT;
        private static readonly int CSIDL_PERSONAL;
        public static int KCSAPP_MCE_PORT;
        public static int KCSSVR_MCE_PORT;
        public static int KCSSVG_MCE_PORT;
        /// <summary>
        /// Assigns every static default once, before first use. The edition starts as unknown, so
        /// EditionName yields Unknown until a caller sets it.
        /// </summary>
        static KcEnv()
        {
            EnvFileName = "env.info";
            appRoot = null;
            CSIDL_COMMON_DOCUMENTS = 0x002e;
            CSIDL_FLAG_CREATE = 0x8000;
            SHGFP_TYPE_CURRENT = 0;
            CSIDL_PERSONAL = 0x0005;
            KCSAPP_MCE_PORT = 1186;
            KCSSVR_MCE_PORT = 1079;
            KCSSVG_MCE_PORT = 1322;
            // The reader is built with its default settings, so env.info is parsed as text, not as
            // the binary format.
            script = new KcScriptReader();
            KcEdition = KcEdition.edition_unknown;
        }
        /// <summary>
        /// Resolves one folder and returns it with a trailing separator, creating it on disk if
        /// needed. A value under redirectKeyName in the REDIR section of env.info replaces
        /// defaultPath. Either form may hold &lt;%tag%&gt; placeholders, expanded with the tags
        /// allowed for this level. Getters on the same level never reference each other's tags,
        /// which keeps tag expansion from recursing.
        /// </summary>
        private static string GetPath(int level, string defaultPath, string redirectKeyName)
        {
            // Loads env.info lazily on first use. A failed load leaves FilePath empty, so the load
            // is retried on every later call until the file exists and parses.
            if (script.FilePath == string.Empty)
            {
                // SystemRootPath depends only on AppRootPath, so computing it here cannot recurse
                // back into GetPath.
                script.SetFilePath(Path.Combine(SystemRootPath, EnvFileName));
            }
            string tmpFolder = string.Empty;
            // An empty redirectKeyName can never match, so callers pass it to make a folder
            // non-redirectable.
            if (!script.GetKeyValue(redirectKeyName, "REDIR", ref tmpFolder))
            {
                // GetKeyValue writes tmpFolder only on success, so on a miss the template takes
                // its place here.
                tmpFolder = defaultPath;
            }
            InterpretPath(ref tmpFolder, level);
            // Every read of a folder property therefore touches the disk. An exception from
            // CreateDirectory is not caught and reaches the caller.
            if (!Directory.Exists(tmpFolder))
            {
                Directory.CreateDirectory(tmpFolder);
            }
            return tmpFolder;
        }

        /// <summary>
        /// Builds a table of every tag allowed at this level, valuing each tag by calling its
        /// getter, then substitutes placeholders and normalizes the result. Tags accumulate, so
        /// level 3 sees the base tags plus the tags of level-1 and level-2 getters. Every listed
        /// getter runs, creating its folder, even when the path names none of them.
        /// </summary>
        private static void InterpretPath(ref string path, int level)
        {
            Dictionary<string, string> tags = new Dictionary<string, string>();
            if (level > 0)
            {
                // Tag values lose their trailing separator because each template supplies its own
                // separator right after the placeholder.
                tags.Add("mydocuments", NormalizeFilePath(MyDocumentsRootPath));
                tags.Add("commondocuments", NormalizeFilePath(CommonDocumentsRootPath));
                tags.Add("approot", NormalizeFilePath(AppRootPath));
                tags.Add("sysroot", NormalizeFilePath(SystemRootPath));
            }
            if (level > 1)
            {
                tags.Add("workstationsetupdata", NormalizeFilePath(WorkstationSetupDataPath));
                tags.Add("workstationroot", NormalizeFilePath(WorkstationRootPath));
                tags.Add("workgrouproot", NormalizeFilePath(WorkgroupRootPath));
            }
            if (level > 2)
            {
                tags.Add("mceroot", NormalizeFilePath(MCERootPath));
                tags.Add("helproot", NormalizeFilePath(HelpRootPath));
                tags.Add("extrasroot", NormalizeFilePath(ExtrasRootPath));
                tags.Add("systemlogroot", NormalizeFilePath(SystemLogRootPath));
                tags.Add("pluginsroot", NormalizeFilePath(PluginsRootPath));
                tags.Add("usersetuproot", NormalizeFilePath(UserSetupRootPath));
                tags.Add("jobsetuproot", NormalizeFilePath(JobSetupRootPath));
                tags.Add("pagesetuproot", NormalizeFilePath(PageSetupRootPath));
                tags.Add("BPEroot", NormalizeFilePath(BPERootPath));
                tags.Add("scannerdataroot", NormalizeFilePath(ScannerDataRootPath));
                tags.Add("shortcutsetuproot", NormalizeFilePath(ShortcutSetupRootPath));
                tags.Add("clientsetuproot", NormalizeFilePath(ClientSetupRootPath));
            }
            if (level > 3)
            {
                tags.Add("pluginsshared", NormalizeFilePath(PluginsSharedPath));
                tags.Add("usersroot", NormalizeFilePath(UsersRootPath));
                tags.Add("groupsroot", NormalizeFilePath(UserGroupsRootPath));
                tags.Add("BPEoutput", NormalizeFilePath(BPEOutputHotFolderPath));
            }
            // Replacement is ordinal and case-sensitive, so a placeholder such as <%BPEroot%> must
            // keep that exact casing. A placeholder with no matching tag stays in the text.
            FillAllTags(tags, ref path);
            path = NormalizeFolderPath(path);
        }

        /// <summary>
        /// Makes one pass over the whole string per tag and replaces every occurrence of that tag's
        /// placeholder.
        /// </summary>
        private static void FillAllTags(Dictionary<string, string> tags, string prefix, string suffix, ref string path)
        {
            foreach (KeyValuePair<string, string> item in tags)
            {
                path = path.Replace(prefix + item.Key + suffix, item.Value);
            }
        }
        private static void FillAllTags(Dictionary<string, string> tags, ref string path)
        {
            FillAllTags(tags, "<%", "%>", ref path);
        }

        /// <summary>
        /// Expands to an absolute path and strips one trailing separator, so C:\Data\ becomes
        /// C:\Data and a drive root C:\ becomes C:. On any exception it writes the message to Trace
        /// and returns an empty string, so the tag would expand to nothing.
        /// </summary>
        private static string NormalizeFilePath(string filepath)
        {
            try
            {
                string longFilePath = Path.GetFullPath(filepath);
                if (longFilePath[longFilePath.Length - 1] == Path.DirectorySeparatorChar)
                {
                    return longFilePath.Substring(0, longFilePath.Length - 1);
                }
                else
                {
                    return longFilePath;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                return String.Empty;
            }

        }

        /// <summary>
        /// Counterpart of NormalizeFilePath: it ensures the absolute path ends with a separator, so
        /// C:\Data becomes C:\Data\. It returns an empty string when GetFullPath throws.
        /// </summary>
        private static string NormalizeFolderPath(string folderpath)
        {
            try
            {
                string longFilePath = Path.GetFullPath(folderpath);
                if (longFilePath[longFilePath.Length - 1] != Path.DirectorySeparatorChar)
                {
                    return longFilePath + Path.DirectorySeparatorChar;
                }
                else
                {
                    return longFilePath;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                return String.Empty;
            }
        }

        /// <summary>
        /// Win32 shell function that writes a folder path into the caller's StringBuilder; the
        /// callers below size that buffer at 260 characters.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private extern static int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, uint dwFlags, [Out] StringBuilder pszPath);

        /// <summary>
        /// Resolved once and cached for the life of the process. It probes the main and network
        /// install keys in the 32-bit registry view, then both again in the 64-bit view, and reads
        /// InstallLocation from the first key that opens.
        /// </summary>
        public static string AppRootPath
        {
            get
            {
                if (appRoot == null)
                {
                    RegistryKey key = null;
                    try
                    {
                        key = RegistryKeyEx.OpenSubKey(Registry.LocalMachine, "SOFTWARE\\Velneto\\KCS", false, RegistryKeyEx.eRegWow64Options.KEY_WOW64_32KEY);
                        if (key == null)
                        {
                            key = RegistryKeyEx.OpenSubKey(Registry.LocalMachine, "SOFTWARE\\Velneto\\KCS Network", false, RegistryKeyEx.eRegWow64Options.KEY_WOW64_32KEY);
                        }
                        if (key == null)
                        {
                            key = RegistryKeyEx.OpenSubKey(Registry.LocalMachine, "SOFTWARE\\Velneto\\KCS", false, RegistryKeyEx.eRegWow64Options.KEY_WOW64_64KEY);
                        }
                        if (key == null)
                        {
                            key = RegistryKeyEx.OpenSubKey(Registry.LocalMachine, "SOFTWARE\\Velneto\\KCS Network", false, RegistryKeyEx.eRegWow64Options.KEY_WOW64_64KEY);
                        }
                        // Only the first key that opens is consulted. If it lacks InstallLocation,
                        // the remaining keys are not tried and the current directory is used
                        // instead.
                        if (key != null)
                        {
                            object value = key.GetValue("InstallLocation");
                            if (value != null)
                            {
                                appRoot = value.ToString();
                            }
                        }
                        if (appRoot == null)
                        {
                            // The fallback records the working directory at first access, and that
                            // value stays cached even if the directory later changes.
                            appRoot = Environment.CurrentDirectory;
                        }
                    }
                    finally
                    {
                        // The key is closed even when reading it throws. In that case appRoot
                        // stays null, so the next access tries the registry again.
                        if (key != null)
                        {
                            key.Close();
                        }
                    }
                }
                return appRoot;
            }
        }
        /// <summary>
        /// The edition is not cached anywhere else. Changing it changes the default names of
        /// folders resolved afterwards, while folders already created stay on disk.
        /// </summary>
        public static KcEdition KcEdition
        {
            get { return edition; }
            set { edition = value; }
        }
        /// <summary>
        /// Maps each edition to the name used inside default folder names. Several editions share a
        /// name: the three pro variants and auto import all resolve to the same Pro folders, and
        /// lite shares Desktop's.
        /// </summary>
        public static string EditionName
        {
            get
            {
                string name = string.Empty;
                switch (edition)
                {
                    case KcEdition.edition_desktop:
                        name = "Desktop";
                        break;
                    case KcEdition.edition_office:
                        name = "Office";
                        break;
                    case KcEdition.edition_pro_scan:
                        name = "Pro";
                        break;
                    case KcEdition.edition_pro_index:
                        name = "Pro";
                        break;
                    case KcEdition.edition_pro_server:
                        name = "Pro";
                        break;
                    case KcEdition.edition_trial:
                        name = "Trial";
                        break;
                    case KcEdition.edition_lite:
                        name = "Desktop";
                        break;
                    case KcEdition.edition_network:
                        name = "Network";
                        break;
                    case KcEdition.edition_auto_import:
                        name = "Pro";
                        break;
                    default:
                        name = "Unknown";
                        break;
                }
                return name;

            }
        }
        /// <summary>
        /// Asks the shell for the current user's documents folder with the create flag set, and
        /// returns the text the call wrote into a 260-character buffer.
        /// </summary>
        public static string MyDocumentsRootPath
        {
            get
            {
                StringBuilder sb = new StringBuilder(260);
                SHGetFolderPath(IntPtr.Zero, CSIDL_PERSONAL | CSIDL_FLAG_CREATE, IntPtr.Zero, SHGFP_TYPE_CURRENT, sb);
                return sb.ToString();
            }
        }
        /// <summary>
        /// Same as above but for the documents folder shared by all users.
        /// </summary>
        public static string CommonDocumentsRootPath
        {
            get
            {
                StringBuilder sb = new StringBuilder(260);
                SHGetFolderPath(IntPtr.Zero, CSIDL_COMMON_DOCUMENTS | CSIDL_FLAG_CREATE, IntPtr.Zero, SHGFP_TYPE_CURRENT, sb);
                return sb.ToString();
            }
        }
        /// <summary>
        /// Does not go through GetPath, so it cannot be redirected and is not created on disk.
        /// Path.Combine keeps the trailing separator from the literal.
        /// </summary>
        public static string SystemRootPath
        {
            get
            {
                return Path.Combine(AppRootPath, "System\\");
            }
        }

        /// <summary>
        /// 工作站模式的设置文件夹
        /// 默认使用 公共文档/KCS 版本名 目录
        /// 需要执行路径转换
        /// </summary>
        public static string WorkstationSetupDataPath
        {
            get
            {
                // With the edition still unknown, the default folder name ends in Unknown, and
                // GetPath creates that folder.
                string def = string.Format("<%commondocuments%>\\KCS {0}\\", EditionName);
                return GetPath(1, def, "WorkstationSetupData");
            }
        }

        /// <summary>
        /// 工作站模式的设置文件夹
        /// 默认使用 我的文档/KCS 版本名 目录
        /// 需要执行路径转换
        /// </summary>
        public static string WorkstationRootPath
        {
            get
            {
                string def = string.Format("<%mydocuments%>\\KCS {0}\\", EditionName);
                return GetPath(1, def, "Workstation");
            }
        }

        /// <summary>
        /// 工作站组设置文件夹
        /// 默认使用 公共文档/KCS 版本名 目录
        /// 需要执行路径转换
        /// </summary>
        public static string WorkgroupRootPath
        {
            get
            {
                // Same default as WorkstationSetupDataPath, so unless one of the two keys is
                // redirected, both resolve to one folder.
                string def = string.Format("<%commondocuments%>\\KCS {0}\\", EditionName);
                return GetPath(1, def, "Workgroup");
            }
        }

        /// <summary>
        /// MCE Job保存路径
        /// 默认位于 工作站设置路径 下
        /// 需要执行路径转换
        /// </summary>
        public static string MCERootPath
        {
            get
            {
                // Level 2 because the template uses a tag from a level-1 getter. A getter's level
                // must exceed the level of every getter whose tag it uses, or the tag is missing
                // from the table.
                return GetPath(2, "<%workstationroot%>\\MCE\\", "MCE");
            }
        }

        /// <summary>
        /// 帮助文件目录
        /// 默认位于 工作站组设置路径 下
        /// 需要执行路径转换
        /// </summary>
        public static string HelpRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\Help\\", "Help");
            }
        }
        public static string ExtrasRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\Extras\\", "Extras");
            }
        }

        /// <summary>
        /// 日志
        /// 默认位于 工作站组设置路径 下
        /// 需要执行路径转换
        /// </summary>
        public static string SystemLogRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\Log\\", "SystemLog");
            }
        }
        /// <summary>
        /// Only the log folder is created; the file inside it is not.
        /// </summary>
        public static string SystemOutputLogFile
        {
            get
            {
                return Path.Combine(SystemLogRootPath, "Output.log");
            }
        }
        public static string SystemOperationLogRootPath
        {
            get
            {
                // Level 3 because systemlogroot is the tag of a level-2 getter.
                return GetPath(3, "<%systemlogroot%>\\Operations\\", "SystemOperationLog");
            }
        }
        public static string SystemErrorLogRootPath
        {
            get
            {
                return GetPath(3, "<%systemlogroot%>\\Errors\\", "SystemErrorLog");
            }
        }

        /// <summary>
        /// 自动导入日志目录
        /// 默认位于 日志目录 下
        /// 需要执行路径转换
        /// </summary>
        public static string SystemAutoImportErrorLogRootPath
        {
            get
            {
                return GetPath(3, "<%systemlogroot%>\\AutoImport\\", "AutoImportLog");
            }
        }

        /// <summary>
        /// 日志（统计）
        /// 默认位于 工作站组设置路径 下
        /// 需要执行路径转换
        /// </summary>
        public static string SystemReportRootPath
        {
            get
            {
                // This folder has no tag of its own in InterpretPath, so no template can refer to
                // it.
                return GetPath(2, "<%workgrouproot%>\\Reports\\", "SystemReport");
            }
        }

        /// <summary>
        /// 3rd 3rdpart工具所在的目录
        /// 需要执行路径转换
        /// </summary>
        public static string PluginsRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\Plugins\\", "Plugins");
            }
        }

        /// <summary>
        /// 3rd 3rdpart工具共享文件所在的目录
        /// 需要执行路径转换
        /// </summary>
        public static string PluginsSharedPath
        {
            get
            {
                return GetPath(3, "<%pluginsroot%>\\Shared Files\\", "Plugins_Shared");
            }
        }
        /// <summary>
        /// Per-plugin folder whose redirect key is built from the name. For example, apiName "Ocr"
        /// gives the key Plugins_Ocr and the default &lt;%pluginsroot%&gt;\Ocr\.
        /// </summary>
        public static string APIPluginsRootPath(string apiName)
        {
            string def = string.Format("<%pluginsroot%>\\{0}\\", apiName);
            string redir = string.Format("Plugins_{0}", apiName);
            return GetPath(3, def, redir);

        }

        /// <summary>
        /// 用户设置目录
        /// 默认位于 工作站组设置路径 下
        /// 需要执行路径转换
        /// </summary>
        public static string UserSetupRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\User Setup\\", "UserSetup");
            }
        }

        /// <summary>
        /// 用户设置目录
        /// 默认位于 用户设置目录 下
        /// 需要执行路径转换
        /// </summary>
        public static string UsersRootPath
        {
            get
            {
                return GetPath(3, "<%usersetuproot%>\\Users\\", "Users");
            }
        }

        /// <summary>
        /// 用户组设置目录
        /// 默认位于 用户设置目录 下
        /// 需要执行路径转换
        /// </summary>
        public static string UserGroupsRootPath
        {
            get
            {
                return GetPath(3, "<%usersetuproot%>\\Groups\\", "Groups");
            }
        }

        /// <summary>
        /// Job预设目录
        /// 需要执行路径转换
        /// </summary>
        public static string JobSetupRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\Job Setup\\", "JobSetup");
            }
        }

        /// <summary>
        /// 页预设目录
        /// 需要执行路径转换
        /// </summary>
        public static string PageSetupRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\Page Setup\\", "PageSetup");
            }
        }

        /// <summary>
        /// 生成扫描仪ID
        /// </summary>
        public static bool GetScannerID(string scannerName, string manufacturer, string scannerModel, ref string id)
        {
            // id is cleared first, so on failure callers get an empty string rather than a stale
            // value.
            id = string.Empty;
            if (scannerName == null || scannerName == string.Empty)
            {
                return false;
            }
            string md5Result = string.Empty;
            // The hash covers only the name and model. The manufacturer shows in the visible
            // prefix but does not affect the hash.
            if (!GenerateMD5(scannerName, scannerModel, ref md5Result))
            {
                return false;
            }
            // Any manufacturer containing "velneto" or "captiva" in any case collapses to one
            // spelling. This keeps driver variants under one scanner folder.
            string manufacturerLowerCase = manufacturer.ToLower();
            if (manufacturerLowerCase.IndexOf("velneto") != -1)
            {
                manufacturer = "Velneto";
            }
            else if (manufacturerLowerCase.IndexOf("captiva") != -1)
            {
                manufacturer = "Captiva";
            }
            // Example: manufacturer "Acme" and model "X1" give Acme-X1- followed by the 32 hex
            // digits.
            id = manufacturer + "-" + scannerModel + "-" + md5Result;
            return true;
        }
        /// <summary>
        /// Hashes the scanner name and model into 32 hex digits, the last part of a scanner ID.
        /// </summary>
        private static bool GenerateMD5(string scannerName, string scannerModel, ref string md5Result)
        {
            try
            {
                using (MD5 md5 = MD5.Create())
                {
                    // Name and model are joined with no separator and hashed as UTF-16
                    // little-endian bytes. Any exception is written to Trace and reported as
                    // false.
                    md5Result = Security.KcHexHelper.ToString(md5.ComputeHash(Encoding.Unicode.GetBytes(scannerName + scannerModel)));
                }
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                return false;
            }
        }
        public static string GetImportID()
        {
            return GetImportID(false);
        }
        /// <summary>
        /// Fixed IDs with the same three-part shape as scanner IDs. They name folders for settings
        /// not tied to a scanner, and auto-import mode gets a separate folder.
        /// </summary>
        public static string GetImportID(bool bIsAutoImportMode)
        {
            if (bIsAutoImportMode)
            {
                return "111-111-00000000000000000000000000000000";
            }
            return "000-000-00000000000000000000000000000000";
        }

        /// <summary>
        /// 获取页预设目录
        /// 需要执行路径转换<%pagesetuproot%>
        /// </summary>
        /// <param name="bIsAutoImportMode">是否处于自动导入场景中</param>
        public static string GetPageSetupPath(bool bIsAutoImportMode)
        {
            string def = string.Format("<%pagesetuproot%>\\{0}\\", GetImportID(bIsAutoImportMode));
            // The empty redirect key means this folder cannot be redirected on its own; it moves
            // only when pagesetuproot does.
            return GetPath(3, def, string.Empty);
        }

        /// <summary>
        /// 自动导入预设目录
        /// 需要执行路径转换
        /// </summary>
        public static string AutoImportSetupRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\AutoImport Setup\\", "AutoImportSetup");
            }
        }
        public static string BPERootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\BPE\\", "BPERoot");
            }
        }
        public static string BPEOutputHotFolderPath
        {
            get
            {
                return GetPath(3, "<%BPEroot%>\\Output\\", "BPEOutput");
            }
        }
        public static string BPEAutoImportTaskHotFolderPath
        {
            get
            {
                return GetPath(3, "<%BPEroot%>\\AutoImport\\", "AutoImportTask");
            }
        }

        /// <summary>
        /// 扫描仪数据主目录
        /// 需要执行路径转换
        /// </summary>
        public static string ScannerDataRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\Scanners\\", "ScannerData");
            }
        }
        public static string GetScannerProfilePath(string scannerName, string manufacturer, string scannerModel)
        {
            string id = string.Empty;
            // Returns an empty string without touching the disk when no scanner ID can be built,
            // for example when the name is empty.
            if (!GetScannerID(scannerName, manufacturer, scannerModel, ref id))
            {
                return string.Empty;
            }
            string def = string.Format("<%scannerdataroot%>\\{0}\\Profile\\", id);
            return GetPath(3, def, string.Empty);
        }

        /// <summary>
        /// 获取扫描仪button配置文件目录
        /// 需要执行路径转换
        /// </summary>
        public static string GetScannerButtonPath(string scannerName, string manufacturer, string scannerModel)
        {
            string id = string.Empty;
            if (!GetScannerID(scannerName, manufacturer, scannerModel, ref id))
            {
                return string.Empty;
            }
            string def = string.Format("<%scannerdataroot%>\\{0}\\Button\\", id);
            return GetPath(3, def, string.Empty);
        }
        public static string ScannerButtonPath
        {
            get
            {

                // Uses the non-auto-import ID, giving the button folder that belongs to no
                // particular scanner.
                string def = string.Format("<%scannerdataroot%>\\{0}\\Button\\", GetImportID());
                return GetPath(3, def, string.Empty);
            }
        }

        /// <summary>
        /// 快捷设置主目录
        /// 需要执行路径转换
        /// </summary>
        public static string ShortcutSetupRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\Shortcut Setup\\", "ShortcutSetup");
            }
        }

        /// <summary>
        /// 获取某个扫描仪的快捷设置目录
        /// 需要执行路径转换
        /// </summary>
        /// <param name="scannerName">扫描仪名称</param>
        /// <param name="manufacturer">扫描仪生产商</param>
        /// <param name="scannerModel">扫描仪型号</param>
        public static string GetShortcutSetupPath(string scannerName, string manufacturer, string scannerModel)
        {
            string id = string.Empty;
            if (!GetScannerID(scannerName, manufacturer, scannerModel, ref id))
            {
                return string.Empty;
            }
            // One folder per scanner ID directly under the shortcut root, with no further
            // subfolder, unlike the scanner data paths.
            string def = string.Format("<%shortcutsetuproot%>\\{0}\\", id);
            return GetPath(3, def, string.Empty);
        }

        public static string ShortcutSetupPath
        {
            get
            {
                // Same folder scheme as GetShortcutSetupPath, keyed by the fixed ID instead of a
                // scanner's own ID.
                string def = string.Format("<%shortcutsetuproot%>\\{0}\\", GetImportID());
                return GetPath(3, def, string.Empty);
            }
        }
        public static string ClientSetupRootPath
        {
            get
            {
                return GetPath(2, "<%workgrouproot%>\\Client Setup\\", "ClientSetupRoot");
            }
        }
        public static string ClientOutputPath
        {
            get
            {
                // Level 3 because it builds on clientsetuproot, the tag of a level-2 getter.
                return GetPath(3, "<%clientsetuproot%>\\Output\\", "ClientOutput");
            }
        }
    }
}
