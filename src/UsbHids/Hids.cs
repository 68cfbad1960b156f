/*
 * Talks to one USB HID device through a raw file handle. UsbWeightOpen opens a device path and
 * remembers it. UsbWeightSendCmd builds a 64-byte command packet, writes it behind a leading
 * report byte, reads the reply, and checks the reply's header, CRC and operation type. A lost
 * handle is reopened from the remembered path, once before the exchange and once after a failed
 * write. The mutex serialises each write-read pair, and SignWork records the stage of the
 * exchange.
 */
using System;
using Microsoft.Win32.SafeHandles;
using Env = BrameTia.AppForm;
using Cmd = Weight.Wpoll.Cmd;
using System.Threading;

namespace UsbHids
{
    public class Hids
    {
        /// <summary>
        /// Starts as an invalid zero handle, so FileHandleStatus reports false until a device is
        /// opened.
        /// </summary>
        private SafeFileHandle FileHandle = new SafeFileHandle(IntPtr.Zero, false);
        public bool FileHandleStatus()
        {
            if (FileHandle.IsInvalid || FileHandle.IsClosed)
            {
                return false;
            }
            return true;
        }

        private Mutex UsbExchangeMutex = new Mutex();
        /// <summary>
        /// Path of the device to reopen; it is kept even when opening fails, so later calls can
        /// retry.
        /// </summary>
        private string PathHidCurrent;

        /// <summary>
        /// Exchange stage: 0 when a send starts and after the read returns, 1 from just before the
        /// write, and 2 during the read; a failed write leaves it at 1.
        /// </summary>
        public int SignWork;

        /// <summary>
        /// Both null cases clear the remembered path. With no valid handle it returns false at
        /// once; otherwise it first closes the open handle.
        /// </summary>
        public bool UsbWeightOpen(string HidPath)
        {
            PathHidCurrent = null;
            if (HidPath == null && FileHandle.IsInvalid) return false;
            UsbWeightClose();

            if ((PathHidCurrent = HidPath) == null)
            {
                return false;
            }

            FileHandle =
                Win32Interface.Kernel32.CreateFile(HidPath,
                Win32Interface.Kernel32.GENERIC_READ | Win32Interface.Kernel32.GENERIC_WRITE,
                Win32Interface.Kernel32.FILE_SHARE_WRITE | Win32Interface.Kernel32.FILE_SHARE_READ,
                IntPtr.Zero,
                Win32Interface.Kernel32.OPEN_EXISTING,
                Win32Interface.Kernel32.FILE_ATTRIBUTE_NORMAL,
                0);
            if (!FileHandleStatus())
            {
                UsbWeightClose();
                return false;
            }

            PathHidCurrent = HidPath;
            // Taking and releasing the mutex waits for an exchange in progress on another thread
            // to finish.
            try
            {
                UsbExchangeMutex.WaitOne();
                UsbExchangeMutex.ReleaseMutex();
            }
            catch (ApplicationException)
            {
            }

            return FileHandleStatus();
        }

        /// <summary>
        /// Reopens the last path given to UsbWeightOpen(string).
        /// </summary>
        public bool UsbWeightOpen()
        {
            return UsbWeightOpen(PathHidCurrent);
        }

        private void UsbWeightClose()
        {
            if (!FileHandle.IsClosed)
            {
                FileHandle.Close();
            }
        }

