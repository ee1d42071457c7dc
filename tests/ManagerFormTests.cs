/*
 * Tests ManagerForm by showing a real window and working its private controls and methods through
 * reflection. Results are read in two places: from the map file on disk through a separate
 * NECServerMapManager, and from the transaction list box. Each test gets a new form and a new map
 * path. Dispose clicks Exit only while the form is undisposed, because one test closes the form
 * itself.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RENMETO.NE.Util;
using ServerMapManagerApplication;
using Xunit;

namespace RENMETO.Tests
{
    /// <summary>
    /// Drives the shown window through its own controls; a map file stands in for the Open dialog.
    /// </summary>
    public class ManagerFormTests : System.IDisposable
    {
        readonly ManagerForm form;
        readonly string mapFile;

        public ManagerFormTests()
        {
            form = new ManagerForm();
            form.Show();
            // DoEvents runs the queued window messages before any test reads the form's state.
            Application.DoEvents();
            mapFile = Path.Combine(TestFolder.Create(), "PRINOLORServerMap.xml");
        }

        public void Dispose()
        {
            if (!form.IsDisposed)
            {
                Get<Button>("buttonExit").PerformClick();
            }
        }

        T Get<T>(string name)
        {
            // Reads a private instance field by name; a wrong name makes GetField return null, so
            // the call throws NullReferenceException.
            return (T)typeof(ManagerForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        object Call(string method, params object[] args)
        {
            // Invokes a private instance method; any exception it throws arrives wrapped in
            // TargetInvocationException.
            return typeof(ManagerForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        string[] Status()
        {
            // Keeps the text after the first " : ", so "prefix : Service Started" gives "Service
            // Started"; an entry without that separator gets IndexOf -1 and loses only its first
            // two characters.
            return Get<ListBox>("listBoxTransactions").Items.Cast<string>().Select(s => s.Substring(s.IndexOf(" : ") + 3)).ToArray();
        }

        TreeView Tree()
        {
            return Get<TreeView>("treeViewServers");
        }

        NECServerMapManager MapFile()
        {
            // Tests keep using one such manager after further edits in the form and still see
            // them, so its getters reflect what the file holds at each call.
            NECServerMapManager m = new NECServerMapManager();
            m.SetServerMapFile(mapFile);
            return m;
        }

        void OpenMap()
        {
            // In most tests the file does not exist yet when this runs, and servers added
            // afterwards are saved into it.
            Call("PopulateServersTree", mapFile);
        }

        void Add(string name, string address, int type)
        {
            Get<TextBox>("textBoxServerName").Text = name;
            Get<TextBox>("textBoxConnectionPath").Text = address;
            // Index 0 gives Admin service paths and index 1 gives Output service paths, as the
            // asserted URLs show.
            Get<ComboBox>("comboBoxType").SelectedIndex = type;
            Get<Button>("buttonAddServer").PerformClick();
        }

        [Fact]
        public void StartsTheClientServiceAndExitClosesIt()
        {
            Assert.Equal(new[] { "Starting Client Service with NetNamedPipeBinding", "Service Started" }, Status());
            Get<Button>("buttonExit").PerformClick();
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void AddsMainAndOutputServersAndRefusesBlanksAndDuplicates()
        {
            OpenMap();
            // A "host:port" entry becomes a full Admin service URL, and a main server also gets a
            // license entry named "<name> License" on the same host.
            Add("Main1", "localhost:8080", 0);
            NECServerMapManager m = MapFile();
            Assert.Equal("http://localhost:8080/KCSNEAdminService/NEServerService.svc", ((NECServerMapManager.serverInfo)m.GetAdminServers()[0]).path);
            Assert.Equal("Main1 License", m.GetLicenseServer().name);
            Assert.Equal("http://localhost:8080/LicenseService/LicService.svc", m.GetLicenseServer().path);
            Assert.Equal("Main1", Tree().Nodes[0].Text);
            Assert.Contains("Warning: No Output Servers Exist", Status());

            Add("Out1", "localhost:8081", 1);
            Assert.Equal("http://localhost:8081/KCSNEOutputService/NEServerService.svc", ((NECServerMapManager.serverInfo)m.GetOutputServers()[0]).path);
            Assert.Equal(2, Tree().Nodes.Count);

            // A blank name and a blank path are each refused with the same message, so that
            // message appears twice.
            Add("", "localhost:8082", 1);
            Add("Out2", "", 1);
            Assert.Equal(2, Status().Count(s => s == "Server Name or Connection Path cannot be blank: Add Server Failed"));

            // Re-adding Out1 is refused; the file keeps three entries (admin, license, output)
            // while the tree shows two top nodes, because the license entry sits under its main
            // server.
            Add("Out1", "localhost:8081", 1);
            Assert.Equal("Add Server : Server already exist", Status().Last());
            Assert.Equal(3, m.GetServers().Count);
            Assert.Equal(2, Tree().Nodes.Count);
        }

        [Fact]
        public void ModifyReplacesAndDeleteRemovesTheSelectedServer()
        {
            OpenMap();
            Add("Main12", "localhost:8080", 0);
            Add("Main1", "localhost:8080", 0);
            Add("Out1", "localhost:8081", 1);
            // Selecting a node under Out1 fills the fields from that server, so changing only the
            // path box makes Modify rewrite Out1's address.
            Tree().SelectedNode = Tree().Nodes[2].Nodes[0];
            Get<TextBox>("textBoxConnectionPath").Text = "localhost:9091";
            Get<Button>("buttonModifyServer").PerformClick();
            Assert.Equal("Modify Server Success", Status().Last());
            NECServerMapManager m = MapFile();
            // Single shows that the entry was replaced rather than a second one added, and the
            // tree still has three top nodes.
            Assert.Equal("http://localhost:9091/KCSNEOutputService/NEServerService.svc", ((NECServerMapManager.serverInfo)m.GetOutputServers().Cast<object>().Single()).path);
            Assert.Equal(3, Tree().Nodes.Count);

            // Deleting a main server takes its own license entry along, not that of a server on
            // the same host whose name starts the same.
            Tree().SelectedNode = Tree().Nodes[1];
            Get<Button>("buttonDeleteServer").PerformClick();
            Assert.Contains("Delete Server Complete", Status());
            // Only Main12 and its own license entry remain, and the output server is untouched.
            Assert.Equal("Main12", ((NECServerMapManager.serverInfo)m.GetAdminServers().Cast<object>().Single()).name);
            Assert.Equal("Main12 License", ((NECServerMapManager.serverInfo)m.GetLicenseServers().Cast<object>().Single()).name);
            Assert.Single(m.GetOutputServers());
            Assert.Equal(new[] { "Main12", "Out1" }, Tree().Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void AutoCheckOffTheWindowsThreadReportsThroughIt()
        {
            OpenMap();
            Add("Out1", "localhost:8081", 1);
            // Makes a list update made from the checking thread throw.
            Control.CheckForIllegalCrossThreadCalls = true;
            try
            {
                // ThreadStartup runs the health check off the window thread while the main thread
                // pumps messages, so work the check hands to the window thread can run and the
                // loop ends when the thread does.
                Thread check = new Thread(() => Call("ThreadStartup", (object)null));
                check.Start();
                while (check.IsAlive)
                {
                    Application.DoEvents();
                }
            }
            finally
            {
                Control.CheckForIllegalCrossThreadCalls = false;
            }
            // The check covers the single Output server and finishes without any exception entry
            // from HealthCheckServer.
            Assert.Equal("Finished Server Health Checks: Checked 1 Servers", Status().Last());
            Assert.DoesNotContain(Status(), s => s.StartsWith("HealthCheckServer() Exception"));
        }

        [Fact]
        public void AnOpenedMapListsItsServersAndSelectionFillsTheFields()
        {
            // The map is written with explicit type strings before the form opens it, so this test
            // covers loading rather than adding.
            NECServerMapManager m = MapFile();
            m.AddServer(NECServerMapManagerTests.Server("Main1", "http://host1:80/KCSNEAdminService/NEServerService.svc", "Admin"));
            m.AddServer(NECServerMapManagerTests.Server("Main1 License", "http://host1:80/LicenseService/LicService.svc", "License"));
            m.AddServer(NECServerMapManagerTests.Server("Out1", "http://host2:81/KCSNEOutputService/NEServerService.svc", "Output"));
            OpenMap();
            Assert.Equal(2, Tree().Nodes.Count);
            TreeNode main = Tree().Nodes[0];
            // Loading nests Admin and License type nodes under the main server, each with its URL
            // as a child, and selects the first server, which fills the fields with its name and
            // the URL's host:port.
            Assert.Equal(new[] { "Admin", "License" }, main.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("http://host1:80/LicenseService/LicService.svc", main.Nodes[1].Nodes[0].Text);
            Assert.Equal("Main1", Get<TextBox>("textBoxServerName").Text);
            Assert.Equal("host1:80", Get<TextBox>("textBoxConnectionPath").Text);

            // Selecting a URL leaf fills the fields from its server, with the type shown in the
            // combo box.
            Tree().SelectedNode = Tree().Nodes[1].Nodes[0].Nodes[0];
            Assert.Equal("Out1", Get<TextBox>("textBoxServerName").Text);
            Assert.Equal("host2:81", Get<TextBox>("textBoxConnectionPath").Text);
            Assert.Equal("Output", Get<ComboBox>("comboBoxType").SelectedItem);

            // Clear empties the transaction list, the startup entries included.
            Get<Button>("buttonClearTransactionsList").PerformClick();
            Assert.Empty(Status());
        }
    }
}
