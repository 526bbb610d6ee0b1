using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AudioPlayerCTL {
    partial class ImageTextCTL {
        private IContainer components = null;
        private Timer timerImageText;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
            timerImageText = new Timer(components);
            SuspendLayout();
            
            timerImageText.Interval = 25;
            timerImageText.Tick += new EventHandler(timerImageText_Tick);
            
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            BackgroundImageLayout = ImageLayout.None;
            DoubleBuffered = true;
            Margin = new System.Windows.Forms.Padding(0);
            Name = "ImageTextCTL";
            Size = new Size(100, 20);
            
            ResumeLayout(false);
        }
    }
}
