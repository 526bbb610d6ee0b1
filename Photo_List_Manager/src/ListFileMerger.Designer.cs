namespace Photo_List_Manager
{
    partial class ListFileMerger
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.listBoxListFiles = new System.Windows.Forms.ListBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonMerge = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelSaveAs = new System.Windows.Forms.Label();
            this.textBoxSaveAs = new System.Windows.Forms.TextBox();
            this.buttonFileName = new System.Windows.Forms.Button();
            this.checkBoxUnavailable = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // listBoxListFiles
            // 
            this.listBoxListFiles.FormattingEnabled = true;
            this.listBoxListFiles.Location = new System.Drawing.Point(12, 36);
            this.listBoxListFiles.Name = "listBoxListFiles";
            this.listBoxListFiles.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxListFiles.Size = new System.Drawing.Size(302, 134);
            this.listBoxListFiles.TabIndex = 0;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(330, 34);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(75, 23);
            this.buttonBrowse.TabIndex = 1;
            this.buttonBrowse.Text = "Browse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Location = new System.Drawing.Point(330, 72);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(75, 23);
            this.buttonRemove.TabIndex = 2;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // buttonMerge
            // 
            this.buttonMerge.Location = new System.Drawing.Point(330, 110);
            this.buttonMerge.Name = "buttonMerge";
            this.buttonMerge.Size = new System.Drawing.Size(75, 23);
            this.buttonMerge.TabIndex = 3;
            this.buttonMerge.Text = "Merge Files";
            this.buttonMerge.UseVisualStyleBackColor = true;
            this.buttonMerge.Click += new System.EventHandler(this.buttonMerge_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(330, 148);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // labelSaveAs
            // 
            this.labelSaveAs.AutoSize = true;
            this.labelSaveAs.Location = new System.Drawing.Point(12, 191);
            this.labelSaveAs.Name = "labelSaveAs";
            this.labelSaveAs.Size = new System.Drawing.Size(47, 13);
            this.labelSaveAs.TabIndex = 5;
            this.labelSaveAs.Text = "Save As";
            // 
            // textBoxSaveAs
            // 
            this.textBoxSaveAs.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxSaveAs.Location = new System.Drawing.Point(12, 207);
            this.textBoxSaveAs.Name = "textBoxSaveAs";
            this.textBoxSaveAs.Size = new System.Drawing.Size(302, 20);
            this.textBoxSaveAs.TabIndex = 6;
            // 
            // buttonFileName
            // 
            this.buttonFileName.Location = new System.Drawing.Point(330, 205);
            this.buttonFileName.Name = "buttonFileName";
            this.buttonFileName.Size = new System.Drawing.Size(75, 23);
            this.buttonFileName.TabIndex = 7;
            this.buttonFileName.Text = "File Name";
            this.buttonFileName.UseVisualStyleBackColor = true;
            this.buttonFileName.Click += new System.EventHandler(this.buttonFileName_Click);
            // 
            // checkBoxUnavailable
            // 
            this.checkBoxUnavailable.AutoSize = true;
            this.checkBoxUnavailable.Location = new System.Drawing.Point(12, 14);
            this.checkBoxUnavailable.Name = "checkBoxUnavailable";
            this.checkBoxUnavailable.Size = new System.Drawing.Size(252, 17);
            this.checkBoxUnavailable.TabIndex = 8;
            this.checkBoxUnavailable.Text = "Remove unavailable photos from the merged list";
            this.checkBoxUnavailable.UseVisualStyleBackColor = true;
            // 
            // ListFileMerger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(420, 242);
            this.Controls.Add(this.checkBoxUnavailable);
            this.Controls.Add(this.buttonFileName);
            this.Controls.Add(this.textBoxSaveAs);
            this.Controls.Add(this.labelSaveAs);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonMerge);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.listBoxListFiles);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ListFileMerger";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "List File Merger";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListBox listBoxListFiles;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonMerge;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label labelSaveAs;
        private System.Windows.Forms.TextBox textBoxSaveAs;
        private System.Windows.Forms.Button buttonFileName;
        private System.Windows.Forms.CheckBox checkBoxUnavailable;
    }
}
