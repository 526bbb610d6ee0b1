/*
 * Lists computers on the network and the disk shares of one server through the Netapi32 functions
 * NetServerEnum and NetShareEnum. Each method makes one call that asks the API to allocate a
 * buffer of any size. It then walks that unmanaged buffer as an array of fixed-size structs,
 * copies the names into a managed list and frees the buffer with NetApiBufferFree. Exceptions are
 * swallowed and API errors give no output, so callers get an empty or partial list rather than an
 * error. The two methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;				// DLLImport
using System.Collections;

namespace FolderEX
{
    class NetworkBrowser
    {
        #region Dll API constant value
        protected const int MAX_PATH = 260;
        protected const int NO_ERROR = 0;
        protected const int ERROR_ACCESS_DENIED = 5;
        protected const int ERROR_WRONG_LEVEL = 124;
        protected const int ERROR_MORE_DATA = 234;
        protected const int ERROR_NOT_CONNECTED = 2250;
        protected const int UNIVERSAL_NAME_INFO_LEVEL = 1;
        protected const int MAX_SI50_ENTRIES = 20;

        /// <summary>
        /// The field order and types must match the native level-1 and level-2 share records,
        /// because Marshal.SizeOf of these structs is the stride used to step from one entry to the
        /// next.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        protected struct SHARE_INFO_1
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string NetName;
            public ShareType ShareType;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Remark;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        protected struct SHARE_INFO_2
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string NetName;
            public ShareType ShareType;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Remark;
            public Int32 Permissions;
            public Int32 MaxUsers;
            public Int32 CurrentUsers;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Path;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string Password;
        }

        /// <summary>
        /// Disk is 0, so the equality tests below keep only plain disk shares. For example, a share
        /// reported with the Special bit (0x80000000) does not equal Disk and is skipped, as are
        /// Printer, Device and IPC entries.
        /// </summary>
        [Flags]
        public enum ShareType : int
        {
            Disk = 0x00000000,
            Printer = 0x00000001,
            Device = 0x00000002,
            IPC = 0x00000003,
            Special = unchecked((int)0x80000000),
        }
        #endregion

        #region[Win32Import]
        //============
        //API by WIN32
        //============
        //***** Network Info *****
        public struct _SERVER_INFO_100
        {
            /// <summary>
            /// The platform id comes before the name pointer, as in the native level-100 record. In
            /// a 64-bit process padding makes the struct 16 bytes, which is the stride used when
            /// reading the buffer.
            /// </summary>
            internal int sv100_platform_id;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string sv100_name;
        }

        [System.Runtime.InteropServices.DllImportAttribute("Netapi32", EntryPoint = "NetServerEnum", CharSet = CharSet.Auto, SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern int NetServerEnum(
            string ServerName,         // must be null
            int dwLevel,
            ref IntPtr pBuf,
            int dwPrefMaxLen,
            out int dwEntriesRead,
            out int dwTotalEntries,
            int dwServerType,
            string domain,             // null for login domain
            out int dwResumeHandle     // null

            );

        [System.Runtime.InteropServices.DllImportAttribute("Netapi32", EntryPoint = "NetApiBufferFree", SetLastError = true)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        public static extern int NetApiBufferFree(
                IntPtr pBuf);

        [System.Runtime.InteropServices.DllImportAttribute("netapi32", CharSet = CharSet.Unicode)]
        protected static extern int NetShareEnum(
                 string lpServerName,
                 int dwLevel,
                 out IntPtr lpBuffer,
                 int dwPrefMaxLen,
                 out int entriesRead,
                 out int totalEntries,
                 ref int hResume);

        /// <summary>
        /// Returns the names of visible machines as strings in an ArrayList. The list is empty when
        /// the call fails or throws.
        /// </summary>
        public static ArrayList getNetworkComputers()
        {
            //物理ネットワーク上の見えるサーバーを列挙する
            ArrayList networkComputers = new ArrayList();

            int SV_TYPE_WORKSTATION = 0x00000001;
            int SV_TYPE_SERVER = 0x00000002;
            int MAX_PREFERRED_LENGTH = 0x1000;
            int SV_TYPE_WINDOWS = 0x00400000;

            IntPtr pBuf = IntPtr.Zero;
            IntPtr pInfo = IntPtr.Zero;
            int er = 0;
            int tr = 0;
            int resume = 0;
            int sizeofinfo = Marshal.SizeOf(typeof(_SERVER_INFO_100));
            try
            {
                // Level 100 matches _SERVER_INFO_100. A preferred length of -1 lets the API
                // allocate enough memory to return everything in one call.
                int num = NetServerEnum(null, 100, ref pBuf, -1, out er, out tr, SV_TYPE_WORKSTATION | SV_TYPE_SERVER | MAX_PREFERRED_LENGTH | SV_TYPE_WINDOWS, null, out resume);
                if (num == NO_ERROR)
                {
                    for (int lp = 0; lp < tr; lp++)
                    {
                        // The address of each entry is the base pointer plus lp times the struct
                        // size. For example, with 16-byte entries the entry at lp = 2 starts at
                        // base + 32.
                        pInfo = new IntPtr(pBuf.ToInt64() + (lp * sizeofinfo));
                        _SERVER_INFO_100 cur = (_SERVER_INFO_100)Marshal.PtrToStructure(pInfo, typeof(_SERVER_INFO_100));
                        networkComputers.Add(cur.sv100_name);
                    }
                }
            }
            catch { }
            // Placed after the try block so the buffer is released whether enumeration succeeded,
            // failed or threw. pBuf starts as IntPtr.Zero, so that value is what gets passed if
            // nothing was allocated.
            NetApiBufferFree(pBuf);
            return networkComputers;
        }

        /// <summary>
        /// Returns the names of the disk shares on the given server. It first asks for level-2
        /// detail and falls back to level 1 only when that request is refused with
        /// ERROR_ACCESS_DENIED. The list is empty on any other error or exception.
        /// </summary>
        public static List<string> EnumerateSharesNT(string server)
        {
            int level = 2;
            int entriesRead;
            int totalEntries;
            int hResume = 0;
            int rc;
            IntPtr buffer = IntPtr.Zero;
            List<string> shares = new List<string>();

            try
            {
                rc = NetShareEnum(server, level, out buffer, -1, out entriesRead, out totalEntries, ref hResume);
                if (ERROR_ACCESS_DENIED == rc)
                {
                    level = 1;
                    rc = NetShareEnum(server, level, out buffer, -1, out entriesRead, out totalEntries, ref hResume);
                }
                if (rc == NO_ERROR && entriesRead > 0)
                {
                    // The level that finally succeeded decides both the struct type used for each
                    // entry and the byte stride between entries. Reading with the other type would
                    // misalign every entry after the first.
                    Type t = (2 == level) ? typeof(SHARE_INFO_2) : typeof(SHARE_INFO_1);
                    int offset = Marshal.SizeOf(t);
                    long lpItem = buffer.ToInt64();
                    // The loop uses entriesRead, the number of entries actually returned in the
                    // buffer, and advances lpItem by one struct size on each pass.
                    for (int i = 0; i < entriesRead; i++, lpItem += offset)
                    {
                        IntPtr p = new IntPtr(lpItem);
                        if (1 == level)
                        {
                            SHARE_INFO_1 si = (SHARE_INFO_1)Marshal.PtrToStructure(p, t);
                            if (si.ShareType == ShareType.Disk) shares.Add(si.NetName);
                        }
                        else
                        {
                            SHARE_INFO_2 si = (SHARE_INFO_2)Marshal.PtrToStructure(p, t);
                            if (si.ShareType == ShareType.Disk) shares.Add(si.NetName);
                        }

                    }


                }

            }
            catch { }
            // Frees the buffer after the try block, matching the cleanup in getNetworkComputers.
            NetApiBufferFree(buffer);
            return shares;
        }

        #endregion
    }
}
