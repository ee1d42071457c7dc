/*
 * Keeps two server paths, a last sync server and a current server, in a small text file under the
 * working directory, one "KEYWORD:value" line each. Every public getter and setter reloads the
 * file first, and every setter writes both lines back, so the static fields only carry values
 * between a load and a save. Read and write failures are logged through NELogger and otherwise
 * ignored, leaving the fields as they stood at that point.
 */
using System;
using System.IO;

namespace RENMETO.NE.Util
{
	public class ClientConfigurationManager
	{
		static private string CFG_FILEPATH = @"System\NEClient.cfg";
		static private string KW_SYNC_SERVER       = "SYNCSERVER:";
		static private string g_sLastSyncServerPath = "";
		static private string KW_CURR_SERVER       = "CURRENTSERVER:";
		static private string g_sCurrentServerPath = "";
		static private string m_logSource          = "ClientConfigurationManager";

        public static string ConfigFile
        {
            get
            {
                // Resolved against Environment.CurrentDirectory on each access, so the file
                // follows the process working directory: with C:\App as working directory the path
                // is C:\App\System\NEClient.cfg.
                return Path.Combine(Environment.CurrentDirectory, CFG_FILEPATH);
            }
        }
		static public string GetLastSyncServerPath()
		{
			LoadFromConfig();
			return g_sLastSyncServerPath;
		}
		static public void CreateConfigFile(string syncServer, string currentServer)
		{
			g_sLastSyncServerPath = syncServer;
			g_sCurrentServerPath  = currentServer;
			SaveToConfig();
		}
		static public void SetLastSyncServerPath(string lastSyncServerPath)
		{
			LoadFromConfig();
			g_sLastSyncServerPath = lastSyncServerPath;
			SaveToConfig();
		}

		static public string GetCurrentServerPath()
		{
			LoadFromConfig();
			return g_sCurrentServerPath;
		}
		static public void SetCurrentServerPath(string serverPath)
		{
			LoadFromConfig();
			g_sCurrentServerPath = serverPath;
			SaveToConfig();
		}
		static private void LoadFromConfig()
		{
			try
			{
				// Only the sync path is cleared before reading; the current path keeps its earlier
				// value when the file or its keyword is absent.
				g_sLastSyncServerPath = "";
				if(File.Exists(ConfigFile))
				{
					StreamReader tr = File.OpenText(ConfigFile);
					string tmpsline = null;
					while((tmpsline = tr.ReadLine()) != null)
					{
						// The value is cut at the keyword's length from the start of the line, so
						// only a line that begins with the keyword yields just the value; a later
						// matching line overwrites an earlier one.
						if(tmpsline.Contains(KW_SYNC_SERVER))
							g_sLastSyncServerPath = tmpsline.Substring(KW_SYNC_SERVER.Length);
						if(tmpsline.Contains(KW_CURR_SERVER))
							g_sCurrentServerPath = tmpsline.Substring(KW_CURR_SERVER.Length);
					}
					tr.Close();
				}
			}
			catch(Exception e)
			{
				NELogger.LogE(string.Format("LoadFromConfig()Exception = {0}", e.Message), m_logSource);
			}
		}

		/// <summary>
		/// Always rewrites both lines; each setter loads the file first, so the other value is kept.
		/// </summary>
		static private void SaveToConfig()
		{
			try
			{
				// A StreamWriter opened with only a path replaces the whole file, so any other
				// lines in it are lost.
				TextWriter tw = new StreamWriter(ConfigFile);
				string tmpsline = KW_SYNC_SERVER + g_sLastSyncServerPath;
				tw.WriteLine(tmpsline);
				tmpsline = KW_CURR_SERVER + g_sCurrentServerPath;
				tw.WriteLine(tmpsline);
				tw.Close();
			}
			catch(Exception e)
			{
				NELogger.LogE(string.Format("SaveToConfig()Exception = {0}", e.Message), m_logSource);
			}
		}
	}
}
