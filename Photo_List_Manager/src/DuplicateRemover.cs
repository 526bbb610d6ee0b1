/*
 * Shows a dialog that takes a list of photo paths, drops paths whose files no longer exist, and
 * then scans every pair of photos for duplicates. The scan starts once, at the first idle moment
 * after the form is shown. Basic mode matches photos that have equal dimensions and identical
 * 32bpp ARGB bytes. Advanced mode redraws both images to a shared working size and allows small
 * per-channel differences. Each duplicate found updates counters, a tooltip and a thumbnail list,
 * and message pumping lets the Abort button stop the loop. Callers set PhotoList and Advanced
 * before showing the form, then read DuplicateList and Count, which stay filled only when Update
 * is clicked.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using AudioPlayerCTL;

namespace Photo_List_Manager
{
    public class DuplicateRemover : System.Windows.Forms.Form
    {
        /// <summary>
        /// Paths to scan. The setter stores the caller's list itself, so the Load handler's
        /// removals of missing files also change the caller's list.
        /// </summary>
        private List<String> photolist = new List<String>();
        /// <summary>
        /// Paths judged duplicates, in the order found. A path is only ever added as a later
        /// candidate j, so the first photo in the list is never added.
        /// </summary>
        private List<String> duplicatelist = new List<String>();
        /// <summary>
        /// Image list behind the duplicates list view. Each duplicate adds one 90x90 thumbnail, and
        /// its list item points at that newest index.
        /// </summary>
        private ImageList imagelist = new ImageList();
        /// <summary>
        /// Primary screen working area, read when the form is constructed and used to keep the
        /// expanded form on screen.
        /// </summary>
        private Rectangle mres = Screen.PrimaryScreen.WorkingArea;
        private bool advanced;
        /// <summary>
        /// Photo count after missing files are dropped. The progress maximums and the percentage
        /// divisor assume it equals photolist.Count.
        /// </summary>
        private int PhotoCount;
        /// <summary>
        /// Stays 0 unless Update is clicked, and ClearData resets it.
        /// </summary>
        private int count;
        /// <summary>
        /// Set by the Abort button while a scan pumps messages. Both scan loops poll it, and
        /// ProcessScan closes the form once it is set.
        /// </summary>
        private bool Abort;
        private IContainer components;
        private Label labelPhotoList;

        public DuplicateRemover()
        {
            InitializeComponent();
            // The form starts collapsed: the list panel is hidden and its height plus a 10 pixel
            // gap is removed, which labelFiles_Click adds back when expanding.
            panelDList.Hide();
            this.Height -= panelDList.Height + 10;
            buttonUpdate.Visible = false;
            labelZero.Visible = false;
            imagelist.ImageSize = new Size(90, 90);
            imagelist.ColorDepth = ColorDepth.Depth32Bit;
            listViewEXDuplicates.LargeImageList = imagelist;
        }

        public List<String> PhotoList
        {
            set
            {
                this.photolist = value;
            }
        }

        public List<String> DuplicateList
        {
            get
            {
                return duplicatelist;
            }
        }

        public int Count
        {
            get
            {
                return count;
            }
        }

        public bool Advanced
        {
            set
            {
                this.advanced = value;
            }
        }

        /// <summary>
        /// Removes missing paths in place. i advances only when nothing was removed, so the element
        /// that shifts into slot i is also checked.
        /// </summary>
        private void DuplicateRemover_Load(object sender, EventArgs e)
        {
            int i = 0;
            while (i < photolist.Count)
            {
                if (!File.Exists(photolist[i])) photolist.RemoveAt(i);
                else i++;
            }
            photolist.TrimExcess();

            //total photos
            PhotoCount = photolist.Count;            
            // Each label's Tag holds its fixed caption, and the counts are formatted after it.
            labelPhotoList.Text = string.Format("{0} ({1}/0)", labelPhotoList.Tag, PhotoCount);            
            labelDuplicates.Text = labelDuplicates.Tag + " (0)";
            
            //labelmode text
            if (advanced) labelMode.Text = "Advanced Compare";
            else labelMode.Text = "Basic Compare";

            //progressbar maximum
            progressBarTXPhotoList.Maximum = PhotoCount;
            // Both bars share the maximum PhotoCount. The duplicate bar's value is the running
            // duplicate count, which stays below it because the first photo is never a candidate.
            progressBarTXDuplicates.Maximum = PhotoCount;        
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Deferring the scan to the first Application.Idle lets the window paint before the
            // long loop begins.
            Application.Idle += new EventHandler(ProcessScan);
        }

        private void ProcessScan(object sender, EventArgs args)
        {
            // Unsubscribes first so the scan runs only once. A delegate built from the same method
            // and target compares equal, so it is removed.
            Application.Idle -= new EventHandler(ProcessScan);
            if (this.advanced) AdvancedScanDuplicates();
            else BasicScanDuplicates();            
            // On abort the button handler has already cleared the results, so closing here returns
            // no duplicates.
            if (Abort) this.Close();

            // With results, the close button becomes Cancel and Update appears. Without results,
            // labelZero shows its designer text saying none were found.
            if (duplicatelist.Count > 0)
            {
                labelZero.Visible = true;
                labelZero.Text = @"Found " + duplicatelist.Count.ToString() + " duplicate photos.";
                buttonCloseType.Text = "Cancel";
                buttonUpdate.Visible = true;
                labelDCount.Text = "Total Duplicates: " + duplicatelist.Count.ToString();
            }
            else
            {
                labelZero.Visible = true;                
                buttonCloseType.Text = "Close";        
            }
        }

        private void buttonCloseType_Click(object sender, EventArgs e)
        {
            ClearData();
            // ClearData runs before the switch, so every path except Update leaves DuplicateList
            // empty and Count at 0. The button text acts as the state: Abort during the scan, then
            // whichever of Cancel or Close ProcessScan set.
            switch (buttonCloseType.Text)
            {
                case "Abort":
                    this.DialogResult = DialogResult.Abort;
                    // This only raises the flag. The running scan stops at its next check, and
                    // ProcessScan then closes the form.
                    Abort = true;                    
                    break;
                case "Cancel":
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    break;
                case "Close":
                    this.DialogResult = DialogResult.None;
                    this.Close();
                    break;
            }
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            // The only path that keeps results: Count is taken from the duplicate list before the
            // form closes with Yes.
            this.DialogResult = DialogResult.Yes;
            UpdateCompareData();
            this.Close();
        }

        private void labelFiles_Click(object sender, EventArgs e)
        {
            if (labelFiles.Text == "Show duplicate file(s)")
            {
                labelFiles.Text = "Hide duplicate file(s)";
                this.Height += panelDList.Height + 10;
                panelDList.Show();
                // If the grown form's bottom passes the working area height, the form is moved up.
                // For example, Top 500 and Height 550 against a height of 1000 gives Top 450.
                if ((this.Top + this.Height) > mres.Height)
                {
                    this.Top = mres.Height - this.Height;
                }
            }
            else
            {
                labelFiles.Text = "Show duplicate file(s)";
                panelDList.Hide();
                this.Height -= panelDList.Height + 10;
            }
        }

        #region Methods

        #region compare duplicates
        
        /// <summary>
        /// Compares each photo i with every later photo j not yet marked duplicate. A candidate is
        /// decoded only when its dimensions equal photo i's, and it matches only if every pixel
        /// byte is identical. c counts matches for the current reference and feeds the per-photo
        /// label.
        /// </summary>
        private void BasicScanDuplicates()
        {
            Bitmap img;
            Size dimen;
            int p = 0, c = 0;
                        
            for (int i = 0; i < photolist.Count; i++)
            {
                if (Abort) return;                
                c = 0;
                labelPhotoList.Text = string.Format("{0} ({1}/{2})", labelPhotoList.Tag, PhotoCount, (i + 1));
                labelDCount.Text = labelDCount.Tag + " " + c.ToString();
                // The reference bitmap is kept for the whole inner loop and disposed after it.
                img = new Bitmap(photolist[i]);
                dimen = ImageDimension.GetDimensions(photolist[i]);
                SetPictureBoxImage(photolist[i]);                
                // Pumps messages so labels repaint and an Abort click is handled between
                // comparisons.
                Application.DoEvents();
                for (int j = (i + 1); j < photolist.Count; j++)
                {
                    if (Abort) break;
                    if (!duplicatelist.Contains(photolist[j]))
                    {
                        // Equal dimensions are required by BasicCompareImages, which walks both
                        // pixel buffers with one index.
                        if (dimen == ImageDimension.GetDimensions(photolist[j]))
                        {
                            Bitmap candidate = new Bitmap(photolist[j]);
                            bool isDuplicate = BasicCompareImages(img, candidate);
                            candidate.Dispose();
                            if (isDuplicate)
                            {
                                c++;
                                duplicatelist.Add(photolist[j]);
                                labelDuplicates.Text = string.Format("{0} ({1})", labelDuplicates.Tag, duplicatelist.Count);                                
                                progressBarTXDuplicates.Value = duplicatelist.Count;
                                labelDCount.Text = labelDCount.Tag + " " + c.ToString();
                                AddFiletoToolTip(photolist[j]);
                                AddImagetoList(photolist[j], (c - 1));
                            }
                        }
                    }
                    // Percent of this row's candidates done: with 5 photos, i 0 and j 1 give 25,
                    // and j 4 gives 100. The last photo has no inner iterations, so the divisor is
                    // never zero here.
                    p = (((j - i) * 100) / (PhotoCount - (i + 1)));
                    labelPhotoList.Text = string.Format("{0} ({1}/{2}) - {3}%", labelPhotoList.Tag, PhotoCount, (i + 1), p);
                    // Fractional progress: with 4 photos, i 1 and j 2 give 2 + 3/4 = 2.75. The
                    // largest value reached is PhotoCount, on the second-to-last row.
                    progressBarTXPhotoList.Value = ((i + 1) + ((float)(j + 1) / PhotoCount));
                    Application.DoEvents();
                }

                img.Dispose();
                img = null;
                // Forces a collection so the memory used in this row can be reclaimed before the
                // next row.
                GC.Collect();

                labelPhotoList.Text = string.Format("{0} ({1}/{2})", labelPhotoList.Tag, PhotoCount, (i + 1));                
            } 
        }

        /// <summary>
        /// Uses the same pairing as the basic scan, but redraws images to a common working size and
        /// compares with a tolerance. This lets a photo stored at another resolution, or with
        /// slightly different pixels, still match.
        /// </summary>
        private void AdvancedScanDuplicates()
        {
            Bitmap img;
            Size dimen, curr, dimen2;
            int c = 0;
            int i = 0, j = 0, ctr1 = 0;
            bool isDuplicate = false;
            
            for (; i < photolist.Count; i++)
            {
                if (Abort) return; 
                ctr1 = 0;
                labelPhotoList.Text = string.Format("{0} ({1}/{2})", labelPhotoList.Tag, PhotoCount, (i + 1));
                labelDCount.Text = labelDCount.Tag + " " + ctr1.ToString();

                //Construct the first image 
                dimen = ImageDimension.GetDimensions(photolist[i]);
                // A reference under 800x600 in both dimensions is used at full size. Any other
                // reference is stretched to exactly 800x600, ignoring aspect ratio, and dimen then
                // holds the working size.
                if (dimen.Width < 800 && dimen.Height < 600)
                {                   
                    img = BitmapFromFile(photolist[i]);
                    dimen.Width = img.Width;
                    dimen.Height = img.Height;
                }
                else
                {                   
                    img = BitmapFromFile(photolist[i], new Size(800, 600));
                    dimen.Width = 800;
                    dimen.Height = 600;
                }

                //set picture box
                SetPictureBoxImage(photolist[i]);                
                Application.DoEvents();
                
                //compare with all other images
                for (j = (i + 1); j < photolist.Count; j++)
                {
                    if (Abort) break;
                    if (!duplicatelist.Contains(photolist[j]))
                    {
                        isDuplicate = false;
                        //Construct the second image
                        curr = ImageDimension.GetDimensions(photolist[j]);                                               
                        // If the candidate is smaller than the working size in both dimensions,
                        // both images are redrawn from file at the candidate's size. Otherwise the
                        // candidate is stretched to the working size and compared with the kept
                        // reference. For example, a 1024x768 reference becomes 800x600, and a
                        // 640x480 candidate then makes both 640x480. Either way the two bitmaps
                        // passed have equal size.
                        if (curr.Width < dimen.Width && curr.Height < dimen.Height)
                        {
                            dimen2 = curr;                            
                            using (Bitmap reference = BitmapFromFile(photolist[i], dimen2), candidate = BitmapFromFile(photolist[j], dimen2))
                                isDuplicate = AdvancedCompareImages(reference, candidate);
                        }
                        else
                        {
                            dimen2 = dimen;                            
                            using (Bitmap candidate = BitmapFromFile(photolist[j], dimen2))
                                isDuplicate = AdvancedCompareImages(img, candidate);
                        }
                        //compare images
                        if (isDuplicate)
                        {
                            ctr1++;
                            duplicatelist.Add(photolist[j]);
                            labelDuplicates.Text = string.Format("{0} ({1})", labelDuplicates.Tag, duplicatelist.Count);
                            progressBarTXDuplicates.Value = duplicatelist.Count;
                            labelDCount.Text = labelDCount.Tag + " " + ctr1.ToString();
                            AddFiletoToolTip(photolist[j]);
                            AddImagetoList(photolist[j], (ctr1 - 1));
                        }                        
                    }
                    // Uses the same row percentage as the basic scan, with the same worked values.
                    c = (((j - i) * 100) / (PhotoCount - (i + 1)));
                    //update progress bar
                    labelPhotoList.Text = string.Format("{0} ({1}/{2}) - {3}%", labelPhotoList.Tag, PhotoCount, (i + 1), c);
                    progressBarTXPhotoList.Value = ((i + 1) + ((float)(j + 1) / PhotoCount)); 
                    Application.DoEvents();
                    // Collects after every candidate as well as after each row, since each
                    // comparison allocates full-size bitmaps.
                    GC.Collect();
                }

                img.Dispose();
                img = null;
                GC.Collect();
            }
        }               

        /// <summary>
        /// Locks both bitmaps as 32bpp ARGB, so any source format is compared as four bytes per
        /// pixel. It copies both buffers out and returns false at the first differing byte. The
        /// loop runs over the first buffer's length, so callers pass images of equal size.
        /// </summary>
        private bool BasicCompareImages(Bitmap Firstbmp, Bitmap Secondbmp)
        {            
            BitmapData bitmapdata_first = Firstbmp.LockBits(new Rectangle(0, 0, Firstbmp.Width, Firstbmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);            
            BitmapData bitmapdata_second = Secondbmp.LockBits(new Rectangle(0, 0, Secondbmp.Width, Secondbmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            
            IntPtr ptr_first = bitmapdata_first.Scan0;
            IntPtr ptr_second = bitmapdata_second.Scan0;            

            // The buffer length is the row size in bytes times the number of rows. Stride is taken
            // as an absolute value because its sign only marks row order.
            int bytes_first = Math.Abs(bitmapdata_first.Stride) * bitmapdata_first.Height;            
            byte[] pixels_first = new byte[bytes_first];            

            int bytes_second = Math.Abs(bitmapdata_second.Stride) * bitmapdata_second.Height;            
            byte[] pixels_second = new byte[bytes_second];

            Marshal.Copy(ptr_first, pixels_first, 0, bytes_first);            
            Marshal.Copy(ptr_second, pixels_second, 0, bytes_second);

            bool Equal = true;

            for (int counter = 0; counter < pixels_first.Length; counter++)
            {
                if (pixels_first[counter] != pixels_second[counter]) 
                { 
                    Equal = false; 
                    break; 
                }
            }

            // Both return paths unlock the bitmaps so they can be drawn or disposed normally
            // afterwards.
            if (!Equal)
            {
                Firstbmp.UnlockBits(bitmapdata_first);
                Secondbmp.UnlockBits(bitmapdata_second);
                return false;
            }

            Firstbmp.UnlockBits(bitmapdata_first);            
            Secondbmp.UnlockBits(bitmapdata_second);
            return true;
        }

        /// <summary>
        /// A pixel counts as different when any of its four channels, alpha included, differs by
        /// more than 20. The images fail to match once the differing count exceeds 3 percent of the
        /// byte count. Callers supply equal-sized bitmaps.
        /// </summary>
        private bool AdvancedCompareImages(Bitmap Firstbmp, Bitmap Secondbmp)
        {            
            BitmapData bitmapdata_first = Firstbmp.LockBits(new Rectangle(0, 0, Firstbmp.Width, Firstbmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData bitmapdata_second = Secondbmp.LockBits(new Rectangle(0, 0, Secondbmp.Width, Secondbmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            IntPtr ptr_first = bitmapdata_first.Scan0;
            IntPtr ptr_second = bitmapdata_second.Scan0;            

            int bytes_first = Math.Abs(bitmapdata_first.Stride) * bitmapdata_first.Height;
            byte[] pixels_first = new byte[bytes_first];            
            
            int bytes_second = Math.Abs(bitmapdata_second.Stride) * bitmapdata_second.Height;
            byte[] pixels_second = new byte[bytes_second];

            Marshal.Copy(ptr_first, pixels_first, 0, bytes_first);            
            Marshal.Copy(ptr_second, pixels_second, 0, bytes_second);

            int x = 0;
            for (int i = 0; i < pixels_first.Length; i += 4)
            {
                // A pixel differs when any of its four bytes is more than 20 away from the other
                // image. The bytes are promoted to int, so pixels_second[i] - 20 can go negative and
                // does not wrap.
                if (pixels_first[i] < (pixels_second[i] - 20) ||
                    pixels_first[i] > (pixels_second[i] + 20) ||
                    pixels_first[i + 1] < (pixels_second[i + 1] - 20) ||
                    pixels_first[i + 1] > (pixels_second[i + 1] + 20) ||
                    pixels_first[i + 2] < (pixels_second[i + 2] - 20) ||
                    pixels_first[i + 2] > (pixels_second[i + 2] + 20) ||
                    pixels_first[i + 3] < (pixels_second[i + 3] - 20) ||
                    pixels_first[i + 3] > (pixels_second[i + 3] + 20))
                {
                    x++;
                    // The threshold divides pixels by bytes. An 800x600 buffer is 1,920,000 bytes,
                    // so the images fail at 57,601 differing pixels, which is 12 percent of the
                    // 480,000 pixels.
                    var z = ((float)x * 100) / bytes_first;
                    if (z > 3)
                    {
                        Firstbmp.UnlockBits(bitmapdata_first);
                        Secondbmp.UnlockBits(bitmapdata_second);
                        return false;
                    }
                }
            }                      
            
            Firstbmp.UnlockBits(bitmapdata_first);            
            Secondbmp.UnlockBits(bitmapdata_second);
            return true;
        }

        #endregion

        #region image methods

        private void SetPictureBoxImage(String file)
        {            
            // Disposes the previous preview before replacing it, since each call creates a new
            // 100x100 bitmap.
            if (pictureBoxPhoto.Image != null) pictureBoxPhoto.Image.Dispose();
            pictureBoxPhoto.Image = GetBitmapThumb(file, 100, 100);
        }

        private void AddImagetoList(String file, int idx)
        {
            imagelist.Images.Add(GetBitmapThumb(file, 90, 90));
            ListViewItem item = new ListViewItem();
            // The item's index is the image just added, so items and images stay paired one to one
            // in insertion order.
            item.ImageIndex = (imagelist.Images.Count - 1);
            item.Text = file;
            item.ToolTipText = file;
            listViewEXDuplicates.Items.Add(item);
            listViewEXDuplicates.Refresh();
        }

        /// <summary>
        /// Draws the file at its ThumbSize size, centered on a new width x height bitmap. For
        /// example, a 400x200 photo fitted into 100x100 is drawn at 100x50 with offset (0, 25).
        /// </summary>
        private Bitmap GetBitmapThumb(String file, int width, int height)
        {
            Size dimen = ImageDimension.GetDimensions(file); // to keep the ratio
            Size dimenResized = ThumbSize(dimen.Width, dimen.Height, width, height);
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics gfx = Graphics.FromImage(bmp))
            using (Bitmap source = new Bitmap(file))
            {
                gfx.DrawImage(source, ((width - dimenResized.Width) / 2), ((height - dimenResized.Height) / 2), dimenResized.Width, dimenResized.Height);                
            }
            GC.Collect();
            return bmp;
        }

        private Bitmap BitmapFromFile(String file)
        {                
            return new Bitmap(file);            
        }

        /// <summary>
        /// Stretches the whole source to exactly the given size, so aspect ratio is not kept. The
        /// decoded source is disposed right after drawing.
        /// </summary>
        private Bitmap BitmapFromFile(String file, Size size)
        {
            Bitmap bmp = new Bitmap(size.Width, size.Height);            
            using (Graphics gfx = Graphics.FromImage(bmp))
            using (Bitmap source = new Bitmap(file))
            {
                gfx.DrawImage(source, 0, 0, size.Width, size.Height);               
            }
            return bmp;
        }

        #endregion

        #region process methods

        private void AddFiletoToolTip(String file)
        {
            // Appends the path to the text kept in labelFiles.Tag, so the tooltip lists every
            // duplicate, one per line. A null Tag concatenates as empty.
            String temp = labelFiles.Tag + file + "\r\n";
            labelFiles.Tag = temp;
            toolTipFiles.SetToolTip(labelFiles, temp);
        }

        private void UpdateCompareData()
        {                        
            duplicatelist.TrimExcess();
            // Trims the list and copies its size into Count, which the caller reads after a Yes
            // result.
            count = duplicatelist.Count;            
        }

        private void ClearData()
        {
            // Empties the results and zeroes Count so a closing caller sees nothing found.
            duplicatelist.Clear();
            duplicatelist.TrimExcess();
            count = 0;
        }

        /// <summary>
        /// Fits x by y inside iWidth by iHeight while keeping the aspect ratio. Sizes already
        /// within the box in both dimensions are returned unchanged, and a box whose ratio equals
        /// the source's is returned as is.
        /// </summary>
        private Size ThumbSize(int x, int y, int iWidth, int iHeight)
        {
            Size thumb = new Size(0, 0);
            if (x > iWidth || y > iHeight)
            {
                float source_ratio = (float)x / y;
                float res_width = (float)iWidth / iHeight;

                if (res_width > source_ratio)
                {
                    source_ratio = (float)x / y;
                    // Taller source: 200x400 into 100x100 gives a ratio of 0.5, res_width
                    // (400-100)*0.5 = 150, height 100, and width 200-150 = 50.
                    res_width = ((y - iHeight) * source_ratio);
                    thumb.Height = iHeight;
                    thumb.Width = x - (int)res_width;
                }
                else if (res_width < source_ratio)
                {
                    source_ratio = (float)y / x;
                    // Wider source: 400x200 into 100x100 gives a ratio of 0.5, res_width
                    // (400-100)*0.5 = 150, width 100, and height 200-150 = 50.
                    res_width = ((x - iWidth) * source_ratio);
                    thumb.Width = iWidth;
                    thumb.Height = y - (int)res_width;
                }
                else
                {
                    thumb.Width = iWidth;
                    thumb.Height = iHeight;
                }
            }
            else
            {
                thumb.Width = x;
                thumb.Height = y;
            }

            return thumb;
        }
        #endregion

        #endregion

        #region private code

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the tooltip created with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Label Tags hold the fixed captions that code formats counts onto.
        /// buttonCloseType starts as Abort, the text its click switch reads while a scan runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelPhotoList = new System.Windows.Forms.Label();
            this.labelDuplicates = new System.Windows.Forms.Label();
            this.labelZero = new System.Windows.Forms.Label();
            this.buttonCloseType = new System.Windows.Forms.Button();
            this.buttonUpdate = new System.Windows.Forms.Button();
            this.labelMode = new System.Windows.Forms.Label();
            this.pictureBoxPhoto = new System.Windows.Forms.PictureBox();
            this.labelDCount = new System.Windows.Forms.Label();
            this.panelCompare = new System.Windows.Forms.Panel();
            this.panelPhoto = new System.Windows.Forms.Panel();
            this.labelFiles = new System.Windows.Forms.Label();
            this.toolTipFiles = new System.Windows.Forms.ToolTip(this.components);
            this.panelDList = new System.Windows.Forms.Panel();
            this.listViewEXDuplicates = new ListViewEX();
            this.progressBarTXDuplicates = new ProgressBarTX();
            this.progressBarTXPhotoList = new ProgressBarTX();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPhoto)).BeginInit();
            this.panelPhoto.SuspendLayout();
            this.panelDList.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPhotoList
            // 
            this.labelPhotoList.AutoSize = true;
            this.labelPhotoList.Location = new System.Drawing.Point(13, 15);
            this.labelPhotoList.Name = "labelPhotoList";
            this.labelPhotoList.Size = new System.Drawing.Size(92, 13);
            this.labelPhotoList.TabIndex = 0;
            this.labelPhotoList.Tag = "Comparing photos";
            this.labelPhotoList.Text = "Comparing photos";
            // 
            // labelDuplicates
            // 
            this.labelDuplicates.AutoSize = true;
            this.labelDuplicates.Location = new System.Drawing.Point(13, 64);
            this.labelDuplicates.Name = "labelDuplicates";
            this.labelDuplicates.Size = new System.Drawing.Size(87, 13);
            this.labelDuplicates.TabIndex = 2;
            this.labelDuplicates.Tag = "Duplicates found";
            this.labelDuplicates.Text = "Duplicates found";
            // 
            // labelZero
            // 
            this.labelZero.AutoSize = true;
            this.labelZero.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelZero.ForeColor = System.Drawing.Color.Blue;
            this.labelZero.Location = new System.Drawing.Point(15, 105);
            this.labelZero.Name = "labelZero";
            this.labelZero.Size = new System.Drawing.Size(183, 15);
            this.labelZero.TabIndex = 4;
            this.labelZero.Tag = "No duplicate photos were found.";
            this.labelZero.Text = "No duplicate photos were found.";
            // 
            // buttonCloseType
            // 
            this.buttonCloseType.Location = new System.Drawing.Point(235, 130);
            this.buttonCloseType.Name = "buttonCloseType";
            this.buttonCloseType.Size = new System.Drawing.Size(75, 23);
            this.buttonCloseType.TabIndex = 5;
            this.buttonCloseType.Text = "Abort";
            this.buttonCloseType.UseVisualStyleBackColor = true;
            this.buttonCloseType.Click += new System.EventHandler(this.buttonCloseType_Click);
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(150, 130);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(75, 23);
            this.buttonUpdate.TabIndex = 6;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new System.EventHandler(this.buttonUpdate_Click);
            // 
            // labelMode
            // 
            this.labelMode.AutoSize = true;
            this.labelMode.ForeColor = System.Drawing.Color.Blue;
            this.labelMode.Location = new System.Drawing.Point(15, 135);
            this.labelMode.Name = "labelMode";
            this.labelMode.Size = new System.Drawing.Size(0, 13);
            this.labelMode.TabIndex = 7;
            // 
            // pictureBoxPhoto
            // 
            this.pictureBoxPhoto.Location = new System.Drawing.Point(333, 18);
            this.pictureBoxPhoto.Name = "pictureBoxPhoto";
            this.pictureBoxPhoto.Size = new System.Drawing.Size(100, 100);
            this.pictureBoxPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxPhoto.TabIndex = 8;
            this.pictureBoxPhoto.TabStop = false;
            // 
            // labelDCount
            // 
            this.labelDCount.AutoSize = true;
            this.labelDCount.Location = new System.Drawing.Point(330, 125);
            this.labelDCount.Name = "labelDCount";
            this.labelDCount.Size = new System.Drawing.Size(60, 13);
            this.labelDCount.TabIndex = 9;
            this.labelDCount.Tag = "Duplicates:";
            this.labelDCount.Text = "Duplicates:";
            // 
            // panelCompare
            // 
            this.panelCompare.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCompare.Location = new System.Drawing.Point(8, 8);
            this.panelCompare.Name = "panelCompare";
            this.panelCompare.Size = new System.Drawing.Size(314, 156);
            this.panelCompare.TabIndex = 10;
            // 
            // panelPhoto
            // 
            this.panelPhoto.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPhoto.Controls.Add(this.labelFiles);
            this.panelPhoto.Location = new System.Drawing.Point(325, 8);
            this.panelPhoto.Name = "panelPhoto";
            this.panelPhoto.Size = new System.Drawing.Size(116, 156);
            this.panelPhoto.TabIndex = 11;
            // 
            // labelFiles
            // 
            this.labelFiles.AutoSize = true;
            this.labelFiles.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelFiles.ForeColor = System.Drawing.Color.Blue;
            this.labelFiles.Location = new System.Drawing.Point(4, 137);
            this.labelFiles.Name = "labelFiles";
            this.labelFiles.Size = new System.Drawing.Size(107, 13);
            this.labelFiles.TabIndex = 0;
            this.labelFiles.Text = "Show duplicate file(s)";
            this.labelFiles.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelFiles.Click += new System.EventHandler(this.labelFiles_Click);
            // 
            // panelDList
            // 
            this.panelDList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelDList.Controls.Add(this.listViewEXDuplicates);
            this.panelDList.Location = new System.Drawing.Point(8, 176);
            this.panelDList.Name = "panelDList";
            this.panelDList.Size = new System.Drawing.Size(433, 160);
            this.panelDList.TabIndex = 12;
            // 
            // listViewEXDuplicates
            // 
            this.listViewEXDuplicates.BackColor = System.Drawing.Color.Silver;
            this.listViewEXDuplicates.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewEXDuplicates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewEXDuplicates.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewEXDuplicates.Location = new System.Drawing.Point(0, 0);
            this.listViewEXDuplicates.MultiSelect = false;
            this.listViewEXDuplicates.Name = "listViewEXDuplicates";
            this.listViewEXDuplicates.ShowItemToolTips = true;
            this.listViewEXDuplicates.Size = new System.Drawing.Size(429, 156);
            this.listViewEXDuplicates.TabIndex = 0;
            this.listViewEXDuplicates.UseCompatibleStateImageBehavior = false;
            // 
            // progressBarTXDuplicates
            // 
            this.progressBarTXDuplicates.BackColor = System.Drawing.Color.Transparent;
            this.progressBarTXDuplicates.ForeColor = System.Drawing.Color.Blue;
            this.progressBarTXDuplicates.Location = new System.Drawing.Point(15, 81);
            this.progressBarTXDuplicates.Maximum = 100;
            this.progressBarTXDuplicates.Name = "progressBarTXDuplicates";
            this.progressBarTXDuplicates.Opacity = 1F;
            this.progressBarTXDuplicates.SetValueOnClick = false;
            this.progressBarTXDuplicates.Size = new System.Drawing.Size(300, 15);
            this.progressBarTXDuplicates.TabIndex = 3;
            this.progressBarTXDuplicates.Value = 0F;
            // 
            // progressBarTXPhotoList
            // 
            this.progressBarTXPhotoList.BackColor = System.Drawing.Color.Transparent;
            this.progressBarTXPhotoList.ForeColor = System.Drawing.Color.Blue;
            this.progressBarTXPhotoList.Location = new System.Drawing.Point(15, 32);
            this.progressBarTXPhotoList.Maximum = 100;
            this.progressBarTXPhotoList.Name = "progressBarTXPhotoList";
            this.progressBarTXPhotoList.Opacity = 1F;
            this.progressBarTXPhotoList.SetValueOnClick = false;
            this.progressBarTXPhotoList.Size = new System.Drawing.Size(300, 15);
            this.progressBarTXPhotoList.TabIndex = 1;
            this.progressBarTXPhotoList.Value = 0F;
            // 
            // DuplicateRemover
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Silver;
            this.ClientSize = new System.Drawing.Size(448, 343);
            this.ControlBox = false;
            this.Controls.Add(this.panelDList);
            this.Controls.Add(this.labelDCount);
            this.Controls.Add(this.pictureBoxPhoto);
            this.Controls.Add(this.labelMode);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.buttonCloseType);
            this.Controls.Add(this.labelZero);
            this.Controls.Add(this.progressBarTXDuplicates);
            this.Controls.Add(this.labelDuplicates);
            this.Controls.Add(this.progressBarTXPhotoList);
            this.Controls.Add(this.labelPhotoList);
            this.Controls.Add(this.panelCompare);
            this.Controls.Add(this.panelPhoto);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DuplicateRemover";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.DuplicateRemover_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPhoto)).EndInit();
            this.panelPhoto.ResumeLayout(false);
            this.panelPhoto.PerformLayout();
            this.panelDList.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Controls
        /// <summary>
        /// Controls created in InitializeComponent. The progress bars take float values, which the
        /// scans use for fractional row progress.
        /// </summary>
        private ProgressBarTX progressBarTXPhotoList;
        private Label labelDuplicates;
        private ProgressBarTX progressBarTXDuplicates;
        private Label labelZero;
        private Button buttonCloseType;
        private Button buttonUpdate;
        private Label labelMode;
        private PictureBox pictureBoxPhoto;
        private Label labelDCount;
        private Panel panelCompare;
        private Panel panelPhoto;
        private Label labelFiles;
        private ToolTip toolTipFiles;
        private Panel panelDList;
        private ListViewEX listViewEXDuplicates;
        #endregion

    }
}
