using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;

namespace WDNetAnalyzer.Interop
{
    /// <summary>
    /// Connects, maps and lists network shares through the Windows networking API (mpr.dll and
    /// netapi32.dll). Every call answers with the Windows error code.
    /// </summary>
    public static class NetworkAPI
    {
        public enum ErrorCodes
        {
            ERROR_SUCCESS = 0,
            NERR_Device_Already_Remembered = 1202,
            NERR_Session_Credential_Conflict = 1219,
            NERR_DuplicateShare = 2118
        }

        private const int RESOURCETYPE_DISK = 1;
        private const int CONNECT_UPDATE_PROFILE = 0x1;
        private const int CONNECT_INTERACTIVE = 0x8;
        private const int MAX_PREFERRED_LENGTH = -1;
        private const uint STYPE_MASK = 0xFF;
        private const uint STYPE_DISKTREE = 0;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NETRESOURCE
        {
            public int dwScope;
            public int dwType = RESOURCETYPE_DISK;
            public int dwDisplayType;
            public int dwUsage;
            public string lpLocalName;
            public string lpRemoteName;
            public string lpComment;
            public string lpProvider;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHARE_INFO_1
        {
            public string shi1_netname;
            public uint shi1_type;
            public string shi1_remark;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NETRESOURCE netResource, string password, string userName, int flags);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string name, int flags, bool force);

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetShareEnum(string serverName, int level, out IntPtr buffer, int preferredMaximumLength,
            out int entriesRead, out int totalEntries, ref int resumeHandle);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);

        /// <summary>
        /// Connects the UNC path with no drive letter; a null user name and password mean the
        /// current user's credentials.
        /// </summary>
        public static ErrorCodes MapNetworkPath(string uncPath, string userName, string password, string provider)
        {
            return (ErrorCodes)WNetAddConnection2(new NETRESOURCE { lpRemoteName = uncPath, lpProvider = provider }, password, userName, 0);
        }

        /// <summary>
        /// Maps the UNC path to a drive such as "Z:", remembered across log-ons when persistent
        /// and asking the user for credentials when interactive.
        /// </summary>
        public static ErrorCodes MapNetworkDrive(string uncPath, string drive, string userName, SecureString password, bool persistent, bool interactive)
        {
            IntPtr plain = password == null ? IntPtr.Zero : Marshal.SecureStringToGlobalAllocUnicode(password);
            try
            {
                int flags = (persistent ? CONNECT_UPDATE_PROFILE : 0) | (interactive ? CONNECT_INTERACTIVE : 0);
                return (ErrorCodes)WNetAddConnection2(new NETRESOURCE { lpLocalName = drive, lpRemoteName = uncPath },
                    Marshal.PtrToStringUni(plain), userName, flags);
            }
            finally
            {
                if (plain != IntPtr.Zero)
                    Marshal.ZeroFreeGlobalAllocUnicode(plain);
            }
        }

        /// <summary>
        /// Adds the names of the server's disk shares to the list.
        /// </summary>
        public static ErrorCodes EnumNetDiskShares(string server, ref List<string> shares)
        {
            IntPtr buffer;
            int entriesRead, totalEntries, resumeHandle = 0;
            int result = NetShareEnum(server, 1, out buffer, MAX_PREFERRED_LENGTH, out entriesRead, out totalEntries, ref resumeHandle);
            if (result == 0)
            {
                int size = Marshal.SizeOf(typeof(SHARE_INFO_1));
                for (int i = 0; i < entriesRead; i++)
                {
                    SHARE_INFO_1 share = (SHARE_INFO_1)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(SHARE_INFO_1));
                    if ((share.shi1_type & STYPE_MASK) == STYPE_DISKTREE)
                        shares.Add(share.shi1_netname);
                }
            }
            if (buffer != IntPtr.Zero)
                NetApiBufferFree(buffer);
            return (ErrorCodes)result;
        }

        public static ErrorCodes DeleteMappedNetworkPath(string uncPath)
        {
            return (ErrorCodes)WNetCancelConnection2(uncPath, 0, true);
        }

        /// <summary>
        /// Removes the drive's mapping of the UNC path, and its remembered connection.
        /// </summary>
        public static ErrorCodes DeleteConnection(string uncPath, string drive)
        {
            return (ErrorCodes)WNetCancelConnection2(drive, CONNECT_UPDATE_PROFILE, true);
        }
    }
}
