// hid.dll and setupapi.dll - native: finding the HID devices and their product names

using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace UsbHids
{
    internal class Hid
    {
        /// <summary>
        /// Fills HidGuid with the interface class GUID of HID devices, which SetupDiGetClassDevs
        /// and SetupDiEnumDeviceInterfaces take to list them.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        internal static extern void HidD_GetHidGuid(ref Guid HidGuid);

        /// <summary>
        /// Returns false on failure; BufferLength counts bytes, not characters.
        /// </summary>
        [DllImport("hid.dll", SetLastError = true)]
        internal static extern bool HidD_GetProductString(
            SafeFileHandle HidDeviceObject, // handle of the opened device
            byte[] Buffer,                  // receives the product name, UTF-16
            int BufferLength);
    }

    internal class SetupApi
    {
        /// <summary>
        /// OR'ed into Flags: DIGCF_PRESENT keeps only attached devices, and DIGCF_INTERFACEDEVICE
        /// lists interfaces of ClassGuid.
        /// </summary>
        internal const int DIGCF_PRESENT = 0x00000002;
        internal const int DIGCF_INTERFACEDEVICE = 0x00000010;

        /// <summary>
        /// Set cbSize to Marshal.SizeOf of this struct before enumerating; with IntPtr Reserved
        /// that is 28 on 32-bit and 32 on 64-bit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct SpDeviceInterfaceData
        {
            internal int cbSize;
            internal Guid InterfaceClassGuid;
            internal int Flags;
            internal IntPtr Reserved;
        }

        /// <summary>
        /// Gives a set to free with SetupDiDestroyDeviceInfoList; failure returns
        /// INVALID_HANDLE_VALUE (-1), not zero.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern IntPtr SetupDiGetClassDevs(
            ref Guid ClassGuid,
            IntPtr Enumerator,
            IntPtr HwndParent,
            int Flags);

        /// <summary>
        /// Called with MemberIndex 0, 1, 2... until false; ERROR_NO_MORE_ITEMS then marks the end.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiEnumDeviceInterfaces(
            IntPtr DeviceInfoSet,
            IntPtr DeviceInfoData,
            ref Guid InterfaceClassGuid,
            int MemberIndex,
            ref SpDeviceInterfaceData DeviceInterfaceData);

        /// <summary>
        /// cbSize must be 6 on 32-bit and 8 on 64-bit; RequiredSize reports the bytes needed when
        /// the buffer is too small.
        /// </summary>
        [DllImport("setupapi.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern bool SetupDiGetDeviceInterfaceDetail(
            IntPtr DeviceInfoSet,
            ref SpDeviceInterfaceData DeviceInterfaceData,
            char[] DeviceInterfaceDetailData, // cbSize in the first two chars, then the device path
            int DeviceInterfaceDetailDataSize,
            ref int RequiredSize,
            IntPtr DeviceInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        internal static extern bool SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);
    }
}
