/*
 * Keeps a list of audio file paths, shows it as numbered rows, and fills in each file's play time
 * by opening the files one at a time in a WPF MediaPlayer. Paths added from the file, folder or
 * playlist dialogs are staged in flist and checked against fileslist. The new paths are appended
 * to fileslist and given to ListUpdateWorker, which adds their rows. When that worker completes,
 * the batch is queued in tList, and the ListTimeUpdateWorker and MediaOpened handlers then read
 * one length per file until the queue is empty. After each change, fileslist is rewritten to
 * Default.plt in the working directory. The row back colour marks which rows are picked for
 * removal, and the fore colour marks the current row.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Media;
using System.Threading;
using System.Windows.Media;
using System.Runtime.Serialization;
using FolderEX;
using Color = System.Drawing.Color;

namespace AudioPlayerCTL
{
    internal partial class PlayListCTL : UserControl
    {
        #region Variables

        /// <summary>
        /// Staging list for paths gathered by the latest add; after filtering it holds only paths
        /// not already in fileslist.
        /// </summary>
        List<string> flist = new List<string>();
        /// <summary>
        /// Queue of paths whose length is still to be read; the head is the file currently opened
        /// in mplayer.
        /// </summary>
        List<string> tList = new List<string>();
        /// <summary>
        /// The last length formatted by mplayer_MediaOpened, as mm:ss or hh:mm:ss.
        /// </summary>
        string stm = "";
        /// <summary>
        /// The full playlist in row order; this is what UpdateListFile writes to Default.plt.
        /// </summary>
        List<string> fileslist = new List<string>();

        /// <summary>
        /// Used only to open files and read their NaturalDuration; nothing here calls Play.
        /// </summary>
        MediaPlayer mplayer = new MediaPlayer();
        System.Windows.Duration sdur = new System.Windows.Duration();
        /// <summary>
        /// Full path of the current file; set to the first entry when the list was empty and
        /// cleared when the list empties.
        /// </summary>
        string curfile = "";
        /// <summary>
        /// The last folder chosen and its subfolder choice; both are fed back into the next folder
        /// dialog.
        /// </summary>
        string folderpath = "";
        bool subfolders;

        /// <summary>
        /// Search patterns passed one at a time to Directory.GetFiles by loadfolder.
        /// </summary>
        string[] filters = { "*.mp3", "*.wma*", "*.mid", "*.wav" };
        /// <summary>
        /// Filter string for OpenFileDialog, with the display text and the patterns separated by
        /// the bar.
        /// </summary>
        string filefilters = "All Supported Audio Files (*.mp3,...)|*.mp3;*.wma;*.mid;*.wav";

        /// <summary>
        /// Set to true when a row is double-clicked.
        /// </summary>
        bool isfileselected;
        /// <summary>
        /// Set to true after every change this code makes to fileslist.
        /// </summary>
        bool islistupdated;

        BackgroundWorker ListUpdateWorker = new BackgroundWorker();
        BackgroundWorker ListTimeUpdateWorker = new BackgroundWorker();

        /// <summary>
        /// Has the same signature as UpdatelistViewPlayList, so that method can pass itself to
        /// Invoke.
        /// </summary>
        private delegate void UpdatelistViewPlayListCallback(string file, int fileidx);

        /// <summary>
        /// True only while the right mouse button is held over the list, so SelectedIndexChanged
        /// can undo selections made by right clicks.
        /// </summary>
        bool rButton;
        /// <summary>
        /// Index of the row drawn in DeepSkyBlue; reset to 0 by CleanPlayList.
        /// </summary>
        int sIdx;

        /// <summary>
        /// Size and position of the folder dialog, copied back after every showing so the next
        /// dialog opens in the same place.
        /// </summary>
        Size dialogsize;
        Point dialoglocation;

        #endregion


        #region Public Variables

        /// <summary>
        /// Returns the same List instance the control uses, so a caller's edits change the saved
        /// playlist; assigning a new list does not rebuild the rows.
        /// </summary>
        public List<string> FilesList
        {
            get
            {
                return fileslist;
            }
            set
            {
                fileslist = value;
            }
        }

        public string curFile
        {
            get
            {
                return curfile;
            }
            set
            {
                curfile = value;
            }
        }

        public string FolderPath
        {
            get
            {
                return folderpath;
            }
            set
            {
                folderpath = value;
            }
        }

        public bool SubFolders
        {
            get
            {
                return subfolders;
            }
            set
            {
                subfolders = value;
            }
        }

        public bool isFileSelected
        {
            get
            {
                return isfileselected;
            }
            set
            {
                isfileselected = value;
            }
        }

        public bool isListUpdated
        {
            get
            {
                return islistupdated;
            }
            set
            {
                islistupdated = value;
            }
        }

        public Size DialogSize
        {
            get
            {
                return dialogsize;
            }
            set
            {
                dialogsize = value;
            }
        }

        public Point DialogLocation
        {
            get
            {
                return dialoglocation;
            }
            set
            {
                dialoglocation = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Wires the menus, list, player and workers; the button MouseClick handlers only pop up
        /// the context menus, and each menu item calls one action method.
        /// </summary>
        public PlayListCTL()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            #region Event Subscription

            buttonBoxCTLAdd.MouseClick += new MouseEventHandler(buttonBoxCTLAdd_Click);

            toolStripMenuAddFiles.Click += new EventHandler(toolStripMenuAddFiles_Click);
            toolStripMenuAddFolder.Click += new EventHandler(toolStripMenuAddFolder_Click);

            buttonBoxCTLRemove.MouseClick += new MouseEventHandler(buttonBoxCTLRemove_Click);

            toolStripMenuRemoveSelected.Click += new EventHandler(toolStripMenuRemoveSelected_Click);
            toolStripMenuRemoveAll.Click += new EventHandler(toolStripMenuRemoveAll_Click);

            buttonBoxCTLManagePlayList.MouseClick += new MouseEventHandler(buttonBoxCTLManagePlayList_Click);

            toolStripMenuLoadPlaylist.Click += new EventHandler(toolStripMenuLoadPlaylist_Click);
            toolStripMenuAddPlaylist.Click += new EventHandler(toolStripMenuAddPlaylist_Click);
            toolStripMenuSavePlaylist.Click += new EventHandler(toolStripMenuSavePlaylist_Click);

            listViewEXPlayList.MouseDoubleClick += new MouseEventHandler(listViewEXPlayList_MouseDoubleClick);

            mplayer.MediaOpened += new EventHandler(mplayer_MediaOpened);
            mplayer.MediaFailed += new EventHandler<ExceptionEventArgs>(mplayer_MediaFailed);

            // Required for CancelAsync in CleanPlayList and OnHandleDestroyed, which throws on a
            // worker that does not support cancellation.
            ListUpdateWorker.WorkerSupportsCancellation = true;
            ListUpdateWorker.DoWork += new DoWorkEventHandler(ListUpdateWorker_DoWork);
            ListUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ListUpdateWorker_RunWorkerCompleted);

            ListTimeUpdateWorker.WorkerSupportsCancellation = true;
            ListTimeUpdateWorker.DoWork += new DoWorkEventHandler(ListTimeUpdateWorker_DoWork);
            ListTimeUpdateWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ListTimeUpdateWorker_RunWorkerCompleted);

            listViewEXPlayList.MouseDown += new MouseEventHandler(listViewEXPlayList_MouseDown);
            listViewEXPlayList.MouseUp += new MouseEventHandler(listViewEXPlayList_MouseUp);


            DoubleBuffered = true;
            #endregion
        }

        #endregion

        #region User Functions

        /// <summary>
        /// Runs once per opened file: it formats the length, writes it into that file's row, then
        /// advances the queue.
        /// </summary>
        void mplayer_MediaOpened(object sender, EventArgs args)
        {
            sdur = mplayer.NaturalDuration;

            if (sdur.HasTimeSpan)
            {
                if (sdur.TimeSpan.Hours > 0)
                {
                    // For example, 1 h 2 min 5 s gives "01:02:05", while 3 min 7 s gives "03:07".
                    stm = String.Format("{0:00}:{1:00}:{2:00}", sdur.TimeSpan.Hours, sdur.TimeSpan.Minutes, sdur.TimeSpan.Seconds);
                }
                else
                {
                    stm = String.Format("{0:00}:{1:00}", sdur.TimeSpan.Minutes, sdur.TimeSpan.Seconds);
                }

                // tList can already be empty here if Remove All ran while the file was opening, so
                // the index error is swallowed.
                try
                {
                    UpdatePlayListDetails(tList[0], stm);
                }
                catch
                {
                }

                ProcessUpdatePlayListDetails();
            }
        }

        /// <summary>
        /// A file that cannot be opened is skipped when it has no known length, so its time cell
        /// stays blank and the chain moves on.
        /// </summary>
        void mplayer_MediaFailed(object sender, ExceptionEventArgs args)
        {
            if (mplayer.NaturalDuration.HasTimeSpan)
            {
                return;
            }

            ProcessUpdatePlayListDetails();
        }

        /// <summary>
        /// Pops the file just handled and opens the next one through the time worker. For example,
        /// with queue [a, b], handling a leaves [b] and starts the worker; handling b leaves [] and
        /// closes the player.
        /// </summary>
        void ProcessUpdatePlayListDetails()
        {
            stm = "";

            if (tList.Count > 0)
            {
                tList.RemoveAt(0);
            }

            if (tList.Count > 0)
            {
                // RunWorkerAsync throws on a busy worker; a running worker will already open the
                // new head when it completes.
                if (!ListTimeUpdateWorker.IsBusy)
                {
                    ListTimeUpdateWorker.RunWorkerAsync();
                }
            }
            else
            {
                mplayer.Close();
            }
        }

        /// <summary>
        /// Can be called from the list worker's thread; in that case it re-enters itself on the
        /// control's thread through Invoke, which blocks until the row is added.
        /// </summary>
        void UpdatelistViewPlayList(string file, int fileidx)
        {
            if (listViewEXPlayList.InvokeRequired)
            {
                UpdatelistViewPlayListCallback d = new UpdatelistViewPlayListCallback(UpdatelistViewPlayList);
                listViewEXPlayList.Invoke(d, new object[] { file, fileidx });
            }
            else if (!ListUpdateWorker.CancellationPending)
            {
                ListViewItem li = new ListViewItem();
                li.Text = fileidx.ToString();
                // Cells are row number, file name, an empty time cell filled later by
                // UpdatePlayListDetails, and the full path.
                li.SubItems.Add(new FileInfo(file).Name);
                li.SubItems.Add("");
                li.SubItems.Add(file);
                // The full path in ToolTipText serves as the row's key for double-click, removal
                // and marking.
                li.ToolTipText = file;

                listViewEXPlayList.Items.Add(li);
            }
        }

        /// <summary>
        /// Runs on a worker thread, so every row is added through UpdatelistViewPlayList, which
        /// marshals to the UI thread. Numbering continues after the existing rows: with 5 rows, new
        /// files become 6, 7, and so on. The batch is the worker's own copy of flist, which the UI
        /// thread may refill meanwhile.
        /// </summary>
        void ListUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            List<string> batch = (List<string>)e.Argument;
            if (batch.Count > 0)
            {
                int fileidx = listViewEXPlayList.Items.Count + 1;
                foreach (string file in batch)
                {
                    UpdatelistViewPlayList(file, fileidx);
                    fileidx++;
                }
                e.Result = batch;
            }
        }

        /// <summary>
        /// The batch joins the length queue here, on the UI thread, only after all its rows exist,
        /// so each time lookup can find its row. A queue that still holds files is being read, and
        /// that chain goes on into the batch; otherwise a new chain is started.
        /// </summary>
        void ListUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null || e.Result == null || ListUpdateWorker.CancellationPending)
            {
                return;
            }
            // Must be read before AddRange, because once the batch is added the count is always
            // above zero.
            bool isReading = tList.Count > 0;
            tList.AddRange((List<string>)e.Result);

            if (!isReading && !ListTimeUpdateWorker.IsBusy)
            {
                ListTimeUpdateWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Does no work except pump messages; its purpose is to let
        /// ListTimeUpdateWorker_RunWorkerCompleted open the next file once the worker finishes.
        /// </summary>
        void ListTimeUpdateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Completes the hand-off begun by ProcessUpdatePlayListDetails or the list worker: the
        /// head of tList is opened, and mplayer_MediaOpened or mplayer_MediaFailed continues the
        /// chain.
        /// </summary>
        void ListTimeUpdateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OpenMediaFile();
        }

        /// <summary>
        /// The queue is empty when Remove All came while the time worker ran.
        /// </summary>
        void OpenMediaFile()
        {
            if (tList.Count > 0)
            {
                mplayer.Open(new Uri(tList[0]));
            }
        }

        /// <summary>
        /// Adds the files picked in a multi-select dialog, skipping paths already listed, then
        /// saves the list whether or not the dialog was confirmed.
        /// </summary>
        void OpenFiles()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Open Audio Files";
            ofd.Filter = filefilters;
            ofd.Multiselect = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                flist.Clear();
                flist.TrimExcess();

                List<string> templist = new List<string>(ofd.FileNames);

                if (templist.Count > 0)
                {
                    foreach (string file in templist)
                    {
                        // Duplicates are checked only against fileslist; for example, picking a, b
                        // and c when b is already listed stages a and c.
                        if (!fileslist.Contains(file))
                        {
                            flist.Add(file);
                        }
                    }

                    fileslist.AddRange(flist);
                    fileslist.TrimExcess();

                    if (curfile == "")
                    {
                        curfile = fileslist[0];
                    }

                    islistupdated = true;

                    // Pumps messages until the previous batch finishes, because starting a busy
                    // BackgroundWorker throws.
                    while (ListUpdateWorker.IsBusy)
                    {
                        Application.DoEvents();
                    }
                    // The worker gets a copy, so a later add that clears flist cannot change the
                    // batch it is reading.
                    ListUpdateWorker.RunWorkerAsync(new List<string>(flist));

                    Thread.Sleep(2);
                }
            }

            UpdateListFile();
        }

        /// <summary>
        /// Adds every audio file in a chosen folder, searching subfolders when that option is
        /// ticked, and remembers the folder, the option and the dialog geometry.
        /// </summary>
        void OpenFolder()
        {
            FolderEX.FolderBrowserDialogEX fbd = new FolderEX.FolderBrowserDialogEX();
            fbd.Caption = "Molten Audio Player";
            fbd.Description = "Select Audio Folder.";
            fbd.StartPosition = FormStartPosition.Manual;
            fbd.Size = dialogsize;
            fbd.Location = dialoglocation;
            fbd.SelectedPath = folderpath;
            fbd.IncludeFolders = subfolders;

            try
            {
                // Takes the icon from an executable named after the process in the current
                // directory; if it cannot be found, the dialog keeps its default icon.
                fbd.Icon = Icon.ExtractAssociatedIcon(new FileInfo(Process.GetCurrentProcess().ProcessName + ".exe").FullName);
            }
            catch
            {
            }

            if (fbd.ShowDialog() == DialogResult.OK)
            {
                folderpath = fbd.SelectedPath;
                subfolders = fbd.IncludeFolders;

                flist.Clear();
                flist.TrimExcess();

                loadfolder(fbd.SelectedPath, fbd.IncludeFolders);
                AddFilesToList();
            }

            dialogsize = fbd.Size;
            dialoglocation = fbd.Location;
        }

        /// <summary>
        /// Filters flist against fileslist, appends what remains, and starts the list worker on a
        /// copy; shared by folder adds and playlist adds.
        /// </summary>
        void AddFilesToList()
        {
            if (flist.Count > 0)
            {
                List<string> templist = new List<string>();
                foreach (string file in flist)
                {
                    if (!fileslist.Contains(file))
                    {
                        templist.Add(file);
                    }
                }

                flist.Clear();
                flist.TrimExcess();
                flist.AddRange(templist);

                fileslist.AddRange(flist);
                fileslist.TrimExcess();

                if (curfile == "")
                {
                    curfile = fileslist[0];
                }

                islistupdated = true;

                // If every path was already listed, nothing is saved and no worker is started.
                if (flist.Count > 0)
                {
                    UpdateListFile();
                    while (ListUpdateWorker.IsBusy)
                    {
                        Application.DoEvents();
                    }
                    ListUpdateWorker.RunWorkerAsync(new List<string>(flist));
                }
            }
        }

        /// <summary>
        /// Removes every row marked DimGray by timerSelection_Tick, along with its entries in
        /// fileslist and the length queue, then renumbers the rows from 1.
        /// </summary>
        void RemoveSelected()
        {
            listViewEXPlayList.BeginUpdate();

            // Loops over a copy of the items, because removing from the live collection while
            // enumerating it would throw.
            foreach (ListViewItem li in new System.Collections.ArrayList(listViewEXPlayList.Items))
            {
                if (li.BackColor == Color.DimGray)
                {
                    tList.Remove(li.ToolTipText);
                    fileslist.Remove(li.ToolTipText);
                    li.Remove();
                }

                Application.DoEvents();
            }

            int fcount = 1;
            foreach (ListViewItem li in listViewEXPlayList.Items)
            {
                li.Text = fcount.ToString();
                fcount++;

                Application.DoEvents();
            }

            listViewEXPlayList.EndUpdate();

            fileslist.TrimExcess();

            // curfile is cleared only when the list becomes empty; otherwise it keeps whatever
            // path it held.
            if (fileslist.Count == 0)
            {
                curfile = "";
            }

            islistupdated = true;

            UpdateListFile();
        }

        void RemoveAll()
        {
            CleanPlayList();

            islistupdated = true;

            UpdateListFile();
        }

        /// <summary>
        /// CancelAsync only requests a stop: a running list worker adds no more rows and its batch
        /// is not queued, and a time worker still running finds the queue empty.
        /// </summary>
        void CleanPlayList()
        {
            tList.Clear();
            tList.TrimExcess();
            fileslist.Clear();
            fileslist.TrimExcess();
            curfile = "";
            sIdx = 0;

            listViewEXPlayList.Items.Clear();

            if (ListUpdateWorker.IsBusy)
            {
                ListUpdateWorker.CancelAsync();
            }
            if (ListTimeUpdateWorker.IsBusy)
            {
                ListTimeUpdateWorker.CancelAsync();
            }

            Thread.Sleep(2);
        }

        void LoadPlayListFile()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Audio Playlist File|*.plt";
            ofd.Title = "Audio Playlist File";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                if (ofd.FileName != "")
                {
                    LoadPlayList(ofd.FileName);
                }
            }
        }

        /// <summary>
        /// Replaces the whole list with the file's contents. A missing, unreadable or empty
        /// playlist leaves the current list untouched, because CleanPlayList runs only after
        /// entries were read.
        /// </summary>
        void LoadPlayList(string file = "Default.plt")
        {
            List<string> templist = new List<string>();

            try
            {
                templist.AddRange(loadplaylistfile(file));
            }
            catch
            {
            }

            if (templist.Count > 0)
            {
                CleanPlayList();

                fileslist.AddRange(templist);
                flist.Clear();
                flist.TrimExcess();
                flist.AddRange(templist);
                curfile = templist[0];
                islistupdated = true;

                // CleanPlayList has only asked the old worker to stop, so this waits for it to
                // finish before reusing it.
                while (ListUpdateWorker.IsBusy)
                {
                    Application.DoEvents();
                }
                ListUpdateWorker.RunWorkerAsync(new List<string>(flist));

                UpdateListFile();
            }
        }

        /// <summary>
        /// Appends a playlist file's entries to the current list through AddFilesToList, so entries
        /// already present are skipped.
        /// </summary>
        void AddPlaylist()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Audio Playlist File|*.plt";
            ofd.Title = "Audio Playlist File";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                if (ofd.FileName != "")
                {
                    List<string> templist = new List<string>();

                    try
                    {
                        templist.AddRange(loadplaylistfile(ofd.FileName));
                    }
                    catch
                    {
                    }

                    if (templist.Count > 0)
                    {
                        flist.Clear();
                        flist.TrimExcess();
                        flist.AddRange(templist);

                        AddFilesToList();
                    }
                }
            }
        }

        /// <summary>
        /// Colours only the row at idx and scrolls it into view. An index outside the rows leaves
        /// every row white. The loop compares with sIdx, so a nested call made during DoEvents
        /// (a failed file skipped on) leaves its newer index lit.
        /// </summary>
        public void UpdateSelectedIndex(int idx)
        {
            sIdx = idx;

            listViewEXPlayList.BeginUpdate();

            for (int i = 0; i < listViewEXPlayList.Items.Count; i++)
            {
                if (i == sIdx)
                {
                    listViewEXPlayList.Items[i].ForeColor = Color.DeepSkyBlue;
                    listViewEXPlayList.EnsureVisible(i);
                }
                else
                {
                    listViewEXPlayList.Items[i].ForeColor = Color.White;
                }

                Application.DoEvents();
            }

            listViewEXPlayList.EndUpdate();
        }

        /// <summary>
        /// Searches row text and sub-items from the first row for the path, and writes the length
        /// into the time cell; a path with no row, or a failed search, is ignored.
        /// </summary>
        void UpdatePlayListDetails(string fn, string len)
        {
            ListViewItem li;

            try
            {
                li = listViewEXPlayList.FindItemWithText(fn, true, 0);
                if (li != null)
                {
                    li.SubItems[2].Text = len;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves silently, so a failed write to Default.plt shows nothing.
        /// </summary>
        void UpdateListFile()
        {
            savelistfile(fileslist, "Default.plt", true);
        }

        /// <summary>
        /// Adds matches for each pattern in filters to flist, then recurses into subfolders when
        /// sub is true. An exception in any folder ends that folder's scan but keeps the files
        /// already found.
        /// </summary>
        void loadfolder(string fp, bool sub)
        {
            if (fp == null || fp == "")
            {
                return;
            }

            try
            {
                foreach (string filter in filters)
                {
                    flist.AddRange(Directory.GetFiles(fp, filter));
                }

                if (sub)
                {
                    foreach (var dir in Directory.GetDirectories(fp))
                    {
                        loadfolder(dir, sub);
                    }
                    Application.DoEvents();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the items in their first-seen order with repeats dropped; for example, [a, b, a]
        /// gives [a, b].
        /// </summary>
        List<string> removeDuplicates(List<string> list)
        {
            List<string> templist = new List<string>();

            foreach (string item in list)
            {
                if (!templist.Contains(item))
                {
                    templist.Add(item);
                }
                Application.DoEvents();
            }

            return templist;
        }

        #endregion

        #region Control Event Handlers

        /// <summary>
        /// Restores the list saved in Default.plt when the control loads.
        /// </summary>
        private void PlayListCTL_Load(object sender, EventArgs e)
        {
            fileslist.Clear();
            fileslist.TrimExcess();

            LoadPlayList("Default.plt");

            islistupdated = true;

            // Hides the full-path column from view; rows still carry the path in their
            // ToolTipText.
            listViewEXPlayList.Columns.RemoveAt(3);
        }

        private void buttonBoxCTLAdd_Click(object sender, MouseEventArgs e)
        {
            // Opens the menu just above the button. For example, with the button at (15, 91) and a
            // menu 48 pixels tall, it appears at (15, 41) in control coordinates, converted to the
            // screen.
            contextMenuStripAdd.Show(PointToScreen(new Point(buttonBoxCTLAdd.Left, buttonBoxCTLAdd.Top - contextMenuStripAdd.Height - 2)));
        }

        private void buttonBoxCTLRemove_Click(object sender, MouseEventArgs e)
        {
            contextMenuStripRemove.Show(PointToScreen(new Point(buttonBoxCTLRemove.Left, buttonBoxCTLRemove.Top - contextMenuStripRemove.Height - 2)));
        }

        private void buttonBoxCTLManagePlayList_Click(object sender, MouseEventArgs e)
        {
            contextMenuStripManagePlayList.Show(PointToScreen(new Point(buttonBoxCTLManagePlayList.Left, buttonBoxCTLManagePlayList.Top - contextMenuStripManagePlayList.Height - 2)));
        }

        /// <summary>
        /// A left double-click on a row makes that row the current file and highlights it; clicks
        /// on empty space do nothing.
        /// </summary>
        private void listViewEXPlayList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;

            ListViewHitTestInfo hit = listViewEXPlayList.HitTest(e.X, e.Y);
            if (hit.Item != null)
            {
                ListViewItem li = hit.Item;
                curfile = li.ToolTipText;
                isfileselected = true;
                sIdx = hit.Item.Index;

                UpdateSelectedIndex(sIdx);
            }
        }

        private void toolStripMenuAddFiles_Click(object sender, EventArgs e)
        {
            OpenFiles();
        }

        private void toolStripMenuAddFolder_Click(object sender, EventArgs e)
        {
            OpenFolder();
        }

        private void toolStripMenuRemoveSelected_Click(object sender, EventArgs e)
        {
            RemoveSelected();
        }

        private void toolStripMenuRemoveAll_Click(object sender, EventArgs e)
        {
            RemoveAll();
        }

        private void toolStripMenuLoadPlaylist_Click(object sender, EventArgs e)
        {
            LoadPlayListFile();
        }

        private void toolStripMenuAddPlaylist_Click(object sender, EventArgs e)
        {
            AddPlaylist();
        }

        private void toolStripMenuSavePlaylist_Click(object sender, EventArgs e)
        {
            saveaslistfile(fileslist);
        }

        /// <summary>
        /// Lays the list out again when the playlist is shown: Mono's ListView sizes its scroll
        /// bars as if none were shown while it is hidden, so rows loaded then could not all be
        /// scrolled to.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            listViewEXPlayList.BeginUpdate();
            listViewEXPlayList.EndUpdate();
        }

        /// <summary>
        /// Stops both workers and closes the player as the window handle goes away; mplayer is null
        /// afterwards.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            if (ListUpdateWorker.IsBusy)
            {
                ListUpdateWorker.CancelAsync();
            }
            if (ListTimeUpdateWorker.IsBusy)
            {
                ListTimeUpdateWorker.CancelAsync();
            }

            mplayer.Close();
            mplayer = null;

            GC.Collect(2, GCCollectionMode.Forced);
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// A left press starts a list update that MouseUp ends, and re-selects every row already
        /// marked, so marks made earlier stay selected when this click changes the selection.
        /// </summary>
        private void listViewEXPlayList_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                listViewEXPlayList.BeginUpdate();

                for (int i = 0; i < listViewEXPlayList.Items.Count; i++)
                {
                    if (listViewEXPlayList.Items[i].BackColor == Color.DimGray)
                    {
                        listViewEXPlayList.Items[i].Selected = true;
                    }
                }
                return;
            }

            // Tells SelectedIndexChanged to clear any selection the right click makes.
            if (e.Button == MouseButtons.Right)
            {
                rButton = true;
                return;
            }
        }

        /// <summary>
        /// Closes the update begun in MouseDown; after a left release the timer turns the resulting
        /// selection into row marks.
        /// </summary>
        private void listViewEXPlayList_MouseUp(object sender, MouseEventArgs e)
        {
            listViewEXPlayList.EndUpdate();
            listViewEXPlayList.EndUpdate();

            if (e.Button == MouseButtons.Left)
            {
                timerSelection.Start();
            }

            rButton = false;
        }

        private void listViewEXPlayList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rButton)
            {
                listViewEXPlayList.SelectedItems.Clear();
            }
        }

        #endregion

        #region Timer Event Handlers

        /// <summary>
        /// Fires once, shortly after a left release, and stops itself.
        /// </summary>
        private void timerSelection_Tick(object sender, EventArgs e)
        {
            timerSelection.Stop();

            listViewEXPlayList.BeginUpdate();

            // With nothing selected, the existing marks stay as they are.
            if (listViewEXPlayList.SelectedItems.Count > 0)
            {
                for (int i = 0; i < listViewEXPlayList.Items.Count; i++)
                {
                    listViewEXPlayList.Items[i].BackColor = Color.Black;
                }

                foreach (ListViewItem tlist in listViewEXPlayList.SelectedItems)
                {
                    tlist.BackColor = Color.DimGray;
                }

                // The real selection is cleared, so the DimGray back colour is the only record of
                // which rows are marked for RemoveSelected.
                foreach (ListViewItem tlist in listViewEXPlayList.SelectedItems)
                {
                    tlist.Selected = false;
                }
            }

            listViewEXPlayList.EndUpdate();
        }

        #endregion

        #region XML
        /// <summary>
        /// Reads a List&lt;string&gt; written by savelistfile; a missing file or bad XML throws to
        /// the caller, which catches it.
        /// </summary>
        static List<string> loadplaylistfile(string fp)
        {
            List<string> alist = new List<string>();
            using (FileStream fs = new FileStream(fp, FileMode.Open))
            {
                DataContractSerializer dcs = new DataContractSerializer(alist.GetType());
                alist = (List<string>)dcs.ReadObject(fs);
            }
            return alist;
        }

        /// <summary>
        /// Writes the list as DataContractSerializer XML. isSilent suppresses both the success and
        /// the error message, so errors are then only swallowed.
        /// </summary>
        static void savelistfile(List<string> alist, string fp, bool isSilent)
        {
            try
            {
                using (FileStream fs = new FileStream(fp, FileMode.OpenOrCreate))
                {
                    // OpenOrCreate keeps the old bytes, so the file is truncated first to stop a
                    // shorter list leaving old data at the end.
                    fs.SetLength(0);
                    DataContractSerializer dcs = new DataContractSerializer(alist.GetType());
                    dcs.WriteObject(fs, alist);
                }

                if (!isSilent)
                {
                    MessageBox.Show(string.Format("Audio playlist file {0}\r\nSuccessfully saved.", fp), "Molten Audio Player", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                if (!isSilent)
                {
                    MessageBox.Show(string.Format("Audio playlist file {0}\r\nfailed to save with error\r\n{1}", fp, ex.Message), "Molten Audio Player", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Saves the given list to a chosen file and reports the result in a message box;
        /// cancelling the dialog writes nothing.
        /// </summary>
        void saveaslistfile(List<string> alist)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Audio Playlist File|*.plt";
            sfd.Title = "Audio Playlist File";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                if (sfd.FileName != "")
                {
                    savelistfile(alist, sfd.FileName, false);
                }
            }
        }
        #endregion
    }
}
