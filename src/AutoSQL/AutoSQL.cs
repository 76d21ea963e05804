/*
 * Provides the application entry point and a display record for ODBC data source names. Main turns
 * on DPI awareness on Windows Vista and later, sets up visual styles and runs the main form.
 * Program also declares the kernel32 calls for loading a library and resolving its exports,
 * together with ODBC constants and delegate signatures. These delegates can wrap function pointers
 * obtained that way.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Timers;
using Ionic.Zip;
using System.Data.SqlClient;
using System.Data.OleDb;
using OfficeOpenXml;
using System.Data.Odbc;
using Encryption;
using Microsoft.Win32;
using System.Web;


namespace AutoSQL
{
    public class DSNRecord
    {
        public string DSNName;
        public string DSNType;

        public DSNRecord(string DSNName, string DSNType)
        {
            this.DSNName = DSNName;
            this.DSNType = DSNType;
        }

        public override string ToString()
        {
            // Only the type "System" gets a prefix: ("Sales", "System") shows as "[System DSN]:
            // Sales", and any other type shows the bare name.
            if (this.DSNType == "System")
                return "[System DSN]: " + this.DSNName;
            return this.DSNName;
        }

    }


    static class Program
    {
        [DllImport("user32.dll")]
        private static extern bool SetProcessDPIAware();

        [STAThread]
        static void Main()
        {
            // SetProcessDPIAware exists only from Windows version 6 (Vista) on. Without it,
            // high-DPI screens bitmap-scale the window.
            if (Environment.OSVersion.Version.Major >= 6) SetProcessDPIAware();

            Application.EnableVisualStyles();
            // WinForms requires this before any window is created, so it must stay ahead of
            // Application.Run.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }

        /// <summary>
        /// Marked Flags so values can be combined with |, as LoadLibraryEx accepts.
        /// </summary>
        [Flags]
        public enum LoadLibraryFlags : uint
        {
            DONT_RESOLVE_DLL_REFERENCES = 0x00000001,
            LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x00000010,
            LOAD_LIBRARY_AS_DATAFILE = 0x00000002,
            LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE = 0x00000040,
            LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x00000020,
            LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008,
            LOAD_LIBRARY_SEARCH_DLL_LOAD_DIR = 0x00000100,
            LOAD_LIBRARY_SEARCH_SYSTEM32 = 0x00000800,
            LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why a zero handle came back.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadLibraryEx(string dllToLoad, IntPtr hFile, LoadLibraryFlags flags);

        /// <summary>
        /// Returns IntPtr.Zero when the export is missing; the default ANSI marshalling matches the
        /// ANSI name this API expects.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Request codes of the ODBC installer's SQLConfigDataSource; the SYS variants act on
        /// system-wide rather than per-user DSNs.
        /// </summary>
        public enum RequestFlags : ushort
        {
            ODBC_ADD_DSN = 1,
            ODBC_CONFIG_DSN = 2,
            ODBC_REMOVE_DSN = 3,
            ODBC_ADD_SYS_DSN = 4,
            ODBC_CONFIG_SYS_DSN = 5,
            ODBC_REMOVE_SYS_DSN = 6,
            ODBC_REMOVE_DEFAULT_DSN = 7
        }

        /// <summary>
        /// fDriverCompletion values for SQLDriverConnect; NOPROMPT fails instead of showing a
        /// driver dialog when information is missing.
        /// </summary>
        public const ushort SQL_DRIVER_NOPROMPT = 0;
        public const ushort SQL_DRIVER_COMPLETE = 1;
        public const ushort SQL_DRIVER_PROMPT = 2;
        public const ushort SQL_DRIVER_COMPLETE_REQUIRED = 3;

        /// <summary>
        /// SQL_SUCCESS_WITH_INFO also counts as success, so checks should accept both 0 and 1.
        /// </summary>
        public const short SQL_SUCCESS = 0;
        public const short SQL_SUCCESS_WITH_INFO = 1;
        public const short SQL_STILL_EXECUTING = 2;
        public const short SQL_NEED_DATA = 99;
        public const short SQL_NO_DATA = 100;
        public const short SQL_ERROR = -1;
        public const short SQL_INVALID_HANDLE = -2;

        /// <summary>
        /// ODBC requires an environment handle before a connection handle can be allocated from it,
        /// and freeing goes in reverse order.
        /// </summary>
        public const ushort SQL_HANDLE_ENV = 1;
        public const ushort SQL_HANDLE_DBC = 2;
        public const ushort SQL_HANDLE_STMT = 3;
        public const ushort SQL_HANDLE_DESC = 4;

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate short SQLFreeHandle(ushort HandleType, IntPtr InputHandle);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate short SQLAllocHandle(ushort HandleType, IntPtr InputHandle, out IntPtr OutputHandle);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate short SQLDriverConnect(IntPtr hdbc, IntPtr hwnd,
            [MarshalAs(UnmanagedType.LPStr)] string szConnStrIn, short cbConnStrIn,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder szConnStrOut, short cbConnStrOutMax,
            out short pcbConnStrOut, ushort fDriverCompletion);

        /// <summary>
        /// The wide variant passes UTF-16 strings, and its lengths count characters. The output
        /// StringBuilder's capacity must be at least cbConnStrOutMax.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate short SQLDriverConnectW(IntPtr hdbc, IntPtr hwnd,
            [MarshalAs(UnmanagedType.LPWStr)] string szConnStrIn, short cbConnStrIn,
            [MarshalAs(UnmanagedType.LPWStr)] StringBuilder szConnStrOut, short cbConnStrOutMax,
            out short pcbConnStrOut, ushort fDriverCompletion);


    }
}
