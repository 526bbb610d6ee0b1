/*
 * Exposes a folder-picker dialog as a plain class whose properties, Reset and ShowDialog calls all
 * forward to one FolderBrowserEX instance built in the constructor. Values set before showing are
 * held by that instance and are read back from it after the dialog closes.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FolderEX
{
    public class FolderBrowserDialogEX
    {
        /// <summary>
        /// Created once per wrapper and never replaced, so settings carry over across repeated
        /// ShowDialog calls until Reset is called.
        /// </summary>
        private FolderBrowserEX fBrowser;

        //Constructor
        public FolderBrowserDialogEX()
        {
            fBrowser = new FolderBrowserEX();
        }

        //API
        public Icon Icon { set { fBrowser.DialogIcon = value; } get { return fBrowser.DialogIcon; } }
        public string SelectedPath { set { fBrowser.SelectedPath = value; } get { return fBrowser.SelectedPath; } }
        /// <summary>
        /// Read-only through this wrapper, because only a getter is forwarded.
        /// </summary>
        public string RootFolder { get { return fBrowser.RootFolder; } }
        public bool ShowSubFolderCheckBox { set { fBrowser.ShowSubFolderCheckBox = value; } get { return fBrowser.ShowSubFolderCheckBox; } }
        public bool ShowNewFolderButton { set { fBrowser.ShowNewFolderButton = value; } get { return fBrowser.ShowNewFolderButton; } }
        public bool IncludeFolders { set { fBrowser.IncludeFolders = value; } get { return fBrowser.IncludeFolders; } }
        public string Caption { set { fBrowser.Caption = value; } get { return fBrowser.Caption; } }
        public string Description { set { fBrowser.Description = value; } get { return fBrowser.Description;} }
        public Point Location { set { fBrowser.Location = value; } get { return fBrowser.Location; } }
        public Size Size { set { fBrowser.Size = value; } get { return fBrowser.Size; } }
        public FormStartPosition StartPosition { set { fBrowser.StartPosition = value; } get { return fBrowser.StartPosition; } }
        
        //Reset
        public void Reset()
        {
            fBrowser.Reset();
        }

        //Show
        public DialogResult ShowDialog()
        {
            // Returns whatever result the inner form reports when it closes; the overload below
            // does the same but passes an owner window.
            return fBrowser.ShowDialog();
        }

        //Show
        public DialogResult ShowDialog(IWin32Window owner)
        {
            return fBrowser.ShowDialog(owner);
        }
    }
}
