/*
 * Renders a text string into a bitmap and paints it vertically centred at a horizontal offset,
 * scrolling it back and forth when it is wider than the control. OnPaint builds the bitmap through
 * CreateImage only when the text differs from the last one drawn. CreateImage measures and draws
 * the text, crops empty columns on the right with TrimImage, then starts or stops the timer. Each
 * tick moves the offset one pixel, and MarqueeImage reverses direction with a two-second pause
 * when either end of the text reaches the matching edge. Setting ImageText resets the offset and
 * delays the first step by three seconds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AudioPlayerCTL {
    partial class ImageTextCTL : UserControl {
        private const int FORWARD = 600;
        private const int BACKWARD = 601;

        private string imagetext = "";
        private Font imagefont = new Font("Microsoft Sans Serif", 8);
        private Color imagetextcolor = Color.Black;

        private bool enablemarquee;

        /// <summary>
        /// Text used for the current bitmap. Comparing against it keeps OnPaint from redrawing the
        /// bitmap on every repaint.
        /// </summary>
        private string iText = "";
        /// <summary>
        /// Left edge of the text bitmap in client coordinates. It goes negative while scrolling.
        /// </summary>
        private int x = 2;
        private SizeF fontsize;
        private Bitmap image;

        private int[] direct = { FORWARD, BACKWARD };
        private int x1, y1, direction;

        public ImageTextCTL() {
            InitializeComponent();
            
            // Placeholder sized to the client area, so painting and StartMarquee have a bitmap
            // before any text is set. It is no wider than the client, so it cannot start the
            // marquee.
            image = new Bitmap(ClientSize.Width, ClientSize.Height);
            direction = BACKWARD;
        }

        public bool EnableMarquee {
            get { return enablemarquee; }
            set {
                enablemarquee = value;
                StartMarquee();
            }
        }
        
        public Color ImageTextColor {
            get { return imagetextcolor; }
            set {
                imagetextcolor = value;
            }
        }

        public Font ImageFont {
            get { return imagefont; }
            set {
                imagefont = value;
            }
        }

        public string ImageText {
            get { return imagetext; }
            set {
                imagetext = value;

                UpdateImageText();
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            // A new non-empty text rebuilds the bitmap. Empty text draws only a rectangle outline
            // in the background colour.
            if(imagetext != "" && imagetext != iText) {
                iText = imagetext;

                CreateImage();
                e.Graphics.DrawImage(image, x, (ClientSize.Height - image.Height) / 2 + 2);
            } else if(imagetext == "") {
                using(Pen pen = new Pen(BackColor)) {
                    e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width, ClientSize.Height);
                }
            } else {
                e.Graphics.DrawImage(image, x, (ClientSize.Height - image.Height) / 2 + 2);
            }
        }

        private void CreateImage() {
            Graphics g = CreateGraphics();
            fontsize = g.MeasureString(imagetext, imagefont);
            g.Dispose();
            // Sizes are truncated, so a measured width of 57.8 gives a 57 pixel bitmap.
            x1 = (int)fontsize.Width;
            y1 = (int)fontsize.Height;

            image.Dispose();
            image = new Bitmap(x1, y1);
            g = Graphics.FromImage(image);
            
            // With the designer's transparent background, unused pixels keep alpha 0, which
            // TrimImage treats as empty. An opaque BackColor leaves nothing to trim.
            g.Clear(BackColor);
            SolidBrush br = new SolidBrush(imagetextcolor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            g.DrawString(imagetext,
                imagefont, br, new PointF(0, 0));
            g.Dispose();
            br.Dispose();

            TrimImage();

            // The marquee runs only when scrolling is enabled and the trimmed text is wider than
            // the control.
            if(image.Width > ClientSize.Width && enablemarquee == true) {
                timerImageText.Start();
            } else {
                timerImageText.Stop();
            }
        }

        private void UpdateImageText() {
            x = 0;
            direction = BACKWARD;
            // The next tick waits three seconds, so new text is shown at rest from its start
            // before it moves. The tick handler then restores 25 ms steps.
            timerImageText.Interval = 3000;
            Invalidate();
        }
        
        private void StartMarquee() {
            if(enablemarquee && image.Width > ClientSize.Width) {
                timerImageText.Start();
            } else {
                timerImageText.Stop();
            }
        }

        private void timerImageText_Tick(object sender, EventArgs e) {
            timerImageText.Interval = 25;
            MarqueeImage();
        }

        private void MarqueeImage() {
            if(direction == BACKWARD) {
                --x;
            } else if(direction == FORWARD) {
                ++x;
            }

            // Scroll limits: with a 100 pixel client and a 150 pixel image, x falls from 0 to -50,
            // where the right ends line up, then rises back to 0. At each limit the direction
            // flips and the next step waits two seconds.
            if(x <= ClientSize.Width - image.Width) {
                direction = FORWARD;
                timerImageText.Interval = 2000;
            } else if(x >= 0) {
                direction = BACKWARD;
                timerImageText.Interval = 2000;
            }

            Invalidate();
        }

        private void TrimImage() {
            List<int> end = new List<int>();
            
            BitmapData imageData = image.LockBits(new Rectangle(0, 0,
                image.Width, image.Height), ImageLockMode.ReadOnly,
                PixelFormat.Format32bppArgb);
            IntPtr ptrImage = imageData.Scan0;
            int bytesImage = Math.Abs(imageData.Stride) * image.Height;
            byte[] pixels = new byte[bytesImage];
            Marshal.Copy(ptrImage, pixels, 0, bytesImage);

            int j = 0;
            // Each pass scans one row's alpha bytes backwards from its last pixel, the row ending
            // at offset i, and records the column just past the first pixel that is not fully
            // transparent. For a 100 px image, a hit 10 pixels back records 90.
            for(int i = imageData.Stride; i <= pixels.Length; i += imageData.Stride) {
                j = i - 1;
                for(; j > i - imageData.Stride; j -= 4) {
                    if(pixels[j] != 0) {
                        end.Add(image.Width - (i - 1 - j) / 4);
                        break;
                    }
                }
            }
            
            image.UnlockBits(imageData);
            
            // The largest row end is the rightmost column holding any visible pixel, so the crop
            // keeps every row's ink.
            int xi = 0;
            foreach(int v in end) {
                if(xi < v) { xi = v; }
            }
            
            // Crops only when something visible was found and it ends before the right edge. A
            // wholly transparent image, or one inked to its last column, is left as is.
            if(xi > 0 && xi < image.Width) {
                // Drawing the full image at the origin into a narrower bitmap clips off the empty
                // columns on the right.
                Bitmap bmp = new Bitmap(xi, image.Height);
                Graphics g = Graphics.FromImage(bmp);
                g.DrawImage(image, 0, 0);
                g.Dispose();
                image.Dispose();
            
                image = new Bitmap(bmp);
                bmp.Dispose();
            }
        }
    }
}
