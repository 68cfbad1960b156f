/*
 * Holds helpers for the USB exchange code: little-endian writes of 16-bit and 32-bit values into
 * byte arrays, and a CRC-16 over a byte prefix. SetHomeDirectory chooses a working directory under
 * the user's Personal folder and makes it the process's current directory.
 */
using System;
using System.IO;

namespace MyUtil
{
    internal class ByteWord
    {
        /// <summary>
        /// Writes Word low byte first at Index, so 0x1234 becomes 0x34, 0x12; Index + 1 must lie
        /// inside the array.
        /// </summary>
        internal static void ArrayByteUInt16(byte[] Byte, int Index, ushort Word)
        {
            Byte[Index] = (byte)Word;
            Byte[Index + 1] = (byte)(Word >> 8);
        }

        /// <summary>
        /// Same little-endian order over four bytes: 0x12345678 becomes 0x78, 0x56, 0x34, 0x12.
        /// </summary>
        internal static void ArrayByteUInt32(byte[] Byte, int Index, uint DWord)
        {
            Byte[Index] = (byte)DWord;
            Byte[Index + 1] = (byte)(DWord >> 8);
            Byte[Index + 2] = (byte)(DWord >> 16);
            Byte[Index + 3] = (byte)(DWord >> 24);
        }

        /// <summary>
        /// CRC-16 over the first Length bytes with reflected polynomial 0xA001 and start value
        /// 0xFFFF, the Modbus RTU form. Length 0 returns 0xFFFF, and Length must not exceed
        /// msg.Length.
        /// </summary>
        internal static ushort CRC16(byte[] msg, int Length)
        {
            return CRC16_noloop(msg, Length, 0xa001, 0xffff);
        }

        /// <summary>
        /// Bit-by-bit form that yields the same value as CRC16: XORing each data bit into the low
        /// bit before the shift equals XORing the whole byte in first.
        /// </summary>
        private static ushort CRC16_Loop(byte[] msg, int Length)
        {
            ushort crc16;
            int current_flag, b;

            crc16 = 0xffff;
            for (int j = 0; j < Length; j++)
            {
                int i = 0;

                b = msg[j];
                while (i < 8)
                {
                    current_flag = (crc16 & 0x0001) ^ (b & 0x0001);

                    crc16 >>= 1;

                    if (current_flag == 1)
                        crc16 ^= 0xA001;

                    b >>= 1;


                    i++;
                }
            }

            return crc16;
        }

        private static ushort CRC16_noloop(byte[] msg, int Length, ushort POLY, ushort InitCrc16)
        {
            ushort CRC_sum;

            CRC_sum = InitCrc16;
            for (int j = 0; j < Length; j++)
            {
                // Each byte is XORed into the low half, then eight unrolled steps shift out one
                // bit each, XORing in POLY whenever a 1 leaves.
                CRC_sum ^= msg[j];

                CRC_sum = ((CRC_sum & 0x0001) != 0) ? (ushort)((CRC_sum >> 1) ^ POLY) : (ushort)(CRC_sum >> 1);
                CRC_sum = ((CRC_sum & 0x0001) != 0) ? (ushort)((CRC_sum >> 1) ^ POLY) : (ushort)(CRC_sum >> 1);
                CRC_sum = ((CRC_sum & 0x0001) != 0) ? (ushort)((CRC_sum >> 1) ^ POLY) : (ushort)(CRC_sum >> 1);
                CRC_sum = ((CRC_sum & 0x0001) != 0) ? (ushort)((CRC_sum >> 1) ^ POLY) : (ushort)(CRC_sum >> 1);

                CRC_sum = ((CRC_sum & 0x0001) != 0) ? (ushort)((CRC_sum >> 1) ^ POLY) : (ushort)(CRC_sum >> 1);
                CRC_sum = ((CRC_sum & 0x0001) != 0) ? (ushort)((CRC_sum >> 1) ^ POLY) : (ushort)(CRC_sum >> 1);
                CRC_sum = ((CRC_sum & 0x0001) != 0) ? (ushort)((CRC_sum >> 1) ^ POLY) : (ushort)(CRC_sum >> 1);
                CRC_sum = ((CRC_sum & 0x0001) != 0) ? (ushort)((CRC_sum >> 1) ^ POLY) : (ushort)(CRC_sum >> 1);
            }

            return CRC_sum;
        }

        /// <summary>
        /// Returns the directory that became current, or null with the reason in
        /// HomeDirectoryError; on success the error is null.
        /// </summary>
        public static string SetHomeDirectory(out string HomeDirectoryError)
        {
            var drcty = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\BrameTia";
            HomeDirectoryError = null;
            try
            {
                System.IO.Directory.CreateDirectory(drcty);
            }
            catch (Exception)
            {
                // If the subfolder can't be created, falls back to the Personal folder itself.
                try
                {
                    drcty = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    System.IO.Directory.CreateDirectory(drcty);
                }
                catch (Exception ex)
                {
                    HomeDirectoryError = ex.Message;
                    return null;
                }
            }

            try
            {
                // Confirms that the chosen path exists before making it the current directory; a
                // missing path yields the fixed message and null.
                if (!System.IO.Directory.Exists(drcty))
                {
                    HomeDirectoryError = "Directory not exist";
                    return null;
                }
                System.IO.Directory.SetCurrentDirectory(drcty);
            }
            catch (Exception ex)
            {
                HomeDirectoryError = ex.Message;
                return null;
            }
            return drcty;
        }
    }
}
