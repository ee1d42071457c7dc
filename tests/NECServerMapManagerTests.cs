using System.IO;
using RENMETO.NE.Util;
using Xunit;
using serverInfo = RENMETO.NE.Util.NECServerMapManager.serverInfo;

namespace RENMETO.Tests
{
    public class NECServerMapManagerTests
    {
        internal static serverInfo Server(string name, string path, string type)
        {
            serverInfo s = new serverInfo();
            s.name = name;
            s.path = path;
            s.type = type;
            // All six fields are set because delete and modify match on all six.
            s.protocol = "HTTP";
            s.user = "";
            s.password = "";
            return s;
        }

        static NECServerMapManager NewManager(out string file)
        {
            file = Path.Combine(TestFolder.Create(), "PRINOLORServerMap.xml");
            NECServerMapManager manager = new NECServerMapManager();
            manager.SetServerMapFile(file);
            return manager;
        }

        [Fact]
        public void AddListCountModifyDeleteAndClearTheMap()
        {
            string file;
            NECServerMapManager m = NewManager(out file);
            Assert.True(m.AddServer(Server("A", "http://a/admin", m.TypeAdmin())));
            Assert.True(m.AddServer(Server("A License", "http://a/lic", m.TypeLicense())));
            Assert.True(m.AddServer(Server("O1", "http://o1/out", m.TypeOutput())));
            Assert.True(m.AddServer(Server("O2", "http://o2/out", m.TypeOutput())));
            Assert.True(m.AddServer(Server("B", "http://b/admin", m.TypeAdmin())));
            // Entries are stored as Server elements carrying their type as an attribute.
            Assert.Contains("<Server Type=\"License\">", File.ReadAllText(file));

            Assert.Equal(5, m.GetServers().Count);
            Assert.Equal(2, m.GetAdminServers().Count);
            Assert.Equal(2, m.GetOutputServers().Count);
            Assert.Single(m.GetLicenseServers());
            // GetLicenseServer returns the license entry. After a clear it returns one named "".
            Assert.Equal("http://a/lic", m.GetLicenseServer().path);
            // The admin and license counts stop at the first match; the output count does not.
            Assert.Equal(1, m.GetAdminServerCount());
            Assert.Equal(1, m.GetLicenseServerCount());
            Assert.Equal(2, m.GetOutputServersCount());

            // The modified entry keeps its place in the list.
            Assert.True(m.ModifyServer(Server("O2", "http://o2/out", m.TypeOutput()), Server("O3", "http://o3/out", m.TypeOutput())));
            Assert.Equal("O3", ((serverInfo)m.GetOutputServers()[1]).name);

            Assert.True(m.DeleteServer(Server("O1", "http://o1/out", m.TypeOutput())));
            Assert.Equal(1, m.GetOutputServersCount());
            Assert.Equal(4, m.GetServers().Count);

            // Clearing empties the map but keeps the file.
            Assert.True(m.ClearServerMap());
            Assert.True(File.Exists(file));
            Assert.Empty(m.GetServers());
            Assert.Equal("", m.GetLicenseServer().name);
        }

        [Fact]
        public void RefusesDuplicatesAndMissingEntries()
        {
            string file;
            NECServerMapManager m = NewManager(out file);
            Assert.True(m.AddServer(Server("A", "http://a/admin", m.TypeAdmin())));
            // A duplicate is the same name and path, whatever its type.
            Assert.False(m.AddServer(Server("A", "http://a/admin", m.TypeOutput())));
            Assert.Equal("Server already exist", m.GetLastError());

            // Delete and modify need all six fields to match.
            serverInfo other = Server("A", "http://a/admin", m.TypeAdmin());
            other.user = "someone";
            Assert.False(m.DeleteServer(other));
            Assert.Equal("Server does not exist", m.GetLastError());
            Assert.False(m.ModifyServer(other, Server("C", "http://c/admin", m.TypeAdmin())));
            // Delete and modify report a missing entry with different messages.
            Assert.Equal("Could not find server information", m.GetLastError());
            Assert.Single(m.GetServers());
        }

        [Fact]
        public void AMapFileThatIsNotXmlReadsAsEmptyAndIsKeptOnAdd()
        {
            string file;
            NECServerMapManager m = NewManager(out file);
            File.WriteAllText(file, "not xml");
            // Unreadable XML reads as an empty map and records the exception text.
            Assert.Empty(m.GetServers());
            Assert.StartsWith("GetServerMap() Exception = ", m.GetLastError());

            // Adding to such a map fails and leaves the file as it was.
            Assert.False(m.AddServer(Server("O", "http://o/out", m.TypeOutput())));
            Assert.StartsWith("GetServerMap() Exception = ", m.GetLastError());
            Assert.Equal("not xml", File.ReadAllText(file));
        }
    }
}
