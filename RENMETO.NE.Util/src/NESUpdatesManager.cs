using System;
using System.Threading;
using System.Xml.Serialization;
using System.Collections;
using System.IO;
using RENMETO.NE.Util.XML;

namespace RENMETO.NE.Util
{
	/// <summary>
	/// Summary description for NesUpdatesManager.
	/// </summary>
	/// 
	public class NESUpdatesManager
	{
		/// <summary>
		/// Name of the catalog file that ProcessUpdates creates inside updatesDir. Callers get it
		/// back through GetUpdateFilename.
		/// </summary>
		private const string       UPDATES_XML_FILENAME = "NESUpdates.xml";

		/// <summary>
		/// Unnamed, so the mutex is local to this process and shared by every instance. It covers
		/// the load, change and save of the catalog in GetVersionForSetupRef, MarkAsDelete and
		/// ProcessUpdates.
		/// </summary>
		static Mutex NESupdatesXML_mut = new System.Threading.Mutex();

		private const String	UPLOADS_HTTP_NODE		= "NESUploads";
		private const String	JOBSETUP_UPLOAD_LOC		= "JobSetups";
		private const String	PAGESETUP_UPLOAD_LOC	= "PageSetups";
		private const String	USERSETUP_UPLOAD_LOC	= "UserSetups";
		private const String	GROUPSETUP_UPLOAD_LOC	= "GroupSetups";
		private const String	BUTTONSETUPS_UPLOAD_LOC	= "ButtonSetups";
		private const String	SCANNERSETUPS_UPLOAD_LOC= "ScannerSetups";
		private const String	AUTOIMPORT_UPLOAD_LOC   = "AutoImportSetups";

		//Batch locations
		private const String	NESREMOTEBATCH_DIR			= "NESRemoteBatch";
		private const String	BATCHES_JOBSETUP_DIR		= "Job Setup";			//scanner or finishing jobsetups
		private const String	BATCHES_SCANNED_IMAGES_DIR	= "Scanned Images";		//files from a scanner - scanner exported files
		private const String	BATCHES_TASKS_DIR			= "Output";

		//value of the Version tag that has been set for deletion
		private const String	DELETION_TAG			= "DELETED";

		public		struct DownLoadException
		{
			public string Directory;		//name of the subdirectory under NESRemoteBatch
			public string FileName;			//name of the .zip file to be used to create the NESrbatch_xxx folders

			public DownLoadException(string d, string f)
			{
				Directory = d;
				FileName = f;
			}
		}

		/// <summary>
		/// Failing calls set these. GetLastError and GetLastErrorCode read and clear them. A later
		/// successful call leaves them as they were.
		/// </summary>
		int				g_lastErrorCode = 0;
		String			g_lastError = "";

		public NESUpdatesManager()
		{}

		/// <summary>
		/// Local-disk counterpart of GetHttpBatchSetupNode, rooted at a fixed C: path.
		/// </summary>
		public String GetBatchSetupNode(String MachineName)
		{
			return "C:\\NESRemoteBatch\\Job Setup\\" + MachineName;
		}

		public String GetHttpBatchSetupNode(String MachineName)
		{
			return NESREMOTEBATCH_DIR + "//" + BATCHES_JOBSETUP_DIR + "/" + MachineName;
		}

		public String GetBatchScannedImagesNode(String MachineName)
		{
			return "C:\\NESRemoteBatch\\Scanned Images\\" + MachineName;
		}

		public String GetHttpBatchScannedImagesNode(String MachineName)
		{
			return NESREMOTEBATCH_DIR + "/" + BATCHES_SCANNED_IMAGES_DIR + "/" + MachineName;
		}

		public String GetBatchTaskNode()
		{
			return "C:\\NESRemoteBatch\\Output";
		}

		public String GetHttpBatchTaskNode()
		{
			return NESREMOTEBATCH_DIR + "//" + BATCHES_TASKS_DIR ;
		}

		public String GetUploadsNode()
		{
			return UPLOADS_HTTP_NODE;
		}

