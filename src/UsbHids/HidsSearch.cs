/*
 * Scans the present HID interfaces on a thread started by the constructor, keeping those whose
 * product string begins with the requested text. For each match it sends three fixed read commands
 * in the packet layout used by Hids.UsbWeightSendCmd. Only if all three replies pass their checks
 * are the device path and the strings taken from them appended to the public lists, one entry per
 * list at the same index. HidsStatus is -1 while scanning and 4 once the scan ends, normally or
 * after an exception.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;
using System.Threading;

namespace UsbHids
{
    public class HidsSearch
    {
        /// <summary>
        /// Device paths of accepted devices; HwDate, ModelID, ModelWeight, SN and Ver hold that
        /// device's strings at the same index, with "-- --" for any field that came back empty.
        /// </summary>
        public List<string> DevicePath = new List<string>();
        /// <summary>
        /// Per-interface log lines: Ok, error or buffer-size messages, each with the path.
        /// </summary>
        private List<string> listProductString = new List<string>();

        public List<string> HwDate = new List<string>();
        public List<string> ModelID = new List<string>();
        public List<string> ModelWeight = new List<string>();
        public List<string> SN = new List<string>();
        public List<string> Ver = new List<string>();

        public int HidsStatus = -1;   // Result searching USB Hid - in list

        private string strRequiredProduct;
        public int HidsPathChange;

        public Thread ThreadSearch;

        /// <summary>
        /// Starts scanning at once. A null FindHID makes the prefix test throw
        /// ArgumentNullException at the first device whose product string is read; the scan catches
        /// it and ends with HidsStatus 4.
        /// </summary>
        public HidsSearch(string FindHID)
        {
            strRequiredProduct = FindHID;
            ThreadSearch = new Thread(FindingHidPathName);
            ThreadSearch.Start();
        }

        // Поиск доступных HID-устройств
        private void FindingHidPathName()
        {
            FindingHidPathName_();
            Thread.CurrentThread.Abort();
        }

        private void FindingHidPathName_()
        {
            // Turns Count bytes at Position into a trimmed string, or returns null for bad bounds
            // or when nothing is left. Control bytes, bytes 127 to 159 and byte 255 become '-' in
            // the caller's own buffer, and the text is decoded with Windows code page 1251.
            // Example: bytes 'A','B',0,0 become "AB--", and trimming the trailing '-' leaves "AB".
            string StringByteTrim(byte[] BuffByte, int Position, int Count)
            {
                if (BuffByte == null) return null;
                if (Position < 0) return null;
                if (Count <= 0) return null;
                if (BuffByte.Length < Position + Count) return null;

                for (int fg = Position; fg < Position + Count; fg++)
                {
                    if (BuffByte[fg] < 32)
                    {
                        BuffByte[fg] = (byte)'-';
                    }
                    if (BuffByte[fg] >= 127 && BuffByte[fg] < 160)
                    {
                        BuffByte[fg] = (byte)'-';
                    }
                    if (BuffByte[fg] == 255)
                    {
                        BuffByte[fg] = (byte)'-';
                    }
                }

                var TrimStr = Encoding.GetEncoding(1251).GetString(BuffByte, Position, Count).TrimEnd('\0');
                // Leading spaces are trimmed before leading dashes, so " -x" becomes "x" but "- x"
                // becomes " x".
                TrimStr = TrimStr.TrimStart(' ').TrimStart('-').TrimEnd('?').TrimEnd('-').TrimEnd(' ');
                if (TrimStr == "")
                {
                    return null;
                }
                return TrimStr;
            }

            IntPtr hDevInfo = IntPtr.Zero;
            Guid hidGuid = new Guid();
            SetupApi.SpDeviceInterfaceData deviceInfoData = new SetupApi.SpDeviceInterfaceData();

            // Shared across all interfaces: ReadBuf receives product strings, and devicePath
            // receives the interface detail record.
            byte[] ReadBuf = new byte[780];
            char[] devicePath = new char[780];

            // Reset before the scan; every exit path below sets it to 4.
            HidsStatus = -1;    // Not Found
            try
            {
                // Lists the present HID interfaces by the HID class GUID.
                Hid.HidD_GetHidGuid(ref hidGuid);
                hDevInfo =
                  SetupApi.SetupDiGetClassDevs(
                      ref hidGuid, IntPtr.Zero, IntPtr.Zero,
                      SetupApi.DIGCF_PRESENT | SetupApi.DIGCF_INTERFACEDEVICE);
                int dwRequiredSize = 0;
                // перебираем устройства
                for (int num = 0; num < 128; num++)
                {
                    // At most 128 interfaces are tried, and enumeration stops at the first index
                    // SetupDiEnumDeviceInterfaces rejects.
                    deviceInfoData.cbSize = Marshal.SizeOf(deviceInfoData);
                    if (!SetupApi.SetupDiEnumDeviceInterfaces(
                      hDevInfo, IntPtr.Zero, ref hidGuid, num, ref deviceInfoData))
                        break;

                    // The first two chars carry the detail record's size field (8 for 64-bit and 6
                    // for 32-bit processes), and the path follows from char 2.
                    devicePath[0] = (char)(IntPtr.Size == 8 ? 8 : 6);
                    devicePath[1] = '\0'; // constrain to Unicode
                    if (!SetupApi.SetupDiGetDeviceInterfaceDetail(
                      hDevInfo, ref deviceInfoData, devicePath, devicePath.Length, ref dwRequiredSize, IntPtr.Zero))
                    {
                        // A failure that reports a required size is logged; the interface is
                        // skipped either way.
                        if (dwRequiredSize != 0)
                        {
                            listProductString.Add("ERR GetDeviceInterfaceDetail BuffSize");
                        }
                    }
                    else
                    {
                        // Blanks and removes the size field and strips trailing nulls, leaving the
                        // device path.
                        devicePath[0] = devicePath[1] = ' ';
                        var path = new string(devicePath).Remove(0, 2).Trim('\0');
                        var FileHandleHids = Win32Interface.Kernel32.
                            CreateFile(
                            path, // file to open
                             Win32Interface.Kernel32.GENERIC_READ | Win32Interface.Kernel32.GENERIC_WRITE, // open for reading and writing
                            Win32Interface.Kernel32.FILE_SHARE_WRITE | Win32Interface.Kernel32.FILE_SHARE_READ,       // share for reading and writing
                            IntPtr.Zero,     // default security
                            Win32Interface.Kernel32.OPEN_EXISTING,   // existing file only
                            Win32Interface.Kernel32.FILE_ATTRIBUTE_NORMAL,  // normal file
                            0);              // no attr. template

                        // Sends one request and returns the 65-byte reply, or null for a closed or
                        // invalid handle, failed I/O or a mismatched reply. After a failed write
                        // it reopens the path and retries once. Because the local function
                        // captures FileHandleHids, a reopened handle is the one the loop closes
                        // later. A reply is accepted only if bytes 1 to 3 and 6 to 7 echo the
                        // request, byte 4 is 0x3C, and bytes 11 and 12 read 'R','D'.
                        byte[] ReadStringUsb(byte[] Request)
                        {
                            if (FileHandleHids.IsClosed) return null;
                            if (FileHandleHids.IsInvalid) return null;

                            byte[] Buff = new byte[65];
                            Array.Clear(Buff, 0, Buff.Length);
                            Array.Copy(Request, Buff, Math.Min(Request.Length, Buff.Length));

                            int WriteCount = 0;
                            bool WriteOkStatus = Win32Interface.Kernel32.
                            WriteFile(FileHandleHids, Buff, 65, ref WriteCount, IntPtr.Zero);
                            if (!WriteOkStatus)
                            {
                                FileHandleHids.Close();
                                FileHandleHids.Dispose();
                                FileHandleHids = Win32Interface.Kernel32.
                                CreateFile(
                                path, // file to open
                                 Win32Interface.Kernel32.GENERIC_READ | Win32Interface.Kernel32.GENERIC_WRITE, // open for reading and writing
                                Win32Interface.Kernel32.FILE_SHARE_WRITE | Win32Interface.Kernel32.FILE_SHARE_READ       // share for reading and writing
                                , IntPtr.Zero     // default security
                                , Win32Interface.Kernel32.OPEN_EXISTING   // existing file only
                                , Win32Interface.Kernel32.FILE_ATTRIBUTE_NORMAL  // normal file
                                , 0);              // no attr. template
                                if (FileHandleHids.IsClosed) return null;
                                if (FileHandleHids.IsInvalid) return null;

                                WriteOkStatus = Win32Interface.Kernel32.
                            WriteFile(FileHandleHids, Buff, 65, ref WriteCount, IntPtr.Zero);
                                if (!WriteOkStatus)
                                {
                                    FileHandleHids.Close();
                                    FileHandleHids.Dispose();
                                    return null;
                                }
                            }

                            int ReadCount = 0;
                            bool ReadOkStatus = Win32Interface.Kernel32.
                            ReadFile(FileHandleHids, Buff, 65, ref ReadCount, IntPtr.Zero);

                            if (ReadCount == 0 || !ReadOkStatus)
                            {
                                return null;
                            }

                            if (Buff[1] != Request[1] || Buff[2] != Request[2] || Buff[3] != Request[3] || Buff[4] != 0x3c
                                || Buff[6] != Request[6] || Buff[7] != Request[7]
                                || Buff[11] != 'R' || Buff[12] != 'D')
                            {
                                return null;
                            }

                            return Buff;
                        }
                        // An interface that can't be opened is logged and skipped.
                        if (FileHandleHids.IsInvalid)
                        {
                            listProductString.Add("Err FileHandleHids " + path);
                            continue;
                        }

                        if (!Hid.HidD_GetProductString(FileHandleHids, ReadBuf, ReadBuf.Length))
                        {
                            listProductString.Add("Err ProductString " + path);
                            FileHandleHids.Close();
                            FileHandleHids.Dispose();
                            continue;
                        }

                        // The product string, read as UTF-16 from the whole buffer, must begin
                        // with the requested text; other devices are closed without a log entry.
                        if (!Encoding.Unicode.GetString(ReadBuf, 0, ReadBuf.Length).StartsWith(strRequiredProduct, StringComparison.Ordinal))
                        {
                            FileHandleHids.Close();
                            FileHandleHids.Dispose();
                            continue;
                        }

                        listProductString.Add("Ok " + path);
                        // Each request reads 32 bytes with 'R','D' as the operation, from
                        // addresses 0, 0x1200 and 0x1220 (bytes 7 and 8, low byte first). The two
                        // bytes after 'R','D' sit where UsbWeightSendCmd places the header CRC.
                        var buff_1 = ReadStringUsb(new byte[] {
                                /*0 byte*/ 0,
                                /*1 byte*/ (byte)'C',
                                /*2 byte*/ (byte)'M',
                                /*3 byte*/ (byte)'D',
                                /*4 byte*/ 0x3E,
                                /*5 byte*/ 0x06, /*6 byte*/ 0,
                                /*7 byte*/ 0, /*8 byte*/ 0,
                                /*9 byte*/ 32, /*10 byte*/ 0,
                                (byte)'R', (byte)'D', 0xe2, 0x8d, 0, 0
                        });
                        string HwDate;
                        if (buff_1 != null)
                        {
                            // Reply data starts at byte 13, and 17 bytes of it are taken as the
                            // hardware date text.
                            HwDate = StringByteTrim(buff_1, 13, 17);
                            var buff = ReadStringUsb(new byte[] {
                                /*0 byte*/ 0,
                                /*1 byte*/ (byte)'C',
                                /*2 byte*/ (byte)'M',
                                /*3 byte*/ (byte)'D',
                                /*4 byte*/ 0x3E,
                                /*5 byte*/ 0x06, /*6 byte*/ 0,
                                /*7 byte*/ 0, /*8 byte*/ 18,
                                /*9 byte*/ 32, /*10 byte*/ 00,
                                (byte)'R', (byte)'D', 0x5A, 0x8E, 0, 0
                        });
                            if (buff != null)
                            {
                                string ModelID;
                                string ModelWeight;

                                // Model ID comes from data bytes 0 to 7 and model weight from data
                                // bytes 16 to 23.
                                ModelID = StringByteTrim(buff, 13, 8);
                                ModelWeight = StringByteTrim(buff, 29, 8);

                                buff = ReadStringUsb(new byte[] {
                                /*0 byte*/ 0,
                                /*1 byte*/ (byte)'C',
                                /*2 byte*/ (byte)'M',
                                /*3 byte*/ (byte)'D',
                                /*4 byte*/ 0x3E,
                                /*5 byte*/ 0x06, /*6 byte*/ 0,
                                /*7 byte*/ 32, /*8 byte*/  18,
                                /*9 byte*/ 32, /*10 byte*/ 00,
                                (byte)'R', (byte)'D', 0x5D, 0xEE, 0, 0
                        });
                                if (buff != null)
                                {
                                    // Checks the prefix again char by char and adds the device
                                    // when the last char matches. With an empty requested string
                                    // the loop never runs, so no device is added.
                                    string str = Encoding.Unicode.GetString(ReadBuf, 0, ReadBuf.Length);

                                    for (var ch = 0; ch < strRequiredProduct.Length; ch++)
                                    {
                                        if (strRequiredProduct[ch] != str[ch])
                                        {
                                            break;
                                        }

                                        if (ch + 1 == strRequiredProduct.Length)
                                        {
                                            DevicePath.Add(path);
                                            
                                            this.HwDate.Add(HwDate ?? "-- --");
                                            this.ModelID.Add(ModelID ?? "-- --");
                                            this.ModelWeight.Add(ModelWeight ?? "-- --");
                                            // Serial number comes from data bytes 0 to 7 and
                                            // version from data bytes 16 to 21 of the third reply.
                                            this.SN.Add(StringByteTrim(buff, 13, 8) ?? "-- --");
                                            this.Ver.Add(StringByteTrim(buff, 29, 6) ?? "-- --");
                                        }
                                    }
                                }
                            }
                        }
                        // Closes whichever handle ReadStringUsb left, including one it reopened.
                        FileHandleHids.Close();
                        FileHandleHids.Dispose();
                    }
                }   // cycle

                if (hDevInfo != IntPtr.Zero)
                {
                    SetupApi.SetupDiDestroyDeviceInfoList(hDevInfo);
                }

                hDevInfo = IntPtr.Zero;
            }
            catch (ArgumentException)
            {
                if (hDevInfo != IntPtr.Zero)
                {
                    SetupApi.SetupDiDestroyDeviceInfoList(hDevInfo);
                }
                // Both catch paths release the device list and end with the same status as a
                // normal finish, keeping any devices already added.
                HidsStatus = 4;
                return;
            }
            catch (Exception)
            {
                if (hDevInfo != IntPtr.Zero)
                {
                    SetupApi.SetupDiDestroyDeviceInfoList(hDevInfo);
                }
                HidsStatus = 4;
                return;
            }
            if (hDevInfo != IntPtr.Zero)
            {
                SetupApi.SetupDiDestroyDeviceInfoList(hDevInfo);
            }
            HidsStatus = 4;
        }
    }
}
