/*
 * Tests a folder browser dialog by showing its real form modally through Dialogs.Run and driving
 * the tree, buttons and message boxes from inside the shown form. The constructor makes a uniquely
 * named folder on the desktop, and each test makes its own subfolders before calling NewDialog,
 * which builds the dialog and reaches its form through reflection. Desktop folders are looked up
 * as children of the tree's root node, keyed by full path. Dispose disposes the last form and
 * deletes every desktop folder whose name starts with "FolderEXTest ", including folders a test
 * adds while the dialog is open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FolderEX;
using Xunit;
using static Tests.Dialogs;

namespace Tests
{
    public class FolderEXTests : IDisposable
    {
        private readonly string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        private readonly string folder;
        private FolderBrowserDialogEX dialog;
        private Form form;

        public FolderEXTests()
        {
            // The "N" format gives 32 hex digits with no hyphens, so runs never share a folder;
            // the "FolderEXTest " prefix is what Dispose matches on cleanup.
            folder = Directory.CreateDirectory(Path.Combine(desktop, "FolderEXTest " + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>Makes the dialog after the test's folders exist, so the desktop watcher does not see them made.</summary>
        private FolderBrowserDialogEX NewDialog()
        {
            dialog = new FolderBrowserDialogEX();
            // The private fBrowser field holds the Form the dialog shows; Run, Find and Dispose
            // all need it. Each call overwrites dialog and form, so a test that calls this twice
            // must dispose the first form itself.
            form = (Form)typeof(FolderBrowserDialogEX).GetField("fBrowser", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            return dialog;
        }

        public void Dispose()
        {
            if (form != null) form.Dispose();
            // The pattern also matches the "FolderEXTest added ..." folders tests create, and the
            // recursive delete removes their subfolders and files too.
            foreach (string path in Directory.GetDirectories(desktop, "FolderEXTest *")) Directory.Delete(path, true);
        }

        /// <summary>
        /// Looked up on every access; Find throws unless exactly one control carries the name.
        /// </summary>
        private TreeView Tree { get { return Find<TreeView>(form, "treeViewEXFolders"); } }

        private TreeNode DesktopFolderNode(string path)
        {
            // Nodes[0] is the Desktop root; indexing its children by a full path returns null when
            // no such child exists, which the WaitFor conditions below rely on.
            return Tree.Nodes[0].Nodes[path];
        }

        [Fact]
        public void BrowseChooseOkAndCancel()
        {
            // Sub is made before NewDialog so the folder node has a subfolder when the tree is
            // first built.
            string sub = Directory.CreateDirectory(Path.Combine(folder, "Sub")).FullName;
            NewDialog();
            DialogResult result = Run(form, dialog.ShowDialog, () =>
            {
                Button ok = Find<Button>(form, "buttonOK");
                TreeNode root = Tree.Nodes[0];
                Assert.Equal("Desktop", root.Text);
                Assert.NotNull(root.Nodes["Computer"]);
                Assert.NotNull(root.Nodes["Network"]);
                Tree.SelectedNode = root.Nodes["Computer"];
                // With Computer selected, OK must stay disabled; it is enabled again once a real
                // folder is chosen.
                Assert.False(ok.Enabled);
                TreeNode node = DesktopFolderNode(folder);
                // Before expanding, the folder node carries a placeholder child with text "?";
                // Expand fills in the real subfolders keyed by path.
                Assert.Equal("?", node.Nodes[0].Text);
                node.Expand();
                Tree.SelectedNode = node.Nodes[sub];
                Assert.True(ok.Enabled);
                // Checking the box is what makes IncludeFolders true after OK.
                Find<CheckBox>(form, "checkBoxSubFolders").Checked = true;
                ok.PerformClick();
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(sub, dialog.SelectedPath);
            // RootFolder is expected to be the drive root of the chosen path, e.g. "C:\" for a
            // folder on drive C.
            Assert.Equal(Path.GetPathRoot(sub), dialog.RootFolder);
            Assert.True(dialog.IncludeFolders);

            // Needed here because Dispose only disposes the form saved by the latest NewDialog.
            form.Dispose();
            NewDialog();
            // The old value is saved so finally can restore it even when Run rethrows an assertion
            // from the step.
            string home = Environment.GetEnvironmentVariable("HOMEPATH");
            Environment.SetEnvironmentVariable("HOMEPATH", folder); // a home folder without Documents
            try
            {
                Assert.Equal(DialogResult.Cancel, Run(form, dialog.ShowDialog, () => Find<Button>(form, "buttonCancel").PerformClick()));
            }
            finally { Environment.SetEnvironmentVariable("HOMEPATH", home); }
        }

        [Fact]
        public void HiddenFoldersAreLeftOut()
        {
            // Only "shown" should appear when the node is expanded; the dot-prefixed folder is
            // left out.
            Directory.CreateDirectory(Path.Combine(folder, ".hidden"));
            Directory.CreateDirectory(Path.Combine(folder, "shown"));
            NewDialog();
            Run(form, dialog.ShowDialog, () =>
            {
                TreeNode node = DesktopFolderNode(folder);
                node.Expand();
                Assert.Equal(new[] { "shown" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
            });
        }

        [Fact]
        public void MakeNewFolderAndRenameIt()
        {
            // Because "New folder" already exists, the button must make the next free name, "New
            // folder (2)".
            Directory.CreateDirectory(Path.Combine(folder, "New folder"));
            NewDialog();
            Run(form, dialog.ShowDialog, () =>
            {
                Tree.SelectedNode = DesktopFolderNode(folder);
                Find<Button>(form, "buttonNewFolder").PerformClick();
                // The new node is keyed by its full path, and the folder exists on disk before the
                // label edit ends.
                TreeNode created = DesktopFolderNode(folder).Nodes[Path.Combine(folder, "New folder (2)")];
                Assert.True(Directory.Exists(created.Name));
                // Ending the edit moves the folder on disk and updates the node's Name to the new
                // full path.
                EndEdit(created, "Renamed");
                Assert.Equal(Path.Combine(folder, "Renamed"), created.Name);

                Find<Button>(form, "buttonNewFolder").PerformClick();
                // After the rename, "New folder (2)" is free again, so the second new folder takes
                // that name.
                created = DesktopFolderNode(folder).Nodes[Path.Combine(folder, "New folder (2)")];
                // Queued before EndEdit because the error box is modal and blocks the call until
                // answered.
                AnswerMessageBox(DialogResult.OK);
                EndEdit(created, "No/Such");
                // The slash label is refused, so the node keeps its old name and text.
                Assert.Equal(Path.Combine(folder, "New folder (2)"), created.Name);
                Assert.Equal("New folder (2)", created.Text);

                // A file named "New folder" stops the folder being made.
                string blocked = Directory.CreateDirectory(Path.Combine(folder, "Blocked")).FullName;
                File.WriteAllText(Path.Combine(blocked, "New folder"), "");
                // Collapsing and expanding reloads the node so the newly made Blocked folder
                // appears as a child.
                DesktopFolderNode(folder).Collapse();
                DesktopFolderNode(folder).Expand();
                Tree.SelectedNode = DesktopFolderNode(folder).Nodes[blocked];
                // Queued before the click, since the error box opens inside PerformClick.
                AnswerMessageBox(DialogResult.OK);
                Find<Button>(form, "buttonNewFolder").PerformClick();
                // After the failed attempt no label edit is left switched on.
                Assert.False(Tree.LabelEdit);
                string added = Directory.CreateDirectory(Path.Combine(desktop, "FolderEXTest added " + Guid.NewGuid().ToString("N"))).FullName;
                // A desktop folder made now must still reach the tree, showing that change
                // watching resumes after the failure.
                Assert.True(WaitFor(() => DesktopFolderNode(added) != null), "watched again");
            });
            // Both folders made in the test stay on disk after the dialog closes.
            Assert.True(Directory.Exists(Path.Combine(folder, "Renamed")));
            Assert.True(Directory.Exists(Path.Combine(folder, "New folder (2)")));
        }

        [Fact]
        public void ExistingNameAsksAgainOrRemovesTheNewFolder()
        {
            // An existing "Taken" folder makes a rename to that name collide.
            Directory.CreateDirectory(Path.Combine(folder, "Taken"));
            string caption = null;
            NewDialog();
            Run(form, dialog.ShowDialog, () =>
            {
                Tree.SelectedNode = DesktopFolderNode(folder);
                Find<Button>(form, "buttonNewFolder").PerformClick();
                TreeNode created = DesktopFolderNode(folder).Nodes[Path.Combine(folder, "New folder")];
                // The returned function reads the box's caption, checked after Run returns.
                Func<string> box = AnswerMessageBox(DialogResult.OK);
                EndEdit(created, "Taken");
                caption = box();
                // With OK, the edit is restarted: the node keeps "New folder" and the folder still
                // exists, so the next EndEdit can try another name.
                Assert.Equal("New folder", created.Text);
                Assert.True(Directory.Exists(created.Name));
                EndEdit(created, "Other");
                Assert.Equal("Other", created.Text);
                Assert.Equal(Path.Combine(folder, "Other"), created.Name);
                Assert.True(Directory.Exists(created.Name));
                Assert.False(Tree.LabelEdit);

                Find<Button>(form, "buttonNewFolder").PerformClick();
                created = DesktopFolderNode(folder).Nodes[Path.Combine(folder, "New folder")];
                // With Cancel, the colliding new folder is dropped: the node leaves the tree, so
                // its TreeView is null, and the folder is deleted from disk.
                AnswerMessageBox(DialogResult.Cancel);
                EndEdit(created, "Taken");
                Assert.Null(created.TreeView);
                Assert.False(Tree.LabelEdit);
            });
            Assert.Equal("Make New Folder", caption);
            Assert.False(Directory.Exists(Path.Combine(folder, "New folder")));
            Assert.True(Directory.Exists(Path.Combine(folder, "Taken")));
        }

        /// <summary>Types label into the tree's edit box and ends the edit as the user's Enter does.</summary>
        private void EndEdit(TreeNode node, string label)
        {
            // The tree's edit box is a child TextBox that is visible only while a label edit runs;
            // waiting pumps events until the edit has actually started.
            Assert.True(WaitFor(() => Tree.Controls.OfType<TextBox>().Any(t => t.Visible)));
            Tree.Controls.OfType<TextBox>().First(t => t.Visible).Text = label;
            // Passing false commits rather than cancels, so the tree's after-label-edit handling
            // sees the typed label; DoEvents then runs anything it queued before the test checks
            // results.
            node.EndEdit(false);
            Application.DoEvents();
        }

        [Fact]
        public void DesktopChangesShowInTheOpenTree()
        {
            // Only the path is built here; the folder is made while the dialog is open, so it can
            // reach the tree only through change watching.
            string added = Path.Combine(desktop, "FolderEXTest added " + Guid.NewGuid().ToString("N"));
            string renamed = added + " renamed";
            NewDialog();
            Run(form, dialog.ShowDialog, () =>
            {
                Directory.CreateDirectory(added);
                // Each WaitFor pumps events for up to 5000 ms; the messages name the step that
                // timed out.
                Assert.True(WaitFor(() => DesktopFolderNode(added) != null));
                Directory.Move(added, renamed);
                Assert.True(WaitFor(() => DesktopFolderNode(renamed) != null), "renamed");
                Assert.Equal(Path.GetFileName(renamed), DesktopFolderNode(renamed).Text);
                Directory.Delete(renamed);
                Assert.True(WaitFor(() => DesktopFolderNode(renamed) == null), "deleted");

                TreeNode node = DesktopFolderNode(folder);
                node.Expand();
                // The tree's private mPoint is set 2 pixels inside the expanded node's bounds
                // before Sub is made; the test then expects Sub as a child of that node.
                typeof(TreeViewEX).GetField("mPoint", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(Tree, new Point(node.Bounds.Left + 2, node.Bounds.Top + 2));
                string sub = Directory.CreateDirectory(Path.Combine(folder, "Sub")).FullName;
                Assert.True(WaitFor(() => node.Nodes[sub] != null), "subfolder");
            });
        }

        [Fact]
        public void PropertiesApplyWhenShownAndResetRestoresDefaults()
        {
            NewDialog();
            // Properties set before showing are expected on the form once it is shown.
            dialog.Caption = "Pick one";
            dialog.Description = "Where to?";
            dialog.ShowSubFolderCheckBox = false;
            dialog.ShowNewFolderButton = false;
            dialog.Icon = SystemIcons.Question;
            Run(form, dialog.ShowDialog, () =>
            {
                Assert.Equal("Pick one", form.Text);
                Assert.Equal("Where to?", Find<Label>(form, "labelDescription").Text);
                Assert.False(Find<CheckBox>(form, "checkBoxSubFolders").Visible);
                Assert.False(Find<Button>(form, "buttonNewFolder").Visible);
                Assert.True(form.ShowIcon);
            });

            // Reset restores the defaults and turns the form's ShowIcon off at once, before the
            // next show.
            dialog.Reset();
            Assert.Equal("Browse For Folder", dialog.Caption);
            Assert.Equal("", dialog.Description);
            Assert.True(dialog.ShowSubFolderCheckBox && dialog.ShowNewFolderButton);
            Assert.Null(dialog.Icon);
            Assert.False(form.ShowIcon);
            Run(form, dialog.ShowDialog, () =>
            {
                Assert.Equal("Browse For Folder", form.Text);
                Assert.Equal("", Find<Label>(form, "labelDescription").Text);
                Assert.True(Find<CheckBox>(form, "checkBoxSubFolders").Visible);
                Assert.True(Find<Button>(form, "buttonNewFolder").Visible);
                // On the second show the tree still has one Desktop root and lists the test folder
                // once, so showing again does not duplicate nodes.
                Assert.Single(Tree.Nodes.Cast<TreeNode>());
                Assert.Single(Tree.Nodes[0].Nodes.Find(folder, false));
            });
        }

        [Fact]
        public void PathTheTreeDoesNotHoldOpensWithNothingPreselected()
        {
            // Made under the temp folder, outside the desktop tree, so it is deleted in finally
            // rather than by Dispose.
            string elsewhere = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "FolderEXTest " + Guid.NewGuid().ToString("N"))).FullName;
            NewDialog();
            dialog.SelectedPath = elsewhere;
            try
            {
                Run(form, dialog.ShowDialog, () =>
                {
                    Button ok = Find<Button>(form, "buttonOK");
                    // A path the tree does not hold leaves either nothing or just the root
                    // selected, and OK stays disabled.
                    Assert.True(Tree.SelectedNode == null || Tree.SelectedNode == Tree.Nodes[0]);
                    Assert.False(ok.Enabled);
                    Tree.SelectedNode = DesktopFolderNode(folder);
                    Assert.True(ok.Enabled);
                });
            }
            finally { Directory.Delete(elsewhere); }
        }
    }
}
