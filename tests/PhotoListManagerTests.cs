/*
 * Tests the photo list merger and the duplicate photo remover by showing each form modally and
 * driving it with the Dialogs helpers. Photo lists are written and read with
 * DataContractSerializer inside a per-instance temp folder that Dispose deletes. Merger tests
 * queue answers for file dialogs and message boxes before the click that opens them, since those
 * dialogs block. Duplicate tests build a fixed set of PNG files through Photos, and Scan shows the
 * remover with afterIdle so its startup work is done before the checks run.
 */
extern alias photos;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using photos::Photo_List_Manager;
using ProgressBarTX = photos::AudioPlayerCTL.ProgressBarTX;
using Xunit;
using static Tests.Dialogs;

namespace Tests
{
    public class PhotoListManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "plm-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, object list)
        {
            string path = Path.Combine(dir, name);
            // The serializer is built for the runtime type, so a List<string> and an ArrayList are
            // written with different contracts; the merger is expected to read both.
            using (FileStream stream = File.Create(path)) new DataContractSerializer(list.GetType()).WriteObject(stream, list);
            return path;
        }

        private static List<string> Read(string path)
        {
            // Output is read back strictly as List<string>, so the merged file must use that
            // contract.
            using (FileStream stream = File.OpenRead(path)) return (List<string>)new DataContractSerializer(typeof(List<string>)).ReadObject(stream);
        }

        [Fact]
        public void BrowseRemoveAndMergeToTypedName()
        {
            string a = Write("a.plst", new List<string> { "x1", "x2" });
            string b = Write("b.plst", new List<string> { "x3" });
            string c = Write("c.plst", new ArrayList { "x2", "x4" });
            string bad = Path.Combine(dir, "bad.plst");
            // Not serialized XML; a file like this adds nothing to the merge.
            File.WriteAllText(bad, "not a photo list");
            ListFileMerger merger = new ListFileMerger();
            // Fetched before Run so its final text can still be read after the form closes.
            TextBox saveAs = Find<TextBox>(merger, "textBoxSaveAs");
            Run(merger, merger.ShowDialog, () =>
            {
                Button browse = Find<Button>(merger, "buttonBrowse"), merge = Find<Button>(merger, "buttonMerge");
                ListBox files = Find<ListBox>(merger, "listBoxListFiles");
                // Merge stays disabled while the list is empty.
                Assert.False(merge.Enabled);
                // Quoted paths separated by spaces select several files at once in the open
                // dialog.
                AnswerFileDialog("\"" + a + "\" \"" + b + "\"");
                browse.PerformClick();
                AnswerFileDialog("\"" + a + "\" \"" + c + "\"");
                browse.PerformClick();
                // Adding a a second time does not duplicate it: the list is a, b, c.
                Assert.Equal(new[] { a, b, c }, files.Items.Cast<string>());
                files.SetSelected(0, true);
                files.SetSelected(1, true);
                Find<Button>(merger, "buttonRemove").PerformClick();
                // Removing the two selected entries, a and b, leaves only c.
                Assert.Equal(new[] { c }, files.Items.Cast<string>());
                AnswerFileDialog("\"" + a + "\" \"" + bad + "\"");
                browse.PerformClick();
                saveAs.Text = Path.Combine(dir, "merged.txt");
                AnswerMessageBox(DialogResult.OK);
                merge.PerformClick();
                // The list is c, a, bad: c gives x2 and x4, a adds only x1 because x2 is already
                // present, and bad adds nothing; a name typed with ".txt" is kept as typed.
                Assert.Equal(new[] { "x2", "x4", "x1" }, Read(saveAs.Text));
                File.Delete(c);
                // c is gone, so this merge uses a and bad; "merged" gains ".plst" even though its
                // folder name contains a dot.
                saveAs.Text = Path.Combine(Directory.CreateDirectory(Path.Combine(dir, "my.lists")).FullName, "merged");
                AnswerMessageBox(DialogResult.OK);
                merge.PerformClick();
            });
            Assert.Equal(Path.Combine(dir, "my.lists", "merged.plst"), saveAs.Text);
            Assert.Equal(new[] { "x1", "x2" }, Read(saveAs.Text));
        }

