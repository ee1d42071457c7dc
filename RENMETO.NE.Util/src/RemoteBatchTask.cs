/*
 * Reads and edits the text files behind a scanned batch: a task file with a [Task Content]
 * section, a job config file with [General] and [Remote] sections, and a batch info file of "key =
 * value" lines. LoadBatchTask reads root path, job and batch names from the task file, builds the
 * job config path from them, then reads job root, keep flag and export settings, which fixes the
 * scanned images folder that the info and log names depend on. Editing methods write changed lines
 * to a temporary file that then replaces the original. Failures are kept in a last-error string.
 */
using System;
using System.IO;

namespace RENMETO.NE.Util
{
	public class RemoteBatchTask
	{
		/// <summary>
		/// Keys are matched with Contains, so a key counts anywhere in a line, including inside a
		/// longer key or a value.
		/// </summary>
		private const string JOBCFG_FILENAME  = "JOBCFG.info";
		private const string TASKCONTENT_KW   = "[Task Content]";
		private const string SETUP_ROOT_PATH  = "JobSetupRootPath";
		private const string JOBNAME          = "JobName";
		private const string BATCHNAME        = "BatchName";
		private const string GENERAL_KW       = "[General]";
		private const string JOBROOT          = "JobRoot";
		private const string KEEP_BATCH       = "KeepBatch";
		private const string REMOTE_KW        = "[Remote]";
		private const string EXPORT_SELECT_TYPE = "ExportRootSelectType";
		private const string EXPORT_ROOT     = "ExportRoot";
		private const string ENABLE_ROOT     = "Enable";
		private const string OUTPUTSERVERNAME = "batch.OutputServerName";
		private const string ERRORSTATE_KW  = "batch.errorstate";
		private const string STATE_KW       = "batch.state";
		private string m_JobSetupRootPath     = "";
		private string m_JobName              = "";
		private string m_BatchName            = "";
		private string m_jobCfgFile           = "";
		private string m_JobRoot              = "";
		private string m_ScannedImagesFolder  = "";
		/// <summary>
		/// Every field starts empty except this one, which stays "1" until a config file sets it.
		/// </summary>
		private string m_KeepBatch            = "1";
		private string m_ExportRootSelectType = "";
		private string m_ExportRoot           = "";
		private string m_lastError            = "";
		private string m_taskFile             = "";
		private string m_ServerName           = "";
		private string m_ServerDomainName     = "";
		private string m_ServerIP             = "";

