/*
 * Checks the rules under the protocol on objects built without a window or a balance. Poll makes a
 * Wpoll whose polling thread is stopped. Read calls its private answer handlers by reflection with
 * frames laid out by Frame. Each test then feeds answers by hand and checks the arrays and status
 * fields they fill.
 */
using System;
using System.Linq;
using System.Reflection;
using MyUtil;
using Weight;
using Xunit;

namespace BrameTia.Tests
{
    /// <summary>The rules under the jobs: frame checksums, the balance's packed dates, sample IDs, the archive and calibration tables.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Aborts and joins the polling thread so that nothing but the test calls into this Wpoll.
        /// </summary>
        private static Wpoll Poll()
        {
            var wp = new Wpoll(null);
            wp.ThreadWPoll.Abort();
            wp.ThreadWPoll.Join();
            return wp;
        }

        private static void Read(Wpoll Wp, string Method, byte[] Data) =>
            typeof(Wpoll).GetMethod(Method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Wp, new object[] { Data });

        /// <summary>
        /// Lays uint and ulong parts out in the machine's byte order, takes byte arrays as they
        /// are, then pads with zeros or cuts to 64 bytes.
        /// </summary>
        private static byte[] Frame(params object[] Parts) =>
            Parts.SelectMany(p => p is uint u ? BitConverter.GetBytes(u) : p is ulong l ? BitConverter.GetBytes(l) : (byte[])p).Concat(new byte[64]).Take(64).ToArray();

        private static readonly uint Date = BitConverter.ToUInt32(Wpoll.TimerCurrentFill(), 0);

        [Fact]
        public void Crc16_OfKnownFrames()
        {
            Assert.Equal(0x4B37, ByteWord.CRC16(System.Text.Encoding.ASCII.GetBytes("123456789"), 9));
            byte[] identification = { (byte)'C', (byte)'M', (byte)'D', 0x3E, 6, 0, 0, 18, 32, 0, (byte)'R', (byte)'D' };
            Assert.Equal(0x8E5A, ByteWord.CRC16(identification, 12));
            // Changing one byte of the 12-byte command frame must change the checksum.
            identification[6] = 32;
            Assert.Equal(0xEE5D, ByteWord.CRC16(identification, 12));
        }

        [Fact]
        public void PackedDate_RoundTripsAndRefusesWhatIsNoDate()
        {
            DateTime now = DateTime.Now;
            Assert.Equal(now, Wpoll.ParseDate_try(Date), TimeSpan.FromSeconds(2));
            Assert.Equal(default, Wpoll.ParseDate_try(0));
            // Seconds of 63, month 13 and a year field of 10 must each come back as the default
            // DateTime.
            Assert.Equal(default, Wpoll.ParseDate_try(Date | 63));
            Assert.Equal(default, Wpoll.ParseDate_try(Date & ~(15u << 22) | 13u << 22));
            Assert.Equal(default, Wpoll.ParseDate_try(Date & ~(31u << 26) | 10u << 26));
        }

        [Fact]
        public void SampleId_IsAlignedToSevenCharactersOfItsAlphabet()
        {
            Assert.Equal("-------", AppForm.IdValidityString(""));
            // IDs are right-aligned to seven characters with spaces, '!' becomes a space, text
            // past seven characters is cut, and empty input gives seven dashes.
            Assert.Equal("     AB", AppForm.IdValidityString("AB"));
            Assert.Equal("  AB CD", AppForm.IdValidityString("AB!CD"));
            Assert.Equal("ABCDEFG", AppForm.IdValidityString("ABCDEFGHIJ"));
        }

