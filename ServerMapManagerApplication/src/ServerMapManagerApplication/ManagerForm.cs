/*
 * A Windows Forms editor for an XML server map: the user creates or opens a map file, and the form
 * lists its main and output servers in a tree, each main server shown with the license entry
 * paired with it. Add, Modify and Delete turn the text boxes and the type choice into serverInfo
 * records, hand them to the shared static NECServerMapManager, and mirror an accepted change in
 * the tree. Health checks go through a lazily created NEClientServiceLiteClient proxy, while the
 * form also hosts NEClientServiceLite over a named pipe from the moment it is shown. Bulk checks
 * after a load run on a thread-pool thread and reach the controls only through Invoke. Tree nodes
 * carry their meaning in Tag: roots and type nodes hold the manager's type value and path leaves
 * hold URL_TAG, and the selection, delete and check handlers all rely on that layout.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using RENMETO.NE.Util;


namespace ServerMapManagerApplication
{
    /// <summary>
    /// Keeps all of its state in fields: the controls, the self-hosted service, the health-check
    /// proxy with its created flag, and a static map manager and last highlighted node that every
    /// instance of the form shares.
    /// </summary>
    public class ManagerForm : Form
    {
        /// <summary>
        /// Items of the type combo box; the handlers translate them into the manager's TypeAdmin or
        /// TypeOutput values. Index 0 is always Main, because InitWidgets adds it first, and the
        /// selection handler depends on that order.
        /// </summary>
        private const string TYPE_MAIN = "Main";
        private const string TYPE_OUTPUT = "Output";
        /// <summary>
        /// Tag value that marks the leaf nodes holding a full service URL; FindRecursiveTag and
        /// nodeFindRecursiveTag search for it.
        /// </summary>
        private const string URL_TAG = "URL_TAG";
        /// <summary>
        /// Prefix of every URL built here; ExtractIp assumes its length when it cuts the host back
        /// out of a stored path.
        /// </summary>
        private const string HTTP_STRING = "http://";
        private const string ADMIN_SERVER_STRING = "/KCSNEAdminService/NEServerService.svc";
        /// <summary>
        /// Suffix for the license entry that AddServer creates next to every main server, on the
        /// same host.
        /// </summary>
        private const string LICENSE_SERVER_STRING = "/LicenseService/LicService.svc";
        /// <summary>
        /// Suffix appended to the host for an output server, in the same way as for a main server.
        /// </summary>
        private const string OUTPUT_SERVER_STRING = "/KCSNEOutputService/NEServerService.svc"; 
        /// <summary>
        /// Appended to a main server's name to name its license entry, so Alpha gets Alpha License;
        /// the first pass of FindMatchingLicenseServer depends on this naming.
        /// </summary>
        private const string LICENSE_KW = " License";
        /// <summary>
        /// File name given to new maps, and the only pattern in the open dialog's filter.
        /// </summary>
        private const string DEFAULT_SERVERMAP_NAME = "PRINOLORServerMap.xml";
        /// <summary>
        /// Root node now painted teal, kept so that the next selection can paint it white again;
        /// static, so all form instances share it.
        /// </summary>
        private static TreeNode lastSelectedNode = null;
        /// <summary>
        /// The one map manager that every handler uses; SetServerMapFile points it at the chosen
        /// file, and it holds the list of entries.
        /// </summary>
        private static NECServerMapManager g_serverMapManager = new NECServerMapManager();

        /// <summary>
        /// Delegates passed to Invoke so that a thread-pool thread can change the cursor or add a
        /// status line on the UI thread.
        /// </summary>
        public delegate void UpdateCursorCallback(Cursor c);
        public delegate void UpdateListCallBack(string message);

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonHealthCheckServer;
        private System.Windows.Forms.Button buttonModifyServer;
        private System.Windows.Forms.ListBox listBoxTransactions;
        private System.Windows.Forms.Button buttonDeleteServer;
        private System.Windows.Forms.Button buttonAddServer;
        private System.Windows.Forms.ComboBox comboBoxType;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button buttonClearTransactionsList;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TextBox textBoxServerName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxConnectionPath;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxNew;
        private System.Windows.Forms.Button buttonBrowseFile;
        private System.Windows.Forms.TextBox textBoxOpen;
        private System.Windows.Forms.Button buttonBrowseFolder;
        private System.Windows.Forms.CheckBox checkBoxAutoHealthCheck;
        private System.Windows.Forms.TreeView treeViewServers;

        //### self HOST
        ServiceHost g_selfHost;
        /// <summary>
        /// Set only after the host has opened, so Exit closes the host only when there is an open
        /// host to close.
        /// </summary>
        bool g_bSelfHostClientServicesStarted = false;
        /// <summary>
        /// Proxy used for health checks; attachToClientService creates it on first use and then
        /// reuses it, and g_bClientServices records whether it exists.
        /// </summary>
        private NEClientServiceLiteClient g_ClientServices = null;
        private bool g_bClientServices = false;

        /// <summary>
        /// Disposes the components container, then lets the base form dispose the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Creates the controls, lays them out and wires the button, tree and click handlers; the
        /// constructor calls it before anything else so that every field used by the handlers is
        /// set.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagerForm));
            this.buttonHealthCheckServer = new System.Windows.Forms.Button();
            this.buttonModifyServer = new System.Windows.Forms.Button();
            this.listBoxTransactions = new System.Windows.Forms.ListBox();
            this.buttonDeleteServer = new System.Windows.Forms.Button();
            this.buttonAddServer = new System.Windows.Forms.Button();
            this.comboBoxType = new System.Windows.Forms.ComboBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonClearTransactionsList = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.treeViewServers = new System.Windows.Forms.TreeView();
            this.checkBoxAutoHealthCheck = new System.Windows.Forms.CheckBox();
            this.textBoxServerName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxConnectionPath = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.buttonExit = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonBrowseFile = new System.Windows.Forms.Button();
            this.textBoxOpen = new System.Windows.Forms.TextBox();
            this.buttonBrowseFolder = new System.Windows.Forms.Button();
            this.textBoxNew = new System.Windows.Forms.TextBox();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonHealthCheckServer
            // 
            this.buttonHealthCheckServer.Location = new System.Drawing.Point(358, 278);
            this.buttonHealthCheckServer.Name = "buttonHealthCheckServer";
            this.buttonHealthCheckServer.Size = new System.Drawing.Size(98, 23);
            this.buttonHealthCheckServer.TabIndex = 29;
            this.buttonHealthCheckServer.Text = "Check Server";
            this.buttonHealthCheckServer.UseVisualStyleBackColor = true;
            this.buttonHealthCheckServer.Click += new System.EventHandler(this.buttonHealthCheckServer_Click);
            // 
            // buttonModifyServer
            // 
            this.buttonModifyServer.Location = new System.Drawing.Point(130, 278);
            this.buttonModifyServer.Name = "buttonModifyServer";
            this.buttonModifyServer.Size = new System.Drawing.Size(99, 23);
            this.buttonModifyServer.TabIndex = 28;
            this.buttonModifyServer.Text = "Modify Server";
            this.buttonModifyServer.UseVisualStyleBackColor = true;
            this.buttonModifyServer.Click += new System.EventHandler(this.buttonModifyServer_Click);
            // 
            // listBoxTransactions
            // 
            this.listBoxTransactions.FormattingEnabled = true;
            this.listBoxTransactions.HorizontalScrollbar = true;
            this.listBoxTransactions.Location = new System.Drawing.Point(11, 21);
            this.listBoxTransactions.Name = "listBoxTransactions";
            this.listBoxTransactions.Size = new System.Drawing.Size(602, 121);
            this.listBoxTransactions.TabIndex = 0;
            // 
            // buttonDeleteServer
            // 
            this.buttonDeleteServer.Location = new System.Drawing.Point(245, 278);
            this.buttonDeleteServer.Name = "buttonDeleteServer";
            this.buttonDeleteServer.Size = new System.Drawing.Size(99, 23);
            this.buttonDeleteServer.TabIndex = 27;
            this.buttonDeleteServer.Text = "Delete Server";
            this.buttonDeleteServer.UseVisualStyleBackColor = true;
            this.buttonDeleteServer.Click += new System.EventHandler(this.buttonDeleteServer_Click);
            // 
            // buttonAddServer
            // 
            this.buttonAddServer.Location = new System.Drawing.Point(17, 278);
            this.buttonAddServer.Name = "buttonAddServer";
            this.buttonAddServer.Size = new System.Drawing.Size(99, 23);
            this.buttonAddServer.TabIndex = 26;
            this.buttonAddServer.Text = "Add Server";
            this.buttonAddServer.UseVisualStyleBackColor = true;
            this.buttonAddServer.Click += new System.EventHandler(this.buttonAddServer_Click);
            // 
            // comboBoxType
            // 
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Location = new System.Drawing.Point(471, 250);
            this.comboBoxType.Name = "comboBoxType";
            this.comboBoxType.Size = new System.Drawing.Size(67, 21);
            this.comboBoxType.TabIndex = 25;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.listBoxTransactions);
            this.groupBox3.Controls.Add(this.buttonClearTransactionsList);
            this.groupBox3.Location = new System.Drawing.Point(12, 440);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(646, 188);
            this.groupBox3.TabIndex = 27;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = " Status ";
            // 
            // buttonClearTransactionsList
            // 
            this.buttonClearTransactionsList.Location = new System.Drawing.Point(12, 150);
            this.buttonClearTransactionsList.Name = "buttonClearTransactionsList";
            this.buttonClearTransactionsList.Size = new System.Drawing.Size(75, 23);
            this.buttonClearTransactionsList.TabIndex = 2;
            this.buttonClearTransactionsList.Text = "Clear";
            this.buttonClearTransactionsList.UseVisualStyleBackColor = true;
            this.buttonClearTransactionsList.Click += new System.EventHandler(this.buttonClearTransactionsList_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 235);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Server Name";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.treeViewServers);
            this.groupBox2.Controls.Add(this.checkBoxAutoHealthCheck);
            this.groupBox2.Controls.Add(this.buttonHealthCheckServer);
            this.groupBox2.Controls.Add(this.buttonModifyServer);
            this.groupBox2.Controls.Add(this.buttonDeleteServer);
            this.groupBox2.Controls.Add(this.buttonAddServer);
            this.groupBox2.Controls.Add(this.comboBoxType);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.textBoxServerName);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.textBoxConnectionPath);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Location = new System.Drawing.Point(12, 112);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(646, 322);
            this.groupBox2.TabIndex = 26;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = " Servers ";
            // 
            // treeViewServers
            // 
            this.treeViewServers.Location = new System.Drawing.Point(13, 20);
            this.treeViewServers.Name = "treeViewServers";
            this.treeViewServers.Size = new System.Drawing.Size(615, 210);
            this.treeViewServers.TabIndex = 33;
            this.treeViewServers.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewServers_AfterSelect);
            //
            // checkBoxAutoHealthCheck
            // 
            this.checkBoxAutoHealthCheck.AutoSize = true;
            this.checkBoxAutoHealthCheck.Location = new System.Drawing.Point(472, 282);
            this.checkBoxAutoHealthCheck.Name = "checkBoxAutoHealthCheck";
            this.checkBoxAutoHealthCheck.Size = new System.Drawing.Size(116, 17);
            this.checkBoxAutoHealthCheck.TabIndex = 30;
            this.checkBoxAutoHealthCheck.Text = "Auto Check Server";
            this.checkBoxAutoHealthCheck.UseVisualStyleBackColor = true;
            // 
            // textBoxServerName
            // 
            this.textBoxServerName.Location = new System.Drawing.Point(15, 251);
            this.textBoxServerName.Name = "textBoxServerName";
            this.textBoxServerName.Size = new System.Drawing.Size(214, 20);
            this.textBoxServerName.TabIndex = 17;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(244, 235);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(141, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "IP Address / Machine Name";
            // 
            // textBoxConnectionPath
            // 
            this.textBoxConnectionPath.Location = new System.Drawing.Point(243, 251);
            this.textBoxConnectionPath.Name = "textBoxConnectionPath";
            this.textBoxConnectionPath.Size = new System.Drawing.Size(213, 20);
            this.textBoxConnectionPath.TabIndex = 18;
            //
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(469, 235);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(31, 13);
            this.label6.TabIndex = 14;
            this.label6.Text = "Type";
            // 
            // buttonExit
            // 
            this.buttonExit.Location = new System.Drawing.Point(583, 634);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(75, 23);
            this.buttonExit.TabIndex = 28;
            this.buttonExit.Text = "Exit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonBrowseFile);
            this.groupBox1.Controls.Add(this.textBoxOpen);
            this.groupBox1.Controls.Add(this.buttonBrowseFolder);
            this.groupBox1.Controls.Add(this.textBoxNew);
            this.groupBox1.Location = new System.Drawing.Point(13, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(645, 98);
            this.groupBox1.TabIndex = 29;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Create or Open Server Map XML File";
            // 
            // buttonBrowseFile
            // 
            this.buttonBrowseFile.Location = new System.Drawing.Point(11, 61);
            this.buttonBrowseFile.Name = "buttonBrowseFile";
            this.buttonBrowseFile.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowseFile.TabIndex = 5;
            this.buttonBrowseFile.Text = "Open ...";
            this.buttonBrowseFile.UseVisualStyleBackColor = true;
            this.buttonBrowseFile.Click += new System.EventHandler(this.buttonBrowseFile_Click);
            // 
            // textBoxOpen
            // 
            this.textBoxOpen.Location = new System.Drawing.Point(107, 62);
            this.textBoxOpen.Name = "textBoxOpen";
            this.textBoxOpen.ReadOnly = true;
            this.textBoxOpen.Size = new System.Drawing.Size(520, 20);
            this.textBoxOpen.TabIndex = 4;
            // 
            // buttonBrowseFolder
            // 
            this.buttonBrowseFolder.Location = new System.Drawing.Point(10, 27);
            this.buttonBrowseFolder.Name = "buttonBrowseFolder";
            this.buttonBrowseFolder.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowseFolder.TabIndex = 2;
            this.buttonBrowseFolder.Text = "Create ...";
            this.buttonBrowseFolder.UseVisualStyleBackColor = true;
            this.buttonBrowseFolder.Click += new System.EventHandler(this.buttonBrowseFolder_Click);
            // 
            // textBoxNew
            // 
            this.textBoxNew.Location = new System.Drawing.Point(106, 29);
            this.textBoxNew.Name = "textBoxNew";
            this.textBoxNew.ReadOnly = true;
            this.textBoxNew.Size = new System.Drawing.Size(521, 20);
            this.textBoxNew.TabIndex = 1;
            // 
            // ManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(666, 660);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ManagerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Network Edition Server Map Manager";
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion


        public ManagerForm()
        {
            InitializeComponent();
            // Starting the service and setting up the widgets wait for Shown, so the window exists
            // before status lines are added to its list.
            Shown += new EventHandler(ManagerForm_Shown);
            // Closing runs through Exit, the same path the Exit button takes, so the proxy and the
            // host are closed either way.
            Closing += new System.ComponentModel.CancelEventHandler(ManagerForm_Closing);
        }

        public void ManagerForm_Shown(object sender, EventArgs e)
        {
            // The host starts before InitWidgets; if it fails, the form still opens, with the
            // error shown in the status list.
            StartClientServices();
		    // Fills the type combo; this has to happen before anything sets
		    // comboBoxType.SelectedIndex, as ClearServerData and the tree selection handler do.
		    InitWidgets();
        }

        /// <summary>
        /// Thread-pool entry queued after a map is created or opened with auto check on; its
        /// argument is not used. Cursor changes and status lines go through Invoke because this
        /// code runs off the UI thread.
        /// </summary>
        private void ThreadStartup (Object nullObject)
        {
            try
            {
                //##### MUST INVOKE WITH FUNCTION TO SET CURSOR AS SAME THREAD AS MAIN THREAD
                Invoke(new UpdateCursorCallback(this.UpdateCursor), new object[] { Cursors.WaitCursor });
                // Runs every check one after another on this thread, so the window stays
                // responsive while slow servers are probed.
                HealthCheckServers();
                Invoke(new UpdateCursorCallback(this.UpdateCursor), new object[] { Cursors.Default });
            }
            catch (InvalidOperationException)
            {
                // The window was closed during the checks, so there is nothing left to report to.
            }
        }

        /// <summary>
        /// Target of UpdateCursorCallback; the form's Cursor is set on the UI thread, which is why
        /// ThreadStartup reaches it through Invoke.
        /// </summary>
        public void UpdateCursor(Cursor c)
        {
            this.Cursor = c;
        }

        private void StartClientServices()
        {
            // The base address and the endpoint address below are the same pipe URI, so the
            // endpoint sits at the base address itself.
            string clientURI = "net.pipe://localhost/PRINOLORNetEditionClientLite/Service";
            UpdateList("Starting Client Service with NetNamedPipeBinding");
            Uri baseAddr = new Uri(clientURI);
            string url = "net.pipe://localhost/PRINOLORNetEditionClientLite/Service";

            // Only builds the host around the service type; nothing listens on the pipe until Open
            // succeeds.
            g_selfHost = new ServiceHost(typeof(NEClientServiceLite), new Uri[] { baseAddr });

            try
            {
                // No transport security, and an unbounded receive timeout so that an idle session
                // is not torn down.
                NetNamedPipeBinding b = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None);
                b.ReceiveTimeout = TimeSpan.MaxValue;
                g_selfHost.AddServiceEndpoint(typeof(INEClientServiceLite), b, url);

                g_selfHost.Open();
                // Set only after Open returned, so a failed start never makes Exit call Close on
                // an unopened host.
                g_bSelfHostClientServicesStarted = true;
                UpdateList("Service Started");
            }
            catch (CommunicationException ex)
            {
                // On a CommunicationException the host is aborted rather than closed and the
                // started flag stays false; exceptions of other types are not caught here and
                // leave the Shown handler.
                UpdateList("Error Starting Service CommunicationException = ");
                UpdateList(ex.Message);
                g_selfHost.Abort();
            }

        }

        private void InitWidgets()
        {
            // Adding stays off until a map file is chosen, since PopulateServersTree is what turns
            // it on; Modify, Delete and Check stay off until the tree holds a server.
            buttonAddServer.Enabled = false;
            EnableButtons(false);
            comboBoxType.Items.Add(TYPE_MAIN);
            comboBoxType.Items.Add(TYPE_OUTPUT);
            // Main is the default choice, the same state ClearServerData returns to.
            comboBoxType.SelectedIndex = 0;
        }

        /// <summary>
        /// Rebuilds the tree from the file and points g_serverMapManager at it. If the file does not exist, the
        /// tree stays empty but adding is still enabled, so a new map can start from nothing.
        /// Returns true only if at least one server was listed.
        /// </summary>
        private bool PopulateServersTree (string serverXMLFile)
        {
            // The tree and text boxes are cleared first, so an empty or missing file never leaves
            // the previous map's servers on screen.
            ClearServerData();

            // Done even when the file is missing, so later adds go to this file name.
            g_serverMapManager.SetServerMapFile(serverXMLFile);

            if (System.IO.File.Exists(serverXMLFile)) {
                // Build the tree format as
                //   ServerName
                //      Type
                //          Path

                ArrayList arr = g_serverMapManager.GetServers();

                //## get all the core servers and add them to the tree
                foreach (NECServerMapManager.serverInfo sInfo in arr)
                {
                    // Only main and output entries become root nodes; license entries show up only
                    // under the main server they are paired with, and entries of any other type
                    // are not shown.
                    if (g_serverMapManager.IsTypeAdmin(sInfo.type))
                    {
                        //## add server, add type, add path

                        TreeNode serverNode = new TreeNode();
                        serverNode.Text = sInfo.name;
                        // Root and type nodes both carry the manager's type value in Tag, which
                        // later tells the handlers whether a root holds a main or an output
                        // server.
                        serverNode.Tag = g_serverMapManager.TypeAdmin();
                        treeViewServers.Nodes.Add(serverNode);

                        TreeNode typeNode = new TreeNode();
                        typeNode.Text = sInfo.type;
                        typeNode.Tag = g_serverMapManager.TypeAdmin();
                        serverNode.Nodes.Add(typeNode);

                        TreeNode pathNode = new TreeNode();
                        pathNode.Text = sInfo.path;
                        pathNode.Tag = URL_TAG;
                        typeNode.Nodes.Add(pathNode);

                        //#### Check for an associated License Server and add it

                        NECServerMapManager.serverInfo licenseServer = FindMatchingLicenseServer (sInfo.name, sInfo.path, arr);

                        // A license node is added even when no match was found, and then shows the
                        // placeholder path NO MATCH. The type node is added before the license
                        // node, so a depth-first search for URL_TAG from the root finds the main
                        // server's path first.
                        TreeNode licenseServerNode = new TreeNode();
                        licenseServerNode.Text = licenseServer.type;
                        licenseServerNode.Tag = g_serverMapManager.TypeLicense();
                        serverNode.Nodes.Add(licenseServerNode);

                        TreeNode pathNode2 = new TreeNode();
                        pathNode2.Text = licenseServer.path;
                        pathNode2.Tag = URL_TAG;
                        licenseServerNode.Nodes.Add(pathNode2);
                    }
                    else if (g_serverMapManager.IsTypeOutput(sInfo.type))
                    {
                        TreeNode serverNode = new TreeNode();
                        serverNode.Text = sInfo.name;
                        serverNode.Tag = g_serverMapManager.TypeOutput();
                        treeViewServers.Nodes.Add(serverNode);

                        TreeNode typeNode = new TreeNode();
                        typeNode.Text = sInfo.type;
                        typeNode.Tag = g_serverMapManager.TypeOutput();
                        serverNode.Nodes.Add(typeNode);

                        TreeNode pathNode = new TreeNode();
                        pathNode.Text = sInfo.path;
                        pathNode.Tag = URL_TAG;
                        typeNode.Nodes.Add(pathNode);
                    }

                }
                // The buttons follow whether any root node was built, so a file whose entries are
                // all license or unknown types leaves Modify, Delete and Check off.
                bool bEnableButtons = treeViewServers.Nodes.Count > 0;
                EnableButtons(bEnableButtons);
                // select top node to load widgets
                if (bEnableButtons)
                    treeViewServers.SelectedNode = treeViewServers.Nodes[0];
            }
            // Adding is enabled whether or not the file existed.
            buttonAddServer.Enabled = true;

            // The callers ignore this result and call IssueServerCountWarnings themselves.
            return treeViewServers.Nodes.Count > 0;
        }

        /// <summary>
        /// Pairs a main server with its license server. The first pass needs both the host to
        /// appear in the license path and the license name to be the main name plus LICENSE_KW,
        /// as for entries added here. The second pass falls back to host only, so with several
        /// main servers on one host a different server's license entry may be returned.
        /// </summary>
        private NECServerMapManager.serverInfo FindMatchingLicenseServer(string serverName, string adminPath, ArrayList serversArr)
        {
            //## create error license server
            NECServerMapManager.serverInfo retServer = new NECServerMapManager.serverInfo();
            // Fallback returned when neither pass matches: license type, empty name and the path
            // NO MATCH, which callers show in the tree or pass to DeleteServer.
            retServer.name = "";
            retServer.type = g_serverMapManager.TypeLicense();
            retServer.path = "NO MATCH";
            retServer.password = "";
            retServer.user = "";
            retServer.protocol = "";

            string adminIP = ExtractIp (adminPath);
            bool bFound = false;

            foreach (NECServerMapManager.serverInfo sInfo in serversArr)
            {
                if (g_serverMapManager.IsTypeLicense(sInfo.type))
                {
                    if ((sInfo.path.Contains(adminIP)) && (sInfo.name.Equals(serverName + LICENSE_KW)))
                    { retServer.Copy(sInfo); bFound = true; break; }
                }
            }

            // Runs only when the name rule found nothing, and takes the first license entry in
            // list order whose path contains the host.
            if (!bFound)
            {
                foreach (NECServerMapManager.serverInfo sInfo in serversArr)
                {
                    if (g_serverMapManager.IsTypeLicense(sInfo.type))
                    {
                        if ((sInfo.path.Contains(adminIP)))
                        { retServer.Copy(sInfo); bFound = true; break; }
                    }
                }
            }

            // Callers always get a license record back, either a matched entry or the fallback set
            // up above.
            return retServer;
        }

        private void treeViewServers_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The clicked node itself is painted white, because the highlight belongs on its root.
            e.Node.BackColor = Color.White;

            TreeNode parentNode = e.Node;
            // Walking up to the root means that clicking a type or path node edits the whole
            // server, not the child that was clicked.
            while (parentNode.Parent != null)
                parentNode = parentNode.Parent;

            // Only one root is teal at a time; the previous one is painted back through the static
            // lastSelectedNode.
            if (lastSelectedNode != null)
                lastSelectedNode.BackColor = Color.White;
            lastSelectedNode = parentNode;

            parentNode.BackColor = Color.Teal;
            // Moves the selection to the root, so Modify, Delete and Check all start from the
            // server node and their own walks up to the root stop at once.
            treeViewServers.SelectedNode = parentNode;

            // copy name of parent node to textBoxServerName
            textBoxServerName.Text = parentNode.Text;

            // Load URI to widget

            string uri = FindRecursiveTag(parentNode, URL_TAG);
            textBoxConnectionPath.Text = ExtractIp (uri);
            // Tag holds the type value set when the node was built; anything other than the admin
            // type selects Output, which is index 1.
            if (parentNode.Tag.Equals(g_serverMapManager.TypeAdmin()))
            {
                comboBoxType.SelectedIndex = 0;  //### main server
            } else
           {
                comboBoxType.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Searches depth-first in child order: each child is tested before its own subtree, and
        /// the first node whose Tag string equals tag gives its Text. Returns UNKNOWN when nothing
        /// matches. Every node reached needs a non-null Tag, which all nodes built in this class
        /// have.
        /// </summary>
        private string FindRecursiveTag(TreeNode treeNode, string tag)
        {
            string retVal = "UNKNOWN";
            foreach (TreeNode tN in treeNode.Nodes)
            {
                if (tN.Tag.ToString() == tag)
                {
                    retVal = tN.Text;
                    break;
                }
                // The result of the subtree replaces retVal, so after a miss in one subtree the
                // loop goes on with the next sibling.
                retVal = FindRecursiveTag(tN, tag);
                if (retVal != "UNKNOWN")
                    break;
            }
            return retVal;
        }


        /// <summary>
        /// Same search as FindRecursiveTag but returns the node itself, or null. The starting node
        /// is never tested, only its descendants, so searching a root for its own type tag finds
        /// the type node below it and not the root.
        /// </summary>
        private TreeNode nodeFindRecursiveTag(TreeNode treeNode, string tag)
        {
            TreeNode retVal = null;
            foreach (TreeNode tN in treeNode.Nodes)
            {
                if (tN.Tag.ToString() == tag)
                {
                    retVal = tN;
                    break;
                }
                retVal = nodeFindRecursiveTag(tN, tag);
                if (retVal != null)
                    break;
            }
            return retVal;
        }


        /// <summary>
        /// Setting index 0 needs the combo items that InitWidgets adds when the form is shown.
        /// </summary>
        private void ClearServerData()
        {
            treeViewServers.Nodes.Clear();
            textBoxServerName.Text = "";
            textBoxConnectionPath.Text = "";
            comboBoxType.SelectedIndex = 0;
        }

        /// <summary>
        /// Add is left out because it depends on a map being loaded, not on the tree holding
        /// servers.
        /// </summary>
        private void EnableButtons(bool b)
        {
            buttonModifyServer.Enabled = b;
            buttonDeleteServer.Enabled = b;
            buttonHealthCheckServer.Enabled = b;
        }

        private void buttonClearTransactionsList_Click(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                listBoxTransactions.Items.Clear();
            }
        }

        private void buttonAddServer_Click(object sender, EventArgs e)
        {
            // Both boxes are required; the type always has a value because the combo starts at
            // index 0.
            if (textBoxServerName.Text.Length == 0 ||
                textBoxConnectionPath.Text.Length == 0)
            {
                UpdateList("Server Name or Connection Path cannot be blank: Add Server Failed");
                return;
            }

            //## server
            NECServerMapManager.serverInfo sInfoSer = new NECServerMapManager.serverInfo();
            // This record exists only for the optional health check; AddServer builds its own
            // record from the same inputs.
            sInfoSer.name = textBoxServerName.Text;
            if (comboBoxType.SelectedItem.ToString().Equals(TYPE_MAIN))
            {
                sInfoSer.path = HTTP_STRING + textBoxConnectionPath.Text + ADMIN_SERVER_STRING;
                sInfoSer.type = g_serverMapManager.TypeAdmin();
            } else {
                sInfoSer.path = HTTP_STRING + textBoxConnectionPath.Text + OUTPUT_SERVER_STRING;
                sInfoSer.type = g_serverMapManager.TypeOutput();
            }
            sInfoSer.protocol = g_serverMapManager.ProtocolHttp();
            sInfoSer.password = "";
            sInfoSer.user = "";
            // Without auto check the server is added unchecked; with it, a failed check blocks the
            // add.
            bool bAddIt = true;

            //#### try connecting, if not connected, time our with warning
            if (checkBoxAutoHealthCheck.Checked)
            {
                bAddIt = HealthCheckServer(sInfoSer, true);
            }

            if (bAddIt)
            {
                // The host text is passed, not the built URL; bUserEvent true makes AddServer
                // select the new node and report the result.
                AddServer(textBoxServerName.Text, textBoxConnectionPath.Text, comboBoxType.SelectedItem.ToString(), true);
            } else {
                UpdateList("Add Server Failed");
            }

            // Buttons follow the tree again, since the add may have been refused.
            EnableButtons ((treeViewServers.Nodes.Count > 0));

        }

        //## do not bUserEvent when just modifing and existing server
        private TreeNode AddServer(string name, string ip, string type, bool bUserEvent)
        {
            // Stays null unless the manager accepted the entry, which is how buttonModifyServer
            // learns whether the add went through.
            TreeNode serverNode = null;
            //## server
            NECServerMapManager.serverInfo sInfoSer = new NECServerMapManager.serverInfo();
            sInfoSer.name = name;
            // The URL suffix and stored type come from the combo's current selection, while the
            // type argument decides whether a license entry is made; both callers pass the combo's
            // selection as type, so the two agree.
            if (comboBoxType.SelectedItem.ToString().Equals(TYPE_MAIN))
            {
                sInfoSer.path = HTTP_STRING + ip + ADMIN_SERVER_STRING;
                sInfoSer.type = g_serverMapManager.TypeAdmin();
            } else {
                sInfoSer.path = HTTP_STRING + ip + OUTPUT_SERVER_STRING;
                sInfoSer.type = g_serverMapManager.TypeOutput();
            }
            sInfoSer.protocol = g_serverMapManager.ProtocolHttp();
            sInfoSer.password = "";
            sInfoSer.user = "";

            if (type.Equals(TYPE_MAIN))
            {

                //## => make license server object
                NECServerMapManager.serverInfo sInfoLic = new NECServerMapManager.serverInfo();
                sInfoLic.name = name + LICENSE_KW;
                sInfoLic.path = HTTP_STRING + ip + LICENSE_SERVER_STRING;
                sInfoLic.type = g_serverMapManager.TypeLicense();
                sInfoLic.protocol = g_serverMapManager.ProtocolHttp();
                sInfoLic.password = "";
                sInfoLic.user = "";

                // Because of &&, the license entry is only offered after the main entry was
                // accepted; the tree gets nodes only when both calls succeed.
                if (g_serverMapManager.AddServer(sInfoSer) && g_serverMapManager.AddServer(sInfoLic))
                {
                    //########
                    //## add  server, add type, add path

                    serverNode = new TreeNode();
                    serverNode.Text = sInfoSer.name;
                    serverNode.Tag = g_serverMapManager.TypeAdmin();
                    treeViewServers.Nodes.Add(serverNode);

                    TreeNode typeNode = new TreeNode();
                    typeNode.Text = g_serverMapManager.TypeAdmin();
                    typeNode.Tag = g_serverMapManager.TypeAdmin();
                    serverNode.Nodes.Add(typeNode);

                    TreeNode pathNode = new TreeNode();
                    pathNode.Text = sInfoSer.path;
                    pathNode.Tag = URL_TAG;
                    typeNode.Nodes.Add(pathNode);

                    //TypeLicense

                    TreeNode licserverNode = new TreeNode();
                    licserverNode.Text = g_serverMapManager.TypeLicense();
                    licserverNode.Tag = g_serverMapManager.TypeLicense();
                    serverNode.Nodes.Add(licserverNode);

                    TreeNode pathNode2 = new TreeNode();
                    pathNode2.Text = HTTP_STRING + ip + LICENSE_SERVER_STRING;
                    pathNode2.Tag = URL_TAG;
                    licserverNode.Nodes.Add(pathNode2);
                    
                    //### select it in tree-view as convenience

                    if (bUserEvent)
                    {
                        treeViewServers.SelectedNode = serverNode;

                        serverNode.ExpandAll();
                        UpdateList("Add Server Complete");

                        IssueServerCountWarnings();
                    }
                }
                else
                {
                    if (bUserEvent)
                    {
                        // The manager's last error text tells the user why the entry was refused.
                        UpdateList(string.Format("Add Server : {0}", g_serverMapManager.GetLastError()));
                    }
                }


            } else            // not main start only output
            {

                // Output servers have no license entry, so one AddServer call is enough.
                if (g_serverMapManager.AddServer(sInfoSer))
                {
                    //####
                    //## add  server, add type, add path

                    serverNode = new TreeNode();
                    serverNode.Text = sInfoSer.name;
                    serverNode.Tag = g_serverMapManager.TypeOutput();
                    treeViewServers.Nodes.Add(serverNode);

                    TreeNode typeNode = new TreeNode();
                    typeNode.Text = g_serverMapManager.TypeOutput();
                    typeNode.Tag = g_serverMapManager.TypeOutput();
                    serverNode.Nodes.Add(typeNode);

                    TreeNode pathNode = new TreeNode();
                    pathNode.Text = sInfoSer.path;
                    pathNode.Tag = URL_TAG;
                    typeNode.Nodes.Add(pathNode);

                    if (bUserEvent)
                    {
                        treeViewServers.SelectedNode = serverNode;
                        
                        serverNode.ExpandAll();
                        UpdateList("Add Server Complete");

                        IssueServerCountWarnings();
                    }
                }
                else
                {
                    if (bUserEvent)
                    {
                        UpdateList(string.Format("Add Server : {0}", g_serverMapManager.GetLastError()));
                    }
                }
            }



            // Null when the manager refused the entry, otherwise the new root node.
            return serverNode;
        }


        private string ServerMapFileName()
        {
            string retVal = "ERROR";
            if (textBoxOpen.Text.Length > 0)
            {
                retVal = textBoxOpen.Text;
            } else
            if (textBoxNew.Text.Length > 0)
            {
                retVal = textBoxNew.Text;
            } else{
                Invoke(new UpdateListCallBack(this.UpdateList), new object[] { "ERROR : GetServerMapName() No valid Server Map Name" });
            }
            return retVal;
        }

        private void HealthCheckServers ()
        {           

            // The whole list, license entries included, so the count in the final line counts
            // those too.
            ArrayList arr = g_serverMapManager.GetServers();

            // Status lines go through Invoke because this runs on a thread-pool thread.
            Invoke(new UpdateListCallBack(this.UpdateList), new object[] { "Starting Server Health Checks" });
            foreach (NECServerMapManager.serverInfo sInfo in arr)
            {
                // Non-interactive, so there are no cursor changes or wait messages; each failure
                // is reported and the loop goes on to the next entry.
                HealthCheckServer(sInfo, false);
            }
            Invoke(new UpdateListCallBack(this.UpdateList), new object[] { "Finished Server Health Checks: Checked " + arr.Count + " Servers" });
        }

        /// <summary>
        /// Returns true only when the proxy answers 1 for the path. bInteractive is true for calls
        /// from UI handlers, which also switch to the wait cursor; on the UI thread the Invoke
        /// calls below run the update directly.
        /// </summary>
        private bool HealthCheckServer (NECServerMapManager.serverInfo s, bool bInteractive)
        {
            bool bRes = false;
            if (bInteractive)
            {
                UpdateList("Wait while performing Health Check on Server '" + s.name + "'");
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            }
            try
            {
                // If the proxy cannot be created, only attachToClientService's message is shown
                // and the result is false.
                if (attachToClientService())
                {
                    // An empty path skips the call and keeps -1, so it is reported as a failed
                    // check.
                    int res = -1;
                    if (s.path.Length > 0)
                    {
                        res = g_ClientServices.NECHealthCheckServerLite (s.path);
                    }

                    string statusMsg = "";
                    string errMsg = "";
                    if (res == 1)  // pass
                    {
                        // The success line shows only the host cut out of the path.
                        statusMsg = string.Format ("Server at IP/Name = {1} is available",  s.type, ExtractIp (s.path));
                        bRes = true;
                    } else
                    {
                        statusMsg = string.Format ("Health Check Failed for Server = '{0}', Type = '{1}', IP = '{2}'",  s.name, s.type, s.path);
                        // The proxy's last error is fetched only after a failed check and shown as
                        // its own line.
                        errMsg = g_ClientServices.NECGetLastError();
                    }
                    Invoke(new UpdateListCallBack(this.UpdateList), new object[] { statusMsg});
                    //## need get last error for fails
                    if (errMsg.Length > 0)
                    {
                        Invoke(new UpdateListCallBack(this.UpdateList), new object[] { errMsg});
                    }
                }

            }
            catch (Exception ex)
            {
                // A proxy that the error left faulted is dropped, so the next check makes a new one.
                if (g_bClientServices && g_ClientServices.State == CommunicationState.Faulted)
                {
                    // A faulted proxy can only be aborted, and clearing the flag makes
                    // attachToClientService build a new one.
                    g_ClientServices.Abort();
                    g_bClientServices = false;
                }
                // Any exception counts as a failed check, since bRes is still false.
                Invoke(new UpdateListCallBack(this.UpdateList), new object[] { "HealthCheckServer() Exception = " + ex.Message });
            }
            if (bInteractive)
            {
                // Restores the cursor that the interactive branch above changed.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            return bRes;
        }


        private int PingServerWSDL (NECServerMapManager.serverInfo sInfo)
        {
            int iRet = 0;
            try
            {
                System.Net.WebClient w = new System.Net.WebClient();
                //## will commit exception if return Http error 
                Stream stream = w.OpenRead(sInfo.path + "?wsdl");
                StreamReader str = new StreamReader(stream);
                string searchStr = str.ReadToEnd();
                str.Close();

                if (searchStr.Contains("wsdl:definitions"))
                {
                    iRet = 1;
                }
            }
            catch (Exception ex)
            {
                Invoke(new UpdateListCallBack(this.UpdateList), new object[] { "PingServerWSDL('" + sInfo.path + "') Exception = " + ex.Message });
            }

            return iRet;
        }

        //### requires an invoke
        public void UpdateList(string msg)
        {
            // Each line starts with the local time as weekday, month, day and 12-hour time,
            // without AM or PM and without seconds.
            listBoxTransactions.Items.Add(DateTime.Now.ToString ("ddd MMM d h:mm") + " : "+ msg);
            // Selecting the last item scrolls it into view; clearing the selection right after
            // leaves no row highlighted.
            listBoxTransactions.SelectedIndex = listBoxTransactions.Items.Count - 1;
            listBoxTransactions.SelectedIndex = -1;
        }


        /// <summary>
        /// The proxy is created once and then reused; the flag is set only after the constructor
        /// returns. Catching EndpointNotFoundException before CommunicationException matters
        /// because it derives from it. It also runs on the health-check thread, so the errors
        /// reach the list through Invoke.
        /// </summary>
        private bool attachToClientService()
        {
            // A proxy is created only when none is held.
            if (!g_bClientServices)
            {

                try
                {
                    
                        // The flag is the only record of success; if the constructor throws, the
                        // flag stays false and the next call tries again.
                        g_ClientServices = new NEClientServiceLiteClient();
                        g_bClientServices = true;
                }
                catch (EndpointNotFoundException exr)
                {
                    Invoke(new UpdateListCallBack(this.UpdateList), new object[] { string.Format("attachToClientService() EndpointNotFoundException = {0}", exr.Message) });

                }
                catch (CommunicationException exs)
                {
                    Invoke(new UpdateListCallBack(this.UpdateList), new object[] { string.Format("attachToClientService()CommunicationException = {0}", exs.Message) });
                }
                catch (System.Exception ex)
                {
                    Invoke(new UpdateListCallBack(this.UpdateList), new object[] { string.Format("Exception = {0}", ex.Message) });
                }
            }
            return g_bClientServices;
        }


        //## issue warnings if network edition not running
        private void IssueServerCountWarnings()
        {
            // Both counts come from the manager, so they describe its entries rather than the
            // tree.
            if (g_serverMapManager.GetAdminServerCount() == 0)
            {
                UpdateList("Warning: No Admin Servers Exist");
            }
            if (g_serverMapManager.GetOutputServersCount() == 0)
            {
                UpdateList("Warning: No Output Servers Exist");
            }
       
        }

        /// <summary>
        /// Exit button; shares its shutdown with the Closing handler.
        /// </summary>
        private void buttonExit_Click(object sender, EventArgs e)
        {
            Exit();
        }

        /// <summary>
        /// Closes the proxy and the host only where the flags show they were created and opened,
        /// then disposes the form.
        /// </summary>
        private void Exit()
        {
            if (g_bClientServices)
            {
                g_ClientServices.Close();
            }
            if (g_bSelfHostClientServicesStarted)
            {
                g_selfHost.Close();
            }

            this.Dispose();
        }

        private void ManagerForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing the window takes the same shutdown path as the Exit button.
            Exit();
        }

        private void buttonDeleteServer_Click(object sender, EventArgs e)
        {
            // With an empty tree the click does nothing and reports nothing.
            if (treeViewServers.Nodes.Count > 0)
            {
                TreeNode selNode = treeViewServers.SelectedNode; 
                if (selNode != null)
                {
                    // Walking to the root means deleting from any child removes the whole server.
                    TreeNode parentNode = selNode;
                    while (parentNode.Parent != null)
                        parentNode = parentNode.Parent;

                    DeleteNode(parentNode, true);
                } else
                {
                    UpdateList("Delete Server Failed : No Item Selected");
                }
            }
        }

        /// <summary>
        /// Removes a server's entries from the manager and its root node from the tree, and returns
        /// true once the main or output entry is deleted. With bUserEvent false, as from Modify,
        /// the manager's error and completion messages are not shown and the selection and buttons
        /// are left to the caller.
        /// </summary>
        private bool DeleteNode (TreeNode parentNode, bool bUserEvent)   // true means user selected delete server
        {
            bool bRes = false;

            if (parentNode == null)
            {
                UpdateList("DeleteNode : ERROR Null Node");
                return false;
            }
            //## get parent node

            TreeNode node = null;
            // The root's Tag decides which type node to look for, and searching the root's
            // children for that tag finds the type node whose subtree holds the URL.
            if (parentNode.Tag.ToString() == g_serverMapManager.TypeAdmin())
            {
                node = nodeFindRecursiveTag(parentNode, g_serverMapManager.TypeAdmin());
            } else {
                node = nodeFindRecursiveTag(parentNode, g_serverMapManager.TypeOutput());
            }
            if (node == null)
            {
                UpdateList("DeleteNode : Error finding Child Node");
                return false;
            }

            // The record is rebuilt from the tree: the name from the root text, the path from the
            // URL leaf under the type node, and the type from the root's Tag.
            NECServerMapManager.serverInfo sInfo = new NECServerMapManager.serverInfo();
            sInfo.name = parentNode.Text;
            sInfo.path = FindRecursiveTag(node, URL_TAG);
            sInfo.type = parentNode.Tag.ToString();   // type from token
            sInfo.protocol = g_serverMapManager.ProtocolHttp();
            sInfo.password = "";
            sInfo.user = "";

            if (parentNode.Tag.ToString() == g_serverMapManager.TypeAdmin())
            {
                // The main entry is deleted first, then its license entry is looked up in the
                // remaining list. If that lookup fails, the placeholder with path "NO MATCH" is
                // passed to DeleteServer, which fails; the node still goes, as the main entry is
                // gone.
                if (g_serverMapManager.DeleteServer(sInfo))
                {
                    // get license server and delete it
                    ArrayList arr = g_serverMapManager.GetServers();
                    // The lookup takes its host from the path of the main entry just deleted, and
                    // searches the list as it is after that delete.
                    NECServerMapManager.serverInfo licenseSVR = FindMatchingLicenseServer(sInfo.name, sInfo.path, arr);
                    if (!g_serverMapManager.DeleteServer(licenseSVR))
                    {
                        if (bUserEvent)
                        {
                            UpdateList(string.Format("Delete License Server : {0}", g_serverMapManager.GetLastError()));
                        }
                    }
                    treeViewServers.Nodes.Remove(parentNode);
                    bRes = true;
                }
                else
                {
                    if (bUserEvent)
                    {
                        UpdateList(string.Format("Delete Admin Server : {0}", g_serverMapManager.GetLastError()));
                    }
                }
            } else {
                if (g_serverMapManager.DeleteServer(sInfo))
                {
                    treeViewServers.Nodes.Remove(parentNode);
                    bRes = true;
                } else
                {
                    if (bUserEvent)
                    {
                        UpdateList(string.Format("Delete Output Server : {0}", g_serverMapManager.GetLastError()));
                    }
                }
            }

            if (bRes)
            {
                if (bUserEvent)
                {
                    UpdateList("Delete Server Complete");
                    // Buttons and selection are refreshed only for a user delete; the top root is
                    // selected so the text boxes show a remaining server, or they are cleared when
                    // none is left.
                    EnableButtons((treeViewServers.Nodes.Count > 0));
                    // select top node to load widgets
                    if (treeViewServers.Nodes.Count > 0)
                        treeViewServers.SelectedNode = treeViewServers.Nodes[0];
                    else
                    {
                        textBoxServerName.Text = "";
                        textBoxConnectionPath.Text = "";
                    }
                    IssueServerCountWarnings();
                }
            }

            return bRes;
        }

        private void buttonModifyServer_Click(object sender, EventArgs e)
        {
            // With an empty tree the click does nothing.
            if (treeViewServers.Nodes.Count > 0)
            {
                if (textBoxServerName.Text.Length == 0 ||
                    textBoxConnectionPath.Text.Length == 0)
                {
                    UpdateList("Server Name or Connection Path cannot be blank: Modify Server Failed");
                    return;
                }

                // create server map object to verify connection
                NECServerMapManager.serverInfo sInfo = new NECServerMapManager.serverInfo();
                // This record feeds only the optional health check; the replacement itself is
                // built by AddServer from the same text boxes.
                sInfo.name = textBoxServerName.Text;

                if (comboBoxType.SelectedItem.ToString().Equals(TYPE_MAIN))
                {
                    sInfo.type = g_serverMapManager.TypeAdmin();
                } else
                {
                    sInfo.type = g_serverMapManager.TypeOutput();
                }
                sInfo.user = "";
                sInfo.password = "";  

                if (comboBoxType.SelectedItem.ToString().Equals(TYPE_MAIN))
                {
                    sInfo.path = HTTP_STRING + textBoxConnectionPath.Text + ADMIN_SERVER_STRING; 
                } else {
                    sInfo.path = HTTP_STRING + textBoxConnectionPath.Text + OUTPUT_SERVER_STRING; 
                }
                sInfo.protocol = g_serverMapManager.ProtocolHttp();
                sInfo.password = "";
                sInfo.user = "";
                // Without auto check the replacement goes ahead unchecked.
                bool bReplaceIt = true;

                //#### try connecting, if not connected, time our with warning
                if (checkBoxAutoHealthCheck.Checked)
                {
                    bReplaceIt = HealthCheckServer(sInfo, true);
                }


                //### delete selected node
                //#### get root, call add
                if (bReplaceIt)
                {
                    // The root of the selection is the server being replaced.
                    TreeNode currentSelectedNode = treeViewServers.SelectedNode;
                    if (currentSelectedNode != null)
                    {
                        TreeNode parentNode = currentSelectedNode;
                        while (parentNode.Parent != null)
                            parentNode = parentNode.Parent;

                        // The new server is added before the old one is deleted, so a refused add
                        // leaves the original entry and node in place; bUserEvent false keeps
                        // AddServer from selecting and reporting.
                        TreeNode newNode = AddServer(textBoxServerName.Text, textBoxConnectionPath.Text, comboBoxType.SelectedItem.ToString(), false);
                        if (newNode != null)
                        {
                            // If the delete fails after a successful add, both servers stay in the
                            // map and the tree, and the selection goes back to the old one.
                            if (DeleteNode(parentNode, false))
                            {
                            //## Select it in tree == convenience
                                treeViewServers.SelectedNode = newNode;
                                newNode.ExpandAll();
                                UpdateList("Modify Server Success");
                            }
                            else
                            {
                                //## reverse the selction 
                                treeViewServers.SelectedNode = parentNode;
                                UpdateList("Modify Server Failed " + g_serverMapManager.GetLastError());
                            }
                        }
                        else
                        {
                            UpdateList("Modify Server Failed " + g_serverMapManager.GetLastError());
                        }

                    }
                    else
                    {
                        UpdateList("Modify Server Failed : No Server Selected");
                    }
                
                }
                else
                {
                    UpdateList("Modify Server Failed");
                }                



            }
        }

        private void buttonHealthCheckServer_Click(object sender, EventArgs e)
        {
            TreeNode currentSelectedNode = treeViewServers.SelectedNode;
            if (currentSelectedNode != null)
            {
                TreeNode parentNode = currentSelectedNode;
                while (parentNode.Parent != null)
                    parentNode = parentNode.Parent;

                TreeNode node = null;
                // nodeType is assigned inside the call argument on both branches, which makes it
                // definitely assigned for the error message below.
                string nodeType ;
                if (parentNode.Tag.ToString() == g_serverMapManager.TypeAdmin())
                {
                    node = nodeFindRecursiveTag(parentNode, nodeType = g_serverMapManager.TypeAdmin());
                }
                else
                {
                    node = nodeFindRecursiveTag(parentNode, nodeType = g_serverMapManager.TypeOutput());
                }
                if (node != null)
                {
                    NECServerMapManager.serverInfo sInfo = new NECServerMapManager.serverInfo();
                    sInfo.name = parentNode.Text;
                    // The path is searched for only under the type node, so a main server's
                    // license URL is never picked up here.
                    sInfo.path = FindRecursiveTag(node, URL_TAG);
                    sInfo.type = parentNode.Tag.ToString();   // type from token
                    sInfo.protocol = g_serverMapManager.ProtocolHttp();
                    sInfo.password = "";
                    sInfo.user = "";
                    // Interactive check on the UI thread; its result is not needed because
                    // HealthCheckServer reports the outcome itself.
                    HealthCheckServer(sInfo, true);

                }
                else
                {
                    UpdateList("Health Check ERROR : Could not find " + nodeType + " Server Information");
                }
            }
            else
            {
                UpdateList("Health Check ERROR : Nothing Selected");
            }

        }

        private string ExtractIp(string httpPath)
        {
            string serverIP = httpPath;
            int counter = 0;
            int index = 0;

            // The loop stops with index on the third slash, or at the length when there are fewer
            // than three.
            while (index < httpPath.Length)
            {
                if (httpPath[index] == '/')
                {
                    counter++;
                }
                if (counter == 3)
                {
                    break;
                }
                index++;
            }

            // With fewer than three slashes, as for a bare host, NO MATCH or UNKNOWN, the input is
            // returned whole.
            if (index < httpPath.Length)
            {
                // The host starts after HTTP_STRING; a path with any other scheme prefix is cut at
                // the wrong place.
                serverIP = httpPath.Substring(HTTP_STRING.Length, index - HTTP_STRING.Length);
            }

            return serverIP;
        }

        private void buttonBrowseFolder_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
                folderBrowser.ShowNewFolderButton = true;
                // Set the initial selection in the dialog box.
                folderBrowser.RootFolder = Environment.SpecialFolder.MyComputer;

                // Show the FolderBrowserDialog. 
                DialogResult result = folderBrowser.ShowDialog();

                // On cancel nothing changes, not even the status list.
                if (result == DialogResult.OK)
                {
                    listBoxTransactions.Items.Clear();
                    // The new map always gets the default name inside the chosen folder, so folder
                    // D:\Maps gives D:\Maps\PRINOLORServerMap.xml.
                    textBoxNew.Text = folderBrowser.SelectedPath + "\\" + DEFAULT_SERVERMAP_NAME;
                    // Only one of the two path boxes holds a path at a time.
                    textBoxOpen.Text = "";
                    bool bCreateNew = true;

                    //## if file exists, ask they want to overwrite existing
                    if (System.IO.File.Exists(textBoxNew.Text))
                    {
                        DialogResult qRes = MessageBox.Show(DEFAULT_SERVERMAP_NAME + " already exists in " + folderBrowser.SelectedPath +
                                                            "\nand will be overwritten. All data will be lost. \n\nDo you want to continue?",
                                                            "File Exists",
                                                            MessageBoxButtons.YesNo,
                                                            MessageBoxIcon.Asterisk);
                        // Declining leaves the file and the manager as they were, though the list
                        // is already cleared and the new path box already filled.
                        bCreateNew = qRes == System.Windows.Forms.DialogResult.Yes;
                    }

                    if (bCreateNew)
                    {
                        //## Wipe out old data
                        g_serverMapManager.SetServerMapFile(textBoxNew.Text);
                        // The manager is pointed at the new path and emptied before
                        // PopulateServersTree reads its servers back.
                        g_serverMapManager.ClearServerMap();

                        PopulateServersTree(textBoxNew.Text);

                        // issue warnings if Network Edition is not running
                        IssueServerCountWarnings();

                        // The checks read the manager's entries on a thread-pool thread while the
                        // form stays usable.
                        if (checkBoxAutoHealthCheck.Checked)
                        {
                            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadStartup), null);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the dialog, the manager or the rebuild ends up here as a
                // status line.
                UpdateList(string.Format("Exception {0}", ex.Message));
            }

        }

        private void buttonBrowseFile_Click(object sender, EventArgs e)
        {

            OpenFileDialog browse = new OpenFileDialog();
            browse.Title = "Open Server Map File";
            browse.Filter = "PRINOLORServerMap XML Files|" + DEFAULT_SERVERMAP_NAME;
            // Check File Exists but do not error when it doesn't
            string placeToStartNavigating = "System\\PRINOLORServerMap.xml";
            // The starting path is relative to the current directory; when that file is missing
            // the dialog starts at C:\.
            if (!File.Exists (placeToStartNavigating))
            {
                placeToStartNavigating = "C:\\";
            }
            browse.InitialDirectory = placeToStartNavigating;

            if (browse.ShowDialog() == DialogResult.OK)
            {
                // The list is cleared so its lines describe only the newly opened map.
                listBoxTransactions.Items.Clear();
                textBoxOpen.Text = browse.FileName;
                textBoxNew.Text = "";

                // Its return value is not used; the warnings below are issued either way.
                PopulateServersTree(textBoxOpen.Text);

                // issue warnings if Network Edition is not running
                IssueServerCountWarnings();

                // Same background check as after creating a map, run against the file just opened.
                if (checkBoxAutoHealthCheck.Checked)
                {
                    System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadStartup), null);
                }
            }
        }

        private void treeViewServers_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                TreeNode clickNode = treeViewServers.GetNodeAt(e.X, e.Y);

                MessageBox.Show("You clicked on node: " + clickNode.Text);

            }
        }
    }
}
