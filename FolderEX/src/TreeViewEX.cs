/*
 * A TreeView that turns on native double buffering and the explorer theme when its handle is
 * created. It records the mouse position on mouse down, and also on mouse move when the OS major
 * version is 6 or higher. MouseinNodeBounds tests that stored point against a node's
 * icon-plus-label area. A click there expands the node, a collapse while the point is there is
 * cancelled, and the cursor becomes a hand over that area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace FolderEX
{
    public class TreeViewEX : TreeView
    {
        #region Api, constant value

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
        private static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);
        private const int TVM_SETEXTENDEDSTYLE = 0x1100 + 44;
        private const int TVM_GETEXTENDEDSTYLE = 0x1100 + 45;
        private const int TVS_EX_DOUBLEBUFFER = 0x0004;

        #endregion

        #region Private field
        /// <summary>
        /// The last recorded mouse position, shared by the event handlers and MouseinNodeBounds. It
        /// is set back to (0,0) after each collapse check.
        /// </summary>
        private Point mPoint = new Point(0, 0);
        #endregion

        #region Constructor

        public TreeViewEX() : base()
        {
            //NodeMouseClick Event
            NodeMouseClick += new TreeNodeMouseClickEventHandler(TreeViewEX_NodeMouseClick);
            //MouseDown Event
            MouseDown += new MouseEventHandler(TreeViewEX_MouseDown);
            // The MouseMove handler is attached only on major version 6 or higher, so the hand
            // cursor appears only on those systems.
            if (System.Environment.OSVersion.Version.Major >= 6)
            {
                //MouseMove Event
                MouseMove += new MouseEventHandler(TreeViewEX_MouseMove);
            }
        }
        #endregion
  
        #region Override method
        protected override void CreateHandle()
        {
            base.CreateHandle();
            // Must run after base.CreateHandle, since Handle is only valid then. Passing
            // TVS_EX_DOUBLEBUFFER as both the mask and the value changes only that one
            // extended-style bit.
            SendMessage(Handle, TVM_SETEXTENDEDSTYLE, (IntPtr)TVS_EX_DOUBLEBUFFER, (IntPtr)TVS_EX_DOUBLEBUFFER);
            SetWindowTheme(Handle, "explorer", null);
        }
        #endregion

        #region Private method
        private void TreeViewEX_MouseMove(object sender, MouseEventArgs e)
        {
            //座標を記録しておく
            this.mPoint = new Point(e.X, e.Y);

            TreeNode node = GetNodeAt(e.X, e.Y);
            if ((node != null) && MouseinNodeBounds(node))
            {
                if (this.Cursor != Cursors.Hand)
                    this.Cursor = Cursors.Hand;

            }
            else if (this.Cursor != Cursors.Default)
                this.Cursor = Cursors.Default;
        }

        private void TreeViewEX_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (!e.Node.IsExpanded && MouseinNodeBounds(e.Node)) e.Node.Expand();
        }
        
        private void TreeViewEX_MouseDown(object sender, MouseEventArgs e)
        {
            this.mPoint = new Point(e.X, e.Y);
        }

        #endregion

        #region Protected method
        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCollapse(e);
            // A node named Desktop can never collapse. Any other collapse is cancelled while the
            // stored point lies on the node's icon or label, so clicking a node's text does not
            // collapse it.
            if ((e.Node.Name == "Desktop") || (MouseinNodeBounds(e.Node))) e.Cancel = true;
            this.mPoint = new Point(0, 0);
        }

        /// <summary>
        /// The area starts to the left of the label, covering the image width plus the left margin.
        /// For example, with a label at Left 40, 16-pixel images and a margin of 3, X passes from
        /// 21 to 40 plus the label width. ImageList must be set, because its size is read here.
        /// </summary>
        private bool MouseinNodeBounds(TreeNode node)
        {
            if (mPoint.X < (node.Bounds.Left - (this.ImageList.ImageSize.Width + this.Margin.Left))) return false;
            if (mPoint.X > (node.Bounds.Left + node.Bounds.Width)) return false;
            if (mPoint.Y < (node.Bounds.Top)) return false;
            if (mPoint.Y > (node.Bounds.Top + node.Bounds.Height)) return false;
            return true;
        }
        #endregion
    }
}
