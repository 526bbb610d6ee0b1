namespace AudioPlayerCTL
{
    partial class PlayListCTL
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlayListCTL));
            this.contextMenuStripAdd = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuAddFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuAddFiles = new System.Windows.Forms.ToolStripMenuItem();
            this.timerSelection = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripRemove = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuRemoveSelected = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuRemoveAll = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripManagePlayList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuLoadPlaylist = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuAddPlaylist = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuSavePlaylist = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonBoxCTLManagePlayList = new ButtonBoxCTL();
            this.buttonBoxCTLRemove = new ButtonBoxCTL();
            this.buttonBoxCTLAdd = new ButtonBoxCTL();
            this.listViewEXPlayList = new ListViewEX();
            this.columnHeaderNumber = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFileList = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTime = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFullName = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripAdd.SuspendLayout();
            this.contextMenuStripRemove.SuspendLayout();
            this.contextMenuStripManagePlayList.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStripAdd
            // 
            this.contextMenuStripAdd.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuAddFolder,
            this.toolStripMenuAddFiles});
            this.contextMenuStripAdd.Name = "contextMenuStripAdd";
            this.contextMenuStripAdd.Size = new System.Drawing.Size(133, 48);
            // 
            // toolStripMenuAddFolder
            // 
            this.toolStripMenuAddFolder.Name = "toolStripMenuAddFolder";
            this.toolStripMenuAddFolder.Size = new System.Drawing.Size(132, 22);
            this.toolStripMenuAddFolder.Text = "Add Folder";
            // 
            // toolStripMenuAddFiles
            // 
            this.toolStripMenuAddFiles.Name = "toolStripMenuAddFiles";
            this.toolStripMenuAddFiles.Size = new System.Drawing.Size(132, 22);
            this.toolStripMenuAddFiles.Text = "Add File(s)";
            // 
            // timerSelection
            // 
            this.timerSelection.Interval = 1;
            this.timerSelection.Tick += new System.EventHandler(this.timerSelection_Tick);
            // 
            // contextMenuStripRemove
            // 
            this.contextMenuStripRemove.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuRemoveSelected,
            this.toolStripMenuRemoveAll});
            this.contextMenuStripRemove.Name = "contextMenuStripRemove";
            this.contextMenuStripRemove.Size = new System.Drawing.Size(165, 48);
            // 
            // toolStripMenuRemoveSelected
            // 
            this.toolStripMenuRemoveSelected.Name = "toolStripMenuRemoveSelected";
            this.toolStripMenuRemoveSelected.Size = new System.Drawing.Size(164, 22);
            this.toolStripMenuRemoveSelected.Text = "Remove Selected";
            // 
            // toolStripMenuRemoveAll
            // 
            this.toolStripMenuRemoveAll.Name = "toolStripMenuRemoveAll";
            this.toolStripMenuRemoveAll.Size = new System.Drawing.Size(164, 22);
            this.toolStripMenuRemoveAll.Text = "Remove All";
            // 
            // contextMenuStripManagePlayList
            // 
            this.contextMenuStripManagePlayList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuLoadPlaylist,
            this.toolStripMenuAddPlaylist,
            this.toolStripMenuSavePlaylist});
            this.contextMenuStripManagePlayList.Name = "contextMenuStripManagePlayList";
            this.contextMenuStripManagePlayList.Size = new System.Drawing.Size(141, 70);
            // 
            // toolStripMenuLoadPlaylist
            // 
            this.toolStripMenuLoadPlaylist.Name = "toolStripMenuLoadPlaylist";
            this.toolStripMenuLoadPlaylist.Size = new System.Drawing.Size(140, 22);
            this.toolStripMenuLoadPlaylist.Text = "Load Playlist";
            // 
            // toolStripMenuAddPlaylist
            // 
            this.toolStripMenuAddPlaylist.Name = "toolStripMenuAddPlaylist";
            this.toolStripMenuAddPlaylist.Size = new System.Drawing.Size(140, 22);
            this.toolStripMenuAddPlaylist.Text = "Add Playlist";
            // 
            // toolStripMenuSavePlaylist
            // 
            this.toolStripMenuSavePlaylist.Name = "toolStripMenuSavePlaylist";
            this.toolStripMenuSavePlaylist.Size = new System.Drawing.Size(140, 22);
            this.toolStripMenuSavePlaylist.Text = "Save Playlist";
            // 
            // buttonBoxCTLManagePlayList
            // 
            this.buttonBoxCTLManagePlayList.AutoFit = true;
            this.buttonBoxCTLManagePlayList.BackColor = System.Drawing.Color.Transparent;
            this.buttonBoxCTLManagePlayList.GlowColor = System.Drawing.Color.Silver;
            this.buttonBoxCTLManagePlayList.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonBoxCTLManagePlayList.Image")));
            this.buttonBoxCTLManagePlayList.Location = new System.Drawing.Point(65, 91);
            this.buttonBoxCTLManagePlayList.Margin = new System.Windows.Forms.Padding(0);
            this.buttonBoxCTLManagePlayList.Name = "buttonBoxCTLManagePlayList";
            this.buttonBoxCTLManagePlayList.Size = new System.Drawing.Size(14, 14);
            this.buttonBoxCTLManagePlayList.TabIndex = 4;
            // 
            // buttonBoxCTLRemove
            // 
            this.buttonBoxCTLRemove.AutoFit = true;
            this.buttonBoxCTLRemove.BackColor = System.Drawing.Color.Transparent;
            this.buttonBoxCTLRemove.GlowColor = System.Drawing.Color.Silver;
            this.buttonBoxCTLRemove.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonBoxCTLRemove.Image")));
            this.buttonBoxCTLRemove.Location = new System.Drawing.Point(40, 91);
            this.buttonBoxCTLRemove.Margin = new System.Windows.Forms.Padding(0);
            this.buttonBoxCTLRemove.Name = "buttonBoxCTLRemove";
            this.buttonBoxCTLRemove.Size = new System.Drawing.Size(16, 16);
            this.buttonBoxCTLRemove.TabIndex = 3;
            // 
            // buttonBoxCTLAdd
            // 
            this.buttonBoxCTLAdd.AutoFit = true;
            this.buttonBoxCTLAdd.BackColor = System.Drawing.Color.Transparent;
            this.buttonBoxCTLAdd.GlowColor = System.Drawing.Color.Silver;
            this.buttonBoxCTLAdd.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonBoxCTLAdd.Image")));
            this.buttonBoxCTLAdd.Location = new System.Drawing.Point(15, 91);
            this.buttonBoxCTLAdd.Margin = new System.Windows.Forms.Padding(0);
            this.buttonBoxCTLAdd.Name = "buttonBoxCTLAdd";
            this.buttonBoxCTLAdd.Size = new System.Drawing.Size(16, 16);
            this.buttonBoxCTLAdd.TabIndex = 1;
            // 
            // listViewEXPlayList
            // 
            this.listViewEXPlayList.BackColor = System.Drawing.Color.Black;
            this.listViewEXPlayList.BackgroundImageTiled = true;
            this.listViewEXPlayList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewEXPlayList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderNumber,
            this.columnHeaderFileList,
            this.columnHeaderTime,
            this.columnHeaderFullName});
            this.listViewEXPlayList.Cursor = System.Windows.Forms.Cursors.Hand;
            this.listViewEXPlayList.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewEXPlayList.ForeColor = System.Drawing.Color.White;
            this.listViewEXPlayList.FullRowSelect = true;
            this.listViewEXPlayList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewEXPlayList.Location = new System.Drawing.Point(0, 0);
            this.listViewEXPlayList.Name = "listViewEXPlayList";
            this.listViewEXPlayList.Size = new System.Drawing.Size(250, 88);
            this.listViewEXPlayList.TabIndex = 6;
            this.listViewEXPlayList.UseCompatibleStateImageBehavior = false;
            this.listViewEXPlayList.View = System.Windows.Forms.View.Details;
            this.listViewEXPlayList.SelectedIndexChanged += new System.EventHandler(this.listViewEXPlayList_SelectedIndexChanged);
            // 
            // columnHeaderNumber
            // 
            this.columnHeaderNumber.Width = 30;
            // 
            // columnHeaderFileList
            // 
            this.columnHeaderFileList.Width = 162;
            // 
            // columnHeaderTime
            // 
            this.columnHeaderTime.Width = 40;
            // 
            // PlayListCTL
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.Controls.Add(this.buttonBoxCTLManagePlayList);
            this.Controls.Add(this.buttonBoxCTLRemove);
            this.Controls.Add(this.buttonBoxCTLAdd);
            this.Controls.Add(this.listViewEXPlayList);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(100, 0, 0, 0);
            this.MaximumSize = new System.Drawing.Size(250, 110);
            this.MinimumSize = new System.Drawing.Size(250, 110);
            this.Name = "PlayListCTL";
            this.Size = new System.Drawing.Size(250, 110);
            this.Load += new System.EventHandler(this.PlayListCTL_Load);
            this.contextMenuStripAdd.ResumeLayout(false);
            this.contextMenuStripRemove.ResumeLayout(false);
            this.contextMenuStripManagePlayList.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ButtonBoxCTL buttonBoxCTLAdd;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripAdd;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuAddFiles;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuAddFolder;
        private System.Windows.Forms.Timer timerSelection;
        private ButtonBoxCTL buttonBoxCTLRemove;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripRemove;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuRemoveSelected;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuRemoveAll;
        private ButtonBoxCTL buttonBoxCTLManagePlayList;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripManagePlayList;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuSavePlaylist;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuLoadPlaylist;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuAddPlaylist;
        private ListViewEX listViewEXPlayList;
        private System.Windows.Forms.ColumnHeader columnHeaderNumber;
        private System.Windows.Forms.ColumnHeader columnHeaderFileList;
        private System.Windows.Forms.ColumnHeader columnHeaderTime;
        private System.Windows.Forms.ColumnHeader columnHeaderFullName;
    }
}