        [Fact]
        public void MergeWithoutUnavailablePhotosThroughSaveAs()
        {
            // Only photo.png exists; the gone files are listed but never made.
            string photo = MakePng("photo.png", 4, 4, (x, y) => Color.Red);
            string a = Write("a.plst", new List<string> { photo, Path.Combine(dir, "gone1.png") });
            string b = Write("b.plst", new List<string> { Path.Combine(dir, "gone2.png"), photo });
            string merged = Path.Combine(dir, "merged.plst");
            ListFileMerger merger = new ListFileMerger();
            Run(merger, merger.ShowDialog, () =>
            {
                AnswerFileDialog("\"" + a + "\" \"" + b + "\"");
                Find<Button>(merger, "buttonBrowse").PerformClick();
                Find<CheckBox>(merger, "checkBoxUnavailable").Checked = true;
                // No save name is typed, so merging asks for one through a save dialog, answered
                // with merged.
                AnswerFileDialog(merged);
                AnswerMessageBox(DialogResult.OK);
                Find<Button>(merger, "buttonMerge").PerformClick();
            });
            // With the unavailable box checked, missing files are dropped and the two entries for
            // photo collapse into one.
            Assert.Equal(new[] { photo }, Read(merged));
        }

        private string MakePng(string name, int width, int height, Func<int, int, Color> pixel)
        {
            string path = Path.Combine(dir, name);
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                        bitmap.SetPixel(x, y, pixel(x, y));
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        private static Color Pattern(int x, int y, int shift = 0)
        {
            // Red is capped at 255 so the shift cannot push it out of range; at (39, 29) with
            // shift 8 the color is (242, 232, 204).
            return Color.FromArgb(Math.Min(255, x * 6 + shift), y * 8, (x + y) * 3);
        }

        /// <summary>A photo, its copy, a near copy (every pixel a little brighter), the photo at twice the
        /// size, an unlike photo of the same size, and a missing file.</summary>
        private List<string> Photos()
        {
            // The scaled file repeats this pattern at twice the size by halving its coordinates,
            // and the near file adds 8 to red.
            string photo = MakePng("photo.png", 40, 30, (x, y) => Pattern(x, y));
            // A byte copy, so it is an exact duplicate even for the basic compare.
            File.Copy(photo, Path.Combine(dir, "copy.png"));
            return new List<string>
            {
                photo,
                Path.Combine(dir, "copy.png"),
                MakePng("near.png", 40, 30, (x, y) => Pattern(x, y, 8)),
                MakePng("scaled.png", 80, 60, (x, y) => Pattern(x / 2, y / 2)),
                MakePng("unlike.png", 40, 30, (x, y) => Color.FromArgb(255 - x * 6, 255 - y * 8, 0)),
                Path.Combine(dir, "missing.png"),
            };
        }

        private DuplicateRemover Scan(bool advanced, Action<DuplicateRemover> act, out DialogResult result)
        {
            DuplicateRemover remover = new DuplicateRemover { PhotoList = Photos(), Advanced = advanced };
            result = Run(remover, remover.ShowDialog, () =>
            {
                // Six paths are listed but the label counts 5, the missing file not being among
                // them.
                Assert.Equal("Comparing photos (5/5)", Find<Label>(remover, "labelPhotoList").Text);
                act(remover);
            }, true);
            return remover;
        }

        [Fact]
        public void BasicCompareFindsOnlyExactCopies()
        {
            DialogResult result;
            DuplicateRemover remover = Scan(false, form =>
            {
                // The basic compare flags only copy.png, shows one thumbnail and fills the
                // progress bar to 1.
                Assert.Equal("Found 1 duplicate photos.", Find<Label>(form, "labelZero").Text);
                Assert.Equal(1F, Find<ProgressBarTX>(form, "progressBarTXDuplicates").Value);
                ListView list = Find<ListView>(form, "listViewEXDuplicates");
                Assert.Equal(Path.Combine(dir, "copy.png"), list.Items.Cast<ListViewItem>().Single().Text);
                Assert.Single(list.LargeImageList.Images);
                // Update closes the form with Yes and keeps the found duplicates.
                Find<Button>(form, "buttonUpdate").PerformClick();
            }, out result);
            Assert.Equal(DialogResult.Yes, result);
            Assert.Equal(1, remover.Count);
            Assert.Equal(new[] { Path.Combine(dir, "copy.png") }, remover.DuplicateList);
        }

        [Fact]
        public void AdvancedCompareFindsScaledAndNearCopies()
        {
            DialogResult result;
            DuplicateRemover remover = Scan(true, form => Find<Button>(form, "buttonUpdate").PerformClick(), out result);
            Assert.Equal(DialogResult.Yes, result);
            // The advanced compare also catches the near and scaled copies but not the unlike one;
            // results follow the order of Photos.
            Assert.Equal(new[] { "copy.png", "near.png", "scaled.png" }, remover.DuplicateList.Select(Path.GetFileName));
            Assert.Equal(3, remover.Count);
        }

        [Fact]
        public void CancelClearsTheResultAndTheListPanelOpensAndCloses()
        {
            DialogResult result;
            DuplicateRemover remover = Scan(false, form =>
            {
                Label files = Find<Label>(form, "labelFiles");
                Panel panel = Find<Panel>(form, "panelDList");
                int height = form.Height;
                Click(files);
                Assert.Equal("Hide duplicate file(s)", files.Text);
                Assert.True(panel.Visible);
                // Opening the list panel grows the form by the panel's height plus 10 pixels, and
                // closing it restores the old height.
                Assert.Equal(height + panel.Height + 10, form.Height);
                Click(files);
                Assert.Equal("Show duplicate file(s)", files.Text);
                Assert.False(panel.Visible);
                Assert.Equal(height, form.Height);
                // Once the scan has finished, this button cancels: the result is Cancel and the
                // duplicate list and count are cleared.
                Find<Button>(form, "buttonCloseType").PerformClick();
            }, out result);
            Assert.Equal(DialogResult.Cancel, result);
            Assert.Empty(remover.DuplicateList);
            Assert.Equal(0, remover.Count);
        }

        [Fact]
        public void AbortStopsTheScanAndCloseFindsNothing()
        {
            DuplicateRemover remover = new DuplicateRemover { PhotoList = Photos() };
            Button abort = Find<Button>(remover, "buttonCloseType");
            Label progress = Find<Label>(remover, "labelPhotoList");
            // The handler clicks the button while it still reads "Abort" and the label shows a
            // percentage, so the scan is stopped mid-way and ShowDialog returns Abort with no Run
            // helper.
            progress.TextChanged += (s, e) => { if (abort.Text == "Abort" && progress.Text.EndsWith("%")) abort.PerformClick(); };
            Assert.Equal(DialogResult.Abort, remover.ShowDialog());
            Assert.Empty(remover.DuplicateList);

            // These files still exist from the first remover's Photos call and are not alike, so
            // no duplicates are found.
            remover = new DuplicateRemover { PhotoList = new List<string> { Path.Combine(dir, "photo.png"), Path.Combine(dir, "unlike.png") } };
            DialogResult result = Run(remover, remover.ShowDialog, () =>
            {
                Assert.Equal("No duplicate photos were found.", Find<Label>(remover, "labelZero").Text);
                Button close = Find<Button>(remover, "buttonCloseType");
                Assert.Equal("Close", close.Text);
                close.PerformClick();
            }, true);
            Assert.Equal(0, remover.Count);
        }
    }
}
