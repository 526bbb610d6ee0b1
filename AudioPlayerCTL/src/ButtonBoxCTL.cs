/*
 * Draws a bitmap centred in a small control and makes it act as a button that glows. Hovering, or
 * pressing with the left button, blends GlowColor into a second bitmap, and OnPaint shows that
 * bitmap instead of the plain image. The mouse handlers move a state code through the four
 * constants and call ButtonGlow before each repaint, so bmp must stay the same size as image; the
 * constructor and the Image setter create the two as a pair. While the left button is held, move
 * and leave are ignored, so the pressed look stays until release.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AudioPlayerCTL {
    partial class ButtonBoxCTL : UserControl {
        /// <summary>
        /// Codes for the mouse state held in mStatus. OnPaint draws the glow bitmap for the move
        /// and down codes and the plain image for any other code.
        /// </summary>
        protected const int BUTTONMOUSEDOWN = 300;
        protected const int BUTTONMOUSEUP = 301;
        protected const int BUTTONMOUSEMOVE = 302;
        protected const int BUTTONMOUSELEAVE = 303;

        private int mStatus = BUTTONMOUSELEAVE;

        private Color glowcolor = Color.Blue;

        /// <summary>
        /// True from a left-button press until the next button release. While it is set, hover and
        /// leave changes are skipped.
        /// </summary>
        private bool mdstatus;

        /// <summary>
        /// Scratch state for ButtonGlow, valid only between its LockBits and UnlockBits calls.
        /// </summary>
        private BitmapData BaseData;
        private BitmapData BmpData;
        private IntPtr ptrBase, ptrBmp;
        private int bytesBase, bytesBmp;
        private byte[] pixelsBase, pixelsBmp;

        /// <summary>
        /// Tinted copy of image. ButtonGlow rebuilds it, and Dispose releases it together with
        /// image.
        /// </summary>
        private Bitmap bmp;
        private Bitmap image;
        private bool autofit;

        public ButtonBoxCTL() {
            InitializeComponent();
            
            MouseDown += new MouseEventHandler(ButtonBoxCTL_MouseDown);
            MouseUp += new MouseEventHandler(ButtonBoxCTL_MouseUp);
            MouseMove += new MouseEventHandler(ButtonBoxCTL_MouseMove);
            MouseLeave += new EventHandler(ButtonBoxCTL_MouseLeave);
            
            if(image == null) {
                // Starts with blank bitmaps sized to the client area, 32 by 32 from the designer.
                // This gives painting, the Image setter and ButtonGlow bitmaps to work on before
                // any image is set.
                image = new Bitmap(ClientSize.Width, ClientSize.Height);
                bmp = new Bitmap(image.Width, image.Height);
                Invalidate();
            }
        }

        public Bitmap Image {
            get { return image; }
            set {
                // Works on a copy of the given bitmap. Remaking bmp at the new size keeps the two
                // matched. The bitmaps replaced are released.
                Bitmap old = image;
                image = new Bitmap(value);
                old.Dispose();
                bmp.Dispose();
                bmp = new Bitmap(image.Width, image.Height);
                if(autofit) { AutoFitControl(); }
                Invalidate();
            }
        }

        public bool AutoFit {
            get { return autofit; }
            set {
                // Fits before the flag is stored. When autofit is now true, the Width change below
                // raises OnResize, which refits and then repaints.
                if(value == true) { AutoFitControl(); }
                autofit = value;

                if(autofit) { ++Width; }
            }
        }
        
        public Color GlowColor {
            get { return glowcolor; }
            set {
                glowcolor = value;
                
                this.Invalidate();
            }
        }

        /// <summary>
        /// The extra pixels cover the border on both sides. With FixedSingle, a 24 by 24 image
        /// gives a 26 by 26 control.
        /// </summary>
        private void AutoFitControl() {
            int border = 0;
            if(BorderStyle == BorderStyle.FixedSingle) {
                border = 2;
            } else if(BorderStyle == BorderStyle.Fixed3D) {
                border = 4;
            }
            
            Width = image.Width + border;
            Height = image.Height + border;
        }
        
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            
            if(mStatus == BUTTONMOUSEMOVE) {
                // Centres the bitmap: a 24 pixel image in a 32 pixel client is drawn at offset 4.
                // A larger image gets a negative offset and is cropped evenly on both sides.
                e.Graphics.DrawImage(bmp, (ClientSize.Width - bmp.Width) / 2,
                    (ClientSize.Height - bmp.Height) / 2);
            } else if(mStatus == BUTTONMOUSEDOWN) {
                e.Graphics.DrawImage(bmp, (ClientSize.Width - bmp.Width) / 2,
                    (ClientSize.Height - bmp.Height) / 2);
            } else {
                if(image != null) {
                    e.Graphics.DrawImage(image, (ClientSize.Width - image.Width) / 2,
                        (ClientSize.Height - image.Height) / 2);
                }
            }
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);
            
            // With AutoFit on, any resize snaps the control back to the image size.
            if(autofit == true) { AutoFitControl(); }
            
            Invalidate();
        }

        private void ButtonBoxCTL_MouseDown(object sender, MouseEventArgs e) {
            if(e.Button == MouseButtons.Left) {
                mStatus = BUTTONMOUSEDOWN;
                mdstatus = true;

                // Pressing uses a lighter tint (40 percent glow) than hovering (60 percent).
                ButtonGlow(glowcolor, 0.4f);

                Invalidate();
            }
        }

        private void ButtonBoxCTL_MouseUp(object sender, MouseEventArgs e) {
            if(mdstatus == true) {
                // Returns to the plain image. The next mouse move over the control reapplies the
                // hover glow.
                mStatus = BUTTONMOUSELEAVE;
                mdstatus = false;

                Invalidate();
            }
        }

        private void ButtonBoxCTL_MouseMove(object sender, MouseEventArgs e) {
            // The glow is rebuilt only on entering the hover state, not on every move.
            if(mStatus != BUTTONMOUSEMOVE && mdstatus == false) {
                mStatus = BUTTONMOUSEMOVE;
                
                ButtonGlow(glowcolor, 0.6f);
                
                Invalidate();
            }
        }
        
        private void ButtonBoxCTL_MouseLeave(object sender, EventArgs e) {
            if(mStatus != BUTTONMOUSELEAVE && mdstatus == false) {
                mStatus = BUTTONMOUSELEAVE;

                Invalidate();
            }
        }

        private void ButtonGlow(Color gcol, float blend) {
            // Both bitmaps are locked as 32 bit ARGB with the same rectangle, which works because
            // bmp is always created at image's size. The bytes then run blue, green, red, alpha
            // for each pixel.
            BaseData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BmpData = bmp.LockBits(new Rectangle(0, 0, image.Width, image.Height),
                ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            
            ptrBase = BaseData.Scan0;
            ptrBmp = BmpData.Scan0;
            bytesBase = Math.Abs(BaseData.Stride) * image.Height;
            pixelsBase = new byte[bytesBase];
            bytesBmp = Math.Abs(BmpData.Stride) * image.Height;
            pixelsBmp = new byte[bytesBmp];

            Marshal.Copy(ptrBase, pixelsBase, 0, bytesBase);
            Marshal.Copy(ptrBmp, pixelsBmp, 0, bytesBmp);

            for(int i = 0; i < pixelsBase.Length; i += 4) {
                // Fully transparent pixels are skipped, so they keep whatever bmp already held,
                // which for a fresh bmp is transparent. Each colour channel is a linear mix: blue
                // 200 with glow blue 255 at blend 0.4 gives 200 × 0.6 + 255 × 0.4 = 222.
                if(pixelsBase[i + 3] != 0) {
                    pixelsBmp[i] = (byte)(pixelsBase[i] * (1 - blend) + gcol.B * blend);
                    pixelsBmp[i + 1] = (byte)(pixelsBase[i + 1] * (1 - blend) + gcol.G * blend);
                    pixelsBmp[i + 2] = (byte)(pixelsBase[i + 2] * (1 - blend) + gcol.R * blend);
                    pixelsBmp[i + 3] = pixelsBase[i + 3];
                }
            }

            // Writes the tinted bytes back before unlocking, since changes to the managed array
            // alone do not reach the bitmap.
            Marshal.Copy(pixelsBmp, 0, ptrBmp, bytesBmp);
            
            image.UnlockBits(BaseData);
            bmp.UnlockBits(BmpData);
        }
    }
}
