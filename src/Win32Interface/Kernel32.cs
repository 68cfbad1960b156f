// Find / Write / Read HID - native

using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Win32Interface
{
    /// <summary>
    /// P/Invoke declarations for opening a HID device path and doing blocking report I/O.
    /// </summary>
    public class Kernel32
    {
        internal const uint GENERIC_READ = 0x80000000;
        internal const uint GENERIC_WRITE = 0x40000000;
        internal const uint FILE_SHARE_WRITE = 0x00000002;
        internal const uint FILE_SHARE_READ = 0x00000001;

        /// <summary>
        /// 0 passes no flags, so the handle is not overlapped, and ReadFile blocks until a report
        /// arrives.
        /// </summary>
        internal const int FILE_ATTRIBUTE_NORMAL = 0;
        internal const uint OPEN_EXISTING = 3;


        /// <summary>
        /// Failure comes back as a handle with IsInvalid set, not as an exception. SetLastError =
        /// true makes Marshal.GetLastWin32Error give the reason.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern SafeFileHandle CreateFile(
                string fileName,
                uint desiredAccess,
                uint shareMode,
                IntPtr attributes,
                uint creationDisposition,
                uint flagsAndAttributes,
                uint hTemplate);

        /// <summary>
        /// The last argument is passed as IntPtr.Zero, making the call synchronous.
        /// lpNumberOfBytesRead receives the byte count.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool ReadFile(
            SafeFileHandle hFile,      // handle of file to read
            byte[] Buffer,        // address of buffer that receives data
            uint nNumberOfBytesToRead,   // number of bytes to read
            ref int lpNumberOfBytesRead, // address of number of bytes read
            IntPtr InitBuffer          // address of structure for data
            );

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool WriteFile(
            SafeFileHandle hFile,      // handle to file to write to
            byte[] Buffer,        // pointer to data to write to file
            uint nNumberOfBytesToWrite,  // number of bytes to write
            ref int lpNumberOfBytesWritten, // pointer to number of bytes written
            IntPtr InitBuffer           // pointer to structure for overlapped I/O
            );
    }
}