		public String GetJobSetupsNode()
		{
			return JOBSETUP_UPLOAD_LOC;
		}

		public String GetPageSetupsNode()
		{
			return PAGESETUP_UPLOAD_LOC;
		}

		public String GetUserSetupsNode()
		{
			return USERSETUP_UPLOAD_LOC;
		}

		public String GetGroupSetupsNode()
		{
			return GROUPSETUP_UPLOAD_LOC;
		}

		public String GetButtonSetupsNode()
		{
			return BUTTONSETUPS_UPLOAD_LOC;
		}

		public String GetScannerSetupsNode()
		{
			return SCANNERSETUPS_UPLOAD_LOC;
		}

		public String GetAutoImportSetupsNode()
		{
			return AUTOIMPORT_UPLOAD_LOC;
		}

		public String GetOthersNode()
		{
			return "Others";
		}

		private const string m_logSource = "NEServer";

		/// <summary>
		/// Returns the catalog version of setupRef as text, or "-1" on any failure, with the reason
		/// left in g_lastError. With bIncrement the new version is saved to xmlPath. A file missing
		/// from a known directory is added at version "1" and saved even without bIncrement.
		/// </summary>
		public String GetVersionForSetupRef(string xmlPath, string setupRef, bool bIncrement)
		{
			String	sVersion = "-1";

			try
			{
				//make sure the Setup is in the setup folder
				if (File.Exists(setupRef) == false)
				{
					g_lastError = "GetVersionForSetupRef('" + setupRef + "') Setup does not exist";
					g_lastErrorCode = NELogger.NELOG_CS_RA7;
					return "-1";
				}

				NESupdatesXML_mut.WaitOne();
				
				//get the NESSetups object for this setupRef
				NESSetups ns = GetSetupsFromFilename(xmlPath);

				if(ns == null)
				{
					g_lastError = "GetVersionForSetupRef() Could not load Server Setups";
					g_lastErrorCode = NELogger.NELOG_CS_RA4;

					NESupdatesXML_mut.ReleaseMutex();	
					return "-1";
				}

				string sDir = "";
				string sFileName = "";

				//detach the SetupRef to the Directory and file name we need
				int i = setupRef.LastIndexOf("\\");
				if (i!=-1)
				{
					sFileName = setupRef.Substring(i + 1);
					string sTemp = setupRef.Replace("\\" + sFileName,"");

					i = sTemp.LastIndexOf("\\");
					if (i!=-1)
					{
						sDir = sTemp.Substring(i + 1);
					}
				}

				// When the first search succeeds, i holds the second search's result, so two
				// backslashes are needed. "C:\A.zip" leaves sTemp "C:" and fails here as an
				// invalid path.
				if (i!=-1)
				{
					//if the setup file name or directory has a Pound sign in it, we replace
					//with the HTML escape character
					sFileName = SpecialCharsHelper.PoundSubstitute(sFileName);
					
					bool	bFound = false;

					foreach(NESSetup setup in ns.arrNESSetups)
					{
						// String.Equals is ordinal and case-sensitive. The first directory entry
						// with this name wins.
						if (setup.Directory.Equals(sDir))
						{
							//now find the File
							foreach(NESFile nsFile in setup.arrFiles)
							{
								if(nsFile.Name.Equals(sFileName))
								{
									bFound = true;
									
									if (bIncrement)
									{
										//if Version was marked for deletion the new version is 1
										if (WasDeleted(nsFile.Version))
										{
											nsFile.Version = "1";
										}
										else
										{
											//Increment the Version
											int x = System.Convert.ToInt16(nsFile.Version);
											x++;
											nsFile.Version = System.Convert.ToString(x);
										}
										nsFile.TimeStamp = System.DateTime.Now;
									}

									sVersion = nsFile.Version;
									break;
								}
							}

							// Reaching the lines below means the directory matched but holds no
							// such file.
							if(bFound)
								break;

							//Didn't find it, could be a new one
							NESFile nsFileNew = new NESFile();
							nsFileNew.Name = sFileName;
							nsFileNew.Version = sVersion = "1";
							nsFileNew.TimeStamp = System.DateTime.Now;

							setup.arrFiles.Add(nsFileNew);
							// Setting bIncrement forces the save below so the new entry is kept.
							bFound = bIncrement = true;
							break;
						}
					}

					if(bFound)
					{
						//save the file if the version was incremented
						if (bIncrement && !SaveSetupsToFile(ns, xmlPath))
						{
							sVersion = "-1";
						}
					}
					else
					{
						g_lastError = string.Format("GetVersionForSetupRef('{0}') Could not find match for Setup Directory = '{1}', File Name = '{2}'",setupRef,sDir,sFileName);
						g_lastErrorCode = NELogger.NELOG_CS_RA5;
						sVersion = "-1";
					}
				}
				else
				{
					g_lastError = string.Format("GetVersionForSetupRef() Invalid Setup Path '{0}'",setupRef);
					g_lastErrorCode = NELogger.NELOG_CS_RA6;
					sVersion = "-1";
				}

				NESupdatesXML_mut.ReleaseMutex();	
			}
			catch (Exception e)
			{
				NESupdatesXML_mut.ReleaseMutex();	
				g_lastError = string.Format("GetVersionForSetupRef() Exception = {0}", e.Message);
				NELogger.LogE("GetVersionForSetupRef() ERROR = " + g_lastError);
				sVersion = "-1";
			}

			return sVersion;
		}

