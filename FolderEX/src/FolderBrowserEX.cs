/*
 * A dialog form for picking a folder from a shell-like tree with a single Desktop root. Under it
 * sit version-dependent entries for libraries, the user and public folders, drives, network
 * computers and shares, and the folders on the desktop. Children load lazily: a node whose only
 * child has Text "?" is filled by UpdateSubFolders when it expands, and a collapse puts that
 * placeholder back so the next expansion reads the disk again. Each node's Name holds either a
 * real directory path or a fixed key such as "Computer" or "Network", which the loaders dispatch
 * on, while Text is what the user sees. The caller sets the public properties and shows the form;
 * Load applies them, builds the tree and preselects SelectedPath, and OK writes SelectedPath,
 * RootFolder and IncludeFolders back. A FileSystemWatcher on the desktop directory keeps desktop
 * folder nodes current, and Make New Folder creates a folder and then renames it through inline
 * label editing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace FolderEX
{
    /// <summary>
    /// All tree, watcher and option state lives in instance fields. A form can be shown more than
    /// once, because Load rebuilds the tree each time from the stored option values.
    /// </summary>
    class FolderBrowserEX : Form
    {
        #region Delegates

        /// <summary>
        /// The four callback delegates let each desktop-node helper pass itself to Control.Invoke
        /// when it is called from the watcher's thread. The same method then runs again on the UI
        /// thread, where InvokeRequired is false, and takes its else branch.
        /// </summary>
        private delegate void AddDesktopNodeCallback(TreeNode node);

        private delegate void AddDesktopSubNodeCallback(TreeNode node);

        private delegate void DeleteDesktopNodeCallback(TreeNode node);

        private delegate void RenameDesktopNodeCallback(TreeNode node, string path);
        #endregion

        #region Structures
        /// <summary>
        /// Filled by SHGetSettings. State is a single bool, so it only reports whether the returned
        /// value is nonzero; for that reason GetFolderShellSetting asks for one mask per call.
        /// </summary>
        public struct SHELLFLAGSTATE
        {
            public bool State;
        }

        /// <summary>
        /// Cached result of GetFolderShellSetting. Each field holds the negation of the shell flag
        /// it was read from, so true means folders of that kind are left out of the tree.
        /// CheckShellState reads the fields with that meaning.
        /// </summary>
        public struct GLOBALFOLDERSETTING
        {
            public bool ShowAllObjects;
            public bool ShowSuperHidden;
        }

        #endregion

        #region Guids
            /// <summary>
            /// Known-folder IDs passed to GetFolderPath. PopulateDocuments, PopulateMusic,
            /// PopulatePictures and PopulateVideos resolve their public folders through them.
            /// PopulateVideos and ResolveSpecialPath also resolve MyVideos this way.
            /// </summary>
            private static readonly Guid Libraries =
            new Guid("{1B3EA5DC-B587-4786-B4EF-BD1DC332AEAE}");

            private static readonly Guid CommonDocuments =
            new Guid("{ED4824AF-DCE4-45A8-81E2-FC7965083634}");

            private static readonly Guid CommonMusic =
            new Guid("{3214FAB5-9757-4298-BB61-92A9DEAA44FF}");

            private static readonly Guid CommonPictures =
            new Guid("{B6EBFB86-6907-413C-9AF7-F59FC3CCE8EE}");

            private static readonly Guid MyVideos =
            new Guid("{18989B1D-99B5-455B-841C-AB7C74E4DDFC}");

            private static readonly Guid CommonVideos =
            new Guid("{2400183A-6185-49FB-A2D8-4A392A602BA3}");
        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.CheckBox checkBoxSubFolders;
        private System.Windows.Forms.Button buttonNewFolder;
        private TreeViewEX treeViewEXFolders;
        private System.Windows.Forms.Label labelDescription;

        /// <summary>
        /// Watches the desktop directory and all of its subdirectories. The constructor wires and
        /// enables it, buttonNewFolder_Click turns it off around folder creation, and Dispose
        /// releases it.
        /// </summary>
        private FileSystemWatcher dWatcher = new FileSystemWatcher();
        /// <summary>
        /// Images are only ever appended. LoadImageRes adds 22 images whose positions are the IMAGE
        /// constants, and custom folder or drive icons come after them; each such node keeps the
        /// index Count - 1 it was given at the moment of its append.
        /// </summary>
        private ImageList imageListFolders = new ImageList();
        /// <summary>
        /// The last node visited by SearchNodes, which SetSelectedPath then selects. It is assigned
        /// only inside SearchNodes, so it has no meaning before a search has run.
        /// </summary>
        private TreeNode SearchNode;
        /// <summary>
        /// These option fields are set through the public properties and applied by
        /// SetDialogProperties at Load. selectedpath and rootfolder are also written by
        /// buttonOK_Click.
        /// </summary>
        private bool showsubfoldercheckbox = true;
        private bool shownewfolderbutton = true;
        private bool includefolders = false;
        private string selectedpath = "";
        private string rootfolder = "";
        private Icon dialogicon;
        private string caption = "Browse For Folder";
        private string description = "";
        /// <summary>
        /// The single root node. The same instance lasts for the life of the form: PopulateTreeView
        /// clears it and adds it again, and AddNode and CreateNewFolder put desktop folders
        /// straight into it.
        /// </summary>
        private TreeNode desktopnode = new TreeNode();
        /// <summary>
        /// LoadImageRes reads Environment.OSVersion directly; every other version test reads this
        /// field.
        /// </summary>
        private Version ver = System.Environment.OSVersion.Version;
        /// <summary>
        /// Set by LoadNodeFolders when a folder can't be listed. treeViewEXFolders_BeforeExpand
        /// reads it to cancel that expansion and then clears it.
        /// </summary>
        private bool isError = false;
        /// <summary>
        /// Refreshed at the start of each tree build and each UpdateSubFolders call. AddNodeFolder
        /// and PopulateUser(TreeNode) read it to decide which folders to hide.
        /// </summary>
        private GLOBALFOLDERSETTING fstate;
        /// <summary>
        /// The fallback image. Each LoadImageRes branch sets it first, from a system resource or
        /// from an embedded one, and LoadFileFolderIcon adds it whenever an extraction returns
        /// null.
        /// </summary>
        private Image folderIcon;
        #region IMAGES
        /// <summary>
        /// Fixed positions in imageListFolders. They stay correct only while LoadImageRes adds its
        /// images in exactly this order, one image per step, before any custom icon is appended.
        /// </summary>
        private readonly int IMAGEDESKTOP = 0;
        private readonly int IMAGELIBRARIES = 1;
        private readonly int IMAGEMYCOMPUTER = 2;
        private readonly int IMAGENETWORK = 3;
        private readonly int IMAGEDOCLIBRARIES = 4;
        private readonly int IMAGEMYDOCUMENTS = 5;
        private readonly int IMAGEMUSICLIBRARIES = 6;
        private readonly int IMAGEMYMUSIC = 7;
        private readonly int IMAGEPICLIBRARIES = 8;
        private readonly int IMAGEMYPICTURES = 9;
        private readonly int IMAGEVIDLIBRARIES = 10;
        private readonly int IMAGEMYVIDEOS = 11;
        private readonly int IMAGESYSTEMDRIVE = 12;
        private readonly int IMAGEHARDDRIVE = 13;
        private readonly int IMAGEDVDDRIVE = 14;
        private readonly int IMAGEREMDRIVE = 15;
        private readonly int IMAGEFLOPPYDRIVE = 16;
        private readonly int IMAGEFOLDER = 17;
        private readonly int IMAGEFOLDERSHORTCUT = 18;
        private readonly int IMAGENETSHARE = 19;
        private readonly int IMAGEUSERFOLDER = 20;
        private readonly int IMAGEUSERDESKTOP = 21;
        #endregion

        /// <summary>
        /// Returns 0 on success and gives back an unmanaged Unicode string that the caller frees
        /// with CoTaskMemFree. A zero hToken asks for the current user's folder.
        /// </summary>
        [DllImport("shell32.dll")]
        static extern int SHGetKnownFolderPath(
            [MarshalAs(UnmanagedType.LPStruct)]
        Guid rfid,uint dwFlags,IntPtr hToken, 
        out IntPtr pszPath);

        /// <summary>
        /// Returns the path for a known-folder ID, or an empty string when the call fails. An empty
        /// result becomes the Name of a library child node; that node's directory probe then throws
        /// inside its try, so it gets no placeholder.
        /// </summary>
        private string GetFolderPath(Guid FolderGuid)
        {
            string path = "";
            IntPtr pszPath;
            if (SHGetKnownFolderPath(FolderGuid, 0, IntPtr.Zero, out pszPath) == 0)
            {
                // The string is copied into managed memory before the native buffer is freed.
                // Reversing the two steps would read freed memory.
                path = Marshal.PtrToStringUni(pszPath);
                Marshal.FreeCoTaskMem(pszPath);
            }
            return path;
        }

        #region Apis
        /// <summary>
        /// SHGetSettings masks for showing hidden items and for showing protected system items.
        /// Each mask is passed on its own, so the bool in SHELLFLAGSTATE reflects that single
        /// setting.
        /// </summary>
        private const int SSF_SHOWALLOBJECTS = 0x1;
        private const int SSF_SHOWSUPERHIDDEN = 0x40000;

        [DllImport("shell32.dll")]
        public static extern void SHGetSettings(ref SHELLFLAGSTATE SFState, int mask);
        #endregion

        #region Events
        /// <summary>
        /// FileSystemWatcher raises its events on a thread-pool thread, so these handlers reach the
        /// tree only through Invoke: the node searches and the helpers below. Before the dialog
        /// has a window, a search's Invoke throws and that event is dropped; each show reads the
        /// tree anew.
        /// </summary>
        private void dWatcher_SourceCreated(object sender, FileSystemEventArgs e)
        {
            // Files raise this event as well; AddNode ignores any path that is not an existing
            // directory.
            AddNode(e.FullPath, e.Name);
        }

        private void dWatcher_SourceDeleted(object sender, FileSystemEventArgs e)
        {
            // After a delete there is no way to tell a file from a folder, so files reach
            // DeleteNode too. A path with no matching node yields an empty lookup, and the event
            // is dropped.
            DeleteNode(e.FullPath, e.Name);
        }

        private void dWatcher_SourceRenamed(object sender, RenamedEventArgs e)
        {
            // Only the node whose Name equals the old full path is updated; nodes below it keep
            // Names built from the old path.
            RenameNode(e.OldFullPath, e.FullPath);
        }
        #endregion

        #region Node Events
        private void AddNode(string fullpath, string name)
        {
            // This check also filters out files, which the watcher reports through the same
            // Created event.
            if (!Directory.Exists(fullpath))
            {
                return;
            }

            TreeNode node = new TreeNode();
            if (isDesktopPath(name))
            {
                node.ImageIndex = IMAGEFOLDER;
                node.SelectedImageIndex = IMAGEFOLDER;
                node.Text = name;
                node.Name = fullpath;
                AddDesktopNode(node);
            }
            else
            {
                try
                {
                    string fname = GetDesktopSubFolderName(fullpath);
                    // Find runs through Invoke because the tree may be read only on the UI thread;
                    // the returned array is then used back on the watcher's thread.
                    TreeNode[] nodes = (TreeNode[])Invoke(new Func<TreeNode[]>(() => treeViewEXFolders.Nodes.Find(fname, true)));
                    // Only the first match is refreshed, and AddDesktopSubNode chooses how
                    // according to whether that node is expanded.
                    AddDesktopSubNode(nodes[0]);
                }
                catch
                {
                }
            }
        }

        private void DeleteNode(string fullpath, string name)
        {
            try
            {
                // The node is found by its Name, which is the full path it was given when it was
                // added.
                TreeNode[] nodes = (TreeNode[])Invoke(new Func<TreeNode[]>(() => treeViewEXFolders.Nodes.Find(fullpath, true)));
                DeleteDesktopNode(nodes[0]);
            }
            catch
            {
            }
        }

        private void RenameNode(string opath, string npath)
        {
            try
            {
                TreeNode[] nodes = (TreeNode[])Invoke(new Func<TreeNode[]>(() => treeViewEXFolders.Nodes.Find(opath, true)));
                RenameDesktopNode(nodes[0], npath);
            }
            catch
            {
            }
        }

        private void AddDesktopNode(TreeNode node)
        {
            // On the watcher's thread this calls itself again through Invoke, which waits until
            // the add has finished on the UI thread. On the UI thread it adds the node directly.
            if (treeViewEXFolders.InvokeRequired)
            {
                AddDesktopNodeCallback d = new AddDesktopNodeCallback(AddDesktopNode);
                this.Invoke(d, new object[] { node });
            }
            else
            {
                treeViewEXFolders.BeginUpdate();
                desktopnode.Nodes.Add(node);
                treeViewEXFolders.EndUpdate();
            }
        }

        /// <summary>
        /// An expanded parent has its children reloaded from disk in place, so the new folder shows
        /// up (a collapse could be cancelled by TreeViewEX's click-only-expands rule). A collapsed
        /// parent only gets the placeholder, and its next expansion reads the disk.
        /// </summary>
        private void AddDesktopSubNode(TreeNode node)
        {
            if (treeViewEXFolders.InvokeRequired)
            {
                AddDesktopSubNodeCallback d = new AddDesktopSubNodeCallback(AddDesktopSubNode);
                this.Invoke(d, new object[] { node });
            }
            else
            {
                treeViewEXFolders.BeginUpdate();
                if (node.IsExpanded)
                {
                    UpdateSubFolders(node);
                }
                else
                {
                    node.Nodes.Clear();
                    node.Nodes.Add(new TreeNode("?"));
                }
                treeViewEXFolders.EndUpdate();
            }
        }

        private void DeleteDesktopNode(TreeNode node)
        {
            if (treeViewEXFolders.InvokeRequired)
            {
                DeleteDesktopNodeCallback d = new DeleteDesktopNodeCallback(DeleteDesktopNode);
                this.Invoke(d, new object[] { node });
            }
            else
            {
                // Remove detaches the node together with all of its children.
                node.Remove();
            }
        }

        private void RenameDesktopNode(TreeNode node, string path)
        {
            if (treeViewEXFolders.InvokeRequired)
            {
                RenameDesktopNodeCallback d = new RenameDesktopNodeCallback(RenameDesktopNode);
                this.Invoke(d, new object[] { node, path });
            }
            else
            {
                node.Text = GetFolderName(path);
                node.Name = path;
            }
        }

        #region Getters
        /// <summary>
        /// Drops the last segment and the separator before it. C:\a\b\c has last segment c of
        /// length 1, so Substring(0, 8 - 1 - 1) gives C:\a\b. A path ending in a separator has an
        /// empty last segment, so only that trailing separator is dropped.
        /// </summary>
        private string GetDesktopSubFolderName(string path)
        {
            return path.Substring(0, path.Length - path.Split(Path.DirectorySeparatorChar)[path.Split(Path.DirectorySeparatorChar).Length - 1].Length - 1);
        }

        /// <summary>
        /// Keeps only the last segment: C:\a\b\c gives c, and a path with a trailing separator
        /// gives an empty string.
        /// </summary>
        private string GetFolderName(string path)
        {
            return path.Substring(path.Length - path.Split(Path.DirectorySeparatorChar)[path.Split(Path.DirectorySeparatorChar).Length - 1].Length);
        }

        /// <summary>
        /// True when name contains no separator. For a watcher name, which is relative to the
        /// desktop directory, that means the folder sits directly on the desktop.
        /// </summary>
        private bool isDesktopPath(string name)
        {
            if (name.Split(Path.DirectorySeparatorChar).Length == 1)
            {
                return true;
            }
            return false;
        }
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// The expand, label-edit and collapse handlers are attached here, while AfterSelect is
        /// attached in InitializeComponent. The watcher starts raising events at once, before Load
        /// has built the tree.
        /// </summary>
        public FolderBrowserEX()
        {
            InitializeComponent();
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            treeViewEXFolders.BeforeExpand += new TreeViewCancelEventHandler(treeViewEXFolders_BeforeExpand);
            treeViewEXFolders.AfterLabelEdit += new NodeLabelEditEventHandler(treeViewEXFolders_AfterLabelEdit);
            treeViewEXFolders.AfterCollapse += new TreeViewEventHandler(treeViewEXFolders_AfterCollapse);
            dWatcher.Created += new FileSystemEventHandler(dWatcher_SourceCreated);
            dWatcher.Deleted += new FileSystemEventHandler(dWatcher_SourceDeleted);
            dWatcher.Renamed += new RenamedEventHandler(dWatcher_SourceRenamed);
            dWatcher.Path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            dWatcher.IncludeSubdirectories = true;
            dWatcher.EnableRaisingEvents = true;
            // The ImageList scales every image added to it to this 16x16 size.
            imageListFolders.ImageSize = new Size(16, 16);
            imageListFolders.ColorDepth = ColorDepth.Depth32Bit;
            treeViewEXFolders.ImageList = imageListFolders;
            // Both buttons stay disabled until treeViewEXFolders_AfterSelect sees a selection that
            // allows them.
            buttonOK.Enabled = false;
            buttonNewFolder.Enabled = false;
            Text = "Browse For Folder";
        }

        /// <summary>
        /// The order is required: the options are applied first, then the tree is built, and only a
        /// built tree can be searched for SelectedPath.
        /// </summary>
        private void FolderBrowserEX_Load(object sender, EventArgs e)
        {
            SetDialogProperties();
            PopulateTreeView();
            SetSelectedPath();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Unless the process name is one of the three listed names, a small line of text is
            // drawn at the top right after the normal paint.
            if ((Process.GetCurrentProcess().ProcessName != "Photo Play") &&
                (Process.GetCurrentProcess().ProcessName != "Photo List Manager") &&
                (Process.GetCurrentProcess().ProcessName != "AudioPlayer"))
            {
                // The text is measured with the same font it is drawn in, and that width fixes the
                // x position at ClientSize.Width - width - 4.
                SizeF check_size = e.Graphics.MeasureString("© Example Software", new Font("Verdana", 6.5f));
                SolidBrush slb = new SolidBrush(Color.Black);
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                e.Graphics.DrawString("© Example Software", new Font("Verdana", 6.5f), slb, new PointF(ClientSize.Width -
                    check_size.Width - 4, 0));
            }
        }

        /// <summary>
        /// OK is enabled only for a node whose Name is an existing directory, so SelectedNode.Name
        /// is a usable path here.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            selectedpath = treeViewEXFolders.SelectedNode.Name;
            rootfolder = new DirectoryInfo(selectedpath).Root.ToString();
            // The checkbox state is copied back whether or not the checkbox is visible.
            includefolders = checkBoxSubFolders.Checked;
            this.Close();
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The watcher is switched off so the folder created and renamed here does not also come
        /// back as a watcher event and get a second node. AfterLabelEdit turns it back on, or
        /// CreateNewFolder when the folder could not be made.
        /// </summary>
        private void buttonNewFolder_Click(object sender, EventArgs e)
        {
            dWatcher.EnableRaisingEvents = false;
            CreateNewFolder();
        }

        private void treeViewEXFolders_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // While the button is hidden, its Enabled state is left as it was.
            if (shownewfolderbutton)
            {
                if (CanCreateFolder(treeViewEXFolders.SelectedNode))
                {
                    buttonNewFolder.Enabled = true;
                }
                else
                {
                    buttonNewFolder.Enabled = false;
                }
            }
            // Nodes whose Name is a fixed key rather than a path, such as Computer or Network,
            // fail this test unless a directory of that name exists relative to the current
            // directory.
            if (Directory.Exists(treeViewEXFolders.SelectedNode.Name))
            {
                buttonOK.Enabled = true;
            }
            else
            {
                buttonOK.Enabled = false;
            }
        }

        private void treeViewEXFolders_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // A false result cancels the edit, so the tree keeps the Text that UpdateNewFolder
            // set. The watcher is turned back on only after the move, so the move itself is not
            // delivered as a watcher event.
            e.CancelEdit = !UpdateNewFolder(e.Node, e.Label);
            dWatcher.EnableRaisingEvents = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Setting this also sets the form's Icon at once; SetDialogProperties turns ShowIcon on at
        /// Load when the value is not null.
        /// </summary>
        public Icon DialogIcon
        {
            get { return dialogicon; }
            set { dialogicon = value; Icon = dialogicon; }
        }

        public bool ShowSubFolderCheckBox
        {
            get { return showsubfoldercheckbox; }
            set { showsubfoldercheckbox = value; }
        }

        public bool ShowNewFolderButton
        {
            get { return shownewfolderbutton; }
            set { shownewfolderbutton = value; }
        }

        public bool IncludeFolders
        {
            get { return includefolders; }
            set { includefolders = value; }
        }

        /// <summary>
        /// SetSelectedPath reads this at Load to preselect a node, and buttonOK_Click overwrites it
        /// with the chosen node's Name.
        /// </summary>
        public string SelectedPath
        {
            get { return selectedpath; } 
            set { selectedpath = value; }
        }

        /// <summary>
        /// Written only by buttonOK_Click and Reset.
        /// </summary>
        public string RootFolder
        {
            get { return rootfolder; }
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        #endregion

        #region Functions

        /// <summary>
        /// Restores every option to its constructor default and hides the icon. The form Text and
        /// the controls change only at the next Load.
        /// </summary>
        public void Reset()
        {
            showsubfoldercheckbox = true;
            shownewfolderbutton = true;
            includefolders = false;
            selectedpath = "";
            rootfolder = "";
            caption = "Browse For Folder";
            description = "";
            dialogicon = null;
            ShowIcon = false;
        }

        /// <summary>
        /// An empty caption leaves the form Text as it was; the constructor set it to the default
        /// caption. A null icon leaves ShowIcon unchanged.
        /// </summary>
        private void SetDialogProperties()
        {
            checkBoxSubFolders.Visible = showsubfoldercheckbox;
            buttonNewFolder.Visible = shownewfolderbutton;
            if (showsubfoldercheckbox)
            {
                checkBoxSubFolders.Checked = includefolders;
            }
            if (caption != "")
            {
                Text = caption;
            }
            labelDescription.Text = description;
            if (dialogicon != null)
            {
                ShowIcon = true;
                Icon = dialogicon;
            }
        }

        private void SetSelectedPath()
        {
            if (selectedpath == "" || !Directory.Exists(selectedpath))
            {
                return;
            }

            List<string> path = new List<string>();
            string[] ppath = selectedpath.Split(Path.DirectorySeparatorChar);
            string tmppath = "";
            foreach (string pth in ppath)
            {
                // Empty parts come from leading, doubled or trailing separators. A first one makes
                // tmppath equal to one backslash and is skipped. A second makes two backslashes,
                // which only a UNC prefix produces, and that is replaced by the Network key.
                if (pth == "")
                {
                    tmppath = tmppath + "\\";
                    if (tmppath != @"\\")
                    {
                        continue;
                    }
                    tmppath = "Network";
                }
                // Only the first non-empty part reaches this branch with tmppath still empty. It
                // gets a separator appended so that it matches a drive node's Name, for example C:
                // becomes C:\.
                if (tmppath == "")
                {
                    tmppath = pth + @"\";
                }
                else if (pth != "")
                {
                    tmppath = pth; 
                }
                path.Add(tmppath);
            }
            // The trailing empty entry matches no node's Text, so the walk stops at the last
            // folder that did match.
            path.Add("");
            // The first entry is looked up by Name anywhere in the tree. If nothing matches,
            // nothing is preselected.
            TreeNode[] found = treeViewEXFolders.Nodes.Find(path[0], true);
            if (found.Length == 0)
            {
                return;
            }
            TreeNode node = found[0];
            treeViewEXFolders.BeginUpdate();
            SearchNodes(node, path);
            // SearchNodes sets SearchNode before it can return, so SearchNode is assigned by this
            // point.
            SearchNode.EnsureVisible();
            treeViewEXFolders.SelectedNode = SearchNode;
            treeViewEXFolders.Focus();
            treeViewEXFolders.EndUpdate();
        }

        /// <summary>
        /// Removes the current entry, expands the node and records it. The expansion loads the
        /// children through BeforeExpand while the placeholder is still there. The method then
        /// descends into every child whose Text matches the next entry, ignoring case. The list is
        /// shared across the recursion and shortened in place, so later siblings are compared with
        /// whichever entry is current by then.
        /// </summary>
        private void SearchNodes(TreeNode node, List<string> path)
        {
            path.RemoveAt(0);
            node.Expand();
            SearchNode = node;
            if (path.Count == 0)
            {
                return;
            }
            foreach (TreeNode subnode in node.Nodes)
            {
                if (subnode.Text.ToUpper() == path[0].ToUpper())
                {
                    SearchNodes(subnode, path);
                }
            }
        }
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Disposing the watcher stops it from delivering further events to this form.
            if (disposing) dWatcher.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.checkBoxSubFolders = new System.Windows.Forms.CheckBox();
            this.buttonNewFolder = new System.Windows.Forms.Button();
            this.labelDescription = new System.Windows.Forms.Label();
            this.treeViewEXFolders = new TreeViewEX();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.Location = new System.Drawing.Point(207, 302);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Location = new System.Drawing.Point(126, 302);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "Ok";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // checkBoxSubFolders
            // 
            this.checkBoxSubFolders.AutoSize = true;
            this.checkBoxSubFolders.Location = new System.Drawing.Point(12, 45);
            this.checkBoxSubFolders.Name = "checkBoxSubFolders";
            this.checkBoxSubFolders.Size = new System.Drawing.Size(112, 17);
            this.checkBoxSubFolders.TabIndex = 4;
            this.checkBoxSubFolders.Text = "Include subfolders";
            this.checkBoxSubFolders.UseVisualStyleBackColor = true;
            // 
            // buttonNewFolder
            // 
            this.buttonNewFolder.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonNewFolder.Location = new System.Drawing.Point(12, 302);
            this.buttonNewFolder.Name = "buttonNewFolder";
            this.buttonNewFolder.Size = new System.Drawing.Size(105, 23);
            this.buttonNewFolder.TabIndex = 3;
            this.buttonNewFolder.Text = "Make New Folder";
            this.buttonNewFolder.UseVisualStyleBackColor = true;
            this.buttonNewFolder.Click += new System.EventHandler(this.buttonNewFolder_Click);
            // 
            // labelDescription
            // 
            this.labelDescription.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.labelDescription.Location = new System.Drawing.Point(12, 12);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(270, 28);
            this.labelDescription.TabIndex = 5;
            // 
            // treeViewEXFolders
            // 
            this.treeViewEXFolders.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.treeViewEXFolders.Font = new System.Drawing.Font("Arial", 8.75F);
            this.treeViewEXFolders.HotTracking = true;
            this.treeViewEXFolders.Indent = 10;
            this.treeViewEXFolders.ItemHeight = 20;
            this.treeViewEXFolders.Location = new System.Drawing.Point(12, 65);
            this.treeViewEXFolders.Name = "treeViewEXFolders";
            this.treeViewEXFolders.ShowLines = false;
            this.treeViewEXFolders.ShowRootLines = false;
            this.treeViewEXFolders.Size = new System.Drawing.Size(270, 225);
            this.treeViewEXFolders.TabIndex = 0;
            this.treeViewEXFolders.AfterSelect += new TreeViewEventHandler(this.treeViewEXFolders_AfterSelect);
            // 
            // FolderBrowserEX
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(294, 337);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.treeViewEXFolders);
            this.Controls.Add(this.buttonNewFolder);
            this.Controls.Add(this.checkBoxSubFolders);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(310, 325);
            this.Name = "FolderBrowserEX";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FolderBrowserEX_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Populate
        /// <summary>
        /// Images are loaded before any node refers to an index, and desktopnode is added first
        /// because every other entry hangs under it. fstate is read before any folder is filtered.
        /// Version 6 with minor above 0 gets libraries and the user folder; 6.0 gets the user and
        /// public folders; 5 gets My Documents. Desktop folders come last, after the fixed entries.
        /// The tree is emptied first, so each show of the reused form builds one clean tree.
        /// </summary>
        private void PopulateTreeView()
        {
            // Clearing both collections drops the old children; PopulateDesktop then adds
            // desktopnode back as the root.
            treeViewEXFolders.Nodes.Clear();
            desktopnode.Nodes.Clear();
            LoadImageRes();
            PopulateDesktop();
            fstate = GetFolderShellSetting();

            if (ver.Major >= 6 && ver.Minor > 0)
            {
                PopulateLibraries();
                PopulateUser();
            }
            else if (ver.Major == 6 && ver.Minor == 0)
            {
                PopulateUser();
                PopulatePublic();
            }
            else if (ver.Major == 5)
            {
                PopulateMyDocuments();
            }

            PopulateMyComputer();
            PopulateNetwork();
            PopulateDesktopFolders();
            // desktopnode always has at least the Computer and Network children and no
            // placeholder, so this expansion shows them without loading anything.
            desktopnode.Expand();
        }

        /// <summary>
        /// desktopnode's Name is the key Desktop, not a path. CanCreateFolder and
        /// ResolveSpecialPath recognise it and map it to the desktop directory.
        /// </summary>
        private void PopulateDesktop()
        {
            desktopnode.ImageIndex = IMAGEDESKTOP;
            desktopnode.Text = "Desktop";
            desktopnode.Name = "Desktop";
            treeViewEXFolders.Nodes.Add(desktopnode);
        }

        /// <summary>
        /// Library headers use their display word as their Name, so they point to no directory.
        /// Only their two children, the user's folder and the public folder, carry real paths.
        /// </summary>
        private void PopulateLibraries()
        {
            TreeNode node = new TreeNode();
            node.ImageIndex = IMAGELIBRARIES;
            node.SelectedImageIndex = IMAGELIBRARIES;
            node.Text = "Libraries";
            node.Name = "Libraries";
            desktopnode.Nodes.Add(node);
            PopulateDocuments(node);
            PopulateMusic(node);
            PopulatePictures(node);
            PopulateVideos(node);
        }

        private void PopulateUser()
        {
            TreeNode node = new TreeNode();
            node.ImageIndex = IMAGEUSERFOLDER;
            node.SelectedImageIndex = IMAGEUSERFOLDER;
            node.Text = System.Environment.UserName;
            node.Name = System.Environment.ExpandEnvironmentVariables("%HOMEDRIVE%%HOMEPATH%");
            desktopnode.Nodes.Add(node);
            PopulateUser(node);
        }

        /// <summary>
        /// On 6.1 and later the folders are collected, given display names and sorted by those
        /// names, and only then added. On earlier versions each folder is added as it is listed. A
        /// folder that can't be listed still gets a placeholder, so expanding it tries again and
        /// reports the error.
        /// </summary>
        private void PopulateUser(TreeNode root)
        {
            TreeNode node;
            List<TreeNode> nodes = new List<TreeNode>();
            DirectoryInfo info;
            List<string> texts = new List<string>();
            IconExtractor.FOLDERINFO folderinfo;
            string[] userfolders = Directory.GetDirectories(root.Name);
            foreach (string userfolder in userfolders)
            {
                info = new DirectoryInfo(userfolder);
                // CheckShellState returns true for folders that the shell settings hide, and those
                // folders are skipped.
                if (!CheckShellState(info, fstate))
                {
                    try
                    {
                        node = new TreeNode();
                        folderinfo = IconExtractor.GetFolderCustomizedData(userfolder);
                        if (folderinfo.isCustomizeIcon)
                        {
                            // A folder with a customized icon gets its own image appended, and its
                            // index is the list's Count right after that append.
                            imageListFolders.Images.Add(IconExtractor.ExtractIcon(folderinfo.IconResFile,
                                folderinfo.IconIndex,false));
                            node.ImageIndex = imageListFolders.Images.Count - 1;
                            node.SelectedImageIndex = imageListFolders.Images.Count - 1;
                        }
                        else if (isShortCut(info))
                        {
                            node.ImageIndex = IMAGEFOLDERSHORTCUT;
                            node.SelectedImageIndex = IMAGEFOLDERSHORTCUT;
                        }
                        else
                        {
                            node.ImageIndex = IMAGEFOLDER;
                            node.SelectedImageIndex = IMAGEFOLDER;
                        }

                        if (ver.Major >= 6 && ver.Minor > 0)
                        {
                            switch (info.Name)
                            {
                                case "Desktop":
                                    node.Text = "Desktop";
                                    node.ImageIndex = IMAGEUSERDESKTOP;
                                    node.SelectedImageIndex = IMAGEUSERDESKTOP;
                                    break;
                                case "Documents":
                                    // The trailing space keeps this Text distinct from any folder
                                    // whose own name is My Documents, so the FindIndex lookup by
                                    // Text below finds this node. The space is removed after
                                    // sorting.
                                    node.Text = "My Documents ";
                                    break;
                                case "Music":
                                    node.Text = "My Music";
                                    break;
                                case "Pictures":
                                    node.Text = "My Pictures";
                                    break;
                                case "Videos":
                                    node.Text = "My Videos";
                                    break;
                                default:
                                    node.Text = info.Name;
                                    break;
                            }
                        }
                        else
                        {
                            node.Text = info.Name;
                        }
                        node.Name = info.FullName;

                        if (ver.Major >= 6 && ver.Minor > 0)
                        {
                            nodes.Add(node);
                            texts.Add(node.Text);       
                        }
                        else
                        {
                            root.Nodes.Add(node);
                        }
                        try
                        {
                            if (Directory.GetDirectories(node.Name).Length > 0)
                            {
                                node.Nodes.Add(new TreeNode("?"));
                            }
                        }
                        catch
                        {
                            node.Nodes.Add(new TreeNode("?"));
                        }
                    }
                    catch
                    {
                    }
                }
            }
            if (ver.Major >= 6 && ver.Minor > 0)
            {
                texts.Sort();
                foreach (string folder in texts)
                {
                    try
                    {
                        // FindIndex returns the first node with that Text. An add that throws is
                        // skipped.
                        root.Nodes.Add(nodes[nodes.FindIndex(id => id.Text == folder)]);
                    }
                    catch
                    {
                    }
                }
                // Finds Documents by its position in the sorted texts and uses the same index in
                // root.Nodes. That holds while root started empty and every add above succeeded.
                // A home folder without Documents (moved elsewhere) has nothing to rename.
                int index = texts.FindIndex(id => id.Contains("My Documents "));
                if (index >= 0) root.Nodes[index].Text = "My Documents";
                
            }
        }

        /// <summary>
        /// Called only for version 5. It places a My Documents node directly under the desktop,
        /// with a placeholder when the folder has subfolders.
        /// </summary>
        private void PopulateMyDocuments()
        {
            TreeNode node = new TreeNode();
            node.ImageIndex = IMAGEMYDOCUMENTS;
            node.SelectedImageIndex = IMAGEMYDOCUMENTS;
            node.Text = "My Documents";
            node.Name = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            desktopnode.Nodes.Add(node);
            try
            {
                if (Directory.GetDirectories(node.Name).Length > 0)
                {
                    node.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A version 5 entry under Computer, labelled with the user name, for example u's
        /// Documents. It points to the same folder as the top-level My Documents node.
        /// </summary>
        private void PopulateMyDocuments(TreeNode root)
        {
            TreeNode folder = new TreeNode();
            folder.ImageIndex = IMAGEFOLDER;
            folder.SelectedImageIndex = IMAGEFOLDER;
            folder.Text = Environment.UserName + "'s Documents";
            folder.Name = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            root.Nodes.Add(folder);
            try
            {
                if (Directory.GetDirectories(folder.Name).Length > 0)
                {
                    folder.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Name stays the key Computer while Text changes with the version; UpdateSubFolders and
        /// treeViewEXFolders_AfterCollapse match on the Name.
        /// </summary>
        private void PopulateMyComputer()
        {
            TreeNode node = new TreeNode();
            node.ImageIndex = IMAGEMYCOMPUTER;
            node.SelectedImageIndex = IMAGEMYCOMPUTER;
            if (ver.Major == 5)
            {
                node.Text = "My Computer";
            }
            else
            {
                node.Text = "Computer";
            }
            node.Name = "Computer";
            desktopnode.Nodes.Add(node);
            PopulateMyComputer(node);
        }

        /// <summary>
        /// Lists every drive except network drives. The image is chosen in this order: an autorun
        /// icon, then A: or B: as a floppy, then the system drive, then the fixed, CD-ROM and
        /// removable types. A drive that matches none of these keeps the tree's default image. Each
        /// drive has its own try, so a drive that fails is left out and the others still load.
        /// </summary>
        private void PopulateMyComputer(TreeNode root)
        {
            TreeNode node;
            DriveInfo[] drives = DriveInfo.GetDrives();
            IconExtractor.DRIVEINFO driveinfo;
            foreach (DriveInfo drive in drives)
            {
                try
                {
                    if (drive.DriveType != DriveType.Network)
                    {
                        node = new TreeNode();
                        driveinfo = IconExtractor.GetDriveAutorunData(drive);
                        if (driveinfo.isAutorunIcon)
                        {
                            imageListFolders.Images.Add(IconExtractor.ExtractIcon(driveinfo.IconResFile,
                                driveinfo.IconIndex,false));
                            node.ImageIndex = imageListFolders.Images.Count - 1;
                            node.SelectedImageIndex = imageListFolders.Images.Count - 1;
                        }
                        else if (drive.Name.Substring(0, 2) == "A:" ||
                            drive.Name.Substring(0, 2) == "B:")
                        {
                            node.ImageIndex = IMAGEFLOPPYDRIVE;
                            node.SelectedImageIndex = IMAGEFLOPPYDRIVE;
                        }
                        else if (drive.Name == Path.GetPathRoot(Environment.SystemDirectory))
                        {
                            node.ImageIndex = IMAGESYSTEMDRIVE;
                            node.SelectedImageIndex = IMAGESYSTEMDRIVE;
                        }
                        else if (drive.DriveType == DriveType.Fixed)
                        {
                            node.ImageIndex = IMAGEHARDDRIVE;
                            node.SelectedImageIndex = IMAGEHARDDRIVE;
                        }
                        else if (drive.DriveType == DriveType.CDRom)
                        {
                            node.ImageIndex = IMAGEDVDDRIVE;
                            node.SelectedImageIndex = IMAGEDVDDRIVE;
                        }
                        else if (drive.DriveType == DriveType.Removable)
                        {
                            node.ImageIndex = IMAGEREMDRIVE;
                            node.SelectedImageIndex = IMAGEREMDRIVE;
                        }
                        // A drive's Name is its root path, for example C:\; SetSelectedPath looks
                        // this value up first.
                        node.Name = drive.Name;
                        // VolumeLabel throws when the drive is not ready, for example a CD drive
                        // with no disc. The catch then builds the text from the drive type and
                        // letter only.
                        try
                        {
                            if (drive.DriveType == DriveType.CDRom)
                            {
                                // For example CD-DVD Drive (D:) Disc1. For CD drives the label
                                // follows the letter; for other drives it comes first.
                                node.Text = string.Format("{0} ({1}) {2}", "CD-DVD Drive", drive.Name.Substring(0, 2),
                                    drive.VolumeLabel);
                            }
                            else
                            {
                                bool named = false;
                                if (drive.Name.Substring(0, 2) == "A:" || drive.Name.Substring(0, 2) == "B:")
                                {
                                    if (drive.VolumeLabel == "")
                                    {
                                        if (ver.Major == 5)
                                        {
                                            node.Text = string.Format("{0}{1} {2} ({3})",
                                            "3", '½', "Floppy", drive.Name.Substring(0, 2));
                                        }
                                        else
                                        {
                                            node.Text = string.Format("{0} ({1})", "Floppy Disk Drive",
                                                drive.Name.Substring(0, 2));
                                        }
                                        named = true;
                                    }
                                }
                                if (!named)
                                {
                                    // A volume labelled Data on E:\ gives Data (E:). An empty
                                    // label gives a leading space followed by (E:).
                                    node.Text = string.Format("{0} ({1})", drive.VolumeLabel, drive.Name.Substring(0, 2));
                                }
                            }
                        }
                        catch
                        {
                            if (drive.DriveType == DriveType.CDRom)
                            {
                                node.Text = string.Format("{0} ({1})", "CD-DVD Drive",
                            drive.Name.Substring(0, 2));
                            }
                            else if (drive.Name.Substring(0, 2) == "A:" || drive.Name.Substring(0, 2) == "B:")
                            {
                                if (ver.Major == 5)
                                {
                                    node.Text = string.Format("{0}{1} {2} ({3})",
                                    "3", '½', "Floppy", drive.Name.Substring(0, 2));
                                }
                                else
                                {
                                    node.Text = string.Format("{0} ({1})", "Floppy Disk Drive",
                                        drive.Name.Substring(0, 2));
                                }
                            }
                            else
                            {
                                // The DriveType enum name is used here, so a removable drive F:
                                // that is not ready shows Removable (F:).
                                node.Text = string.Format("{0} ({1})", drive.DriveType, drive.Name.Substring(0, 2));
                            }
                        }
                        root.Nodes.Add(node);

                        try
                        {
                            if (Directory.GetDirectories(node.Name).Length > 0)
                            {
                                node.Nodes.Add(new TreeNode("?"));
                            }
                        }
                        catch
                        {
                            // A CD drive whose disc can't be read still gets a placeholder, so it
                            // can be expanded once a disc is inserted. Other drives that can't be
                            // read get none.
                            if (drive.DriveType==DriveType.CDRom)
                            {
                                node.Nodes.Add(new TreeNode("?"));
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            // On version 5 the shared and the user's documents folders are listed after the
            // drives.
            if (ver.Major == 5)
            {
                PopulatePublicDocuments(root);
                PopulateMyDocuments(root);
            }
        }

        /// <summary>
        /// Name stays the key Network. SetSelectedPath turns a UNC prefix into this key, and
        /// UpdateSubFolders uses the parent's Name to tell computers apart from folders.
        /// </summary>
        private void PopulateNetwork()
        {
            TreeNode node = new TreeNode();
            node.ImageIndex = IMAGENETWORK;
            node.SelectedImageIndex = IMAGENETWORK;
            if (ver.Major == 5)
            {
                node.Text = "My Network Places";
            }
            else if (ver.Major >= 6)
            {
                node.Text = "Network";
            }
            node.Name = "Network";
            desktopnode.Nodes.Add(node);
            PopulateNetwork(node);
        }

        private void PopulateNetwork(TreeNode root)
        {
            ArrayList netcpcs = new ArrayList();
            netcpcs.AddRange(NetworkBrowser.getNetworkComputers());
            TreeNode node;

            // The foreach casts each entry to string.
            foreach (string netpc in netcpcs)
            {
                try
                {
                    node = new TreeNode();
                    node.ImageIndex = IMAGEMYCOMPUTER;
                    node.SelectedImageIndex = IMAGEMYCOMPUTER;

                    try
                    {
                        node.Text = netpc;
                    }
                    catch
                    {
                        node.Text = netpc.ToString();
                    }
                    // On version 6 and later the Name is normalized, for example SERVER01 becomes
                    // Server01, while the Text keeps the name as returned. Share enumeration and
                    // the share paths are built from the Name.
                    if (ver.Major >= 6)
                    {
                        node.Name = ToNormalized(netpc);
                    }
                    else
                    {
                        node.Name = netpc;
                    }
                    root.Nodes.Add(node);

                    try
                    {
                        // A computer gets a placeholder only when it lists at least one share; if
                        // enumeration throws, it gets none and can't be expanded.
                        if (NetworkBrowser.EnumerateSharesNT(node.Name).Count > 0)
                        {
                            node.Nodes.Add(new TreeNode("?"));
                        }
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The desktop node's Name is the key Desktop, so the real desktop path is passed in. The
        /// folder nodes get full paths as Names, the same form as the watcher's FullPath, which
        /// lets the watcher handlers find them.
        /// </summary>
        private void PopulateDesktopFolders()
        {
            LoadNodeFolders(desktopnode, Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        }

        /// <summary>
        /// A node is loaded only while its single child is the ? placeholder. When LoadNodeFolders
        /// fails, it puts the placeholder back and sets isError. The expansion is then cancelled,
        /// so the node stays collapsed and can be tried again.
        /// </summary>
        private void treeViewEXFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Text == "?")
                {
                    UpdateSubFolders(e.Node);
                    if (isError)
                    {
                        isError = false;
                        e.Cancel = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Virtual Computer and Network nodes, and folders that have subfolders, get their children
        /// replaced by the placeholder, so the next expansion reads the disk again and picks up
        /// changes. When GetDirectories throws, for example for a Name that is not a directory, the
        /// catch leaves the children as they are.
        /// </summary>
        private void treeViewEXFolders_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (e.Node.Name == "Computer" || e.Node.Name == "Network" ||
                     e.Node.Name == "My Network Places" ||
                     Directory.GetDirectories(e.Node.Name).Length > 0)
                {
                    e.Node.Nodes.Clear();
                    e.Node.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the node and rebuilds its children, routing on Name. The home folder, Computer,
        /// Network, the all-users Documents folder and the public folder each have their own
        /// builder. Any other node not directly under Network is read as a plain directory, and a
        /// node directly under Network is a computer whose shares are listed. The order of the
        /// tests matters, because the generic directory branch would also match the special
        /// folders.
        /// </summary>
        private void UpdateSubFolders(TreeNode node)
        {
            node.Nodes.Clear();
            // Read again so that a change to the hidden-items setting applies on the next
            // expansion.
            fstate = GetFolderShellSetting();

            if (node.Name == System.Environment.ExpandEnvironmentVariables("%HOMEDRIVE%%HOMEPATH%")
                && ver.Major >= 6)
            {
                PopulateUser(node);
            }
            else if (node.Name == "Computer")
            {
                PopulateMyComputer(node);
            }
            else if (node.Name == "Network")
            {
                PopulateNetwork(node);
            }
            else if (node.Name == Path.Combine(Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), "Documents"))
            {
                PopulateSharedDocuments(node);
            }
            else if (node.Name == Environment.ExpandEnvironmentVariables("%HOMEDRIVE%%HOMEPATH%") &&
                ver.Major == 5)
            {
                PopulateUserFolders(node);
            }
            else if (node.Name == Environment.GetEnvironmentVariable("public"))
            {
                PopulatePublic(node);
            }
            else if (node.Parent == null || node.Parent.Name != "Network")
            {
                LoadNodeFolders(node);
            }
            else if (node.Parent.Name == "Network")
            {
                try
                {
                    TreeNode netfolder;
                    DirectoryInfo info;
                    foreach (string netshf in NetworkBrowser.EnumerateSharesNT(node.Name))
                    {
                        // Shares whose names end in $ are hidden shares and are left out.
                        if (!netshf.EndsWith("$"))
                        {
                            if (ver.Major >= 6 && netshf.Length == 1)
                            {
                                // For example, share C on Server01 gives \\Server01\c on version 6
                                // and later, and \\Server01\C otherwise.
                                info = new DirectoryInfo(@"\\" + node.Name + @"\" + netshf.ToLower());
                            }
                            else
                            {
                                info = new DirectoryInfo(@"\\" + node.Name + @"\" + netshf);
                            }
                            netfolder = new TreeNode();
                            netfolder.ImageIndex = IMAGENETSHARE;
                            netfolder.SelectedImageIndex = IMAGENETSHARE;
                            netfolder.Text = info.Name;
                            netfolder.Name = info.FullName;
                            node.Nodes.Add(netfolder);

                            try
                            {
                                if (Directory.GetDirectories(info.FullName).Length > 0)
                                {
                                    netfolder.Nodes.Add(new TreeNode("?"));
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The Documents library header gets two children: the user's Documents folder and the
        /// public one from CommonDocuments. Each child gets a placeholder only when it has
        /// subfolders. An empty path from a failed known-folder lookup makes the probe throw, and
        /// that child gets none.
        /// </summary>
        private void PopulateDocuments(TreeNode root)
        {
            TreeNode node = new TreeNode();
            node.ImageIndex = IMAGEDOCLIBRARIES;
            node.SelectedImageIndex = IMAGEDOCLIBRARIES;
            node.Text = "Documents";
            node.Name = "Documents";
            root.Nodes.Add(node);

            TreeNode myDocs = new TreeNode();
            myDocs.ImageIndex = IMAGEMYDOCUMENTS;
            myDocs.SelectedImageIndex = IMAGEMYDOCUMENTS;
            myDocs.Text = "My Documents";
            myDocs.Name = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            node.Nodes.Add(myDocs);
            try
            {
                if (Directory.GetDirectories(myDocs.Name).Length > 0)
                {
                    myDocs.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }

            myDocs = new TreeNode();
            myDocs.ImageIndex = IMAGEFOLDER;
            myDocs.SelectedImageIndex = IMAGEFOLDER;
            myDocs.Text = "Public Documents";
            myDocs.Name = GetFolderPath(CommonDocuments);
            node.Nodes.Add(myDocs);
            try
            {
                if (Directory.GetDirectories(myDocs.Name).Length > 0)
                {
                    myDocs.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same shape as PopulateDocuments, here for music: the user's Music folder and the
        /// CommonMusic folder.
        /// </summary>
        private void PopulateMusic(TreeNode root)
        {
            TreeNode node = new TreeNode();
            node.ImageIndex = IMAGEMUSICLIBRARIES;
            node.SelectedImageIndex = IMAGEMUSICLIBRARIES;
            node.Text = "Music";
            node.Name = "Music";
            root.Nodes.Add(node);

            TreeNode myMusic = new TreeNode();
            myMusic.ImageIndex = IMAGEMYMUSIC;
            myMusic.SelectedImageIndex = IMAGEMYMUSIC;
            myMusic.Text = "My Music";
            myMusic.Name = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            node.Nodes.Add(myMusic);
            try
            {
                if (Directory.GetDirectories(myMusic.Name).Length > 0)
                {
                    myMusic.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }

            myMusic = new TreeNode();
            myMusic.ImageIndex = IMAGEFOLDER;
            myMusic.SelectedImageIndex = IMAGEFOLDER;
            myMusic.Text = "Public Music";
            myMusic.Name = GetFolderPath(CommonMusic);
            node.Nodes.Add(myMusic);
            try
            {
                if (Directory.GetDirectories(myMusic.Name).Length > 0)
                {
                    myMusic.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same shape as PopulateDocuments, here for pictures: the user's Pictures folder and the
        /// CommonPictures folder.
        /// </summary>
        private void PopulatePictures(TreeNode root)
        {
            TreeNode node = new TreeNode();
            node.ImageIndex = IMAGEPICLIBRARIES;
            node.SelectedImageIndex = IMAGEPICLIBRARIES;
            node.Text = "Pictures";
            node.Name = "Pictures";
            root.Nodes.Add(node);

            TreeNode myPictures = new TreeNode();
            myPictures.ImageIndex = IMAGEMYPICTURES;
            myPictures.SelectedImageIndex = IMAGEMYPICTURES;
            myPictures.Text = "My Pictures";
            myPictures.Name = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            node.Nodes.Add(myPictures);
            try
            {
                if (Directory.GetDirectories(myPictures.Name).Length > 0)
                {
                    myPictures.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }

            myPictures = new TreeNode();
            myPictures.ImageIndex = IMAGEFOLDER;
            myPictures.SelectedImageIndex = IMAGEFOLDER;
            myPictures.Text = "Public Pictures";
            myPictures.Name = GetFolderPath(CommonPictures);
            node.Nodes.Add(myPictures);
            try
            {
                if (Directory.GetDirectories(myPictures.Name).Length > 0)
                {
                    myPictures.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same shape as PopulateDocuments for videos, except that the user's folder comes from the
        /// MyVideos known-folder ID rather than Environment.SpecialFolder.
        /// </summary>
        private void PopulateVideos(TreeNode root)
        {
            TreeNode node = new TreeNode();
            node.ImageIndex = IMAGEVIDLIBRARIES;
            node.SelectedImageIndex = IMAGEVIDLIBRARIES;
            node.Text = "Videos";
            node.Name = "Videos";
            root.Nodes.Add(node);

            TreeNode myVideos = new TreeNode();
            myVideos.ImageIndex = IMAGEMYVIDEOS;
            myVideos.SelectedImageIndex = IMAGEMYVIDEOS;
            myVideos.Text = "My Videos";
            myVideos.Name = GetFolderPath(MyVideos);
            node.Nodes.Add(myVideos);
            try
            {
                if (Directory.GetDirectories(myVideos.Name).Length > 0)
                {
                    myVideos.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }

            myVideos = new TreeNode();
            myVideos.ImageIndex = IMAGEFOLDER;
            myVideos.SelectedImageIndex = IMAGEFOLDER;
            myVideos.Text = "Public Videos";

            myVideos.Name = GetFolderPath(CommonVideos);
            node.Nodes.Add(myVideos);
            try
            {
                if (Directory.GetDirectories(myVideos.Name).Length > 0)
                {
                    myVideos.Nodes.Add(new TreeNode("?"));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Version 5 Shared Documents node at %ALLUSERSPROFILE%\Documents. Its children are loaded
        /// at once, and UpdateSubFolders reloads them by matching the same path.
        /// </summary>
        private void PopulatePublicDocuments(TreeNode root)
        {
            string sharedDocs =
                Path.Combine(Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), "Documents");
            TreeNode publicDocs = new TreeNode();
            publicDocs.ImageIndex = IMAGEFOLDER;
            publicDocs.SelectedImageIndex = IMAGEFOLDER;
            publicDocs.Text = "Shared Documents";
            publicDocs.Name = sharedDocs;
            root.Nodes.Add(publicDocs);
            PopulateSharedDocuments(publicDocs);
        }

        /// <summary>
        /// Three known subfolder names get Shared display names and the rest keep their own names;
        /// AddNodeFolder skips hidden ones. A single try covers the whole loop, so the first
        /// failure ends the listing.
        /// </summary>
        private void PopulateSharedDocuments(TreeNode node)
        {
            DirectoryInfo info;
            string text = "";

            try
            {
                string[] shareddocs = Directory.GetDirectories(node.Name);
                foreach (string shareddoc in shareddocs)
                {
                    info = new DirectoryInfo(shareddoc);
                    text = "";
                    switch (info.Name)
                    {
                        case "My Music":
                            text = "Shared Music";
                            break;
                        case "My Pictures":
                            text = "Shared Pictures";
                            break;
                        case "My Videos":
                            text = "Shared Video";
                            break;
                    }
                    AddNodeFolder(node, shareddoc, text);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The path comes from the %public% environment variable. If that variable is unset, the
        /// Name is null, the listing in PopulatePublic(TreeNode) fails inside its try, and the node
        /// stays empty.
        /// </summary>
        private void PopulatePublic()
        {
            TreeNode node = new TreeNode();
            string path = Environment.GetEnvironmentVariable("public");
            node.ImageIndex = IMAGEFOLDER;
            node.SelectedImageIndex = IMAGEFOLDER;
            node.Text = "Public";
            node.Name = path;
            desktopnode.Nodes.Add(node);
            PopulatePublic(node);
        }

        /// <summary>
        /// Maps known folder names to Public display names, with Recorded TV mapped only on 6.1 and
        /// later. The display names are then sorted, and the folders are added in that order
        /// through AddNodeFolder, which also applies the hidden-folder filter and the icon rules.
        /// Each display name is traced back to its path with FindIndex on Text.
        /// </summary>
        private void PopulatePublic(TreeNode node)
        {
            TreeNode foldernode;
            List<TreeNode> foldernodes = new List<TreeNode>();
            List<string> texts = new List<string>();
            DirectoryInfo info;
            string text = "";
            try
            {
                string[] dirs = Directory.GetDirectories(node.Name);
                foreach (string dir in dirs)
                {
                    foldernode = new TreeNode();
                    info = new DirectoryInfo(dir);
                    text = "";
                    switch (info.Name)
                    {
                        case "Documents":
                            text = "Public Documents";
                            break;
                        case "Downloads":
                            text = "Public Downloads";
                            break;
                        case "Music":
                            text = "Public Music";
                            break;
                        case "Pictures":
                            text = "Public Pictures";
                            break;
                        case "Videos":
                            text = "Public Videos";
                            break;
                    }
                    if (ver.Major >= 6 && ver.Minor > 0)
                    {
                        switch (info.Name)
                        {
                            case "Recorded TV":
                                text = "Public Recorded TV";
                                break;
                        }
                    }
                    if (text == "")
                    {
                        text = info.Name;
                    }
                    foldernode.Text = text;
                    foldernode.Name = dir;
                    foldernodes.Add(foldernode);
                    texts.Add(text);
                }
                texts.Sort();
                foreach (string folder in texts)
                {
                    try
                    {
                        AddNodeFolder(node,foldernodes[foldernodes.FindIndex(id => id.Text == folder)].Name,folder);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Version 5 home-folder listing. Recent is shown as My Recent Documents, and all folders
        /// are sorted by display name.
        /// </summary>
        private void PopulateUserFolders(TreeNode node)
        {
            TreeNode foldernode;
            List<TreeNode> foldernodes = new List<TreeNode>();
            List<string> texts = new List<string>();
            DirectoryInfo info;
            string text = "";
            try
            {
                string[] dirs = Directory.GetDirectories(node.Name);
                foreach (string dir in dirs)
                {
                    foldernode = new TreeNode();
                    info = new DirectoryInfo(dir);
                    text = "";
                    if (info.Name == "Recent")
                    {
                        text = "My Recent Documents";
                    }
                    else
                    {
                        text = info.Name;
                    }
                    foldernode.Text = text;
                    foldernode.Name = dir;
                    foldernodes.Add(foldernode);
                    texts.Add(text);
                }
                texts.Sort();
                foreach (string folder in texts)
                {
                    try
                    {
                        AddNodeFolder(node, foldernodes[foldernodes.FindIndex(id => id.Text == folder)].Name, folder);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// npath overrides node.Name for a node whose Name is not a path; this is how the desktop
        /// node is filled. On failure the method adds the placeholder back, sets isError, and shows
        /// the path in an access-denied message.
        /// </summary>
        private void LoadNodeFolders(TreeNode node, string npath = "")
        {
            string path = "";
            if (npath != "")
            {
                path = npath;
            }
            else
            {
                path = node.Name;
            }
            try
            {
                string[] folders = Directory.GetDirectories(path);
                foreach (string folder in folders)
                {
                    AddNodeFolder(node, folder);
                }
            }
            catch
            {
                node.Nodes.Add(new TreeNode("?"));
                isError = true;
                MessageBox.Show(string.Format("{0} is not accessible.\r\n\r\nAccess is denied.", path),
                    "Location is not available", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Adds one folder node unless the shell settings hide it. A custom icon falls back to the
        /// plain folder image if extraction throws, and a reparse-point folder gets the shortcut
        /// image. A non-empty text replaces the folder name as the display text. A folder whose
        /// subfolders can't be listed gets no placeholder.
        /// </summary>
        private void AddNodeFolder(TreeNode node, string path, string text = "")
        {
            DirectoryInfo info = new DirectoryInfo(path);
            if (!CheckShellState(info, fstate))
            {
                TreeNode subnode = new TreeNode();
                IconExtractor.FOLDERINFO folderinfo = IconExtractor.GetFolderCustomizedData(path);
                if (folderinfo.isCustomizeIcon)
                {
                    try
                    {
                        imageListFolders.Images.Add(IconExtractor.ExtractIcon(folderinfo.IconResFile,
                            folderinfo.IconIndex,false));
                        subnode.ImageIndex = imageListFolders.Images.Count - 1;
                        subnode.SelectedImageIndex = imageListFolders.Images.Count - 1;
                    }
                    catch
                    {
                        subnode.ImageIndex = IMAGEFOLDER;
                        subnode.SelectedImageIndex = IMAGEFOLDER;
                    }
                }
                else if (isShortCut(info))
                {
                    subnode.ImageIndex = IMAGEFOLDERSHORTCUT;
                    subnode.SelectedImageIndex = IMAGEFOLDERSHORTCUT;
                }
                else
                {
                    subnode.ImageIndex = IMAGEFOLDER;
                    subnode.SelectedImageIndex = IMAGEFOLDER;
                }
                if (text != "")
                {
                    subnode.Text = text;
                }
                else
                {
                    subnode.Text = info.Name;
                }
                subnode.Name = info.FullName;
                node.Nodes.Add(subnode);

                try
                {
                    if (Directory.GetDirectories(subnode.Name).Length > 0)
                    {
                        subnode.Nodes.Add(new TreeNode("?"));
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Lower-cases the string and then upper-cases its first character, so SERVER01 and
        /// server01 both give Server01. An empty input gives an empty output.
        /// </summary>
        private string ToNormalized(string str)
        {
            if (str.Length == 0)
            {
                return string.Empty;
            }
            char[] chars = str.ToLower().ToCharArray();
            chars[0] = char.ToUpper(chars[0]);
            return new string(chars);
        }

        #region TreeNode ImageRes
        /// <summary>
        /// Each branch sets folderIcon first, because LoadFileFolderIcon falls back to it, and then
        /// adds exactly 22 images in the order of the IMAGE constants. LoadImageRes runs on every
        /// build, and each run appends another 22 images, so only the first set lines up with the
        /// constants.
        /// </summary>
        private void LoadImageRes()
        {
            if (System.Environment.OSVersion.Version.Major >= 6 &&
                System.Environment.OSVersion.Version.Minor > 0)
            {
                try
                {
                    folderIcon=IconExtractor.ExtractIcon("imageres.dll", 3,false).ToBitmap();
                }
                catch
                {
                    folderIcon = FolderEX.Properties.Resources.Win7Folder;
                }

                // The index numbers are passed unchanged to IconExtractor.ExtractIcon, and each
                // call adds one image.
                LoadFileFolderIcon("imageres.dll", 105);
                LoadFileFolderIcon("imageres.dll", 202);
                LoadFileFolderIcon("imageres.dll", 104);
                LoadFileFolderIcon("imageres.dll", 20);
                LoadFileFolderIcon("imageres.dll", -1002);
                LoadFileFolderIcon("imageres.dll", 107);
                LoadFileFolderIcon("imageres.dll", -1004);
                LoadFileFolderIcon("imageres.dll", -108);
                LoadFileFolderIcon("imageres.dll", -1003);
                LoadFileFolderIcon("imageres.dll", -113);
                LoadFileFolderIcon("imageres.dll", -1005);
                LoadFileFolderIcon("imageres.dll", -189);
                LoadFileFolderIcon("imageres.dll", 31);
                LoadFileFolderIcon("imageres.dll", 27);
                LoadFileFolderIcon("imageres.dll", 25);
                LoadFileFolderIcon("imageres.dll", 30);
                LoadFileFolderIcon("imageres.dll", 23);
                LoadFileFolderIcon("imageres.dll", 3);
                // This is position 18. LoadFolderShortCutImage copies the image at IMAGEFOLDER, so
                // it must come right after the eighteenth image has been added.
                LoadFolderShortCutImage();
                LoadFileFolderIcon("imageres.dll", 137);
                LoadFileFolderIcon("imageres.dll", 117);       
                LoadFileFolderIcon("imageres.dll", 174);
            }
            else if (System.Environment.OSVersion.Version.Major == 6 &&
                System.Environment.OSVersion.Version.Minor == 0)
            {
                try
                {
                    folderIcon=IconExtractor.ExtractIcon("imageres.dll", 2,false).ToBitmap();
                }
                catch
                {
                    folderIcon = FolderEX.Properties.Resources.WinVistaFolder;
                }

                LoadFileFolderIcon("imageres.dll", 104);
                LoadFileFolderIcon("imageres.dll", 202);
                LoadFileFolderIcon("imageres.dll", 103);
                LoadFileFolderIcon("imageres.dll", 19);
                LoadFileFolderIcon("imageres.dll", -1001);
                LoadFileFolderIcon("imageres.dll", 106);
                LoadFileFolderIcon("imageres.dll", -1003);
                LoadFileFolderIcon("imageres.dll", -107);
                LoadFileFolderIcon("imageres.dll", -1002);
                LoadFileFolderIcon("imageres.dll", -112);
                LoadFileFolderIcon("imageres.dll", -1004);
                LoadFileFolderIcon("imageres.dll", -188);
                LoadFileFolderIcon("imageres.dll", 30);
                LoadFileFolderIcon("imageres.dll", 26);
                LoadFileFolderIcon("imageres.dll", 24);
                LoadFileFolderIcon("imageres.dll", 29);
                LoadFileFolderIcon("imageres.dll", 22);
                LoadFileFolderIcon("imageres.dll", 2);
                LoadFolderShortCutImage();
                LoadFileFolderIcon("imageres.dll", 136);
                LoadFileFolderIcon("imageres.dll", 116);
                LoadFileFolderIcon("imageres.dll", 173);
            }
            else if (System.Environment.OSVersion.Version.Major == 5)
            {
                try
                {
                    folderIcon = IconExtractor.ExtractIcon("shell32.dll", 4,false).ToBitmap();
                }
                catch
                {
                    folderIcon = FolderEX.Properties.Resources.WinXPFolder;
                }

                // Positions here also run from 0 to 21. The direct folderIcon adds keep the later
                // images at their constant positions, and this branch builds no overlay image.
                LoadFileFolderIcon("shell32.dll", 34);
                imageListFolders.Images.Add(folderIcon);
                LoadFileFolderIcon("shell32.dll", 15);
                LoadFileFolderIcon("shell32.dll", 17);
                imageListFolders.Images.Add(folderIcon);
                LoadFileFolderIcon("shell32.dll", 126);
                imageListFolders.Images.Add(folderIcon);
                imageListFolders.Images.Add(folderIcon);
                imageListFolders.Images.Add(folderIcon);
                imageListFolders.Images.Add(folderIcon);
                imageListFolders.Images.Add(folderIcon);
                imageListFolders.Images.Add(folderIcon);
                LoadFileFolderIcon("shell32.dll", 8);
                LoadFileFolderIcon("shell32.dll", 8);
                LoadFileFolderIcon("shell32.dll", 11);
                imageListFolders.Images.Add(folderIcon);
                LoadFileFolderIcon("shell32.dll", 6);
                LoadFileFolderIcon("shell32.dll", 4);
                LoadFileFolderIcon("shell32.dll", 29);
                LoadFileFolderIcon("shell32.dll", 85);
                imageListFolders.Images.Add(folderIcon);
                imageListFolders.Images.Add(folderIcon);
            }
        }

        /// <summary>
        /// Each call that returns adds exactly one image: the extracted icon, or folderIcon when
        /// extraction returns null. This keeps the positions aligned with the IMAGE constants.
        /// </summary>
        private void LoadFileFolderIcon(string resfile, int index)
        {
            Icon icon = IconExtractor.ExtractIcon(resfile, index,false);
            if (icon != null)
            {
                imageListFolders.Images.Add(icon);
            }
            else
            {
                imageListFolders.Images.Add(folderIcon);
            }
        }

        /// <summary>
        /// Copies the folder image at IMAGEFOLDER, draws a version-specific overlay onto it at the
        /// top-left corner, and appends the result. If no version test matches, the overlay is a
        /// copy of the folder image itself.
        /// </summary>
        private void LoadFolderShortCutImage()
        {
            Bitmap icon = new Bitmap(imageListFolders.Images[IMAGEFOLDER]);
            Bitmap image = new Bitmap(icon);
            if (ver.Major >= 6 && ver.Minor > 0)
            {
                image = IconExtractor.ExtractIcon("imageres.dll", 154,false).ToBitmap();
            }
            else if (ver.Major == 6 && ver.Minor == 0)
            {
                image = IconExtractor.ExtractIcon("imageres.dll", 152,false).ToBitmap();
            }
            else if (ver.Major == 5)
            {
                image = IconExtractor.ExtractIcon("shell32.dll", 29,false).ToBitmap();
            }
            Graphics g = Graphics.FromImage(icon);
            g.DrawImage(image, 0, 0);
            imageListFolders.Images.Add(icon);
        }
        #endregion

        #region Functions
        /// <summary>
        /// On 6.1 the four library type nodes are allowed, matched by their Text path, because
        /// ResolveSpecialPath redirects them to real folders. Any other node needs a Name that is an
        /// existing directory not on a CD-ROM drive. If the drive can't be queried, creation is
        /// allowed.
        /// </summary>
        private bool CanCreateFolder(TreeNode path)
        {
            if ((ver.Major == 6 && ver.Minor == 1))
            {
                if (path.FullPath == @"Desktop\Libraries\Documents" || path.FullPath == @"Desktop\Libraries\Music" ||
                    path.FullPath == @"Desktop\Libraries\Pictures" || path.FullPath == @"Desktop\Libraries\Videos")
                {
                    return true;
                }
            }
            if (path.Name == "Desktop")
            {
                return true;
            }
            if (Directory.Exists(path.Name))
            {
                try
                {
                    // The chain resolves the drive of the folder: C:\a gives root C:\, and
                    // DriveType is read for that drive. A UNC path makes the DriveInfo constructor
                    // throw.
                    if (new DriveInfo(new DriveInfo(new DriveInfo(path.Name).RootDirectory.ToString())
                        .ToString()).DriveType == DriveType.CDRom)
                    {
                        return false;
                    }
                }
                catch
                {
                }
                return true;
            }
            return false;
        }

        private TreeNode ResolveSpecialPath(TreeNode path)
        {
            if ((ver.Major == 6 && ver.Minor == 1))
            {
                if (path.FullPath == @"Desktop\Libraries\Documents")
                {
                    return path.Nodes.Find(Environment.GetFolderPath(Environment.SpecialFolder.Personal), true)[0];
                }
                else if (path.FullPath == @"Desktop\Libraries\Music")
                {
                    return path.Nodes.Find(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), true)[0];
                }
                else if (path.FullPath == @"Desktop\Libraries\Pictures")
                {
                    return path.Nodes.Find(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), true)[0];
                }
                else if (path.FullPath == @"Desktop\Libraries\Videos")
                {
                    return path.Nodes.Find(GetFolderPath(MyVideos), true)[0];
                }
            }
            if (path.FullPath == "Desktop")
            {
                TreeNode desktop = new TreeNode();
                desktop.Name = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                return desktop;
            }
            return path;
        }

        /// <summary>
        /// Starts with New folder, then tries New folder (2), New folder (3) and so on until no
        /// listed subfolder equals path + separator + name. With New folder and New folder (2)
        /// present, the result is New folder (3). Matching is an exact string compare against
        /// GetDirectories output.
        /// </summary>
        private string GenerateNewFolder(string path)
        {
            int i = 2;
            string name = "New folder";
            List<string> folders = new List<string>(Directory.GetDirectories(path));
            while (folders.Contains(path + Path.DirectorySeparatorChar + name))
            {
                name = "New folder (" + i + ")";
                i++;
            }
            return name;
        }

        /// <summary>
        /// ResolveSpecialPath maps the selection to the node whose Name is the real target directory.
        /// The folder is created under its generated name and the node put into edit mode; the
        /// rename happens later in AfterLabelEdit. Desktop folders go under desktopnode because the
        /// node returned for Desktop is detached.
        /// </summary>
        private void CreateNewFolder()
        {
            TreeNode path = ResolveSpecialPath(treeViewEXFolders.SelectedNode);
            TreeNode node = new TreeNode();
            string name = GenerateNewFolder(path.Name);
            // Label editing stays on only while this new node is being named; UpdateNewFolder and
            // the failure branch below turn it off.
            treeViewEXFolders.LabelEdit = true;
            node.ImageIndex = IMAGEFOLDER;
            node.SelectedImageIndex = IMAGEFOLDER;
            if (CreateFolder(path.Name + Path.DirectorySeparatorChar + name))
            {
                node.Text = name;
                node.Name = path.Name + Path.DirectorySeparatorChar + name;
                // Folders made on the desktop are placed under the visible desktop node.
                if (path.Name == Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory))
                {
                    desktopnode.Nodes.Add(node);
                }
                else
                {
                    path.Nodes.Add(node);
                    path.Expand();
                }
                node.BeginEdit();
            }
            else
            {
                treeViewEXFolders.LabelEdit = false;
                dWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Returns true when the folder exists after Create; Create also succeeds when the folder
        /// is already there. Any exception is shown in a message box and gives false.
        /// </summary>
        private bool CreateFolder(string path)
        {
            DirectoryInfo folder = new DirectoryInfo(path);
            try
            {
                folder.Create();
                if (folder.Exists)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// A null target means the edit was cancelled and there is nothing to move. A failed move
        /// is reported. Returns true only when the folder was moved.
        /// </summary>
        private bool RenameNewFolder(string opath, string npath)
        {
            if (npath == null)
            {
                return false;
            }

            DirectoryInfo folder = new DirectoryInfo(opath);
            try
            {
                folder.MoveTo(npath);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs when the inline edit of a newly made folder ends. label is null when the edit was
        /// cancelled, and the folder then keeps its generated name. If the typed name already
        /// exists, the text is reset from the path and false is returned, so the label is not
        /// applied. OK reopens the edit with LabelEdit still on, once this edit has ended; Cancel
        /// removes the node and deletes the folder just created. Otherwise the folder is moved
        /// first and Name updated after the move; if the move fails, the label is not applied.
        /// </summary>
        private bool UpdateNewFolder(TreeNode node, string label)
        {
            // Target paths are built by replacing the last segment. For C:\x\New folder and the
            // label Photos, ExtractFullPath gives C:\x\ and the target is C:\x\Photos.
            if (Directory.Exists(ExtractFullPath(node.Name) + label) && label != null)
            {
                node.Text = GetNewFolderName(node.Name);
                DialogResult res = MessageBox.Show(
                    string.Format("Folder \"{0}\" already exists\r\nDo you want to create new folder", label),
                    "Make New Folder", MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning);
                if (res == DialogResult.OK)
                {
                    // BeginInvoke queues the new edit so that it runs after this AfterLabelEdit
                    // handler has returned.
                    BeginInvoke((Action)node.BeginEdit);
                }
                else if (res == DialogResult.Cancel)
                {
                    treeViewEXFolders.LabelEdit = false;
                    node.Remove();
                    Directory.Delete(node.Name);
                }
                return false;
            }
            else
            {
                if (label != null && RenameNewFolder(node.Name, ExtractFullPath(node.Name) + label))
                {
                    node.Name = ExtractFullPath(node.Name) + label;
                }
                else
                {
                    node.Text = GetNewFolderName(node.Name);
                    label = null;
                }
                treeViewEXFolders.LabelEdit = false;
            }
            return label != null;
        }

        /// <summary>
        /// Any folder with the ReparsePoint attribute, such as a junction or a symbolic link,
        /// counts as a shortcut and gets the shortcut image.
        /// </summary>
        private bool isShortCut(DirectoryInfo path)
        {
            if ((path.Attributes & FileAttributes.ReparsePoint) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps the trailing separator, so C:\x\New folder gives C:\x\, ready for a name to be
        /// appended.
        /// </summary>
        private string ExtractFullPath(string path)
        {
            string[] npath = path.Split(Path.DirectorySeparatorChar);
            return path.Substring(0, path.Length - npath[npath.Length - 1].Length);
        }

        /// <summary>
        /// Returns the last segment, so C:\x\New folder gives New folder.
        /// </summary>
        private string GetNewFolderName(string path)
        {
            string[] npath = path.Split(Path.DirectorySeparatorChar);
            return path.Substring(path.Length - npath[npath.Length - 1].Length);
        }

        /// <summary>
        /// Drops empty segments, so leading, doubled and trailing separators disappear, and adds a
        /// separator after each kept segment only when path2 is not empty. C:\a\ with b gives
        /// C:\a\b; \\srv\share with x gives srv\share\x; C:\a with an empty path2 gives C:a.
        /// </summary>
        private string CombinePath(string path1, string path2)
        {
            string npath = "";
            string[] bpath = path1.Split(Path.DirectorySeparatorChar);
            foreach (string pth in bpath)
            {
                if (pth != "")
                {
                    npath = npath + pth;
                    if (path2 != "")
                    {
                        npath = npath + Path.DirectorySeparatorChar;
                    }
                }
            }
            npath = npath + path2;
            return npath;
        }

        /// <summary>
        /// Each flag is queried into a fresh struct, so no bits from the previous query carry over.
        /// The stored value is the negation, so a kind of folder the shell does not show gets true.
        /// </summary>
        private GLOBALFOLDERSETTING GetFolderShellSetting()
        {
            GLOBALFOLDERSETTING fs = new GLOBALFOLDERSETTING();

            SHELLFLAGSTATE fss = new SHELLFLAGSTATE();
            SHGetSettings(ref fss, SSF_SHOWALLOBJECTS);
            fs.ShowAllObjects = !fss.State;

            fss = new SHELLFLAGSTATE();
            SHGetSettings(ref fss, SSF_SHOWSUPERHIDDEN);
            fs.ShowSuperHidden = !fss.State;

            return fs;
        }

        /// <summary>
        /// Returns true when the folder is to be left out: when it is hidden while hidden items are
        /// not shown, or when it is a system folder while protected system items are not shown. A
        /// folder that is both hidden and system is tested by the hidden rule first.
        /// </summary>
        private bool CheckShellState(DirectoryInfo folder, GLOBALFOLDERSETTING fstate)
        {
            if ((folder.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden && fstate.ShowAllObjects)
            {
                return true;
            }
            else if ((folder.Attributes & FileAttributes.System) == FileAttributes.System && fstate.ShowSuperHidden)
            {
                return true;
            }
            return false;
        }
        #endregion
        #endregion
    }
}
