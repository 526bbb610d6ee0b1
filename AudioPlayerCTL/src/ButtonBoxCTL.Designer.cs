using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AudioPlayerCTL {
    partial class ButtonBoxCTL {
        private IContainer components = null;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            if(disposing) { image.Dispose(); bmp.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            SuspendLayout();
            
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            DoubleBuffered = true;
            Margin = new System.Windows.Forms.Padding(0);
            Name = "ButtonBoxCTL";
            Size = new Size(32, 32);
            
            ResumeLayout(false);
        }
    }
}
