/*
 * Collects .plst photo list files, merges their entries into one list without duplicates, can drop
 * entries whose file is no longer on disk, and writes the result as a serialized List<string>. The
 * Browse and Remove handlers keep fileslist and the list box in step, and they switch the Merge
 * button on only while two or more files are listed. On merge, MergeFiles reads each file through
 * loadfile in list order. It then saves either to the typed path, with a .plst extension forced
 * on, or to a path picked in a save dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;


namespace Photo_List_Manager
{
    public partial class ListFileMerger : Form
    {
        /// <summary>
        /// Holds the same paths, in the same order, as listBoxListFiles; every add and remove
        /// touches both, and savefile reports its count as the number of files merged.
        /// </summary>
        List<String> fileslist = new List<string>();

        public ListFileMerger()
        {
            InitializeComponent();
            // Remove needs at least one listed file and Merge at least two, so both start off
            // until Browse adds files.
            this.buttonRemove.Enabled = false;
            this.buttonMerge.Enabled = false;
        }
        #region UI loading & controls

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgFileOpen = new OpenFileDialog();

            // plst photo list format
            dlgFileOpen.Title = "Open Photo List File";
            dlgFileOpen.Filter = "Open Photo List File|*.plst";

            dlgFileOpen.Multiselect = true;

            if (dlgFileOpen.ShowDialog() == DialogResult.OK)
            {
                if( dlgFileOpen.FileNames.Count() > 0 )
                {
                    foreach(String s in dlgFileOpen.FileNames )
                    {
                        // A path already listed is skipped, so picking the same file twice, in one
                        // dialog or across several, leaves a single entry.
                        if( !fileslist.Contains(s) )
                        {
                            fileslist.Add(s);
                            this.listBoxListFiles.Items.Add(s);
                        }
                    }
                    if( this.listBoxListFiles.Items.Count > 0 )
                    {
                        this.buttonRemove.Enabled = true;
                    }
                    if( this.listBoxListFiles.Items.Count > 1 )
                    {
                        this.buttonMerge.Enabled = true;
                    }
                }
            }
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            if (this.listBoxListFiles.SelectedItems.Count > 0 )
            {
                // Walks a copy of the selection taken before the first removal, so exactly the
                // selected items go, from fileslist and from the list box.
                foreach (object item in new ArrayList(this.listBoxListFiles.SelectedItems))
                {
                    this.fileslist.Remove(item.ToString());
                    this.listBoxListFiles.Items.Remove(item);
                }
            }
            // The button states are worked out again from what is left; for example, removing two
            // of three files leaves Remove on and turns Merge off.
            if( this.listBoxListFiles.Items.Count == 0 )
            {
                this.buttonRemove.Enabled = false;
            }
            if( this.listBoxListFiles.Items.Count < 2 )
            {
                this.buttonMerge.Enabled = false;
            }
        }

        private void buttonMerge_Click(object sender, EventArgs e)
        {
            MergeFiles();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonFileName_Click(object sender, EventArgs e)
        {
            GetFileName();
        }
        #endregion

        #region Functions

        private void MergeFiles()
        {
            // tmpslist is replaced by each call to loadfile, so the Clear below only empties the
            // list that call returned.
            List<String> tmpslist = new List<string>();
            List<String> mergelist = new List<string>();
            // Each entry keeps the position where it was first seen; merging the lists [a, b] and
            // [b, c] gives [a, b, c].
            foreach( String s in fileslist )
            {
                tmpslist = loadfile(s);
                if( tmpslist.Count > 0 )
                {
                    foreach( String s2 in tmpslist )
                    {
                        if( !mergelist.Contains(s2) )
                        {
                            mergelist.Add(s2);
                        }
                    }
                    tmpslist.Clear();
                    tmpslist.TrimExcess();
                }
            }
            if( this.checkBoxUnavailable.Checked == true )
            {
                int i = 0;
                // The index only moves on when an entry stays, because RemoveAt shifts the next
                // entry into slot i; for [x, y] with x missing, y moves to 0 and is checked next.
                while( i < mergelist.Count )
                {
                    if( !File.Exists(mergelist[i]))
                    {
                        mergelist.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
                mergelist.TrimExcess();
            }
            // A typed name is normalised and written back to the text box so it shows the path
            // actually saved; an empty box falls back to a save dialog.
            if( this.textBoxSaveAs.Text != "" )
            {
                this.textBoxSaveAs.Text = FormatFileName( this.textBoxSaveAs.Text );
                savefile(mergelist, this.textBoxSaveAs.Text);
            }
            else
            {
                saveasfile(mergelist);
            }
        }

        /// <summary>
        /// Forces a .plst extension. For example, "list.txt" becomes "list.plst", "list" becomes
        /// "list.plst", and "list.plst" is unchanged. Only the file name is looked at, so a dot in a
        /// folder name is not taken for an extension.
        /// </summary>
        private String FormatFileName(String path)
        {
            String returnstring = "";
            string[] strList = Path.GetFileName(path).Split(new Char[] { '.' });
            if (strList.Length < 2)
            {
                returnstring = path + ".plst";
            }
            else if (strList[strList.Length - 1] != "plst")
            {
                // The last part plus its dot is cut from the full path; for "C:\d\list.txt", "txt"
                // has length 3, so 4 characters go and "C:\d\list" gets ".plst". The check is
                // case-sensitive, so "list.PLST" becomes "list.plst".
                returnstring = path.Substring(0, path.Length - strList[strList.Length - 1].Length - 1) + ".plst";
            }
            else
            {
                returnstring = path;
            }

            return returnstring;
        }


        private void GetFileName()
        {
            SaveFileDialog dlgFileSave = new SaveFileDialog();
            dlgFileSave.Filter = "Photo List File|*.plst";
            dlgFileSave.Title = "Save Photo List File";
            if (dlgFileSave.ShowDialog() == DialogResult.OK)
            {
                if (dlgFileSave.FileName != "")
                {
                    // Only fills the text box; nothing is saved until Merge is pressed.
                    this.textBoxSaveAs.Text = dlgFileSave.FileName;
                }
            }
        }

        private static List<String> loadfile(String fp)
        {
            List<String> alist = new List<string>();
            // The first read consumes the stream, so it is rewound before trying the older
            // ArrayList form. If both reads fail, the error is swallowed and an empty list is
            // returned, so a bad file adds nothing to the merge. The stream is closed either way.
            // A file that can no longer be opened adds nothing either.
            FileStream fStream;
            try
            {
                fStream = new FileStream(fp, FileMode.Open, FileAccess.Read);
            }
            catch
            {
                return alist;
            }

            try
            {
                // Tries the List<string> form first, which is the form savefile writes.
                DataContractSerializer sDCS = new DataContractSerializer(alist.GetType());
                alist = (List<String>)sDCS.ReadObject(fStream);
                fStream.Close();
            }
            catch 
            {
                try
                {
                    ArrayList tmplist = new ArrayList();
                    fStream.Position = 0;
                    DataContractSerializer sDCS = new DataContractSerializer(tmplist.GetType());
                    tmplist = (ArrayList)sDCS.ReadObject(fStream);
                    fStream.Close();
                    foreach (String s in tmplist)
                    {
                        alist.Add(s);
                    }
                }
                catch
                {
                }
            }
            finally
            {
                fStream.Close();
            }
            return alist;
        }

        private void savefile( List<string> alist, string fp )
        {
            try
            {
                // OpenOrCreate does not shorten an existing file, so SetLength(0) clears it and a
                // shorter list leaves no old bytes after the new data.
                FileStream fStream = new FileStream(fp, FileMode.OpenOrCreate);
                fStream.SetLength(0);
                DataContractSerializer sDCS = new DataContractSerializer(alist.GetType());
                sDCS.WriteObject(fStream, alist);
                fStream.Close();
                // The counts are the files in fileslist and the entries left after duplicates and,
                // if checked, missing photos were dropped.
                MessageBox.Show(String.Format("Successfully merged {0} file with {1} photos \r\n\r\nSaved merged file {2}", fileslist.Count, alist.Count, fp ), "Molten Photo List Manager", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (System.Exception ex)
            {
                // Any failure while opening or writing the file is only reported here; the caller
                // carries on as if the merge had finished.
                MessageBox.Show(String.Format("Photo list file {0}\r\nfailed to save with error\r\n{1}", fp, ex.Message), "Molten Photo List Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void saveasfile( List<string> alist )
        {
            SaveFileDialog dlgFileSave = new SaveFileDialog();

            dlgFileSave.Filter = "Photo List File|*.plst";
            dlgFileSave.Title = "Save Photo List File";
            // Cancelling the dialog saves nothing and shows no message, so the merged list is
            // lost.
            if (dlgFileSave.ShowDialog() == DialogResult.OK && dlgFileSave.FileName != "")
            {
                this.savefile(alist, dlgFileSave.FileName );
            }
        }

        #endregion
    }
}