		/// <summary>
		/// Sets the entry's Version to DELETED instead of removing it, so synchronizing clients can
		/// see the removal. Returns true only when the entry was found and marked.
		/// </summary>
		public Boolean MarkAsDelete(string xmlPath, string setupRef)
		{
			Boolean	bRet = false;

			try
			{
				//make sure the Setup is in the setup folder
				if (File.Exists(setupRef) == false)
				{
					g_lastError = "MarkAsDelete('" + setupRef + "') Setup does not exist";
					g_lastErrorCode = NELogger.NELOG_CS_RA7;
					return false;
				}

				// Taken after the existence check. Every later exit, including the catch, releases
				// it once.
				NESupdatesXML_mut.WaitOne();

				//get the NESSetups object for this setupRef
				NESSetups ns = GetSetupsFromFilename(xmlPath);

				if(ns == null)
				{
					g_lastError = "MarkAsDelete() Could not load Server Setups";
					g_lastErrorCode = NELogger.NELOG_CS_RA4;

					NESupdatesXML_mut.ReleaseMutex();	
					return false;
				}

				string sDir = "";
				string sFileName = "";

				//detach the SetupRef to the Directory and file name we need
				int i = setupRef.LastIndexOf("\\");
				if (i!=-1)
				{
					sFileName = setupRef.Substring(i + 1);
					string sTemp = setupRef.Replace("\\" + sFileName,"");

					i = sTemp.LastIndexOf("\\");
					if (i!=-1)
					{
						sDir = sTemp.Substring(i + 1);
					}
				}

				if (i!=-1)
				{
					sFileName = SpecialCharsHelper.PoundSubstitute(sFileName);
					Boolean	bFound = false;

					foreach(NESSetup setup in ns.arrNESSetups)
					{
						if (setup.Directory.Equals(sDir))
						{
							//now find the File
							foreach(NESFile nsFile in setup.arrFiles)
							{
								if(nsFile.Name.Equals(sFileName))
								{
									bFound = true;
									
									//just format the Version tag
									nsFile.Version = DeletionTag();
									break;
								}
							}
							// Only the first directory with a matching name is searched, whether
							// or not the file was found.
							break;
						}
					}

					bRet = bFound;

					if (bFound)
					{
						//save the file
						bRet = SaveSetupsToFile(ns, xmlPath);
					}
					else
					{
						g_lastError = string.Format("MarkAsDelete() Could not find match for Setup Directory = '{0}', File Name = '{1}'",sDir,sFileName);
						g_lastErrorCode = NELogger.NELOG_CS_RA5;
					}
				}
				else
				{
					g_lastError = string.Format("MarkAsDelete() Invalid Setup Path '{0}'",setupRef);
					g_lastErrorCode = NELogger.NELOG_CS_RA6;
				}

				NESupdatesXML_mut.ReleaseMutex();	
			}
			catch (Exception e)
			{
				NESupdatesXML_mut.ReleaseMutex();	
				g_lastError = string.Format("MarkAsDelete() Exception = {0}", e.Message);
			}

			return bRet;
		}