		public RemoteBatchTask()
		{
		}
		/// <summary>
		/// Copies the loaded paths and names but not m_lastError, so the new instance starts with
		/// no pending error; m_ExportRoot is read through GetTaskServerName.
		/// </summary>
		public RemoteBatchTask(RemoteBatchTask rbtIn)
		{
			m_ServerName = rbtIn.GetServerName();
			m_ServerDomainName = rbtIn.GetServerDomainName();
			m_ServerIP = rbtIn.GetServerIP();
			m_taskFile = rbtIn.TaskFile();
			m_JobSetupRootPath     = rbtIn.GetJobSetupRootPath();
			m_JobName              = rbtIn.GetJobName();
			m_BatchName            = rbtIn.GetBatchName();
			m_jobCfgFile           = rbtIn.GetJobConfigFilename();
			m_JobRoot              = rbtIn.GetJobRoot();
			m_ScannedImagesFolder  = rbtIn.GetScannedImagesLocation();
			m_KeepBatch            = rbtIn.GetKeepBatch();
			m_ExportRootSelectType = rbtIn.GetExportRootSelectType();
			m_ExportRoot           = rbtIn.GetTaskServerName();
		}
		public string GetExportRootSelectType()
		{
			return m_ExportRootSelectType;
		}
		public string GetScannedImagesLocation()
		{
			return m_ScannedImagesFolder;
		}
		public string GetScannedImagesInfoFilename()
		{
			// Plain concatenation: a folder of D:\Scan\Job1\B7 gives D:\Scan\Job1\B7\info, and an
			// empty folder gives "\info".
			return m_ScannedImagesFolder + "\\info";
		}
		public string GetBatchLogFilename()
		{
			return m_ScannedImagesFolder + "\\log";
		}
		public string GetJobLocation()
		{
			// No separator is added, so m_JobSetupRootPath must end in a backslash, as
			// SetJobSetupRootPath writes it.
			return m_JobSetupRootPath + m_JobName;
		}
		public string GetJobSetupRootPath()
		{
			return m_JobSetupRootPath;
		}
		public string GetJobConfigFilename()
		{
			return m_jobCfgFile;
		}
		public string GetJobRoot()
		{
			return m_JobRoot;
		}
		public string GetBatchName()
		{
			return m_BatchName;
		}
		public string GetJobConfigName()
		{
			return JOBCFG_FILENAME;
		}
		public string GetKeepBatch()
		{
			return m_KeepBatch;
		}
		public string GetJobName()
		{
			return m_JobName;
		}
		public string GetJobName(string taskFile)
		{
			// Parses the task file without building or checking the job config path, and
			// overwrites m_JobSetupRootPath, m_JobName and m_BatchName as a side effect; returns
			// "" on any parse failure.
			if(LoadJobSetupInformation(taskFile, false))
				return m_JobName;
			else
				return "";
		}
		public bool SetBatchOutputServerName(string serverName)
		{
			bool bSet = false;
			// Depends on m_ScannedImagesFolder, set by LoadBatchTask or by the two-argument
			// SetBatchError.
			string sifile = GetScannedImagesInfoFilename();
			if(File.Exists(sifile))
			{
				try
				{
					// The copy is written as UTF-16, so the info file takes that encoding once
					// copied back; every line containing the key is replaced, not just the first.
					string sifileCopy = sifile + ".REMOTEBATCH";
					StreamReader tr = new StreamReader(sifile);
					TextWriter tw = new StreamWriter(sifileCopy, false, System.Text.Encoding.Unicode);
					string tmpsline;
					while((tmpsline = tr.ReadLine()) != null)
					{
						if(tmpsline.Contains(OUTPUTSERVERNAME))
						{
							tmpsline = OUTPUTSERVERNAME + " = " + serverName;
							bSet = true;
						}
						tw.WriteLine(tmpsline);
					}
					tr.Close();
					if(bSet == false) // if the keyword was not found in the INFO file, then add it
					{
						tmpsline = OUTPUTSERVERNAME + " = " + serverName;
							bSet = true;
						tw.WriteLine(tmpsline);
					}
					tw.Close();
					File.Copy(sifileCopy, sifile, true);
					File.Delete(sifileCopy);
				}
				catch(IOException e) 
				{
					SetLastError(string.Format("IO Exception = {0}", e.Message));
					bSet = false;
				}
				catch(Exception e) 
				{
					SetLastError(string.Format("Exception = {0}", e.Message));
					bSet = false;
				}
			}
			else
				SetLastError(string.Format("missing INFO file = '{0}'", sifile));
			return bSet;
		}
		public bool SetBatchError(string ScannedImagesFolder, string err)
		{
			m_ScannedImagesFolder = ScannedImagesFolder;
			return SetBatchError(err);
		}
		public bool SetBatchError(string err)
		{
			// Starts true, so a missing info file only logs a warning and still returns true;
			// after a successful rewrite the result is that of the log append.
			bool bSet = true;
			string sifile = GetScannedImagesInfoFilename();
			if(sifile.Length > 0 && File.Exists(sifile))
			{
				try
				{
					string sifileCopy = sifile + ".REMOTEBATCH";
					StreamReader tr = new StreamReader(sifile);
					TextWriter tw = new StreamWriter(sifileCopy, false, System.Text.Encoding.Unicode);
					string tmpsline;
					while((tmpsline = tr.ReadLine()) != null)
					{
						// Fixed values PROCESSINGERROR and ERROR are written here, whereas
						// SetBatchStatus takes both from its arguments; a line is changed at most
						// once because of the else.
						if(tmpsline.Contains(ERRORSTATE_KW))
							tmpsline = "batch.errorstate = PROCESSINGERROR";
						else if(tmpsline.Contains(STATE_KW))
							tmpsline = "batch.state = ERROR";
						tw.WriteLine(tmpsline);
					}
					tr.Close();
					tw.Close();
					File.Copy(sifileCopy, sifile, true);
					File.Delete(sifileCopy);
					bSet = LogBatchError(err);
				}
				catch(IOException e) 
				{
					SetLastError(string.Format("IO Exception = {0}", e.Message));
					bSet = false;
				}
				catch(Exception e) 
				{
					SetLastError(string.Format("Exception = {0}", e.Message));
					bSet = false;
				}
			}
			else
				NELogger.LogW("RemoteBatchTask:SetBatchError()" + @"Batch Info File '" + sifile + @"' does not exist");  
			return bSet;
		}
		private bool LogBatchError(string error)
		{
			// Appends only to a log file that already exists; a missing log gives false and a last
			// error instead of being created. Each entry starts with a yyyyMMddHHmmss local
			// timestamp followed by ": ".
			bool bSet = false;
			string logFile = GetBatchLogFilename();
			if(File.Exists(logFile))
			{
				try
				{
					TextWriter tw = new StreamWriter(logFile, true);
					string time = String.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
					string sLine = time + ": " + error;
					tw.WriteLine(sLine);
					tw.Close();
					bSet = true;
				}
				catch(IOException e) 
				{
					SetLastError(string.Format("LogBatchError :IO Exception = {0}", e.Message));
				}
				catch(Exception e) 
				{
					SetLastError(string.Format("LogBatchError :Exception = {0}", e.Message));
				}
			}
			else
				SetLastError("LogBatchError : cannot find batch log file");
			return bSet;
		}
		public bool SetBatchStatus(string infoFile, string state, string errState)
		{
			// Returns true when infoFile is empty or absent, since nothing is tried; only an
			// exception makes it false. Keys missing from the file are not added.
			bool bSet = true;
			if(infoFile.Length > 0 && File.Exists(infoFile))
			{
				try
				{
					string infoFileCopy = infoFile + ".REMOTEBATCH";
					StreamReader tr = new StreamReader(infoFile);
					TextWriter tw = new StreamWriter(infoFileCopy, false, System.Text.Encoding.Unicode);
					string tmpsline;
					while((tmpsline = tr.ReadLine()) != null)
					{
						if(tmpsline.Contains(ERRORSTATE_KW))
							tmpsline = ERRORSTATE_KW + " = " + errState;
						else if(tmpsline.Contains(STATE_KW))
							tmpsline = STATE_KW + " = " + state;
						tw.WriteLine(tmpsline);
					}
					tr.Close();
					tw.Close();
					File.Copy(infoFileCopy, infoFile, true);
					File.Delete(infoFileCopy);
				}
				catch(IOException e) 
				{
					SetLastError(string.Format("IO Exception = {0}", e.Message));
					bSet = false;
				}
				catch(Exception e) 
				{
					SetLastError(string.Format("Exception = {0}", e.Message));
					bSet = false;
				}
			}
			return bSet;
		}
		public string GetBatchError(string infoFile)
		{
			// Returns the value of the first line containing batch.errorstate, or "" when there is
			// none, the file is absent or reading fails; only the last two set a last error.
			string err = "";
			if(infoFile.Length > 0 && File.Exists(infoFile))
			{
				try
				{
					StreamReader tr = new StreamReader(infoFile);
					string tmpsline;
					while((tmpsline = tr.ReadLine()) != null)
					{
						if(tmpsline.Contains(ERRORSTATE_KW))
						{
							err = ExtractValue(tmpsline);
							break;
						}
					}
					tr.Close();
				}
				catch(IOException e) 
				{
					SetLastError(string.Format("IO Exception = {0}", e.Message));
				}
				catch(Exception e) 
				{
					SetLastError(string.Format("Exception = {0}", e.Message));
				}
			}
			else
				SetLastError(string.Format("Invalid INFO file = \"{0}\"", infoFile));  
			return err;
		}
		public string GetBatchState(string infoFile)
		{
			// Same scan for batch.state; batch.errorstate does not contain that text, so it is not
			// taken for it.
			string state = "";
			if(infoFile.Length > 0 && File.Exists(infoFile))
			{
				try
				{
					StreamReader tr = new StreamReader(infoFile);
					string tmpsline;
					while((tmpsline = tr.ReadLine()) != null)
					{
						if(tmpsline.Contains(STATE_KW))
						{
							state = ExtractValue(tmpsline);
							break;
						}
					}
					tr.Close();
				}
				catch(IOException e) 
				{
					SetLastError(string.Format("IO Exception = {0}", e.Message));
				}
				catch(Exception e) 
				{
					SetLastError(string.Format("Exception = {0}", e.Message));
				}
			}
			else
				SetLastError(string.Format("Invalid INFO file = \"{0}\"", infoFile));  
			return state;
		}
		public bool SetJobName(string taskFile, string jobName)
		{
			// Every line containing "JobName" becomes "JobName = jobName"; when none is found the
			// file is still rewritten in UTF-16 and false is returned with a last error.
			bool bSet = false;
			try 
			{
				if(File.Exists(taskFile))
				{
					string taskFileCopy = taskFile + ".REMOTEBATCH";
					StreamReader tr = new StreamReader(taskFile);
					TextWriter tw = new StreamWriter(taskFileCopy, false, System.Text.Encoding.Unicode);
					string tmpsline;
					while((tmpsline = tr.ReadLine()) != null)
					{
						if(tmpsline.Contains(JOBNAME))
						{
							tmpsline = JOBNAME + " = " + jobName;
							bSet = true;
						}
						tw.WriteLine(tmpsline);
					}
					tr.Close();
					tw.Close();
					File.Copy(taskFileCopy, taskFile, true);
					File.Delete(taskFileCopy);
					if(bSet == false)
						SetLastError("SetJobAndBatchName() " + @"Missng 'JobName' keyword in '" + taskFile + @"'");  
				}
				else
				{
					SetLastError("SetJobName() " + @"task file '" + taskFile + @"' does not exist");  
					bSet = false;
				}
			}
			catch(Exception e) 
			{
				SetLastError(string.Format("SetJobName() exception = {0}", e.Message));
				bSet = false;
			}
			return bSet;
		}
		public bool LoadBatchTask(string taskFile)
		{
			// Order matters: LoadJobSetupInformation must succeed first because it builds
			// m_jobCfgFile and sets the job and batch names that LoadJobName combines into the
			// scanned images folder.
			m_taskFile = taskFile;
			if (!File.Exists(taskFile))
			{
				SetLastError(string.Format("Task File \"{0}\" Does not exist", taskFile));
				return false;
			}

			bool bSet = LoadJobSetupInformation(taskFile, true);
			if(bSet)
			{
				try
				{
					if(bSet == true)
					{
						StreamReader tr = new StreamReader(m_jobCfgFile);
						bSet = LoadJobName(tr);
						if(bSet == true)
						{
							// LoadJobName may already have read past a [Remote] section placed
							// before [General], so the stream is rewound; DiscardBufferedData is
							// also needed, or the reader would keep returning text buffered from
							// the old position.
							tr.BaseStream.Seek(0, SeekOrigin.Begin);
							tr.DiscardBufferedData();
							bSet = LoadRemoteOutput(tr);
						}
						tr.Close();
					}
				}
				catch(IOException e) 
				{
					SetLastError(string.Format("IO Exception = {0}", e.Message));
					bSet = false;
				}
				catch(Exception e) 
				{
					  SetLastError(string.Format("Exception = {0}", e.Message));
					  bSet = false;
				}
			}
			return bSet;
		}
		public string TaskFile()
		{
			return m_taskFile;
		}
		public void SetServerName(string ServerName)
		{
			m_ServerName = ServerName;
		}
		public string GetServerName()
		{
			return m_ServerName;
		}