        [Fact]
        public void Archive_WithSampleIds_RecordByRecord()
        {
            Wpoll wp = Poll();
            wp.Usb_HwDateUInt32 = wp.Usb_HwDateId;
            wp.MeasAddress = 16;
            // In the newer layout, a frame at address 16 carries IDs: its first 8-byte value lands
            // in MeasID[1] and its second in MeasID[0].
            Read(wp, "ReadWeight_MeasGetDate", Frame(16u, 7UL, 0x3130304C4142UL));
            Assert.Equal(0x3130304C4142UL, wp.MeasID[0]);
            Assert.Equal(7UL, wp.MeasID[1]);

            // A frame at address 32 fills record 2. Bits 0-23 hold the weight, 24-27 the unit,
            // 28-30 the decimals and bit 31 the sign, so 12345 with bit 31 set reads as -12345.
            // The address then steps by 16, to 48.
            Read(wp, "ReadWeight_MeasGetDate", Frame(32u, 0x31303041UL, 12345u | 1u << 24 | 3u << 28 | 1u << 31, Date));
            Assert.Equal(new object[] { -12345, (byte)1, (byte)3, Date, 0x31303041UL }, new object[] { wp.MeasWeight[2], wp.MeasUnit[2], wp.MeasDots[2], wp.MeasDate[2], wp.MeasID[2] });
            Assert.Equal(48u, wp.MeasAddress);

            wp.MeasAddress = 0;
            Read(wp, "ReadWeight_MeasGetDate", Frame(0u));
            Assert.Equal(0u, wp.MeasDate[2]);
        }

        [Fact]
        public void Archive_OfOlderFirmware_TwoRecordsAStep()
        {
            Wpoll wp = Poll();
            wp.Usb_HwDateUInt32 = wp.Usb_HwDateId - 1;
            wp.MeasAddress = Wpoll.MeasMaxAddr - 16;
            // Older firmware packs two 8-byte records, each a weight word and a date, per frame.
            // Address 8176 is 8176/8 = record 1022, and reading this last step ends the sync with
            // Change.
            Read(wp, "ReadWeight_MeasGetDate", Frame(8176u, 100u | 2u << 28, Date, 200u | 2u << 24, Date + 1));

            Assert.Equal(new[] { 100, 200 }, wp.MeasWeight.Skip(1022).ToArray());
            Assert.Equal(new byte[] { 2, 0 }, wp.MeasDots.Skip(1022).ToArray());
            Assert.Equal(new byte[] { 0, 2 }, wp.MeasUnit.Skip(1022).ToArray());
            Assert.Equal(new[] { Date, Date + 1 }, wp.MeasDate.Skip(1022).ToArray());
            Assert.Equal(Wpoll.CmdStatus.Change, wp.ch_MeasGetData);
        }

        [Fact]
        public void Archive_SyncGivesUpWhenTheBalanceKeepsAnsweringNotReady()
        {
            Wpoll wp = Poll();
            wp.ch_MeasSetAddress = Wpoll.CmdStatus.Change;
            wp.MeasAddress = 32 | 1 << 16;
            // Each pass adds one to the request count kept from bit 20 up. The status stays Change
            // through ten not-ready answers and gives up on the eleventh, leaving both statuses at
            // Not and the address at 32.
            for (int ask = 1; ask <= 11; ask++)
            {
                Assert.Equal(Wpoll.CmdStatus.Change, wp.ch_MeasSetAddress);
                wp.MeasAddress = (wp.MeasAddress | 1u << 17) + (1u << 20); // as WriteWpoll counts each request
                Read(wp, "ReadWeight_MeasSetAddress", new byte[64]);
            }
            Assert.Equal(Wpoll.CmdStatus.Not, wp.ch_MeasSetAddress);
            Assert.Equal(Wpoll.CmdStatus.Not, wp.ch_MeasGetData);
            Assert.Equal(32u, wp.MeasAddress);
        }

        [Fact]
        public void CalibrationTable_IsReadInStepsAndKeepsItsDates()
        {
            Wpoll wp = Poll();
            wp.ch_CalibreDate = Wpoll.CmdStatus.Undef;
            // The 24 steps walk four points 32 apart at each of six addresses 128 apart, so step 5
            // asks for point +32 at address 128. The first word of step 0 and the third word of
            // step 23 become dates 0 and 1.
            for (int step = 0; step < 24; step++)
            {
                Assert.Equal(Wpoll.Cmd.GetMainTab_DateCalibre + step % 4 * 32, wp.Calibre_Point);
                Assert.Equal(step / 4 * 128, wp.Calibre_Address);
                Read(wp, "ReadWeight_CalibreData", Frame(step == 0 ? Date : 0u, 0u, step == 23 ? Date + 1 : 0u));
            }
            Assert.Equal(Wpoll.CmdStatus.Change, wp.ch_CalibreDate);
            Assert.Equal(new[] { Date, Date + 1, 0u }, wp.DateCalibre.Take(3).ToArray());
        }
    }
}