		public String GetUpdateFilename()
		{
			return UPDATES_XML_FILENAME;
		}

		/// <summary>
		/// Builds the catalog only when none exists yet. An existing catalog and its versions are
		/// never rebuilt here. Returns true in both cases.
		/// </summary>
		public Boolean ProcessUpdates(string setupsDir, string updatesDir)	
		{
			Boolean	bRet = false;

			try
			{
				//check to see if the xml file already exists
				if (File.Exists(updatesDir + "\\" + UPDATES_XML_FILENAME) == false)
				{
					//get the NESSetups object for this setupDir
					NESupdatesXML_mut.WaitOne();
				
					SaveSetupsToFile(GetLatestSetups(setupsDir), updatesDir + "\\" + UPDATES_XML_FILENAME);

					NESupdatesXML_mut.ReleaseMutex();	
				}
				
				bRet = true;
			}
			catch(Exception e)
			{
				NESupdatesXML_mut.ReleaseMutex();	
				g_lastError = "ProcessUpdates() Exception =  " + e.Message;
			}

			return bRet;

		}

		/// <summary>
		/// One NESSetup per immediate subfolder of setupsFolder, listing only *.zip files, each at
		/// version "0". Deeper folders go into arrJobFolders. On an exception the entries gathered
		/// so far are returned.
		/// </summary>
		private NESSetups GetLatestSetups(string setupsFolder)
		{
			NESSetups	ns = new NESSetups();

			try
			{
				ns.Synchronized = "false";
				ns.TimeStamp = System.DateTime.Now;
				ns.arrNESSetups = new ArrayList();
			
				
				string[] arrDirs = Directory.GetDirectories(setupsFolder);
				foreach(string setupDir in arrDirs)
				{
					NESSetup	setup = new NESSetup();

					//open each subfolder and list the contents
					string strDirectory = setupDir.Substring(setupDir.LastIndexOf("\\")+1);
					setup.Directory = strDirectory;

					// A setup's time is its folder creation time. A file's time is its last write
					// time.
					setup.TimeStamp = System.IO.Directory.GetCreationTime(setupDir);
									
					//enumerate files in the directory
					string[] arrFiles = System.IO.Directory.GetFiles(setupDir,"*.zip");
					foreach(string fileName in arrFiles)
					{
						NESFile nesFile = new NESFile();
						nesFile.Name = SpecialCharsHelper.PoundSubstitute(fileName.Substring(fileName.LastIndexOf("\\")+1));
						nesFile.Version = "0";	//initialize version to 0
						nesFile.TimeStamp = System.IO.File.GetLastWriteTime(fileName);
						setup.arrFiles.Add(nesFile);
					}

					//enumerate subdirectories
					string[] arrSubFolders = Directory.GetDirectories(setupDir);
					foreach(string subFolder in arrSubFolders)
					{
						// Note: These are secondary folders which are created for those 
						// shuffling jobs which have multiple output packages.
						// These can only be found under the Job Setup folder
						
						// Recursive add
						NESFolder nf = new NESFolder();
						string strSubFolderDirectory = subFolder.Substring(subFolder.LastIndexOf("\\")+1);
						nf.FolderName = strSubFolderDirectory;

						// Files
						arrFiles = System.IO.Directory.GetFiles(subFolder,"*.zip");
						foreach(string fileName in arrFiles)
						{
							NESFile nesFile = new NESFile();
							nesFile.Name = SpecialCharsHelper.PoundSubstitute(fileName.Substring(fileName.LastIndexOf("\\")+1));
							nesFile.Version = "0";	//initialize version to 0
							nesFile.TimeStamp = System.IO.File.GetLastWriteTime(fileName);
							nf.arrFiles.Add(nesFile);
						}

						// Subfolders
						nf.arrSubFolders = RecursiveAddFoldersAndFiles(subFolder);

						//Add this folder to the parent setup object contents
						setup.arrJobFolders.Add(nf); 
					}

					ns.arrNESSetups.Add(setup);
				}
				
			}
			catch(System.Exception e)
			{ 
				NELogger.LogE("GetLatestSetups() Exception = " + e.Message, m_logSource);
			}
			return ns;

		}