		public void SetServerDomainName(string httpConnectionPath)
		{
			m_ServerDomainName = httpConnectionPath;
			// Upper-cased first so the scheme strings match in any case, then the scheme and
			// everything from the first slash are dropped: an http address with host srv01 and
			// path /app gives "SRV01".
			m_ServerDomainName = m_ServerDomainName.ToUpper();
			m_ServerDomainName = m_ServerDomainName.Replace("HTTP://", "");
			m_ServerDomainName = m_ServerDomainName.Replace("HTTPS://", "");
			int slash = m_ServerDomainName.IndexOf("/");
			if(slash != -1)
				m_ServerDomainName = m_ServerDomainName.Substring(0, slash);
		}
		public string GetServerDomainName()
		{
			return m_ServerDomainName;
		}
		public void SetServerIP(string httpConnectionPath)
		{
			// Stored unchanged; no address lookup happens here.
			m_ServerIP = httpConnectionPath;
		}
		public string GetServerIP()
		{
			return m_ServerIP;
		}
		private bool LoadJobSetupInformation(string taskFile, bool bSetConfigFile)
		{
			bool bSet = false;
			try
			{
				// Reads until a line containing [Task Content], then takes lines from there until
				// three keys are counted or a header line is met. Duplicates each add to
				// keysFound, so two JobName lines count as two.
				int keysFound = 0;
				bool endReading = false;
				StreamReader tr = new StreamReader(taskFile);
				string tmpsline;
				while((tmpsline = tr.ReadLine()) != null)
				{
					if(tmpsline.Contains(TASKCONTENT_KW))
					{
						while((tmpsline = tr.ReadLine()) != null)
						{
							if(tmpsline.Contains(SETUP_ROOT_PATH))
							{
								m_JobSetupRootPath = ExtractValue(tmpsline);
								keysFound++;
							}
							else if(tmpsline.Contains(JOBNAME))
							{
								m_JobName = ExtractValue(tmpsline);
								keysFound++;
							}
							else if(tmpsline.Contains(BATCHNAME))
							{
								m_BatchName = ExtractValue(tmpsline);
								keysFound++;
							}
							// Tested after the key checks, so the line that brings the count to
							// three is still stored before the loop ends.
							if(IsKeyWord(tmpsline) || keysFound == 3)
							{
								endReading = true;
								break;
							}
						}
					}//end search
					if(endReading)
					   break;
				}
				tr.Close();
				//Build the Job Config Filename
				if(bSetConfigFile)
				{
					// A root of C:\Jobs\ and a job name of Invoices give
					// C:\Jobs\Invoices\JOBCFG.info; a root without its trailing backslash would
					// run into the job name.
					m_jobCfgFile = m_JobSetupRootPath + m_JobName + @"\" + JOBCFG_FILENAME;
					if(keysFound != 3 || !File.Exists(m_jobCfgFile))
					{
						SetLastError(string.Format("Error parsing task file \"{0}\": Could not build Job Config Filename", taskFile));
						keysFound = 0;
					}
					else
						bSet = true;
				}
				else if(keysFound != 3)
					SetLastError(string.Format("Error parsing task file \"{0}\"", taskFile));
				else
					bSet = true;
			}
			catch(IOException e) 
			{
				SetLastError(string.Format("IO Exception = {0}", e.Message));
			}
			catch(Exception e) 
			{
				SetLastError(string.Format("Exception = {0}", e.Message));
			}
			return bSet;
		}
		private bool LoadJobName(StreamReader tr)
		{
			bool bSet = false;
			bool endReading = false;
			try
			{
				int keysFound = 0;
				string tmpsline;
				while((tmpsline = tr.ReadLine()) != null)
				{
					if(tmpsline.Contains(GENERAL_KW))
					{
						while((tmpsline = tr.ReadLine()) != null)
						{
							if(tmpsline.Contains(JOBROOT))
							{
								m_JobRoot = ExtractValue(tmpsline);
								keysFound++;
							}
							else if(tmpsline.Contains(KEEP_BATCH))
							{
								m_KeepBatch = ExtractValue(tmpsline);
								keysFound++;
							}
							if(IsKeyWord(tmpsline) || keysFound == 2)
							{
								endReading = true;
								break;
							}
						}
					}//end search
					if(endReading)
					   break;
				}
				// Uses m_JobName and m_BatchName from the task file, so LoadJobSetupInformation
				// must have run: JobRoot D:\Scan\, job Job1 and batch B7 give D:\Scan\Job1\B7,
				// which must exist as a directory.
				m_ScannedImagesFolder = m_JobRoot + m_JobName + @"\" + m_BatchName;
				if(keysFound == 2 && Directory.Exists(m_ScannedImagesFolder))
				   bSet = true;
				else
					SetLastError(string.Format("Error parsing Config file '{0}'", m_jobCfgFile));
			}
			catch(IOException e) 
			{
				SetLastError(string.Format("IO Exception = {0}", e.Message));
			}
			catch(Exception e) 
			{
				SetLastError(string.Format("Exception = {0}", e.Message));
			}
			return bSet;
		}
		private bool LoadRemoteOutput(StreamReader tr)
		{
			bool bSet = false;
			try
			{
				int keysFound = 0;
				string tmpsline;
				bool endReading = false;
				while((tmpsline = tr.ReadLine()) != null)
				{
					if(tmpsline.Contains(REMOTE_KW))
					{
						while((tmpsline = tr.ReadLine()) != null)
						{
							// ExportRootSelectType is tested before ExportRoot because the latter
							// is a prefix of the former; in the other order both lines would be
							// read as ExportRoot.
							if(tmpsline.Contains(EXPORT_SELECT_TYPE))
							{
								m_ExportRootSelectType = ExtractValue(tmpsline);
								keysFound++;
							}
							else if(tmpsline.Contains(EXPORT_ROOT))
							{
								m_ExportRoot = ExtractValue(tmpsline);
								keysFound++;
							}
							if(IsKeyWord(tmpsline) || keysFound == 2)
							{
								endReading = true;
								break;
							}
						}
					}//end search
					if(endReading)
					   break;
				}
				if(keysFound != 2)
					SetLastError(string.Format("Error parsing Config file \"{0}\": Could not find Remote Batch information", m_jobCfgFile));
				else
					bSet = true;
			}
			catch(IOException e) 
			{
				SetLastError(string.Format("IO Exception = {0}", e.Message));
			}
			catch(Exception e) 
			{
				SetLastError(string.Format("Exception = {0}", e.Message));
			}
			return bSet;
		}
		public bool OutputTypeIsServer()
		{
			// True for any select type containing the character 1, such as "1" or "01".
			return m_ExportRootSelectType.Contains("1");
		}
		public string GetTaskServerName()
		{
			return m_ExportRoot;
		}
		private string ExtractValue(string line)
		{
			// Returns the text after the first '=' with surrounding whitespace trimmed: "JobName =
			// Job1" gives "Job1", "a = b = c" gives "b = c", and a line with no '=' gives "".
			string value = "";
			int a = line.IndexOf('=');
			if(a != -1)
			{
				value = line.Substring(++a);
				value = value.Trim();
			}
			return value;
		}
		private bool IsKeyWord(string line)
		{
			// A header is a line whose first character is '[' and whose first ']' is its last
			// character: "[Remote]" qualifies, " [Remote]" and "[A] x" do not, and an empty line
			// gives false because both indexes are -1.
			int a = line.IndexOf('[');
			int b = line.IndexOf(']');
			if(a == 0 && b == line.Length - 1)
				return true;
			else
				return false;
		}
		public string GetLastError()
		{
			// Reading clears the message, so a second call returns "" until another failure is
			// recorded.
			string err = m_lastError;
			m_lastError = "";
			return err;
		}
		private void SetLastError(string s)
		{
			m_lastError = s;
		}
		/// <summary>
		/// The ".tmp" writer starts a new file, so a leftover temp file from an earlier failure is
		/// overwritten. A trailing backslash is added to the path.
		/// </summary>
		public bool SetJobSetupRootPath(string taskFile, string jobSetupRootPath)
		{
			// Returns false with no last error when no JobSetupRootPath line exists, yet the task
			// file is still rewritten in UTF-16; every matching line is replaced.
			bool bSet = false;
			try
			{
				string taskFileCopy = taskFile + ".tmp";
				StreamReader tr = new StreamReader(taskFile);
				TextWriter tw = new StreamWriter(taskFileCopy, false, System.Text.Encoding.Unicode);
				string tmpsline;
				while((tmpsline = tr.ReadLine()) != null)
				{
					if(tmpsline.Contains(SETUP_ROOT_PATH))
					{
						tw.WriteLine(SETUP_ROOT_PATH + " = "+ jobSetupRootPath + @"\");
						bSet = true;
					}
					else
						tw.WriteLine(tmpsline);
				}
				tr.Close();
				tw.Close();
				File.Delete(taskFile);
				File.Copy(taskFileCopy, taskFile, true);
				File.Delete(taskFileCopy);
			}
			catch(IOException e) 
			{
				SetLastError(string.Format("SetJobSetupRootPath : IO Exception = {0}", e.Message));
				bSet = false;
			}
			catch(Exception e) 
			{
				SetLastError(string.Format("SetJobSetupRootPath : Exception = {0}", e.Message));
				bSet = false;
			}
			return bSet;
		}

		public bool SetJobRoot(string configFile, string jobRoot)
		{
			// The original is replaced only when a JobRoot line was found, and the .tmp file is
			// deleted either way; a jobRoot of D:\Scan is written as "JobRoot = D:\Scan\".
			bool bSet = false;
			try
			{
				string configFileCopy = configFile + ".tmp";
				StreamReader tr = new StreamReader(configFile);
				TextWriter tw = new StreamWriter(configFileCopy, false, System.Text.Encoding.Unicode);
				string tmpsline;
				while((tmpsline = tr.ReadLine()) != null)
				{
					if(tmpsline.Contains(JOBROOT))
					{	//Change and add trailing slash or backslash
						tw.WriteLine(JOBROOT + " = "+ jobRoot + @"\");
						bSet = true;
					}
					else
						tw.WriteLine(tmpsline);
				}
				tr.Close();
				tw.Close();
				if(bSet)
				{
					File.Delete(configFile);
					File.Copy(configFileCopy, configFile, true);
				}
				File.Delete(configFileCopy);
				if(!bSet)
				   SetLastError(string.Format("SetJobRoot('{0}') : Could not find {1} node", configFile, JOBROOT));
			}
			catch(IOException e) 
			{
				SetLastError(string.Format("SetJobRoot('{0}') : IO Exception = {1}", configFile, e.Message));
				bSet = false;
			}
			catch(Exception e) 
			{
				SetLastError(string.Format("SetJobRoot('{0}') : Exception = {1}", configFile, e.Message));
				bSet = false;
			}
			return bSet;
		}
		/// <summary>
		/// Drops the whole [Remote] section header and its lines until three keys or the next
		/// header. A header that ends the skip is kept.
		/// </summary>
		public bool SetJobRootAndRemoveRemoteOutput(string configFile, string jobRoot)
		{
			bool bSet = false;
			try
			{
				string configFileCopy = configFile + ".tmp";
				StreamReader tr = new StreamReader(configFile);
				TextWriter tw = new StreamWriter(configFileCopy, false, System.Text.Encoding.Unicode);
				string tmpsline;
				bool wroteJobRoot = false;
				while((tmpsline = tr.ReadLine()) != null)
				{
					if(tmpsline.Contains(JOBROOT))
					{	//Change and add trailing slash or backslash
						tw.WriteLine(JOBROOT + " = "+ jobRoot + @"\");
						wroteJobRoot = true;
					}
					else if(tmpsline.Contains(REMOTE_KW))
					{
						//Skip that block of text
						int keysFound = 0;
						// Lines read here are not copied, except a header that ends the block;
						// once three keys are counted the loop stops and any later lines are
						// written by the outer loop.
						while((tmpsline = tr.ReadLine()) != null)
						{
							// As in LoadRemoteOutput, ExportRootSelectType must be tested before
							// its prefix ExportRoot; any line containing "Enable" also counts
							// toward the three.
							if(tmpsline.Contains(EXPORT_SELECT_TYPE))
								keysFound++;
							else if(tmpsline.Contains(EXPORT_ROOT))
								keysFound++;
							else if(tmpsline.Contains(ENABLE_ROOT))
								keysFound++;
							if(IsKeyWord(tmpsline))
								tw.WriteLine(tmpsline);
							if(IsKeyWord(tmpsline) || keysFound == 3)
								break;
						}
					}
					else
						tw.WriteLine(tmpsline);
				}
				tr.Close();
				tw.Close();
				//Write it all back to the original
				File.Delete(configFile);
				File.Copy(configFileCopy, configFile, true);
				File.Delete(configFileCopy);
				// The file is rewritten even when no JobRoot line was found; only the return value
				// and the last error report that.
				bSet = wroteJobRoot;
				if(!wroteJobRoot)
				   SetLastError(string.Format("SetJobSetupRootPath : Could not set JobRoot \"{0}\"", configFile));
			}
			catch(IOException e) 
			{
				SetLastError(string.Format("SetJobRoot : IO Exception = {0}", e.Message));
				bSet = false;
			}
			catch(Exception e) 
			{
				SetLastError(string.Format("SetJobRoot : Exception = {0}", e.Message));
				bSet = false;
			}
			return bSet;
		}
	}
}
