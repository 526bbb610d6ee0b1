using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace FolderEX
{
    class IconExtractor
    {
        #region API Constant
        public struct DRIVEINFO
        {
            public string IconResFile;     //Autorun Icon information
            public int IconIndex;          //Icon index for icon resource
            public bool isAutorunIcon;     //Autorun Icon have ?
        }

        public struct FOLDERINFO
        {
            public string IconResFile;     //Customize Icon information
            public int IconIndex;          //Icon index for icon resource
            public bool isCustomizeIcon;   //Customizeed Icon have ?
        }

        #endregion

        #region Constant values

        [Flags]
        enum SHGFI
        {
            Icon = 0x000000100,     // get icon
            DisplayName = 0x000000200,     // get display name
            TypeName = 0x000000400,     // get type name
            Attributes = 0x000000800,     // get attributes
            IconLocation = 0x000001000,     // get icon location
            ExeType = 0x000002000,     // return exe type
            SysIconIndex = 0x000004000,     // get system icon index
            LinkOverlay = 0x000008000,     // put a link overlay on icon
            Selected = 0x000010000,     // show icon in selected state
            Attr_Specified = 0x000020000,     // get only specified attributes
            LargeIcon = 0x000000000,     // get large icon
            SmallIcon = 0x000000001,     // get small icon
            OpenIcon = 0x000000002,     // get open icon
            ShellIconSize = 0x000000004,     // get shell size icon
            PIDL = 0x000000008,     // pszPath is a pidl
            UseFileAttributes = 0x000000010,     // use passed dwFileAttribute
            AddOverlays = 0x000000020,     // apply the appropriate overlays
            OverlayIndex = 0x000000040,     //Get the index of the overlay
        }
	  
        const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
        const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;


	    #endregion

        #region API
        private class Win32
        {
            [DllImport("shell32.dll")]
            public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

            [DllImport("User32.dll")]
            public static extern int DestroyIcon(IntPtr hIcon);
        }

        [DllImport("Shell32.dll", EntryPoint = "ExtractIconExW", ExactSpelling = true, CharSet = CharSet.Unicode,
        CallingConvention = CallingConvention.StdCall)]
        private static extern int ExtractIconEx(string sFile, int iIndex, out IntPtr piLargeVersion, out IntPtr piSmallVersion, int amountIcons);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFilePath);

        #endregion

        #region Public method
        /// <summary>
        /// Exact icon in file or directory
        /// </summary>
        /// <param name="file">file or directory</param>
        /// <param name="number">ICON integer</param> 
        /// <param name="largeIcon">ICON size</param>
        public static Icon ExtractIcon(string file, int number, bool largeIcon = false)
        {
            IntPtr large;
            IntPtr small;
            // Asks for one icon only; the icon returned is a copy, and both handles are destroyed.
            ExtractIconEx(file, number, out large, out small, 1);
            try
            {
                // When the file has no icon at that index the handle is zero and FromHandle
                // throws, which becomes a null result.
                return (Icon)Icon.FromHandle(largeIcon ? large : small).Clone();
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                Win32.DestroyIcon(large);
                Win32.DestroyIcon(small);
            }
        }

        /// <summary>
        /// Get icon customized data of the drive
        /// </summary>
        /// <param name="drive">Target drive</param>
        /// <returns>Return a Icon customized data reference to the drive</returns>
        public static DRIVEINFO GetDriveAutorunData(DriveInfo drive)
        {
            DRIVEINFO rtn;
            rtn = new DRIVEINFO();

            // Is exist of autorun.inf ?
            string inifile = Path.Combine(drive.RootDirectory.ToString(), "Autorun.inf");
            // No Autorun.inf means no custom icon; IconResFile stays null and IconIndex 0.
            if (!File.Exists(inifile))
            {
                rtn.isAutorunIcon = false;
                return rtn;
            }
            
            //Open INI file
            try
            {
                StringBuilder buf = new StringBuilder(500);
                // Reads "icon=file,index" from the [Autorun] section; an empty default makes a
                // missing key return 0.
                int length = GetPrivateProfileString("Autorun", "icon", "", buf, buf.Capacity, inifile);
                if (length > 0)
                {
                    // The drive root is prefixed to the file part, e.g. "D:\" + "setup.ico" gives
                    // "D:\setup.ico".
                    rtn.IconResFile = drive + ((buf.ToString().Split(','))[0]);
                    // Index is optional; "app.exe,2" gives 2, "app.ico" keeps 0. A non-numeric
                    // index throws and is caught below.
                    if (buf.ToString().Split(',').Length > 1) rtn.IconIndex = int.Parse(buf.ToString().Split(',')[1]);
                    rtn.isAutorunIcon = true;
                }
                else
                {
                    rtn.isAutorunIcon = false;
                }
            }
            catch
            {
                rtn.isAutorunIcon = false;
            }
            return rtn;
        }

        /// <summary>
        /// Get icon customized data of the folder
        /// </summary>
        /// <param name="path">Target path</param>
        /// <returns>Return a Icon customized data reference to the folder</returns>
        public static FOLDERINFO GetFolderCustomizedData(string path)
        {
            FOLDERINFO rtn;
            rtn = new FOLDERINFO();

            //Is exist of desktop.ini ?
            string inifile = Path.Combine(path, "desktop.ini");

            // A missing desktop.ini or key simply yields length 0, so no existence check is needed
            // first.
            try
            {
                StringBuilder buf1 = new StringBuilder(500);
                StringBuilder buf2 = new StringBuilder(500);
                int length = 0;
                //In XP
                if (Environment.OSVersion.Version.Major == 5)
                {
                    length = GetPrivateProfileString(".ShellClassInfo", "IconFile", "", buf1, buf1.Capacity, inifile);
                    // Only the IconIndex read decides length, so a missing IconFile with an index
                    // still counts as customized.
                    length = GetPrivateProfileString(".ShellClassInfo", "IconIndex", "", buf2, buf2.Capacity, inifile);
                    buf1.Append(',');
                    buf1.Append(buf2);
                }
                //In Vista/7
                else
                {
                    length = GetPrivateProfileString(".ShellClassInfo", "IconResource", "", buf1, buf1.Capacity, inifile);
                }

                if (length > 0)
                {
                    // Only the last path element is kept, e.g. "C:\Icons\a.dll,3" gives "a.dll".
                    rtn.IconResFile = (new DirectoryInfo(buf1.ToString().Split(',')[0])).Name;
                    // No comma means index [1] is out of range; that throws and the catch reports
                    // no custom icon.
                    rtn.IconIndex = int.Parse(buf1.ToString().Split(',')[1]);
                    rtn.isCustomizeIcon = true;
                }
                else
                {
                    rtn.isCustomizeIcon = false;
                }
            }
            catch
            {
                rtn.isCustomizeIcon = false;
            }
            return rtn;
        }

        //**********************
        //Icon get (system)
        //**********************
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            /// <summary>
            /// Fixed-length fields must match the native struct size, which is passed as
            /// cbSizeFileInfo.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        };

        static Icon GetIcon(string fileName, SHGFI flags, bool isFolder = false)
        {
            SHFILEINFO shinfo = new SHFILEINFO();
            // With UseFileAttributes the path need not exist; the attribute chosen here picks a
            // folder or a generic file icon.
            Win32.SHGetFileInfo(fileName, isFolder ? FILE_ATTRIBUTE_DIRECTORY : FILE_ATTRIBUTE_NORMAL, ref shinfo,
                (uint)Marshal.SizeOf(shinfo), (uint)SHGFI.Icon | (uint)flags);

            //allocate copy of the data
            Icon icon = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
            Win32.DestroyIcon(shinfo.hIcon);
            return icon;
        }

        public static Icon GetSmallFolderIcon(string folderpath)
        {
            return GetIcon(folderpath, SHGFI.SmallIcon | SHGFI.UseFileAttributes, true);
        }

        public static Icon GetLargeFolderIcon(string folderpath)
        {
            // LargeIcon is zero, so leaving out SmallIcon gives the large size.
            return GetIcon(folderpath, SHGFI.UseFileAttributes, true);
        }

        public static Icon GetSmallIcon(string fileName)
        {
            return GetIcon(fileName, SHGFI.SmallIcon, false);
        }

        public static Icon GetLargeIcon(string fileName)
        {
            return GetIcon(fileName, SHGFI.LargeIcon, false);
        }

        public static Icon GetSmallIconFromExtension(string extension)
        {
            // Takes an extension such as ".txt"; UseFileAttributes lets the shell answer without a
            // real file.
            return GetIcon(extension, SHGFI.SmallIcon | SHGFI.UseFileAttributes, false);
        }

        public static Icon GetLargeIconFromExtension(string extension)
        {
            return GetIcon(extension, SHGFI.LargeIcon | SHGFI.UseFileAttributes, false);
        }

        #endregion

    }

}