		/// <summary>
		/// Returns an empty list for a folder with no subfolders. Depth follows the directory tree.
		/// </summary>
		private System.Collections.ArrayList RecursiveAddFoldersAndFiles(string dir)
		{
			System.Collections.ArrayList	List = new System.Collections.ArrayList();

			//Folders
			string[] arrFolders = Directory.GetDirectories(dir);
			foreach(string folder in arrFolders)
			{
				NESFolder nf = new NESFolder();
				nf.FolderName = folder.Substring(folder.LastIndexOf("\\")+1);
						
				//Files
				string[] arrFiles = System.IO.Directory.GetFiles(folder,"*.zip");
				foreach(string fileName in arrFiles)
				{
					NESFile nesFile = new NESFile();
					nesFile.Name = SpecialCharsHelper.PoundSubstitute(fileName.Substring(fileName.LastIndexOf("\\")+1));
					nesFile.Version = "0";	//initialize version to 0
					nesFile.TimeStamp = System.IO.File.GetLastWriteTime(fileName);
					nf.arrFiles.Add(nesFile);
				}

				//Get any subfolders
				nf.arrSubFolders = RecursiveAddFoldersAndFiles(folder);
						
				//Add this folder to the list
				List.Add(nf); 
			}

			return List;
		}

		
		/// <summary>
		/// Returns null when the file is missing or cannot be deserialized. Callers report null as
		/// NELOG_CS_RA4.
		/// </summary>
		private NESSetups GetSetupsFromFilename(string xmlFilename)
		{
			NESSetups	ns = null;

			try
			{
				if (File.Exists(xmlFilename))
				{
					ns = ObjectXMLSerializer<NESSetups>.Load(xmlFilename);
				}
				else
				{
					NELogger.LogW( "XML File " + xmlFilename + " Does Not Exist", m_logSource);
				}
			}
			catch (Exception e)
			{
				NELogger.LogE(string.Format("SetupsFromFilename() Exception = {0}", e.Message), m_logSource);
			}

			return ns;
		}

		/// <summary>
		/// Never throws. Returns false and leaves the reason in g_lastError.
		/// </summary>
		private Boolean SaveSetupsToFile(NESSetups s, string file)
		{
			Boolean	bRet = true;

			try
			{
				ObjectXMLSerializer<NESSetups>.Save(s, file); 
			}
			catch (Exception e)
			{
				g_lastError = "SaveSetupsToFile() exception = " + e.Message;
				bRet = false;
			}

			return bRet;
		}

		//Take care of deletions
		//The xml file entry gets the deletion tag as its version 
		//to indicate that the setup was marked for Deletion
		
		public static Boolean WasDeleted(string Version)
		{
			// Exact, case-sensitive match. A null Version throws.
			return Version.Equals(DELETION_TAG);
		}
		public static string DeletionTag()
		{
			return DELETION_TAG;
		}

		////////////////////////////////////////
		// Error Reporting helpers
		////////////////////////////////////////
		public string GetLastError()
		{
			// Read-and-clear: a second call with no new failure returns "".
			String s = g_lastError;
			g_lastError = "";
			return s;
		}

		public int GetLastErrorCode()
		{
			int e = g_lastErrorCode; 
			g_lastErrorCode = 0;
			return e;
		}
	};
}
