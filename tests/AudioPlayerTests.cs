/*
 * Drives the real player window end to end. Each test writes short silent WAV files or plain text
 * files into its own temporary folder, builds the window through CreateWindow, and acts while that
 * window is shown, answering dialogs before the click that opens them. Private fields of the
 * player and playlist are read by reflection by name, so renaming them breaks these tests. Rows
 * and their lengths are filled in asynchronously, so checks wait through WaitForList or WaitFor
 * instead of reading at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Windows.Media;
using AudioPlayerCTL;
using Microsoft.Win32;
using Xunit;
using static Tests.Dialogs;

namespace Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets a fresh temporary folder from
    /// the field initializer, and Dispose removes it.
    /// </summary>
    public class AudioPlayerTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "audio-" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the directory that
        /// was current before the switch to dir.
        /// </summary>
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private Form window;
        private AudioControlEX player;
        private PlayListCTL list;

        public AudioPlayerTests()
        {
            // Default.plt is read and written in the current directory.
            Environment.CurrentDirectory = dir;
        }

        /// <summary>
        /// The working directory is restored first, because dir stays the current directory until
        /// then.
        /// </summary>
        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(dir, true);
        }

        /// <summary>Writes a silent 8 kHz mono WAV file of the given length.</summary>
        private string Wav(string name, int seconds, string folder = null)
        {
            string path = Path.Combine(folder ?? dir, name);
            // Eight thousand one-byte samples per second, so 3 seconds gives 24000 data bytes.
            int size = 8000 * seconds;
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                // The RIFF size counts everything after its own 8-byte header: 4 bytes of WAVE, 24
                // of fmt chunk and 8 of data header make 36, plus the samples.
                writer.Write(Encoding.ASCII.GetBytes("RIFF")); writer.Write(36 + size); writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                // PCM fmt chunk: 16-byte body, one channel, 8000 Hz, 8000 bytes per second, 1-byte
                // blocks, 8 bits per sample.
                writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(8000); writer.Write(8000); writer.Write((short)1); writer.Write((short)8);
                // 128 is the midpoint of unsigned 8-bit PCM, so every sample is silence.
                writer.Write(Encoding.ASCII.GetBytes("data")); writer.Write(size); writer.Write(Enumerable.Repeat((byte)128, size).ToArray());
            }
            return path;
        }

        /// <summary>
        /// A .wav name with text inside, so the player's read of it fails; tests use it for rows
        /// with no length and for skipped tracks.
        /// </summary>
        private string NotAudio(string name)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "not audio");
            return path;
        }

        /// <summary>
        /// GetField returns null for a wrong name, so a renamed field shows up here as a
        /// NullReferenceException.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// The protected On* methods are looked up on Control but invoked with virtual dispatch, so
        /// overrides such as ProgressBarTX.OnMouseDown run, and events fire without real input.
        /// </summary>
        private static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>Starts the program's window, as its Main does, and runs act while it is shown.</summary>
        private void Start(Action act)
        {
            // Built the same way as in Main, so the player is the window's only control.
            window = AudioPlayer.Program.CreateWindow();
            player = (AudioControlEX)window.Controls[0];
            list = Find<PlayListCTL>(player, "playListCTLView");
            Run(window, window.ShowDialog, act);
            // A form closed after ShowDialog is not disposed by WinForms itself.
            window.Dispose();
        }

        /// <summary>
        /// Read fresh on every access rather than cached.
        /// </summary>
        private MediaPlayer Media { get { return Field<MediaPlayer>(player, "player"); } }
        private ListView View { get { return Find<ListView>(list, "listViewEXPlayList"); } }
        private string Shown(string name) { return Find<ImageTextCTL>(player, name).ImageText; }

        private string[] Rows()
        {
            // For example "1 one.wav 00:03"; a row with no length ends in a trailing space, as in
            // "2 bad.wav ".
            return View.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text + " " + i.SubItems[2].Text).ToArray();
        }

        private void Menu(string item)
        {
            Field<ToolStripMenuItem>(list, item).PerformClick();
        }

        /// <summary>Waits until every row's length has been read and the player has taken the list.</summary>
        private void WaitForList(int rows)
        {
            // All three must hold together: the view's row count, an empty tList of pending rows,
            // and the player's FileList count. The failure message lists the rows seen.
            Assert.True(WaitFor(() => View.Items.Count == rows && Field<List<string>>(list, "tList").Count == 0
                && Field<List<string>>(player, "FileList").Count == rows), string.Join(",", Rows()));
        }

        private void AddFiles(params string[] files)
        {
            // Each path is quoted so names with spaces stay whole.
            AnswerFileDialog(string.Join(" ", files.Select(f => "\"" + f + "\"")));
            Menu("toolStripMenuAddFiles");
        }

        private void Click(string button)
        {
            // Qualified because this class's own Click(string) hides the statically imported one.
            Dialogs.Click(Find<Control>(player, button));
        }

        private static List<string> ReadList(string path)
        {
            // Playlists are a DataContract-serialized List<string> of full paths.
            using (FileStream stream = File.OpenRead(path)) return (List<string>)new DataContractSerializer(typeof(List<string>)).ReadObject(stream);
        }

        [Fact]
        public void SettingsAreReadAtStartAndWrittenAtClose()
        {
            // The registry key comes from a throwaway control; sizes and locations are stored as
            // "WxH" text, so "400x300" becomes Size(400, 300).
            RegistryKey key = Field<RegistryKey>(new AudioControlEX(), "regKey");
            key.SetValue("Volume", "40");
            key.SetValue("Mute", "True");
            key.SetValue("FolderPath", dir);
            key.SetValue("SubFolder", "True");
            key.SetValue("FEXSize", "400x300");
            key.SetValue("FEXLocation", "10x20");
            Start(() =>
            {
                // 90 is the window height with the playlist hidden.
                Assert.Equal(90, window.ClientSize.Height);
                Assert.Equal(40, player.Volume);
                Assert.Equal(40, Find<SliderControlEX>(player, "sliderControlEXVolume").Value);
                Assert.True(player.isMuted);
                Assert.Equal(dir, player.FolderPath);
                Assert.True(player.SubFolders);
                Assert.Equal(new Size(400, 300), player.DialogSize);
                Assert.Equal(new Point(10, 20), player.DialogLocation);
                Find<SliderControlEX>(player, "sliderControlEXVolume").Value = 70;
                player.isMuted = false;
            });
            // Read after the window has closed, so these show the values written at close.
            Assert.Equal("70", key.GetValue("Volume"));
            Assert.Equal("False", key.GetValue("Mute"));
        }

        [Fact]
        public void BadSettingsFallBackToDefaults()
        {
            RegistryKey key = Field<RegistryKey>(new AudioControlEX(), "regKey");
            key.SetValue("Volume", "loud");
            key.SetValue("Mute", "maybe");
            key.SetValue("FEXSize", "big");
            key.SetValue("FEXLocation", "");
            // The constructor alone reads the settings; every unparsable value falls back to its
            // default.
            AudioControlEX fresh = new AudioControlEX();
            Assert.Equal(25, fresh.Volume);
            Assert.False(fresh.isMuted);
            Assert.Equal(new Size(310, 375), fresh.DialogSize);
            Assert.Equal(new Point(0, 0), fresh.DialogLocation);
        }

        [Fact]
        public void AddFilesSkipsRepeatsFillsLengthsAndDefaultPlaylistComesBack()
        {
            string one = Wav("one.wav", 3), two = Wav("two.wav", 65), bad = NotAudio("bad.wav");
            Start(() =>
            {
                // The unreadable file still gets a row, with an empty length.
                AddFiles(one, bad);
                WaitForList(2);
                // one.wav is already listed and is skipped, so only two.wav adds a row.
                AddFiles(one, two);
                WaitForList(3);
                // 65 seconds is shown as 01:05.
                Assert.Equal(new[] { "1 one.wav 00:03", "2 bad.wav ", "3 two.wav 01:05" }, Rows());
            });
            // Default.plt keeps every row as a full path in list order, the unreadable file
            // included.
            Assert.Equal(new[] { one, bad, two }, ReadList(Path.Combine(dir, "Default.plt")));
            // A second window reloads Default.plt, bringing back the same three rows.
            Start(() =>
            {
                WaitForList(3);
                Assert.Equal(new[] { "1 one.wav 00:03", "2 bad.wav ", "3 two.wav 01:05" }, Rows());

                // A second batch added while the first is still being listed and read.
                string[] many = Enumerable.Range(1, 30).Select(i => Wav("m" + i + ".wav", 1)).ToArray();
                AddFiles(many);
                AddFiles(Wav("four.wav", 4));
                WaitForList(34);
                // Skip(3) passes the restored rows, so m1 is row 4 and four.wav is row 34.
                Assert.Equal(many.Select((f, i) => (i + 4) + " m" + (i + 1) + ".wav 00:01").Concat(new[] { "34 four.wav 00:04" }), Rows().Skip(3));
            });
        }

        [Fact]
        public void AddFolderWithSubfoldersAndAddPlaylist()
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // Made under Desktop so the dialog can reach it among the children of its first root
            // node, looked up by full path.
            string folder = Directory.CreateDirectory(Path.Combine(desktop, "AudioTest " + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                string top = Wav("top.wav", 1, folder);
                string inner = Wav("inner.wav", 2, Directory.CreateDirectory(Path.Combine(folder, "inner")).FullName);
                string other = Wav("other.wav", 1);
                string playlist = Path.Combine(dir, "add.plt");
                // top.wav is already listed, so loading this playlist adds only other.wav.
                using (FileStream stream = File.Create(playlist)) new DataContractSerializer(typeof(List<string>)).WriteObject(stream, new List<string> { top, other });
                int shown = 0;
                Start(() =>
                {
                    Answer("FolderBrowserEX", dialog =>
                    {
                        TreeView tree = Find<TreeView>(dialog, "treeViewEXFolders");
                        tree.SelectedNode = tree.Nodes[0].Nodes[folder];
                        Find<CheckBox>(dialog, "checkBoxSubFolders").Checked = true;
                        Find<Button>(dialog, "buttonOK").PerformClick();
                        // shown counts the dialog's appearances; the second one is cancelled.
                        shown++;
                    });
                    Menu("toolStripMenuAddFolder");
                    WaitForList(2);
                    Assert.Equal(new[] { "1 top.wav 00:01", "2 inner.wav 00:02" }, Rows());
                    Assert.Equal(folder, list.FolderPath);
                    Assert.True(list.SubFolders);
                    Answer("FolderBrowserEX", dialog => { shown++; Find<Button>(dialog, "buttonCancel").PerformClick(); });
                    Menu("toolStripMenuAddFolder");
                    // Cancelling added nothing, and the playlist then brings the count to 3.
                    Assert.Equal(2, shown);
                    AnswerFileDialog(playlist);
                    Menu("toolStripMenuAddPlaylist");
                    WaitForList(3);
                    Assert.Equal("3 other.wav 00:01", Rows()[2]);
                });
            }
            finally
            {
                // The Desktop folder is removed even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RemoveSelectedRowsThenRemoveAll()
        {
            string one = Wav("one.wav", 1), two = Wav("two.wav", 1), three = Wav("three.wav", 1), four = Wav("four.wav", 1);
            Start(() =>
            {
                AddFiles(one, two, three, four);
                WaitForList(4);
                View.Items[1].Selected = true;
                View.Items[2].Selected = true;
                // A mouse-up on the view after selecting rows marks them; row 2 turning DimGray
                // shows the marking happened before the removal.
                Raise(View, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.True(WaitFor(() => View.Items[2].BackColor == Color.DimGray));
                Menu("toolStripMenuRemoveSelected");
                WaitForList(2);
                Assert.Equal(new[] { "1 one.wav 00:01", "2 four.wav 00:01" }, Rows());
                // Default.plt is rewritten after the removal.
                Assert.Equal(new[] { one, four }, ReadList("Default.plt"));
                Menu("toolStripMenuRemoveAll");
                WaitForList(0);
                Assert.Empty(ReadList("Default.plt"));
            });
        }

        [Fact]
        public void SaveAndLoadPlaylist()
        {
            string one = Wav("one.wav", 1), two = Wav("two.wav", 1);
            string saved = Path.Combine(dir, "mine.plt");
            Start(() =>
            {
                AddFiles(one, two);
                WaitForList(2);
                AnswerFileDialog(saved);
                // The OK answer is queued for the message box that follows the save.
                AnswerMessageBox(DialogResult.OK);
                Menu("toolStripMenuSavePlaylist");
                Menu("toolStripMenuRemoveAll");
                WaitForList(0);
                AnswerFileDialog(saved);
                Menu("toolStripMenuLoadPlaylist");
                WaitForList(2);
                Assert.Equal(new[] { "1 one.wav 00:01", "2 two.wav 00:01" }, Rows());
            });
            // The saved file still holds both paths after Remove All.
            Assert.Equal(new[] { one, two }, ReadList(saved));
        }

        [Fact]
        public void PlayPauseStopNextPreviousAndDoubleClick()
        {
            string one = Wav("one.wav", 30), two = Wav("two.wav", 30), three = Wav("three.wav", 30);
            Start(() =>
            {
                AddFiles(one, two, three);
                WaitForList(3);
                Click("buttonBoxCTLPlayPause");
                // Allows up to 3000 ms for the label to show the 30-second length and one elapsed
                // second.
                Assert.True(WaitFor(() => Shown("imageTextCTLDuration") == "00:30 / 00:01", 3000), Shown("imageTextCTLDuration"));
                Assert.Equal("one", Shown("imageTextCTLFileName"));
                // The playing row is colored DeepSkyBlue.
                Assert.Equal(Color.DeepSkyBlue, View.Items[0].ForeColor);
                Click("buttonBoxCTLPlayPause");
                TimeSpan paused = Media.Position;
                // A condition that never holds makes this a plain 300 ms wait, and the position
                // must not move while paused.
                WaitFor(() => false, 300);
                Assert.Equal(paused, Media.Position);
                Click("buttonBoxCTLStop");
                Assert.Equal(TimeSpan.Zero, Media.Position);
                DoubleClickRow(0);
                // A double-click replays the stopped file from a stopped state.
                Assert.True(WaitFor(() => Field<bool>(player, "isPlaying") && Media.Position > TimeSpan.Zero), "the stopped file played again");
                Click("buttonBoxCTLNext");
                Assert.True(WaitFor(() => Shown("imageTextCTLFileName") == "two" && Media.Position > TimeSpan.Zero));
                Assert.Equal(Color.DeepSkyBlue, View.Items[1].ForeColor);
                Click("buttonBoxCTLPrev");
                Assert.True(WaitFor(() => Shown("imageTextCTLFileName") == "one"));
                DoubleClickRow(2);
                Assert.True(WaitFor(() => Shown("imageTextCTLFileName") == "three"));
                Assert.Equal(Color.DeepSkyBlue, View.Items[2].ForeColor);
                // Moving to another row returns the earlier row to white.
                Assert.Equal(Color.White, View.Items[0].ForeColor);
            });
        }

        private void DoubleClickRow(int index)
        {
            // A point 5 pixels in and halfway down the row, so it falls inside that row.
            Rectangle row = View.Items[index].Bounds;
            Raise(View, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, row.X + 5, row.Y + row.Height / 2, 0));
        }

        private string RepeatTip()
        {
            // The repeat button's tooltip names the current mode.
            return Field<ToolTip>(player, "toolTipAudioControl").GetToolTip(Find<Control>(player, "buttonBoxCTLRepeat"));
        }

        [Fact]
        public void TrackEndFollowsRepeatModeAndFailedFilesAreSkipped()
        {
            string one = Wav("one.wav", 1), bad = NotAudio("bad.wav"), two = Wav("two.wav", 2);
            Start(() =>
            {
                AddFiles(one, bad, two);
                WaitForList(3);
                Click("buttonBoxCTLPlayPause");
                // one.wav lasts 1 second, then bad.wav fails and playback moves forward to
                // two.wav.
                Assert.True(WaitFor(() => Shown("imageTextCTLFileName") == "two"), "skipped the failed file forward");
                Assert.Equal(new[] { Color.White, Color.White, Color.DeepSkyBlue }, View.Items.Cast<ListViewItem>().Select(i => i.ForeColor));
                // With no repeat, playback stops after the last file.
                Assert.True(WaitFor(() => !Field<bool>(player, "isPlaying")), "stopped at the end of the list");

                Click("buttonBoxCTLRepeat");
                Assert.Equal("Repeat List", RepeatTip());
                // Prev from two.wav moves back past the failed file to one.wav, which then ends
                // into two.wav and wraps around to one.wav.
                Click("buttonBoxCTLPrev");
                Assert.True(WaitFor(() => Shown("imageTextCTLFileName") == "one"), "skipped the failed file backward");
                Assert.True(WaitFor(() => Shown("imageTextCTLFileName") == "two"));
                Assert.True(WaitFor(() => Shown("imageTextCTLFileName") == "one"), "wrapped to the first file");

                Click("buttonBoxCTLRepeat");
                Assert.Equal("Repeat File", RepeatTip());
                Assert.True(WaitFor(() => Media.Position > TimeSpan.FromMilliseconds(500)));
                // The position climbing past 500 ms and then dropping below it means the same file
                // started again.
                Assert.True(WaitFor(() => Media.Position < TimeSpan.FromMilliseconds(500)), "replayed the same file");
                Assert.Equal("one", Shown("imageTextCTLFileName"));

                // Three clicks return to the first mode.
                Click("buttonBoxCTLRepeat");
                Assert.Equal("Repeat None", RepeatTip());
            });
        }

        [Fact]
        public void SeekByClickingAndDragging()
        {
            string one = Wav("one.wav", 100);
            Start(() =>
            {
                AddFiles(one);
                WaitForList(1);
                Click("buttonBoxCTLPlayPause");
                ProgressBarTX seek = Find<ProgressBarTX>(player, "progressBarTXSeek");
                // A 100-second file gives a seek Maximum of 100.
                Assert.True(WaitFor(() => seek.Maximum == 100));
                Raise(seek, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, seek.Width / 2, 2, 0));
                // The range allows for rounding and for time elapsed since the press.
                Assert.InRange(Media.Position.TotalSeconds, 49, 51);
                Raise(seek, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, seek.Width / 4, 2, 0));
                Assert.InRange(Media.Position.TotalSeconds, 24, 26);
                Assert.InRange(seek.Value, 24, 26);
            });
        }

        [Fact]
        public void VolumeSliderSetsPlayerVolumeAndRaisesVolumeEXChanged()
        {
            Start(() =>
            {
                int raised = -1;
                player.VolumeEXChanged += (s, e) => raised = e.Volume;
                SliderControlEX slider = Find<SliderControlEX>(player, "sliderControlEXVolume");
                // X of Width - 1 is the rightmost point, which maps to Maximum 100.
                Raise(slider, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, slider.Width - 1, 2, 0));
                Assert.Equal(100, slider.Value);
                Assert.Equal(100, raised);
                // Volume 100 reaches the MediaPlayer as 1.0.
                Assert.Equal(1.0, Media.Volume);
                Raise(slider, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 0, 2, 0));
                Assert.Equal(0, raised);
                Assert.Equal(0, player.Volume);
                player.isMuted = true;
                // Muting is passed on to the MediaPlayer.
                Assert.True(Media.IsMuted);
            });
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            // Depth first, with each control listed before its children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        [Fact]
        public void PlaylistButtonShowsAndHidesThePlaylist()
        {
            // Ten rows are enough to overflow the shown list so that it scrolls.
            string[] files = Enumerable.Range(1, 10).Select(i => Wav(i + ".wav", 1)).ToArray();
            Start(() =>
            {
                Assert.False(list.Visible);
                AddFiles(files);
                WaitForList(10);
                Click("buttonBoxCTLPlayList");
                Assert.True(list.Visible);
                Assert.Equal(200, window.ClientSize.Height);
                // Every visible control must lie inside the window's client area once the list is
                // shown.
                foreach (Control child in Descendants(player).Where(c => c.Visible))
                    Assert.True(window.ClientRectangle.Contains(window.RectangleToClient(child.RectangleToScreen(child.ClientRectangle))), child.Name);
                // A delta of -1200 is ten wheel notches of 120 downward, enough to scroll to the
                // end.
                Raise(View, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 5, 5, -1200));
                // The last row must end above the horizontal scrollbar's height, so it is fully
                // visible.
                Assert.InRange(View.Items[9].Bounds.Bottom, 0, View.ClientSize.Height - SystemInformation.HorizontalScrollBarHeight);
                Click("buttonBoxCTLPlayList");
                Assert.False(list.Visible);
                Assert.Equal(90, window.ClientSize.Height);
            });
        }
    }
}
