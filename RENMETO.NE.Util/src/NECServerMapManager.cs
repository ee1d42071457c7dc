/*
 * Keeps a list of server entries in an XML file and lets callers read, filter, count, add, delete
 * and modify them. Every server query or change loads the whole map again from disk through
 * GetServerMap, and every change writes the whole map back through SaveServerMap, so nothing is
 * cached between calls. The file path is taken from SetServerMapFile or, while that is empty,
 * worked out once by FindServerMapXMLFile and kept. Failures show up as false, empty or blank
 * results, while the message goes to g_lastError, which stays until another failure overwrites it.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

using RENMETO.Util;

namespace RENMETO.NE.Util
{
    public class NECServerMapManager
    {
        private const string SERVERMAP_XML_FILENAME = "KCSServerMap.xml";

        private const string PROTOCOL_HTTP = "HTTP";
        private const string PROTOCOL_UNC  = "UCN";
        private const string PROTOCOL_FTP  = "FTP";
        
        private const string TYPE_ADMIN    = "Admin";
        private const string TYPE_OUTPUT   = "Output";
        private const string TYPE_LICENSE  = "License";
        
        /// <summary>
        /// Holds the message of the most recent failure; successful calls leave it unchanged, so it
        /// can describe an older call.
        /// </summary>
        private string g_lastError = "";

        /// <summary>
        /// GetProtocols and GetServerTypes return these arrays themselves, not copies, so a caller
        /// writing into them changes them for this instance.
        /// </summary>
        private string[] protocols = { PROTOCOL_HTTP, PROTOCOL_UNC, PROTOCOL_FTP };
        private string[] serverTypes = { TYPE_ADMIN, TYPE_OUTPUT, TYPE_LICENSE };
        /// <summary>
        /// An empty string means the path is not resolved yet; FindServerMapXMLFile fills it on
        /// first use, and SetServerMapFile can replace it at any time.
        /// </summary>
        private string g_sServerMapXMLFile = "";

        public string ProtocolHttp()
        {
            return PROTOCOL_HTTP;
        }
        public string TypeAdmin()
        { 
            return TYPE_ADMIN; 
        }
        public string TypeLicense() 
        { 
            return TYPE_LICENSE; 
        }
        public string TypeOutput() 
        { 
            return TYPE_OUTPUT; 
        }
        public string GetLastError()
        {
            return g_lastError; 
        }
        public string[] GetProtocols()
        { 
            return protocols; 
        }
        public string[] GetServerTypes()
        { 
            return serverTypes; 
        }

        /// <summary>
        /// These tests use exact, case-sensitive string equality, and a null type throws a
        /// NullReferenceException.
        /// </summary>
        public bool IsTypeOutput(string type)
        {
            return type.Equals(TYPE_OUTPUT);
        }
        public bool IsTypeAdmin(string type)
        {
            return type.Equals(TYPE_ADMIN);
        }
        public bool IsTypeLicense(string type)
        {
            return type.Equals(TYPE_LICENSE);
        }
        
        /// <summary>
        /// Overwrites the file with a newly constructed map, so every stored entry is lost; success
        /// and errors are those of SaveServerMap.
        /// </summary>
        public bool ClearServerMap()
        {
            NECServerMap serverMap = new NECServerMap();
            return SaveServerMap(serverMap);
        }

        /// <summary>
        /// Each entry is a new serverInfo copied field by field, so editing the results does not
        /// touch the file. A missing and an unreadable file both give an empty list; only
        /// g_lastError tells them apart.
        /// </summary>
        public ArrayList GetServers()
        {
            ArrayList arrServers = new ArrayList();

            NECServerMap serverMap = GetServerMap();
            if(serverMap != null)
            {
                serverInfo sInfo;
			
                foreach(NECServer server in serverMap.arrNECServers)
                {
                    sInfo = new serverInfo();
                    sInfo.name     = server.ServerName;
                    sInfo.path     = server.ConnPath;
                    sInfo.protocol = server.ConnProtocol;
                    sInfo.type     = server.Type;
                    sInfo.user     = server.UserName;
                    sInfo.password = server.Password;
				
                    arrServers.Add(sInfo);
                }
            }
            return arrServers;	
        }

        /// <summary>
        /// Keeps entries whose Type equals "Output" exactly; an entry with a null Type would throw
        /// here. The Admin and License lists below follow the same pattern.
        /// </summary>
        public ArrayList GetOutputServers()
        {
            ArrayList arrServers = new ArrayList();

            NECServerMap serverMap = GetServerMap();
            if(serverMap != null)
            {
                serverInfo sInfo;
			
                foreach(NECServer server in serverMap.arrNECServers)
                {
                    if(server.Type.Equals(TYPE_OUTPUT))
                    {
                        sInfo = new serverInfo();
                        sInfo.name     = server.ServerName;
                        sInfo.path     = server.ConnPath;
                        sInfo.protocol = server.ConnProtocol;
                        sInfo.type     = server.Type;
                        sInfo.user     = server.UserName;
                        sInfo.password = server.Password;

                        arrServers.Add(sInfo);
                    }
                }
            }
            return arrServers;
        }
        public ArrayList GetAdminServers()
        {
            ArrayList arrServers = new ArrayList();

            NECServerMap serverMap = GetServerMap();
            if(serverMap != null)
            {
                serverInfo sInfo;
			
                foreach(NECServer server in serverMap.arrNECServers)
                {
                    if(server.Type.Equals(TYPE_ADMIN))
                    {
                        sInfo = new serverInfo();
                        sInfo.name     = server.ServerName;
                        sInfo.path     = server.ConnPath;
                        sInfo.protocol = server.ConnProtocol;
                        sInfo.type     = server.Type;
                        sInfo.user     = server.UserName;
                        sInfo.password = server.Password;

                        arrServers.Add(sInfo);
                    }
                }
            }
            return arrServers;
        }
        public ArrayList GetLicenseServers()
        {
            ArrayList arrServers = new ArrayList();

            NECServerMap serverMap = GetServerMap();
            if(serverMap != null)
            {
                serverInfo sInfo;
			
                foreach(NECServer server in serverMap.arrNECServers)
                {
                    if(server.Type.Equals(TYPE_LICENSE))
                    {
                        sInfo = new serverInfo();
                        sInfo.name     = server.ServerName;
                        sInfo.path     = server.ConnPath;
                        sInfo.protocol = server.ConnProtocol;
                        sInfo.type     = server.Type;
                        sInfo.user     = server.UserName;
                        sInfo.password = server.Password;

                        arrServers.Add(sInfo);
                    }
                }
            }
            return arrServers;
        }
        /// <summary>
        /// The loop stops at the first Admin entry, so the result is only 0 or 1: a map with three
        /// Admin entries still returns 1.
        /// </summary>
        public int GetAdminServerCount()
        {
            int iCount = 0;

            NECServerMap serverMap = GetServerMap();
            if(serverMap != null)
            {
                foreach(NECServer server in serverMap.arrNECServers)
                {
                    if(server.Type.Equals(TYPE_ADMIN))
                    {
                        iCount++;
                        break;
                    }
                }
            }
            return iCount;
        }
        /// <summary>
        /// Returns the first License entry in file order. With no match or no readable map, every
        /// field is an empty string rather than null, so callers can test name for emptiness.
        /// </summary>
        public serverInfo GetLicenseServer()
        {
            serverInfo sInfo = new serverInfo();
            sInfo.name     = "";
            sInfo.path     = "";
            sInfo.protocol = "";
            sInfo.type     = "";
            sInfo.user     = "";
            sInfo.password = "";
			
            NECServerMap serverMap = GetServerMap();
            if(serverMap != null)
            {
                foreach(NECServer server in serverMap.arrNECServers)
                {
                    if(server.Type.Equals(TYPE_LICENSE))
                    {
                        sInfo.name     = server.ServerName;
                        sInfo.path     = server.ConnPath;
                        sInfo.protocol = server.ConnProtocol;
                        sInfo.type     = server.Type;
                        sInfo.user     = server.UserName;
                        sInfo.password = server.Password;

                        break;
                    }
                }
            }
            return sInfo;
        }
        /// <summary>
        /// Like GetAdminServerCount, this stops at the first match and yields only 0 or 1.
        /// </summary>
        public int GetLicenseServerCount()
        {
            int iCount = 0;

            NECServerMap serverMap = GetServerMap();
            if(serverMap != null)
            {
                foreach(NECServer server in serverMap.arrNECServers)
                {
                    if(server.Type.Equals(TYPE_LICENSE))
                    {
                        iCount++;
                        break;
                    }
                }
            }
            return iCount;
        }
        /// <summary>
        /// Unlike the admin and license counts, this counts every match: two Output entries and one
        /// Admin entry give 2.
        /// </summary>
        public int GetOutputServersCount()
        {
            int iCount = 0;

            NECServerMap serverMap = GetServerMap();
            if(serverMap != null)
            {
                foreach (NECServer server in serverMap.arrNECServers)
                {
                    if(server.Type.Equals(TYPE_OUTPUT))
                    {
                        iCount++;
                    }
                }
            }
            return iCount;
        }
        /// <summary>
        /// Duplicates are judged only on name and path: an entry with the same name and path but a
        /// different user or password is refused with "Server already exist".
        /// </summary>
        public bool AddServer(serverInfo newInfo)
        {
            bool bResult = ValidateAddServerCriteria(newInfo);
            
            if(bResult)
            {
                bool bNewServer = true;

                NECServerMap serverMap = GetServerMap();
                // A null map means the file is missing or unreadable. A missing file gets a new
                // empty map; an unreadable one is left as it is and the add fails with the read
                // error in g_lastError.
                if(serverMap != null)
                {
                    foreach(NECServer server in serverMap.arrNECServers)
                    {
                        if(MatchServer(server, newInfo,false))
                        {
                            bNewServer = false;
                            break;
                        }
                    }
                }
                
                if(bNewServer)
                {
                    if(serverMap == null)
                    {
                        if(File.Exists(FindServerMapXMLFile()))
                        {
                            return false;
                        }
                        serverMap = new NECServerMap();
                    }

                    NECServer server   = new NECServer();
					
                    server.ServerName = newInfo.name;
                    server.ConnPath   = newInfo.path;
                    server.ConnProtocol   = newInfo.protocol;
                    server.Type       = newInfo.type;
                    server.UserName    = newInfo.user;
                    server.Password   = newInfo.password;

                    // The new entry is appended at the end of the loaded list, and the whole map
                    // is then saved.
                    serverMap.arrNECServers.Add(server);

                    bResult = SaveServerMap(serverMap);
                }
                else
                {
                    g_lastError = "Server already exist";
                    bResult = false;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Rebuilds the map from every entry that does not fully match newInfo, so all identical
        /// copies are removed at once. When the file is missing or unreadable, "Server does not
        /// exist" replaces any read error in g_lastError.
        /// </summary>
        public bool DeleteServer(serverInfo newInfo)
        {
            bool bResult = false;
            NECServerMap serverMap = new NECServerMap();
            NECServerMap currServerMap = GetServerMap();
            if(currServerMap != null)
            {
                foreach(NECServer server in currServerMap.arrNECServers)
                {
                    if(MatchServer(server, newInfo,true))
                    {
                        bResult = true;
                    }
                    else
                    {
                        serverMap.arrNECServers.Add(server);
                    }
                }
            }

            if(bResult)
            {
                bResult = SaveServerMap(serverMap);
            }
            else
            {
                g_lastError = "Server does not exist";
            }

            return bResult;
        }

        /// <summary>
        /// Only the first entry that fully matches oldInfo is overwritten in place. If that match
        /// exists but saving fails, the result is false and g_lastError holds the save error, not
        /// the not-found message.
        /// </summary>
        public bool ModifyServer(serverInfo oldInfo, serverInfo newInfo)
        {
            bool bResult = ValidateModifyServerCriteria(newInfo, oldInfo);
            
            if(bResult)
            {
                bool bFound = false;

                NECServerMap serverMap = GetServerMap();
                if(serverMap != null)
                {
                    foreach(NECServer server in serverMap.arrNECServers)
                    {
                        if(MatchServer(server, oldInfo, true))
                        {
                            server.ServerName = newInfo.name; 
                            server.ConnPath   = newInfo.path;
                            server.ConnProtocol   = newInfo.protocol;
                            server.Type       = newInfo.type;
                            server.UserName    = newInfo.user;
                            server.Password   = newInfo.password;

                            bFound  = true;
                            bResult = SaveServerMap(serverMap);
                            break;
                        }
                    }
                }

                if(bFound == false)
                {
                    g_lastError = "Could not find server information";
                    bResult = false;
                }
            }
            return bResult;
        }
        
        private bool ValidateAddServerCriteria(serverInfo sNewInfo)
        {
            return true;
        }

        private bool ValidateModifyServerCriteria(serverInfo sNewInfo, serverInfo sOldInfo)
        {
            return true;
        }

        /// <summary>
        /// A full match compares all six fields and a partial match only name and path. For
        /// example, entries differing only in password match partially but not fully. The sInfo
        /// fields must be non-null, or Equals throws; null fields on the stored server simply fail
        /// to match.
        /// </summary>
        private bool MatchServer(NECServer server, serverInfo sInfo, bool bFullMatch)
        {
            if(bFullMatch)
            {
                return (sInfo.name.Equals(server.ServerName) && 
                    sInfo.path.Equals(server.ConnPath) && 
                    sInfo.protocol.Equals(server.ConnProtocol) && 
                    sInfo.type.Equals(server.Type) && 
                    sInfo.user.Equals(server.UserName) && 
                    sInfo.password.Equals(server.Password));
            }

            return (sInfo.name.Equals(server.ServerName) && 
                sInfo.path.Equals(server.ConnPath));
        }

        /// <summary>
        /// Returns null in two cases: no file, with g_lastError untouched, and a failed load, with
        /// the exception message stored. If the path lookup failed, the path is empty, File.Exists
        /// is false, and the map is null.
        /// </summary>
        private NECServerMap GetServerMap()
        {
            NECServerMap serverMap = null;
            try
            {
                if(File.Exists(FindServerMapXMLFile()))
                {
                    serverMap = XML.ObjectXMLSerializer<NECServerMap>.Load(FindServerMapXMLFile());
                }
            }
            catch(Exception e)
            {
                g_lastError = "GetServerMap() Exception = " + e.Message;
            }
            return serverMap;
        }

        /// <summary>
        /// Saves the map, then resets the file's attributes to Normal, which clears flags such as
        /// read-only on the file just written. Any exception, including one from an unresolved
        /// path, becomes false plus a message.
        /// </summary>
        private bool SaveServerMap(NECServerMap serverMap)
        {
            bool bResult = true;
            try
            {
                String sFile = FindServerMapXMLFile();
                XML.ObjectXMLSerializer<NECServerMap>.Save(serverMap, sFile);
                File.SetAttributes(sFile, FileAttributes.Normal);
            }
            catch (Exception e)
            {
                g_lastError = "SaveServerMap() Exception = " + e.Message;
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Takes effect on the next operation, because every operation looks the path up again;
        /// passing an empty string brings back the default lookup.
        /// </summary>
        public void SetServerMapFile(string s)
        {
            g_sServerMapXMLFile = s;
        }

        /// <summary>
        /// The root path and file name are joined by plain concatenation with no separator added.
        /// If the lookup throws, the cached path stays empty, the caller gets an empty string, and
        /// the next call tries again.
        /// </summary>
        private string FindServerMapXMLFile()
        {
            if(g_sServerMapXMLFile.Length == 0)
            {
                try
                {
                    // The edition is set to network before SystemRootPath is read, which makes it
                    // a process-wide side effect of the first lookup.
                    RENMETO.Util.KcEnv.KcEdition = RENMETO.Util.KcEdition.edition_network;
                    g_sServerMapXMLFile = RENMETO.Util.KcEnv.SystemRootPath + SERVERMAP_XML_FILENAME;
                }
                catch(Exception e)
                {
                    g_lastError = "FindServerMapXMLFile() Exception = " + e.Message;
                }
            }
            return g_sServerMapXMLFile;
        } 

        /// <summary>
        /// A plain holder for one entry as callers see it. Fields start as null and must be set
        /// before the entry is passed to AddServer, DeleteServer or ModifyServer, since matching
        /// calls Equals on them.
        /// </summary>
        public class serverInfo
        {			
            public String name;		    // server name
            public String path;			// server's connection path
            public String protocol;		// connection type
            public String type;			// server's function
            public String user;				// user name
            public String password;			// password
            
            /// <summary>
            /// Copies the six references from s; a null s throws.
            /// </summary>
            public void Copy(serverInfo s)
            {
                name     = s.name;
                path     = s.path;
                protocol = s.protocol;
                type     = s.type;
                user     = s.user;
                password = s.password;
            }		
        }
    }
}
