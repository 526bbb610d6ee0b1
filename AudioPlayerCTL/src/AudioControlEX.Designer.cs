using System.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;

namespace AudioPlayerCTL
{
    partial class AudioControlEX : UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudioControlEX));
            this.timerAudioControl = new System.Windows.Forms.Timer(this.components);
            this.toolTipAudioControl = new System.Windows.Forms.ToolTip(this.components);
            this.buttonBoxCTLPlayList = new AudioPlayerCTL.ButtonBoxCTL();
            this.buttonBoxCTLRepeat = new AudioPlayerCTL.ButtonBoxCTL();
            this.buttonBoxCTLNext = new AudioPlayerCTL.ButtonBoxCTL();
            this.buttonBoxCTLStop = new AudioPlayerCTL.ButtonBoxCTL();
            this.buttonBoxCTLPlayPause = new AudioPlayerCTL.ButtonBoxCTL();
            this.buttonBoxCTLPrev = new AudioPlayerCTL.ButtonBoxCTL();
            this.sliderControlEXVolume = new AudioPlayerCTL.SliderControlEX();
            this.imageTextCTLDuration = new AudioPlayerCTL.ImageTextCTL();
            this.imageTextCTLFileName = new AudioPlayerCTL.ImageTextCTL();
            this.progressBarTXSeek = new AudioPlayerCTL.ProgressBarTX();
            this.playListCTLView = new AudioPlayerCTL.PlayListCTL();
            this.SuspendLayout();
            // 
            // timerAudioControl
            // 
            this.timerAudioControl.Enabled = true;
            this.timerAudioControl.Interval = 250;
            this.timerAudioControl.Tick += new System.EventHandler(this.timerAudioControl_Tick);
            // 
            // buttonBoxCTLPlayList
            // 
            this.buttonBoxCTLPlayList.AutoFit = true;
            this.buttonBoxCTLPlayList.BackColor = System.Drawing.Color.Transparent;
            this.buttonBoxCTLPlayList.GlowColor = System.Drawing.Color.Silver;
            this.buttonBoxCTLPlayList.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonBoxCTLPlayList.Image")));
            this.buttonBoxCTLPlayList.Location = new System.Drawing.Point(222, 68);
            this.buttonBoxCTLPlayList.Margin = new System.Windows.Forms.Padding(0);
            this.buttonBoxCTLPlayList.Name = "buttonBoxCTLPlayList";
            this.buttonBoxCTLPlayList.Size = new System.Drawing.Size(16, 16);
            this.buttonBoxCTLPlayList.TabIndex = 10;
            this.toolTipAudioControl.SetToolTip(this.buttonBoxCTLPlayList, "Play List");
            // 
            // buttonBoxCTLRepeat
            // 
            this.buttonBoxCTLRepeat.AutoFit = true;
            this.buttonBoxCTLRepeat.BackColor = System.Drawing.Color.Transparent;
            this.buttonBoxCTLRepeat.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonBoxCTLRepeat.GlowColor = System.Drawing.Color.Silver;
            this.buttonBoxCTLRepeat.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonBoxCTLRepeat.Image")));
            this.buttonBoxCTLRepeat.Location = new System.Drawing.Point(100, 68);
            this.buttonBoxCTLRepeat.Margin = new System.Windows.Forms.Padding(0);
            this.buttonBoxCTLRepeat.Name = "buttonBoxCTLRepeat";
            this.buttonBoxCTLRepeat.Size = new System.Drawing.Size(16, 16);
            this.buttonBoxCTLRepeat.TabIndex = 8;
            this.toolTipAudioControl.SetToolTip(this.buttonBoxCTLRepeat, "Repeat None");
            // 
            // buttonBoxCTLNext
            // 
            this.buttonBoxCTLNext.AutoFit = true;
            this.buttonBoxCTLNext.BackColor = System.Drawing.Color.Transparent;
            this.buttonBoxCTLNext.GlowColor = System.Drawing.Color.Silver;
            this.buttonBoxCTLNext.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonBoxCTLNext.Image")));
            this.buttonBoxCTLNext.Location = new System.Drawing.Point(74, 68);
            this.buttonBoxCTLNext.Margin = new System.Windows.Forms.Padding(0);
            this.buttonBoxCTLNext.Name = "buttonBoxCTLNext";
            this.buttonBoxCTLNext.Size = new System.Drawing.Size(16, 16);
            this.buttonBoxCTLNext.TabIndex = 7;
            this.toolTipAudioControl.SetToolTip(this.buttonBoxCTLNext, "Next");
            // 
            // buttonBoxCTLStop
            // 
            this.buttonBoxCTLStop.AutoFit = true;
            this.buttonBoxCTLStop.BackColor = System.Drawing.Color.Transparent;
            this.buttonBoxCTLStop.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonBoxCTLStop.GlowColor = System.Drawing.Color.Silver;
            this.buttonBoxCTLStop.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonBoxCTLStop.Image")));
            this.buttonBoxCTLStop.Location = new System.Drawing.Point(52, 68);
            this.buttonBoxCTLStop.Margin = new System.Windows.Forms.Padding(0);
            this.buttonBoxCTLStop.Name = "buttonBoxCTLStop";
            this.buttonBoxCTLStop.Size = new System.Drawing.Size(16, 16);
            this.buttonBoxCTLStop.TabIndex = 6;
            this.toolTipAudioControl.SetToolTip(this.buttonBoxCTLStop, "Stop");
            // 
            // buttonBoxCTLPlayPause
            // 
            this.buttonBoxCTLPlayPause.AutoFit = true;
            this.buttonBoxCTLPlayPause.BackColor = System.Drawing.Color.Transparent;
            this.buttonBoxCTLPlayPause.GlowColor = System.Drawing.Color.Silver;
            this.buttonBoxCTLPlayPause.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonBoxCTLPlayPause.Image")));
            this.buttonBoxCTLPlayPause.Location = new System.Drawing.Point(30, 68);
            this.buttonBoxCTLPlayPause.Margin = new System.Windows.Forms.Padding(0);
            this.buttonBoxCTLPlayPause.Name = "buttonBoxCTLPlayPause";
            this.buttonBoxCTLPlayPause.Size = new System.Drawing.Size(16, 16);
            this.buttonBoxCTLPlayPause.TabIndex = 5;
            this.toolTipAudioControl.SetToolTip(this.buttonBoxCTLPlayPause, "Play / Pause");
            // 
            // buttonBoxCTLPrev
            // 
            this.buttonBoxCTLPrev.AutoFit = true;
            this.buttonBoxCTLPrev.BackColor = System.Drawing.Color.Transparent;
            this.buttonBoxCTLPrev.GlowColor = System.Drawing.Color.Silver;
            this.buttonBoxCTLPrev.Image = ((System.Drawing.Bitmap)(resources.GetObject("buttonBoxCTLPrev.Image")));
            this.buttonBoxCTLPrev.Location = new System.Drawing.Point(8, 68);
            this.buttonBoxCTLPrev.Margin = new System.Windows.Forms.Padding(0);
            this.buttonBoxCTLPrev.Name = "buttonBoxCTLPrev";
            this.buttonBoxCTLPrev.Size = new System.Drawing.Size(16, 16);
            this.buttonBoxCTLPrev.TabIndex = 4;
            this.toolTipAudioControl.SetToolTip(this.buttonBoxCTLPrev, "Previous");
            // 
            // sliderControlEXVolume
            // 
            this.sliderControlEXVolume.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.sliderControlEXVolume.BackColor = System.Drawing.Color.Transparent;
            this.sliderControlEXVolume.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.sliderControlEXVolume.Cursor = System.Windows.Forms.Cursors.Hand;
            this.sliderControlEXVolume.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sliderControlEXVolume.Location = new System.Drawing.Point(130, 65);
            this.sliderControlEXVolume.Margin = new System.Windows.Forms.Padding(0);
            this.sliderControlEXVolume.Maximum = 100;
            this.sliderControlEXVolume.Name = "sliderControlEXVolume";
            this.sliderControlEXVolume.Size = new System.Drawing.Size(80, 18);
            this.sliderControlEXVolume.TabIndex = 17;
            this.sliderControlEXVolume.Value = 0;
            // 
            // imageTextCTLDuration
            // 
            this.imageTextCTLDuration.BackColor = System.Drawing.Color.Transparent;
            this.imageTextCTLDuration.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.imageTextCTLDuration.EnableMarquee = false;
            this.imageTextCTLDuration.ImageFont = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.imageTextCTLDuration.ImageText = "";
            this.imageTextCTLDuration.ImageTextColor = System.Drawing.Color.Black;
            this.imageTextCTLDuration.Location = new System.Drawing.Point(0, 26);
            this.imageTextCTLDuration.Margin = new System.Windows.Forms.Padding(0);
            this.imageTextCTLDuration.Name = "imageTextCTLDuration";
            this.imageTextCTLDuration.Size = new System.Drawing.Size(250, 20);
            this.imageTextCTLDuration.TabIndex = 15;
            // 
            // imageTextCTLFileName
            // 
            this.imageTextCTLFileName.BackColor = System.Drawing.Color.Transparent;
            this.imageTextCTLFileName.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.imageTextCTLFileName.EnableMarquee = true;
            this.imageTextCTLFileName.ImageFont = new System.Drawing.Font("Arial", 9.00F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.imageTextCTLFileName.ImageText = "";
            this.imageTextCTLFileName.ImageTextColor = System.Drawing.Color.Black;
            this.imageTextCTLFileName.Location = new System.Drawing.Point(5, 6);
            this.imageTextCTLFileName.Margin = new System.Windows.Forms.Padding(0);
            this.imageTextCTLFileName.Name = "imageTextCTLFileName";
            this.imageTextCTLFileName.Size = new System.Drawing.Size(240, 20);
            this.imageTextCTLFileName.TabIndex = 14;
            // 
            // progressBarTXSeek
            // 
            this.progressBarTXSeek.BackColor = System.Drawing.Color.Transparent;
            this.progressBarTXSeek.Cursor = System.Windows.Forms.Cursors.Hand;
            this.progressBarTXSeek.ForeColor = System.Drawing.Color.Black;
            this.progressBarTXSeek.Location = new System.Drawing.Point(5, 51);
            this.progressBarTXSeek.Maximum = 100;
            this.progressBarTXSeek.Name = "progressBarTXSeek";
            this.progressBarTXSeek.Opacity = 1F;
            this.progressBarTXSeek.SetValueOnClick = true;
            this.progressBarTXSeek.Size = new System.Drawing.Size(238, 8);
            this.progressBarTXSeek.TabIndex = 12;
            this.progressBarTXSeek.Value = 0F;
            // 
            // playListCTLView
            // 
            this.playListCTLView.BackColor = System.Drawing.Color.Transparent;
            this.playListCTLView.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.playListCTLView.curFile = "";
            this.playListCTLView.Cursor = System.Windows.Forms.Cursors.Default;
            this.playListCTLView.FilesList = ((System.Collections.Generic.List<string>)(resources.GetObject("playListCTLView.FilesList")));
            this.playListCTLView.FolderPath = "";
            this.playListCTLView.isFileSelected = false;
            this.playListCTLView.isListUpdated = true;
            this.playListCTLView.Location = new System.Drawing.Point(0, 90);
            this.playListCTLView.Margin = new System.Windows.Forms.Padding(0);
            this.playListCTLView.MaximumSize = new System.Drawing.Size(250, 110);
            this.playListCTLView.MinimumSize = new System.Drawing.Size(250, 110);
            this.playListCTLView.Name = "playListCTLView";
            this.playListCTLView.Size = new System.Drawing.Size(250, 110);
            this.playListCTLView.TabIndex = 16;
            // 
            // AudioControlEX
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.sliderControlEXVolume);
            this.Controls.Add(this.imageTextCTLDuration);
            this.Controls.Add(this.imageTextCTLFileName);
            this.Controls.Add(this.progressBarTXSeek);
            this.Controls.Add(this.buttonBoxCTLPlayList);
            this.Controls.Add(this.buttonBoxCTLRepeat);
            this.Controls.Add(this.buttonBoxCTLNext);
            this.Controls.Add(this.buttonBoxCTLStop);
            this.Controls.Add(this.buttonBoxCTLPlayPause);
            this.Controls.Add(this.buttonBoxCTLPrev);
            this.Controls.Add(this.playListCTLView);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AudioControlEX";
            this.Size = new System.Drawing.Size(250, 200);
            this.Load += new System.EventHandler(this.AudioControlEX_Load);
            this.ResumeLayout(false);
        }

        #endregion
        private ButtonBoxCTL buttonBoxCTLPrev;
        private ButtonBoxCTL buttonBoxCTLPlayPause;
        private ButtonBoxCTL buttonBoxCTLStop;
        private ButtonBoxCTL buttonBoxCTLNext;
        private Timer timerAudioControl;
        private ButtonBoxCTL buttonBoxCTLRepeat;
        private ButtonBoxCTL buttonBoxCTLPlayList;
        private ToolTip toolTipAudioControl;
        private ProgressBarTX progressBarTXSeek;
        private ImageTextCTL imageTextCTLFileName;
        private ImageTextCTL imageTextCTLDuration;
        private PlayListCTL playListCTLView;
        private SliderControlEX sliderControlEXVolume;
    }
}
