/*
 * Plays a list of audio files through a WPF MediaPlayer hosted in a WinForms user control, with
 * play/pause, stop, previous/next, three repeat modes, a seek bar, a volume slider and a
 * collapsible playlist view. A 250 ms timer polls the playlist control for list changes and
 * selections and, while playing, refreshes the elapsed time and seek bar. Button handlers and
 * player events share FileList, fPos, filename and the isPlaying/isPaused pair; the navigation
 * paths move fPos and then call UpdateFilePosition, which opens and plays the file through
 * NewFileSelected. Volume, mute, folder and dialog geometry are read from a per-user registry key
 * in the constructor and written back when the window handle is destroyed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Media;
using Microsoft.Win32;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;

namespace AudioPlayerCTL
{
    internal partial class AudioControlEX : UserControl
    {
        /// <summary>
        /// Handlers are attached after InitializeComponent because the child controls exist only
        /// from then on; SetConfigData runs after the subscriptions, so any ValueChanged the slider
        /// raises when it gets the stored volume reaches sliderControlEXVolume_ValueChanged.
        /// </summary>
        public AudioControlEX()
        {
            InitializeComponent();
            // The designer sets a height of 200; the playlist view starts at y = 90, so a height
            // of 90 shows only the transport row, matching the collapsed state that
            // buttonBoxCTLPlayList_Click toggles.
            this.Height   = 90;

            this.buttonBoxCTLPlayPause.Click         += buttonBoxCTLPlayPause_Click;
            this.buttonBoxCTLStop.Click              += buttonBoxCTLStop_Click;
            this.buttonBoxCTLPrev.Click              += buttonBoxCTLPrev_Click;
            this.buttonBoxCTLNext.Click              += buttonBoxCTLNext_Click;
            this.buttonBoxCTLRepeat.Click            += buttonBoxCTLRepeat_Click;
            this.buttonBoxCTLPlayList.Click          += buttonBoxCTLPlayList_Click;
            this.progressBarTXSeek.MouseDown         += progressBarTXSeek_MouseDown;
            this.progressBarTXSeek.MouseMove         += progressBarTXSeek_MouseMove;
            this.sliderControlEXVolume.ValueChanged  += sliderControlEXVolume_ValueChanged;

            this.player.MediaOpened                  += player_MediaOpened;
            this.player.MediaEnded                   += player_MediaEnded;
            this.player.MediaFailed                  += player_MediaFailed;

            SetConfigData();
        }

        #region Constants

        /// <summary>
        /// RepeatMode takes NONE, REPEATLIST or REPEATFILE, and PlayMode takes REVERSE or FORWARD;
        /// the values are distinct, so a mode stored in the wrong field matches no case.
        /// </summary>
        const int NONE      = 400;
        const int REPEATFILE= 401;
        const int REPEATLIST= 402;
        const int REVERSE   = 403;
        const int FORWARD   = 404;

        #endregion

        #region Interface variables

        /// <summary>
        /// Set on a left mouse-down over the seek bar while playing; it gates seeking during mouse
        /// moves.
        /// </summary>
        private bool  isMPressed;
        /// <summary>
        /// Together with isPaused this encodes three states: stopped (false, false), playing (true,
        /// false) and paused (true, true), which buttonBoxCTLPlayPause_Click branches on.
        /// </summary>
        private bool  isPlaying;
        private bool  isPaused;
        /// <summary>
        /// Index into FileList of the current file; it can be -1 when filename is not in the list,
        /// or equal to FileList.Count after the last file ends with repeat off.
        /// </summary>
        private int   fPos;
        private bool  ismuted;
        private int   volume;

        #endregion

        #region Class variables

        private MediaPlayer player = new MediaPlayer();
        /// <summary>
        /// Local copy of the playlist control's FilesList, rebuilt by ListUpdated when the playlist
        /// reports a change.
        /// </summary>
        private List<string> FileList = new List<string>();
        private List<string> TempFileList = new List<string>();
        private string filename = "";
        private int    RepeatMode = NONE;
        private int    PlayMode = FORWARD;
        /// <summary>
        /// Total length taken from NaturalDuration in player_MediaOpened; cduration holds the
        /// latest position read in UpdateMediaStatus.
        /// </summary>
        private Duration sduration = new Duration();
        private Duration cduration = new Duration();
        /// <summary>
        /// Formatted total length plus " / ", for example "03:05 / " or "01:02:03 / "; its length
        /// tells UpdateMediaStatus whether to show hours.
        /// </summary>
        private string   stm = "";
        /// <summary>
        /// Created or opened under HKEY_CURRENT_USER when the control is constructed and kept open;
        /// SetConfigData reads it and SetKeyValues writes it.
        /// </summary>
        private RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\Brightwave Labs\Photo Play\Audio Player");

        #endregion

        #region Interface Routines

        /// <summary>
        /// Raised from the slider handler with the new volume on the 0 to 100 slider scale.
        /// </summary>
        public event VolumeEXChangedEventHandler VolumeEXChanged;
        protected virtual void OnVolumeEXChanged(VolumeEXChangedEventArgs e)
        {
            if(VolumeEXChanged != null)
                VolumeEXChanged(this, e);
        }

        /// <summary>
        /// The setter stores the value and moves the slider; the player's volume changes through
        /// the slider's ValueChanged handler, not here.
        /// </summary>
        public int Volume { get { return (volume); } set { volume = value; this.sliderControlEXVolume.Value = value; } }
        /// <summary>
        /// Setting the property pushes the state straight to the player through SetMuteState.
        /// </summary>
        public bool  isMuted { get { return (ismuted); } set { ismuted = value; SetMuteState(); } }

        // Playlist description

        public string FolderPath
        {
            // No storage of its own: the path lives in the playlist control and this property
            // forwards to it, as do SubFolders, DialogSize and DialogLocation.
            get { return (this.playListCTLView.FolderPath); }
            set { this.playListCTLView.FolderPath = value; }
        }

        public bool SubFolders { get { return (this.playListCTLView.SubFolders); } set { this.playListCTLView.SubFolders = value; } }

        public Size DialogSize{ get { return (this.playListCTLView.DialogSize);} set { this.playListCTLView.DialogSize = value; } }
        public Point DialogLocation { get { return (this.playListCTLView.DialogLocation); } set { this.playListCTLView.DialogLocation = value; } }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The designer loads FilesList from resources and sets isListUpdated to true; copying the
        /// list here and picking its first entry prepares playback without starting it.
        /// </summary>
        private void AudioControlEX_Load(object sender, EventArgs e)
        {
            if (this.playListCTLView.FilesList.Count > 0)
            {
                FileList.AddRange(this.playListCTLView.FilesList);
                FileList.TrimExcess();

                if (FileList.Count > 0)
                {
                    filename = FileList[0];
                }

                // Clearing the flag keeps the first timer tick from rebuilding the list that was
                // just copied.
                this.playListCTLView.isListUpdated = false;
            }


            // Hidden to match the 90-pixel height set in the constructor.
            this.playListCTLView.Hide();
        }


        private void SetConfigData()
        {
            // Set volume

            try
            {
                // SetKeyValues stores every value as a string, so the volume is parsed; a missing
                // value makes the cast yield null, int.Parse throws, and the default of 25
                // applies.
                this.volume = int.Parse((string)this.regKey.GetValue("Volume"));
            }
            catch
            {
                this.volume = 25;
            }
            try
            {
                // Convert.ToBoolean reads the "True"/"False" text that bool.ToString wrote and
                // returns false for a missing (null) value; other text throws and falls back to
                // false.
                this.ismuted = Convert.ToBoolean(this.regKey.GetValue("Mute"));
            }
            catch
            {
                this.ismuted = false;
            }

            // Not guarded: a missing value leaves FolderPath null.
            this.FolderPath = (string)this.regKey.GetValue("FolderPath");
            this.SubFolders = Convert.ToBoolean(this.regKey.GetValue("SubFolder"));
            string[] wh, xy;

            try
            {
                // Stored as "WIDTHxHEIGHT", for example "310x375", which splits into "310" and
                // "375"; a missing or malformed value throws and the 310 by 375 default is used.
                wh = ((string)this.regKey.GetValue("FEXSize")).Split(new char[] { 'x' });
                this.DialogSize = new Size(int.Parse(wh[0]), int.Parse(wh[1]));
            }
            catch
            {
                this.DialogSize = new Size(310, 375);
            }

            try
            {
                xy = ((string)this.regKey.GetValue("FEXLocation")).Split(new char[] { 'x' });
                this.DialogLocation = new Point(int.Parse(xy[0]), int.Parse(xy[1]));
            }
            catch
            {
                // Centres the dialog over the control. During construction Left and Top are 0,
                // width is 250 and height 90, so with the default 310 by 375 size this gives (250
                // - 310) / 2 = -30 and (90 - 375) / 2 = -142.
                this.DialogLocation = new Point(this.Left + ((this.Width - this.DialogSize.Width) / 2), this.Top + ((this.Height - this.DialogSize.Height) / 2));

                // Each negative coordinate is replaced by 0 and positive ones are kept, so the
                // example above becomes (0, 0).
                if (this.DialogLocation.X < 0 || this.DialogLocation.Y < 0)
                {
                    Point p = new Point(0, 0);

                    if (this.DialogLocation.X > 0) p.X = this.DialogLocation.X;
                    if (this.DialogLocation.Y > 0) p.Y = this.DialogLocation.Y;

                    this.DialogLocation = p;
                }
            }


            // The player volume is set from this slider value each time a file opens, in
            // player_MediaOpened.
            this.sliderControlEXVolume.Value = this.volume;
        }

        /// <summary>
        /// Writes settings back in the same string formats SetConfigData parses, then closes the
        /// player and sets it to null, so no player call may follow handle destruction.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            SetKeyValues("Volume",    this.volume.ToString());
            SetKeyValues("Mute",      this.ismuted.ToString());
            SetKeyValues("FolderPath", this.FolderPath);
            SetKeyValues("SubFolder", this.SubFolders.ToString());
            SetKeyValues("FEXSize",   string.Format("{0}x{1}", this.DialogSize.Width, this.DialogSize.Height));
            SetKeyValues("FEXLocation", string.Format("{0}x{1}", this.DialogLocation.X, this.DialogLocation.Y));

            this.player.Close();
            this.player = null;

            // Forces a blocking generation-2 collection and then waits for pending finalizers to
            // finish.
            GC.Collect(2, GCCollectionMode.Forced);
            GC.WaitForPendingFinalizers();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Process process = Process.GetCurrentProcess();
            string pname = process.ProcessName ;
            process.Dispose();

            if (pname != "Photo Play")
            {
                Font font = new Font("Verdana", 6.5F);
                SizeF s = e.Graphics.MeasureString("© Brightwave Labs",
                                                   font);
                SolidBrush sb = new SolidBrush(Color.Black);

                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                // The text's right edge sits 8 pixels inside the client area: x = ClientSize.Width
                // - measured width - 8, y = 0.
                e.Graphics.DrawString("© Brightwave Labs", font,
                                       sb, new PointF(this.ClientSize.Width - s.Width - 8, 0));
                // Font and brush are created on each paint and released here.
                font.Dispose();
                sb.Dispose();
            }
        }

        #endregion

        #region Mute

        private void SetMuteState()
        {
            this.player.IsMuted = ismuted;
        }

        #endregion

        #region Controls event handlers

        /// <summary>
        /// Branches on the three states. From stopped it takes the playlist's current file if none
        /// is set, opens it and plays. When FileList has an entry at fPos, UpdateFilePosition then
        /// closes and reopens FileList[fPos], so that entry is what plays and the playlist
        /// highlight follows it.
        /// </summary>
        private void buttonBoxCTLPlayPause_Click(object sender, EventArgs e)
        {
            if (!isPlaying && !isPaused)
            {
                if (filename == "" && playListCTLView.curFile != "")
                {
                    filename = playListCTLView.curFile;
                }

                if (filename != "")
                {
                    // Uri needs an absolute path here; a relative one throws UriFormatException.
                    System.Uri fileuri = new System.Uri(filename);

                    player.Open(fileuri);
                    player.Play();

                    isPlaying = true;
                    isPaused  = false;

                    imageTextCTLFileName.ImageText = Path.GetFileNameWithoutExtension(new FileInfo(filename).Name);
                    buttonBoxCTLPlayPause.Image = AudioPlayer.Properties.Resources.Pause;

                    UpdateFilePosition();
                }
            }
            else if (isPlaying && !isPaused)
            {
                // Playing to paused; the next click takes the branch below and resumes from the
                // same position.
                player.Pause();
                buttonBoxCTLPlayPause.Image = AudioPlayer.Properties.Resources.Play;
                isPaused = true;
            }
            else if (isPlaying && isPaused)
            {
                player.Play();
                buttonBoxCTLPlayPause.Image = AudioPlayer.Properties.Resources.Pause;
                isPaused = false;
            }
        }

        /// <summary>
        /// MediaPlayer.Stop rewinds to the start, so UpdateMediaStatus shows 00:00 and an empty
        /// seek bar. filename is kept unless the list is empty, so Play restarts the same file.
        /// </summary>
        private void buttonBoxCTLStop_Click(object sender, EventArgs e)
        {
            player.Stop();

            isPlaying = false;
            isPaused  = false;

            UpdateMediaStatus();
            buttonBoxCTLPlayPause.Image = AudioPlayer.Properties.Resources.Play;

            if (FileList.Count == 0) // Reset if playlist is empty.
            {
                ResetMediaStatus();
            }
        }

        private void sliderControlEXVolume_ValueChanged(object sender, EventArgs e)
        {
            // The slider runs 0 to 100 (designer Maximum) and MediaPlayer.Volume 0 to 1, so 25
            // becomes 0.25.
            player.Volume = this.sliderControlEXVolume.Value / 100f;

            this.volume   = this.sliderControlEXVolume.Value;

            OnVolumeEXChanged(new VolumeEXChangedEventArgs(this.volume));
        }

        /// <summary>
        /// Cycles NONE to REPEATLIST to REPEATFILE and back to NONE, changing image and tooltip
        /// together.
        /// </summary>
        private void buttonBoxCTLRepeat_Click(object sender, EventArgs e)
        {
            switch (RepeatMode)
            {
                case NONE:
                    
                    RepeatMode = REPEATLIST;
                    buttonBoxCTLRepeat.Image   = AudioPlayer.Properties.Resources.RepeatG;
                    toolTipAudioControl.SetToolTip(buttonBoxCTLRepeat, "Repeat List");
                    
                    break;

                case REPEATLIST:

                    RepeatMode = REPEATFILE;
                    buttonBoxCTLRepeat.Image = AudioPlayer.Properties.Resources.RepeatR;
                    toolTipAudioControl.SetToolTip(buttonBoxCTLRepeat, "Repeat File");

                    break;

                case REPEATFILE:

                    RepeatMode = NONE;
                    buttonBoxCTLRepeat.Image   = AudioPlayer.Properties.Resources.Repeat;
                    toolTipAudioControl.SetToolTip(buttonBoxCTLRepeat, "Repeat None");

                    break;
            }
        }

        /// <summary>
        /// FORWARD tells player_MediaFailed to skip further ahead if this file fails. At the last
        /// index nothing happens: with three files and fPos = 2 the click is ignored.
        /// </summary>
        private void buttonBoxCTLNext_Click(object sender, EventArgs e)
        {
            PlayMode = FORWARD;

            if (fPos < FileList.Count - 1)
            {
                fPos++;
                UpdateFilePosition();
            }
        }

        /// <summary>
        /// REVERSE makes player_MediaFailed step backward past failing files; at index 0 the click
        /// is ignored.
        /// </summary>
        private void buttonBoxCTLPrev_Click(object sender, EventArgs e)
        {
            PlayMode = REVERSE;

            if (fPos > 0)
            {
                fPos--;
                UpdateFilePosition();
            }
        }

        private void progressBarTXSeek_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && isPlaying)
            {
                isMPressed = true;
                // The seek bar's value is in seconds, because player_MediaOpened sets Maximum to
                // the total seconds and UpdateMediaStatus writes the position in seconds.
                player.Position = TimeSpan.FromSeconds(this.progressBarTXSeek.Value);
            }
        }

        private void progressBarTXSeek_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && isMPressed && isPlaying)
            {
                player.Position = TimeSpan.FromSeconds(this.progressBarTXSeek.Value);
            }
        }

        #endregion

        #region Player Timer event

        /// <summary>
        /// The list is refreshed before selections are handled, so the fPos lookup in
        /// NewFileSelected searches the current list. isFileSelected is cleared in each branch so a
        /// selection is acted on once: a different file starts fresh, the same file restarts.
        /// </summary>
        private void timerAudioControl_Tick(object sender, EventArgs e)
        {
            if (this.playListCTLView.isListUpdated)
            {
                ListUpdated();
                this.playListCTLView.isListUpdated = false;
            }

            if (playListCTLView.curFile != "" && filename == "")
            {
                filename = playListCTLView.curFile;
            }

            if (playListCTLView.curFile != filename &&  playListCTLView.isFileSelected)
            {
                filename = playListCTLView.curFile;
                playListCTLView.isFileSelected = false;
                NewFileSelected();
            }
            else if (playListCTLView.curFile == filename && playListCTLView.isFileSelected)
            {
                playListCTLView.isFileSelected = false;
                FileReSelected();
            }

            if (isPlaying)
            {
                UpdateMediaStatus();
            }
        }

        #endregion

        #region Media Control Routines

        /// <summary>
        /// Clears the current file and both text lines; the next Play then takes the playlist's
        /// current file.
        /// </summary>
        private void ResetMediaStatus()
        {
            filename = "";
            this.imageTextCTLFileName.ImageText = "";
            this.imageTextCTLDuration.ImageText = "";
        }

        /// <summary>
        /// Central step for navigation: guards against an empty list and against fPos past the end
        /// (for example fPos = Count after the last file ended), then plays FileList[fPos] and
        /// moves the playlist highlight to it.
        /// </summary>
        private void UpdateFilePosition()
        {
            if (FileList.Count > 0 && fPos < FileList.Count)
            {
                filename = FileList[fPos];
                NewFileSelected();
                playListCTLView.UpdateSelectedIndex(fPos);
            }
        }

        /// <summary>
        /// Rebuilds FileList and keeps the current file when it survives, recomputing its index;
        /// otherwise it selects the first entry. Example: list [a, b, c] with filename b gives fPos
        /// 1; if the list becomes [c, d], filename turns to c and fPos to 0. Playback is not
        /// started here.
        /// </summary>
        private void ListUpdated()
        {
            this.FileList.Clear();
            this.FileList.TrimExcess();
            this.FileList.AddRange(this.playListCTLView.FilesList);
            
            if (FileList.Count > 0)
            {
                if (!FileList.Contains(filename))
                {
                    filename = FileList[0];
                    fPos = 0;
                }
                else
                    fPos = FileList.FindIndex(0, delegate(string item) { return (item == filename); });
            }
            else
                fPos = 0;
        }

        private void NewFileSelected()
        {
            // Start resets the timer's interval, so the next tick comes a full 250 ms after the
            // new file begins.
            timerAudioControl.Stop();
            player.Close();
            
            // FindIndex returns -1 when filename is not in FileList, and a later Next then moves
            // to index 0.
            fPos = FileList.FindIndex(0, delegate(string item) { return (item == filename); });
            imageTextCTLFileName.ImageText = Path.GetFileNameWithoutExtension(new FileInfo(filename).Name);
            System.Uri fileuri  = new System.Uri(filename);

            player.Open(fileuri);

            // The stored mute state is applied again after each Open.
            if (ismuted)
            {
                this.player.IsMuted = true;
            }

            player.Play();
            buttonBoxCTLPlayPause.Image = AudioPlayer.Properties.Resources.Pause;
            isPlaying = true;
            isPaused = false;

            timerAudioControl.Start();
        }

        /// <summary>
        /// Restarts the current file from the beginning; the timer is paused around the restart as
        /// in NewFileSelected.
        /// </summary>
        private void FileReSelected()
        {
            timerAudioControl.Stop();

            player.Stop();
            
            if (ismuted)
            {
                this.player.IsMuted = true;
            }

            // Source is null before any Open or after Close; the file is then opened again. Either
            // way the state is set to playing, also after Stop or Pause.
            if (player.Source == null)
            {
                imageTextCTLFileName.ImageText = Path.GetFileNameWithoutExtension(new FileInfo(filename).Name);
                System.Uri fileuri = new System.Uri(filename);

                player.Open(fileuri);
            }
            buttonBoxCTLPlayPause.Image = AudioPlayer.Properties.Resources.Pause;
            isPlaying = true;
            isPaused = false;
            
            player.Play();
            timerAudioControl.Start();
        }

        /// <summary>
        /// Builds the total-length prefix once per file. A 3 min 5 s track gives "03:05 / 00:00"; 1
        /// h 2 min 3 s gives "01:02:03 / 00:00:00". Media with no time span leaves stm and the seek
        /// range unchanged.
        /// </summary>
        private void player_MediaOpened(object sender, EventArgs args)
        {
            sduration = player.NaturalDuration;

            if (sduration.HasTimeSpan)
            {
                PlayMode = FORWARD;
                if (sduration.TimeSpan.Hours > 0)
                {
                    stm = string.Format("{0:00}:{1:00}:{2:00} / ", sduration.TimeSpan.Hours, sduration.TimeSpan.Minutes, sduration.TimeSpan.Seconds);
                    imageTextCTLDuration.ImageText = stm + "00:00:00";
                }
                else
                {
                    stm = string.Format("{0:00}:{1:00} / ", sduration.TimeSpan.Minutes, sduration.TimeSpan.Seconds);
                    imageTextCTLDuration.ImageText = stm + "00:00";
                }
                
                player.Volume = this.sliderControlEXVolume.Value / 100F;
                // The seek range is the whole number of seconds, so a 185.7 s track gets a Maximum
                // of 185.
                progressBarTXSeek.Maximum = (int)sduration.TimeSpan.TotalSeconds;
                PlayMode = FORWARD;
            }
        }

        /// <summary>
        /// Repeat off: advance, and past the end stop. With three files, ending at fPos 2 gives 3,
        /// so playback stops and fPos stays 3; the Play button then reopens filename. REPEATFILE
        /// replays the same file; REPEATLIST wraps 3 back to 0.
        /// </summary>
        private void player_MediaEnded(object sender, EventArgs args)
        {
            if (RepeatMode == NONE)
            {
                fPos++;

                if (fPos >= FileList.Count)
                {
                    fPos = FileList.Count;
                    player.Stop();
                    isPlaying = false;
                    UpdateMediaStatus();
                    buttonBoxCTLPlayPause.Image = AudioPlayer.Properties.Resources.Play;
                }
                else
                    UpdateFilePosition();
            }
            else if (RepeatMode == REPEATFILE)
            {
                player.Stop();
                player.Play();
            }
            else if (RepeatMode == REPEATLIST)
            {
                fPos++;
                
                if (fPos >= FileList.Count)
                    fPos = 0;
                
                UpdateFilePosition();
            }
        }

        /// <summary>
        /// Handled only when no duration is known; the failing file is skipped in the direction of
        /// the last navigation. With [a, bad, c], Next from a fails at 1 and plays c at 2; Prev
        /// from c fails at 1 and plays a at 0. MediaOpened resets PlayMode to FORWARD, so later
        /// failures skip forward.
        /// </summary>
        private void player_MediaFailed(object sender, ExceptionEventArgs args)
        {
            if (!player.NaturalDuration.HasTimeSpan)
            {
                if (PlayMode == FORWARD)
                {
                    fPos++;
                    // Past the end the list wraps only with REPEATLIST; otherwise playback stops
                    // and the display is cleared.
                    if (fPos >= FileList.Count && RepeatMode == REPEATLIST)
                    {
                        fPos = 0;
                        UpdateFilePosition();
                    }
                    else if (fPos >= FileList.Count)
                    {
                        player.Stop();
                        isPlaying = false;
                        isPaused = false;
                        ResetMediaStatus();
                        buttonBoxCTLPlayPause.Image = AudioPlayer.Properties.Resources.Play;
                    }
                    else
                        UpdateFilePosition();
                }
                else
                {
                    fPos--;

                    if (fPos < 0)
                    {
                        fPos = 0;
                        player.Stop();
                        isPlaying = false;
                        isPaused = false;
                        ResetMediaStatus();
                        buttonBoxCTLPlayPause.Image = AudioPlayer.Properties.Resources.Play;
                    }
                    else
                        UpdateFilePosition();
                }
            }
        }

        /// <summary>
        /// Formats the position like the total. With stm "03:05 / " and a position of 72 s the text
        /// is "03:05 / 01:12" and the seek bar value is 72, seconds truncated.
        /// </summary>
        private void UpdateMediaStatus()
        {
            cduration = player.Position;

            if (cduration.HasTimeSpan)
            {
                // "hh:mm:ss / " is 11 characters and "mm:ss / " is 8, so a length above 8 means
                // the total had hours; an empty stm means no duration was known.
                if (stm.Length > 8) // An hr.
                {
                    imageTextCTLDuration.ImageText = string.Format("{0}{1:00}:{2:00}:{3:00}",
                                                                   stm,
                                                                   cduration.TimeSpan.Hours,
                                                                   cduration.TimeSpan.Minutes,
                                                                   cduration.TimeSpan.Seconds);
                }
                else if (stm.Length > 0)
                {
                    imageTextCTLDuration.ImageText = string.Format("{0}{1:00}:{2:00}",
                                                                   stm,
                                                                   cduration.TimeSpan.Minutes,
                                                                   cduration.TimeSpan.Seconds);
                }
                else
                {
                    imageTextCTLDuration.ImageText = "";
                }

                progressBarTXSeek.Value = (int)cduration.TimeSpan.TotalSeconds;
            }
        }


        /// <summary>
        /// The playlist view sits at y = 90 and is 110 high, so 200 shows it in full and 90 hides
        /// it.
        /// </summary>
        private void buttonBoxCTLPlayList_Click(object sender, EventArgs e)
        {
            if (playListCTLView.Visible)
            {
                playListCTLView.Hide();
                this.Height   = 90;
            }
            else
            {
                this.Height = 200;
                playListCTLView.Show();
            }
        }




        #endregion

        #region Class Utility

        /// <summary>
        /// Writes the value as a string; if that throws, an empty string is written instead, and a
        /// failure of that second write propagates to the caller.
        /// </summary>
        private void SetKeyValues(string key, string keyvalue)
        {
            try
            {
                this.regKey.SetValue(key, keyvalue);
            }
            catch
            {
                this.regKey.SetValue(key, "");
            }
        }

        #endregion        
    }
}