        // return     -1   = Error
        // return      0   = No answer or CRC Error
        // return     -2   = Wrong answer type
        // otherwise the address of the answer
        /*           Request Write / Read
         * 0 byte , C, M, D, 0x3e , cmdlen, Address, Count, OperType, Value, CRC16
        */
        public int UsbWeightSendCmd(ushort Address, ushort OperType, ushort ExchCount, byte[] ExchBuff)
        {
            // Without a remembered path no reopen is possible, so the call fails before building
            // anything.
            if (PathHidCurrent == null ) return -1;

            byte[] InBuff = new byte[65];
            byte[] OutBuff = new byte[65];

            SignWork = 0;
            InBuff[0] = (byte)'C';
            InBuff[1] = (byte)'M';
            InBuff[2] = (byte)'D';
            InBuff[3] = 0x3e;
            if (FileHandle.IsInvalid || FileHandle.IsClosed)
            {
                UsbWeightOpen();
            }
            if ( FileHandle.IsInvalid || FileHandle.IsClosed )
            {
                return -1;
            }

            // Length 6 covers Address, Count and OperType; payload bytes are added on top, capped
            // at 56 in total.
            var InBuffLength = 6;
            // A read-parameter request packs two counts into ExchCount: the low byte is the number
            // of payload bytes sent from ExchBuff, and the high byte is the count to read.
            // Example: 0x2004 sends 4 bytes (length 10) and asks for 32, as a plain read.
            if (OperType == Cmd.OperTypeReadParam)
            {
                // 'DS'
                InBuffLength = Math.Min(56, 6 + (ExchCount & 0x00ff));
                OperType = Cmd.OperTypeRead;  //'RD'
                ExchCount = (ushort)(ExchCount >> 8);
            }
            if (OperType == Cmd.OperTypeWrite)
            {
                // 'WR'
                InBuffLength = Math.Min(56, 6 + ExchCount);
            }

            // Byte 4 holds the length. Bytes 6 to 11 hold the address, the count (capped at 56)
            // and OperType, the payload follows from byte 12, and the CRC of the first length + 6
            // bytes comes right after. Example: a plain read has length 6, with the CRC over bytes
            // 0 to 11 stored at bytes 12 and 13.
            InBuff[4] = (byte)InBuffLength;
            MyUtil.ByteWord.ArrayByteUInt16(InBuff, 6, (ushort)(Address & 0xffff));
            MyUtil.ByteWord.ArrayByteUInt16(InBuff, 8, (ushort)Math.Min(56, (int)ExchCount));
            MyUtil.ByteWord.ArrayByteUInt16(InBuff, 10, OperType);
            if (InBuffLength > 6)
            {
                Array.Copy(ExchBuff, 0, InBuff, 12, Math.Min(ExchBuff.Length, InBuff.Length - 12));
            }
            MyUtil.ByteWord.ArrayByteUInt16(InBuff, 6 + InBuffLength, MyUtil.ByteWord.CRC16(InBuff, InBuffLength + 6));

            // Shifts the packet one byte right behind a zero report ID, giving the 65-byte write;
            // the last byte of InBuff is dropped.
            OutBuff[0] = 0;
            Array.Copy(InBuff, 0, OutBuff, 1, InBuff.Length - 1);

            int WriteCount = 0;
            int ReadCount = 0;

            if (Address == Cmd.MeasId)
            {
                SignWork = 0x01;
            }

            SignWork = 0x01;
            bool okStatus = false;

            // Held across the write and the read so that no other caller's packet can come between
            // them.
            UsbExchangeMutex.WaitOne();
            try
            {
                okStatus = Win32Interface.Kernel32.
                WriteFile(FileHandle, OutBuff, 65, ref WriteCount, IntPtr.Zero);
                // On a failed write, the handle is closed and the mutex released so that
                // UsbWeightOpen can take the mutex. After a successful reopen the mutex is taken
                // again and the write is retried once.
                if (!okStatus)
                {
                    FileHandle.Close();
                    UsbExchangeMutex.ReleaseMutex();
                    if (UsbWeightOpen())
                    {
                        UsbExchangeMutex.WaitOne();
                        okStatus = Win32Interface.Kernel32.
                    WriteFile(FileHandle, OutBuff, 65, ref WriteCount, IntPtr.Zero);
                    }
                }

                if (okStatus)
                {
                    ReadCount = 0;
                    SignWork = 0x02;
                    // The reply is read through the FileHandle of Env.UsbHIDs.
                    okStatus = Win32Interface.Kernel32.
                    ReadFile(Env.UsbHIDs.FileHandle, OutBuff, 65, ref ReadCount, IntPtr.Zero);
                    SignWork = 0x00;
                }
            }
            catch (System.ObjectDisposedException)
            {
                ReadCount = 0;
            }

            // ReleaseMutex throws ApplicationException when this thread no longer owns the mutex,
            // which happens when the reopen after a failed write did not succeed.
            try
            {
                UsbExchangeMutex.ReleaseMutex();
            }
            catch (ObjectDisposedException) { }
            catch (ApplicationException) { }

            // A failed write or read closes the handle, and the next call reopens it.
            if (okStatus == false)
            {
                UsbWeightClose();
                return -1;
            }

            if (ReadCount == 0)
            {
                return 0;
            }

            // Undoes the report-byte shift so the reply lines up with the request layout, then
            // requires the first four bytes to match the fixed reply header.
            Array.Copy(OutBuff, 1, InBuff, 0, InBuff.Length - 1);
            // cmd 
            if (0x3c444d43 != BitConverter.ToUInt32(InBuff, 0))        // != cmd
            {
                return -1;   //  cmd error
            }

            // msg buf size
            InBuffLength = BitConverter.ToUInt16(InBuff, 4);
            // The length is read as 16 bits from bytes 4 and 5 and capped at 56, so the CRC
            // position, at most byte 62, stays inside the 64 bytes.
            InBuffLength = Math.Min(56, InBuffLength);
            // checksum
            if (MyUtil.ByteWord.CRC16(InBuff, InBuffLength + 6) != BitConverter.ToUInt16(InBuff, 6 + InBuffLength))
            {
                return 0;
            }

            ushort InBuffAddress = BitConverter.ToUInt16(InBuff, 6);
            OperType = BitConverter.ToUInt16(InBuff, 10);
            // Reply payload starts at byte 13 of the raw buffer (byte 12 after the shift), and up
            // to 52 bytes are copied. This happens before the OperType check, so ExchBuff is
            // overwritten even when -2 is returned.
            if (ExchBuff != null && InBuffLength > 6)
            {
                Array.Copy(OutBuff, 13, ExchBuff, 0, Math.Min(ExchBuff.Length, OutBuff.Length - 1 - 12));
            }
            if (OperType != Cmd.OperTypeRead) // 'RD'
            {
                return -2;   // не правильный ответ в OperType
            }

            return InBuffAddress;
        }
    }
}
