/*
 * Runs a background thread that polls a USB-attached weighing device and keeps the latest readings
 * in public fields for other code to read. Each pass of WriteWpoll sends read requests through
 * AppForm.UsbHIDs. UsbWeightSend_Translate hands each reply to RecvCmdTranslate, which picks a
 * ReadWeight_ parser by the address the send returns; most parsers fill their fields and mark the
 * matching ch_ status CmdStatus.Change. Writes queued by NeedCmd are sent after a translated read
 * unless MultipleCommand holds them, and the written area's status is then made negative so the
 * poll reads it again. ResetDefineAllParametr empties the queue and marks every status Undef; it
 * runs on construction, on reopen and whenever the handle is found closed. The calibration table
 * and the measurement table are swept one reply at a time through state kept in Calibre_Point,
 * Calibre_Address, MeasAddress and ch_MeasSetAddress.
 */
using System;
using System.Threading;
using BrameTia;
using MyUtil;
using System.Text;

namespace Weight
{
    public class Wpoll
    {
        /// <summary>
        /// Usb_HwDateUInt32 values below this select the two-records-per-reply layout in
        /// ReadWeight_MeasGetDate; values at or above it select one record with an ID per reply.
        /// </summary>
        public readonly uint Usb_HwDateId = 63200623;
        /// <summary>
        /// While true, UsbWeightSend_Translate leaves the NeedCMD queue unsent; NeedCmd sets it
        /// during filling and then to its Multiple argument.
        /// </summary>
        private bool MultipleCommand;
        /// <summary>
        /// Fifteen slots for queued writes; a slot is free when its NeedCmdAddr is 0.
        /// </summary>
        private readonly NeedCmdStr[] NeedCMD = new[] { new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr(), new NeedCmdStr() };
        public Thread ThreadWPoll;

        /// <summary>
        /// Queues one write into the first free slot. Address 0 cannot be queued, since it marks a
        /// free slot, and with all fifteen slots taken the scan runs off the end and throws
        /// IndexOutOfRangeException. Passing Multiple true holds the queue so several entries can
        /// be added before a later call with false lets the poll send them together.
        /// </summary>
        public void NeedCmd(byte[] Data, ushort Adr, ushort OperType, ushort DataLen, bool Multiple)
        {
            // Keeps the poll thread off the queue while this slot is half written.
            MultipleCommand = true;
            var i = 0; // chech free position
            while (NeedCMD[i].NeedCmdAddr != 0) i++;

            // Each slot has a 65-byte buffer; longer Data is cut to that length.
            Array.Copy(Data, NeedCMD[i].NeedCmdBuff, Math.Min(Data.Length, NeedCMD[i].NeedCmdBuff.Length));  
            NeedCMD[i].NeedCmdOperType = OperType;
            NeedCMD[i].NeedCmdLen = DataLen;
            NeedCMD[i].NeedCmdAddr = Adr; // last: the poll sends an entry as soon as it has an address
            MultipleCommand = Multiple;
        }

        /// <summary>
        /// Sends one request and parses the reply by the address the send returns, handing the same
        /// DataExch buffer to the parser. Then, unless MultipleCommand is set, it sends every
        /// queued write.
        /// </summary>
        private void UsbWeightSend_Translate(ushort CmdTransl, ushort OperType, ushort Len, byte[] DataExch)
        {
            var ReadAdr = AppForm.UsbHIDs.UsbWeightSendCmd(CmdTransl, OperType, Len, DataExch);
            RecvCmdTranslate(ReadAdr, DataExch);

            if (MultipleCommand) return;    // disable CMD needed

            for (var i = 0; i < NeedCMD.Length; i++)
            {
                if (NeedCMD[i].NeedCmdAddr == 0)
                    continue;
                var NeedCmdAddr = NeedCMD[i].NeedCmdAddr;
                // Freed before the send so NeedCmd can reuse the slot; the reply address of this
                // send is not parsed.
                NeedCMD[i].NeedCmdAddr = 0;
                    
                ReadAdr = AppForm.UsbHIDs.UsbWeightSendCmd(NeedCmdAddr, NeedCMD[i].NeedCmdOperType, NeedCMD[i].NeedCmdLen, NeedCMD[i].NeedCmdBuff);
                // Forces the written area to be read again: Not (-2) is negative, so the next
                // WriteWpoll pass reads CfgFlag, CfgFlag2, Kaprox, OffTimer or MeasId whatever the
                // round-robin slot. NeedChange (3) makes ch_Time > 0 true for the clock check.
                switch (NeedCmdAddr)
                {
                    case Cmd.CfgFlagWrite:
                    case Cmd.UnitWrite:
                    case Cmd.LcdLangWrite:
                        ch_CfgFlag = CmdStatus.Not;
                        break;

                    case Cmd.Time:
                        ch_Time = CmdStatus.NeedChange;
                        break;

                    case Cmd.Key_sw:
                        ch_CfgFlag = ch_CfgFlag2 = CmdStatus.Not;
                        break;

                    case Cmd.LcdTypeWrite:
                        ch_CfgFlag = ch_Kaprox = CmdStatus.Not;
                        break;

                    case Cmd.OffTimer:
                        ch_OffTimer = CmdStatus.Not;
                        break;

                    case Cmd.ResetWrite:
                        // This also clears every queue slot, so entries later in the array are
                        // dropped unsent.
                        ResetDefineAllParametr();
                        break;

                    case Cmd.MeasId:
                        ch_MeasId = CmdStatus.Not;
                        break;

                }
            }
        }

        /// <summary>
        /// Poll loop for ThreadWPoll, ending only on ThreadAbortException. Every pass waits 20 ms.
        /// If the handle is closed, it waits 200 ms more, resets state, reopens and restarts the
        /// round-robin count. Otherwise it reads current values, the clock, the round-robin
        /// configuration blocks and any pending calibration data, then runs sixteen rounds of
        /// current values and measurement-table steps.
        /// </summary>
        public void WriteWpoll() // thead PoolWeight
        {
            // Shared by every request in a pass; the calibration and measurement steps write their
            // parameters into its first four bytes before sending.
            var TempData = new byte[65];
            int mod16;
            for (mod16 = 0; ;)
            {
                Thread.Sleep(20);
                if (!AppForm.UsbHIDs.FileHandleStatus())
                {
                    Thread.Sleep(200);
                    ResetDefineAllParametr();
                    AppForm.UsbHIDs.UsbWeightOpen();
                    mod16 = 0;
                }
                else
                {
                    try
                    {
                        UsbWeightSend_Translate(Cmd.GetCurrent, Cmd.OperTypeRead, 60, TempData);


                        UsbWeightSend_Translate(Cmd.Time, Cmd.OperTypeRead, 8, TempData);
                        // NowOn counts passes and is zeroed by ReadWeight_GetCurrent when status
                        // bit 0x2 drops to 0, so the clock check runs only in the first three
                        // passes after that or after construction. ParseDate_try returns default
                        // (year 1) for an unreadable value, which is below the lower bound, so
                        // such a device clock is rewritten too. The write's reply is not parsed.
                        if (NowOn++ < 3 && ch_Time > 0)
                            if ((ParseDate_try(Device_Date).Year < (DateTime.Now.Year - 1)) || (ParseDate_try(Device_Date).Year > (DateTime.Now.Year + 1)))
                                AppForm.UsbHIDs.UsbWeightSendCmd(Cmd.Time, Cmd.OperTypeWrite, 4, TimerCurrentFill());

                        // Kaprox is read only while its status is negative, that is after a reset
                        // or an LcdTypeWrite.
                        if (ch_Kaprox < 0)
                            UsbWeightSend_Translate(Cmd.Kaprox, Cmd.OperTypeRead, 32, TempData);

                        // Round-robin slot of this pass: slots 4 to 9 each read one block once
                        // every 16 passes, e.g. pass 20 gives 20 & 15 = 4 and reads CfgFlag. A
                        // negative status (Undef or Not) or NeedChange forces the read on any
                        // pass.
                        var mod16Temp = mod16 & 15;
                        if ((mod16 & 15) == 4 || ch_CfgFlag < 0 || ch_CfgFlag == CmdStatus.NeedChange)
                            UsbWeightSend_Translate(Cmd.CfgFlag, Cmd.OperTypeRead, 32, TempData);

                        if (mod16Temp == 5 || ch_CfgFlag2 < 0 || ch_CfgFlag2 == CmdStatus.NeedChange)
                            UsbWeightSend_Translate(Cmd.CfgFlag2, Cmd.OperTypeRead, 32, TempData);

                        if (mod16Temp == 6 || ch_MaxW < 0 || ch_MaxW == CmdStatus.NeedChange)
                            UsbWeightSend_Translate(Cmd.MaxW, Cmd.OperTypeRead, 32, TempData);

                        if (mod16Temp == 7 || ch_DotBits < 0 || ch_DotBits == CmdStatus.NeedChange)
                            UsbWeightSend_Translate(Cmd.DotBits, Cmd.OperTypeRead, 32, TempData);

                        if (mod16Temp == 8 || ch_OffTimer < 0 || ch_OffTimer == CmdStatus.NeedChange)
                            UsbWeightSend_Translate(Cmd.OffTimer, Cmd.OperTypeRead, 4, TempData);

                        if (mod16Temp == 9 || ch_MeasId < 0 || ch_MeasId == CmdStatus.NeedChange)
                            UsbWeightSend_Translate(Cmd.MeasId, Cmd.OperTypeRead, 16, TempData);

                        // Calibration sweep, active while ch_CalibreDate is negative and
                        // Calibre_Point lies in the table range. ReadWeight_CalibreData advances
                        // point and address and, when done, sets Calibre_Point to 0, which fails
                        // this test.
                        if ((ch_CalibreDate < 0) && (Calibre_Point >= Cmd.GetMainTab_DateCalibre) &&
                            (Calibre_Point <= Cmd.GetMainTab_DateCalibreEnd))
                        {
                            // Calibre_Address goes low byte first into bytes 0 and 1.
                            TempData[0] = (byte)Calibre_Address;
                            TempData[1] = (byte)(Calibre_Address >> 8);
                            TempData[2] = TempData[3] = 0;
                            // The length argument packs 32 in the high byte and 2 in the low byte.
                            UsbWeightSend_Translate(Calibre_Point, Cmd.OperTypeReadParam, (32 << 8) | 2, TempData);
                        }

                        // 1024 / 64 = 16 rounds per pass; each round reads current values, then
                        // runs at most one step of each stage of the measurement-table handshake,
                        // with a CfgFlag read in between.
                        for (var mod32 = 0; mod32 < (1024 / 64); mod32++)
                        {
                            UsbWeightSend_Translate(Cmd.GetCurrent, Cmd.OperTypeRead, 32, TempData);
                            Thread.Sleep(10);
                            // Step 1: write the table address. The step runs only while
                            // ch_MeasSetAddress is Undef, so it stops once ReadWeight_MeasGetDate
                            // sets Not at the end of the sweep.
                            if ((ch_MeasSetAddress == CmdStatus.Undef) && (MeasAddress <= MeasMaxAddr))
                            {
                                TempData[0] = (byte)(MeasAddress);
                                TempData[1] = (byte)(MeasAddress >> 8);
                                TempData[2] = TempData[3] = 0;
                                var sendResult = AppForm.UsbHIDs.UsbWeightSendCmd(Cmd.MeasSetAddress, Cmd.OperTypeWrite, 4, TempData);
                                // Setting bit 16 makes the step-2 test below true once the status
                                // turns Change.
                                MeasAddress |= (1 << 16);
                                // With a result of -2, TempData goes straight to the
                                // MeasSetAddress parser, which moves the status from Undef to
                                // Change.
                                if (sendResult == -2)
                                    RecvCmdTranslate(Cmd.MeasSetAddress, TempData);
                            }

                            // Step 2: read the address back. The test needs bits 16-19 to equal
                            // exactly 1 << 16, and setting bit 17 just below makes it fail until
                            // ReadWeight_MeasSetAddress clears those bits and sets bit 16 again
                            // for a retry.
                            if ((ch_MeasSetAddress == CmdStatus.Change) && ((MeasAddress & 0x0f0000) == (1 << 16)))
                            {
                                TempData[0] = TempData[1] = TempData[2] = TempData[3] = 0;
                                MeasAddress |= (1 << 17);
                                // Counts read-backs in bits 20-23; ReadWeight_MeasSetAddress gives
                                // up once the count exceeds 10.
                                MeasAddress += (1 << 20);
                                UsbWeightSend_Translate(Cmd.MeasSetAddress, Cmd.OperTypeRead, 1, TempData);
                            }

                            // CfgFlag is read in every round, 16 times per pass, besides its
                            // round-robin slot.
                            UsbWeightSend_Translate(Cmd.CfgFlag, Cmd.OperTypeRead, 32, TempData);
                            Thread.Sleep(10);
                            // Step 3: the device answered 1 to the read-back, so fetch the record.
                            // The status is set to Not first so this runs once;
                            // ReadWeight_MeasGetDate later sets Undef to start the next address.
                            if (ch_MeasSetAddress == CmdStatus.Define)
                            {
                                ch_MeasSetAddress = CmdStatus.Not;
                                TempData[0] = TempData[1] = TempData[2] = TempData[3] = 0;
                                // MeasMaxAddr - 1 = 8191 keeps only the address bits, dropping
                                // flag and counter bits.
                                MeasAddress &= (MeasMaxAddr - 1);
                                MeasAddress |= (1 << 18);
                                UsbWeightSend_Translate(Cmd.MeasGetDate, Cmd.OperTypeReadParam, (32 << 8) | 4, TempData);
                            }
                        }
                    }  // try
                    catch (ThreadAbortException)
                    {
                        return;
                    }
                }

                // After a reconnect, where it was just set to 0, the next pass uses slot 1.
                mod16++;
            }
        }


        public int[] Kaprox = new int[7]; // array [0..6] of integer

        /// <summary>
        /// Filled word by word by ReadWeight_CalibreData; an entry of 0 counts as a free slot.
        /// </summary>
        public uint[] DateCalibre = new uint[CalibreCount]; // array of uint [0 .. CalibreCount -1]
        /// <summary>
        /// Measurement records by index; ReadWeight_MeasGetDate picks the index from the table
        /// address and the reply layout.
        /// </summary>
        public int[] MeasWeight = new int[MeasCount]; //int array [0.. MeasCount -1]
        public byte[] MeasUnit = new byte[MeasCount]; //byte array [0.. MeasCount -1] 
        public byte[] MeasDots = new byte[MeasCount]; //byte array [0.. MeasCount -1] 
        public uint[] MeasDate = new uint[MeasCount]; //uint array [0.. MeasCount -1] 
        public ulong[] MeasID = new ulong[MeasCount]; //UInt64 array [0.. MeasCount -1] 
        /// <summary>
        /// The field arrays above are created first; then state is reset, the device opened and the
        /// poll thread started, so fields can change from that point on.
        /// </summary>
        public Wpoll(string UsbPath) // create thead PoolWeight
        {
            MultipleCommand = false;
            ResetDefineAllParametr();
            AppForm.UsbHIDs.UsbWeightOpen(UsbPath);
            ThreadWPoll = new Thread(WriteWpoll);
            ThreadWPoll.Start();
        }


        /// <summary>
        /// Returns the poller to its start state: the queue is emptied, every ch_ status is set to
        /// Undef so each block is read again, and the calibration sweep restarts at its first point
        /// and the measurement sweep at address 0. LcdType is set to 255 and WeightMode and
        /// Device_Date to 0; NowOn and the other data fields keep their values.
        /// </summary>
        public void ResetDefineAllParametr()
        {
            for (var i = 0; i < NeedCMD.Length; i++)
                NeedCMD[i].NeedCmdAddr = 0;

            ch_GetCurrent = ch_CfgFlag = ch_CfgFlag2 = ch_MaxW = ch_DotBits = ch_Time = ch_Kaprox = ch_OffTimer = ch_MeasId = ch_CalibreDate = ch_MeasSetAddress = ch_MeasGetData = CmdStatus.Undef;
            LcdType = 255;
            WeightMode = 0;
            Device_Date = 0;
            Calibre_Address = 0;
            Calibre_Point = Cmd.GetMainTab_DateCalibre;
            MeasAddress = 0;
            NeedDateTimeSet = false;
        }

        public uint Usb_HwDateUInt32;
        public string Usb_HwDate;

        /// <summary>
        /// Reopens on a new path. The first eight characters of Usb_HwDate_ are parsed as an
        /// unsigned number for comparison with Usb_HwDateId. A non-numeric prefix gives 0 and so
        /// the two-record layout, and a string shorter than eight characters makes Substring throw.
        /// </summary>
        public void FileHandleOpen(string UsbPath, string Usb_HwDate_)
        {
            ResetDefineAllParametr();
            Usb_HwDate = Usb_HwDate_;
            uint dateVersion;
            Usb_HwDateUInt32 = uint.TryParse(Usb_HwDate_.Substring(0, 8), out dateVersion) ? dateVersion : 0;

            AppForm.UsbHIDs.UsbWeightOpen(UsbPath);
        }


        /// <summary>
        /// Unlike the bare UsbHIDs check, this also resets state when the handle is closed.
        /// </summary>
        public bool FileHandleStatus()
        {
            if (AppForm.UsbHIDs.FileHandleStatus()) return true;
            ResetDefineAllParametr();
            return false;
        }

        /// <summary>
        /// Each call waits 10 ms; an address with no parser waits 40 ms more.
        /// </summary>
        private void RecvCmdTranslate(int ReadAdr, byte[] DataRead)
        {
            Thread.Sleep(10);
            switch (ReadAdr)
            {
                case Cmd.CfgFlag2:
                    ReadWeight_CfgFlag2(DataRead);
                    break;
                case Cmd.CfgFlag:
                    ReadWeight_CfgFlag(DataRead);
                    break;
                case Cmd.OffTimer:
                    ReadWeight_OffTimer(DataRead);
                    break;                    
                case Cmd.Kaprox:
                    ReadWeight_Kaprox(DataRead);
                    break;
                case Cmd.GetCurrent:
                    ReadWeight_GetCurrent(DataRead);
                    break;
                case Cmd.Time:
                    ReadWeight_Time(DataRead);
                    break;
                case Cmd.MaxW:
                    ReadWeight_MaxW(DataRead);
                    break;
                case Cmd.DotBits:
                    ReadWeight_DotBits(DataRead);
                    break;
                case Cmd.GetMainTab_DateCalibre:
                // The four calibration points 5376, 5408, 5440 and 5472 share one parser.
                case Cmd.GetMainTab_DateCalibre + 32:
                case Cmd.GetMainTab_DateCalibre + 64:
                case Cmd.GetMainTab_DateCalibreEnd:
                    ReadWeight_CalibreData(DataRead);
                    break;
                case Cmd.MeasSetAddress:
                    ReadWeight_MeasSetAddress(DataRead);
                    break;
                case Cmd.MeasGetDate:
                    ReadWeight_MeasGetDate(DataRead);
                    break;
                case Cmd.MeasId:
                    ReadWeight_IdGet(DataRead);
                    break;

                default:
                    Thread.Sleep(40);
                    break;
            }
        }

        public ulong MeasId;
        public string MeasIdString;
        public ulong BalanceId;

        /// <summary>
        /// Reads two 8-byte words, keeping the low seven bytes of each, and marks ch_MeasId Change
        /// only when one of them differs from the stored value.
        /// </summary>
        private void ReadWeight_IdGet(byte[] DataRead)
        {
            var starteId = (BitConverter.ToUInt64(DataRead, 0) & 0x00ffffffffffffff);
            if (MeasId != starteId)
            {
                MeasId = starteId;
                // The ID's eight bytes in BitConverter order read as ASCII, with NUL characters
                // trimmed from both ends; the masked top byte is always 0.
                MeasIdString = Encoding.ASCII.GetString(BitConverter.GetBytes(MeasId)).Trim(new[] { '\0' });
                ch_MeasId = CmdStatus.Change;

            }
            starteId = (BitConverter.ToUInt64(DataRead, 8) & 0x00ffffffffffffff);
            if (BalanceId != starteId)
            {
                BalanceId = starteId;
                ch_MeasId = CmdStatus.Change;
            }
        }

        /// <summary>
        /// Stores one measurement-table reply for the current address, steps the address by 16 and
        /// hands control back to the write step by setting Undef. After the last address it resets
        /// MeasAddress, reports ch_MeasGetData Change and ends the sweep with Not.
        /// </summary>
        private void ReadWeight_MeasGetDate(byte[] DataRead)
        {
            // This also strips the flag and counter bits from MeasAddress; the result is the step
            // number, e.g. address 48 gives step 3.
            var mod16 = (int)(MeasAddress &= (MeasMaxAddr - 1)) / 16;

            // One record per reply: step 0 clears all arrays and step 1 carries two IDs only.
            // Later steps carry the ID at offset 4, the packed weight at 12 and the date at 16.
            void ID()
            {
                switch (mod16)
                {
                    case 0:
                        for (var i = 0; i < MeasDots.Length; i++)
                        {
                            MeasWeight[i] = 0;
                            MeasDots[i] = MeasUnit[i] = 0;
                            MeasDate[i] = 0;
                            MeasID[i] = 0;
                        }
                        break;
                    case 1:
                        MeasID[0] = BitConverter.ToUInt64(DataRead, 12);
                        MeasID[1] = BitConverter.ToUInt64(DataRead, 4);
                        break;

                    default:
                        MeasID[mod16] = BitConverter.ToUInt64(DataRead, 4);
                        var temp = BitConverter.ToUInt32(DataRead, 12);
                        // Packed word: bits 0-23 magnitude, 24-27 unit, 28-30 dots, bit 31 sign.
                        // For 0x92000064 this gives weight -100, unit 2, dots 1.
                        MeasWeight[mod16] = (int)temp & 0xffffff;
                        if ((temp & 0x80000000) != 0) MeasWeight[mod16] = 0 - MeasWeight[mod16];
                        MeasDots[mod16] = (byte)((temp >> 28) & 0x07);
                        MeasUnit[mod16] = (byte)((temp >> 24) & 0x0f);
                        MeasDate[mod16] = BitConverter.ToUInt32(DataRead, 16);
                        ParseDate_try(MeasDate[mod16]);
                        break;
                }
            }

            // Two records per reply: step n fills entries 2n and 2n+1 from the word pairs at
            // offsets 4/8 and 12/16, e.g. step 3 fills entries 6 and 7. Step 0 clears the arrays
            // instead.
            void NoID()
            {
                if (mod16 == 0)
                {
                    for (var i = 0; i < MeasDots.Length; i++)
                    {
                        MeasWeight[i] = 0;
                        MeasDots[i] = MeasUnit[i] = 0;
                        MeasDate[i] = 0;
                    }
                }
                else for (var i = 0; i < 2; i++) // only two record
                    {

                        var temp = BitConverter.ToUInt32(DataRead, i * 8 + 4);
                        MeasWeight[mod16 * 2 + i] = (int)temp & 0xffffff;
                        if ((temp & 0x80000000) != 0) MeasWeight[mod16 * 2 + i] = 0 - MeasWeight[mod16 * 2 + i];
                        MeasDots[mod16 * 2 + i] = (byte)((temp >> 28) & 0x07);
                        MeasUnit[mod16 * 2 + i] = (byte)((temp >> 24) & 0x0f);
                        MeasDate[mod16 * 2 + i] = BitConverter.ToUInt32(DataRead, i * 8 + 8);
                    }
            }
            if (Usb_HwDateUInt32 < Usb_HwDateId) NoID();
            else ID();

            ch_MeasSetAddress = CmdStatus.Undef;  // for next step after sending date
            // 16 address units per step, so 8192 / 16 = 512 steps; in the two-record layout the
            // last step, 511, fills entries 1022 and 1023.
            MeasAddress += 16;
            if (MeasAddress < MeasMaxAddr) return;
            MeasAddress = 0;
            ch_MeasGetData = CmdStatus.Change;
            ch_MeasSetAddress = CmdStatus.Not;
        }

        /// <summary>
        /// Advances the address handshake. In Undef, the write's acknowledgment moves it to Change.
        /// In Change, a reply byte of 1 moves it to Define; otherwise it retries the read-back or,
        /// after more than ten read-backs, ends the sweep with Not.
        /// </summary>
        private void ReadWeight_MeasSetAddress(byte[] DataRead)
        {
            if (ch_MeasSetAddress == CmdStatus.Undef)
            {
                ch_MeasSetAddress = CmdStatus.Change;
                return;
            }

            if (ch_MeasSetAddress == CmdStatus.Change)
            {
                if (DataRead[0] == 1)
                {
                    ch_MeasSetAddress = CmdStatus.Define;
                    return;
                }
                // Counter bits 20-23 above 10 means the eleventh read-back also failed; the
                // address is kept without flags and ch_MeasGetData is set to Not.
                if ((MeasAddress & (15 << 20)) > (10 << 20)) // out data
                {
                    MeasAddress &= (MeasMaxAddr - 1);
                    ch_MeasGetData = CmdStatus.Not;
                    ch_MeasSetAddress = CmdStatus.Not;
                    return;
                }
                // Keeps the address and counter, clears bits 16-19 and sets bit 16, so step 2 in
                // the poll runs again.
                MeasAddress &= (0x0f << 20) | (MeasMaxAddr - 1);
                MeasAddress |= (1 << 16);
            }
        }

        /// <summary>
        /// The first reply of a sweep clears DateCalibre. Each reply's eight 32-bit words go into
        /// the first zero entries, and once all 120 entries are nonzero further words are dropped.
        /// Calibre_Point steps by 32 through the four points, then Calibre_Address grows by 128.
        /// Above 640, after 6 addresses of 4 points each, the sweep ends with Calibre_Point 0 and
        /// ch_CalibreDate Change.
        /// </summary>
        private void ReadWeight_CalibreData(byte[] DataRead)
        {
            if ((Calibre_Address == 0) && (Calibre_Point == Cmd.GetMainTab_DateCalibre))
                for (var i = 0; i < CalibreCount; i++)
                    DateCalibre[i] = 0;

            for (var i = 0; i < 32; i += 4)
                for (var j = 0; j < CalibreCount; j++)
                    if (DateCalibre[j] == 0)
                    {
                        DateCalibre[j] = BitConverter.ToUInt32(DataRead, i);
                        break;
                    }

            Calibre_Point += 32;

            if (Calibre_Point > Cmd.GetMainTab_DateCalibreEnd)
            {
                Calibre_Address += 2 * 64;
                Calibre_Point = Cmd.GetMainTab_DateCalibre;
            }

            if (Calibre_Address > 640)
            {
                Calibre_Point = 0;
                ch_CalibreDate = CmdStatus.Change;
            }


        }

        /// <summary>
        /// Status flags keep their bit positions, so each one is 0 or its mask, e.g. Stab is 0 or
        /// 256; test them against 0.
        /// </summary>
        private void ReadWeight_GetCurrent(byte[] Read)
        {
            Adc = BitConverter.ToUInt32(Read, 0);
            AdcMedium = BitConverter.ToUInt32(Read, 4);
            AdcFixed = BitConverter.ToUInt32(Read, 8);
            AdcTare = BitConverter.ToUInt32(Read, 12);
            Massa = BitConverter.ToUInt32(Read, 16);
            AltValue = BitConverter.ToUInt32(Read, 20);
            // Integer arithmetic: a raw 6400 gives 6400 * 1000 / 256 = 25000.
            Temp = BitConverter.ToUInt16(Read, 26) * 1000 / 256;
            var temp = BitConverter.ToUInt32(Read, 44);
            Znak = temp & 0x1;
            // A falling edge of bit 0x2 restarts NowOn, which re-arms the clock check in
            // WriteWpoll.
            if ((OnOFF != (temp & 0x2)) && ((temp & 0x2) == 0)) NowOn = 0;
            OnOFF = temp & 0x2;
            NeedCalibre = temp & 0x40;
            Stab = temp & 0x100;
            Zero = temp & 0x200;
            Max = temp & 0x800;
            Min = temp & 0x1000;
            Mul10 = temp & 0x8000;
            Range = temp & 0x400000;
            temp = Read[48];
            WeightMode = (byte)(temp & 0x07);
            CalActiveExt = temp & 0x10;
            CalActiveInt = temp & 0x20;
            ch_GetCurrent = CmdStatus.Change;
        }

        /// <summary>
        /// Stores the packed device clock for ParseDate_try; Change lets the clock check in
        /// WriteWpoll run.
        /// </summary>
        private void ReadWeight_Time(byte[] Read)
        {
            Device_Date = BitConverter.ToUInt32(Read, 0);
            ch_Time = CmdStatus.Change;
        }

        public uint CfgFlag;
        public uint CfgFlag_0;
        public uint CfgFlag_fast;
        public uint CfgFlag_add;
        public uint CfgFlag_discal;
        public uint CfgFlag_avtoc;
        public uint CfgFlag_range;
        public uint CfgFlag_buzz;
        public uint CfgFlag_light;
        public uint CfgFlag_stream;
        public uint CfgFlag_stablePrint;
        public uint CfgFlag_stable0Print;
        public uint CfgFlag_aLight;
        public byte UsStableBit;
        public byte LcdLang;
        public int Unit;
        public uint ADCcalibrHigh;
        public uint ADCcalibrLow;
        public uint ADCmaxWadc;
        public uint ADCmaxWadc_D2;
        /// <summary>
        /// As in GetCurrent, flags keep their bit positions. A unit byte above 7 is written back as
        /// 0 through UnitWrite and used as 0; that nested send can also send the queued writes.
        /// </summary>
        private void ReadWeight_CfgFlag(byte[] Read)
        {
            CfgFlag = BitConverter.ToUInt32(Read, 0);
            CfgFlag_0 = CfgFlag & 1;
            CfgFlag_fast = CfgFlag & 2;
            CfgFlag_add = CfgFlag & 4;
            CfgFlag_discal = CfgFlag & 8;
            CfgFlag_avtoc = CfgFlag & 16;
            CfgFlag_range = CfgFlag & 32;
            CfgFlag_buzz = CfgFlag & 64;
            CfgFlag_light = CfgFlag & 128;
            CfgFlag_stream = CfgFlag & 256;
            CfgFlag_stablePrint = CfgFlag & 512;
            CfgFlag_stable0Print = CfgFlag & 1024;
            CfgFlag_aLight = CfgFlag & 2048;
            UsStableBit = Read[6];
            Unit = Read[4];
            if (Unit > 7)
            {
                Unit = 0;
                var dataBuff = new byte[4];
                dataBuff[0] = (byte)Unit;
                UsbWeightSend_Translate(Cmd.UnitWrite, Cmd.OperTypeWrite, 1, dataBuff);
            }
            Unit &= 0x07;
            LcdLang = (byte)(Read[7] & 1);
            // The low byte of these two words is shifted out.
            ADCcalibrHigh = BitConverter.ToUInt32(Read, 16) >> 8;
            ADCcalibrLow = BitConverter.ToUInt32(Read, 20) >> 8;
            ADCmaxWadc = BitConverter.ToUInt32(Read, 24);
            ADCmaxWadc_D2 = BitConverter.ToUInt32(Read, 28);
            ch_CfgFlag = CmdStatus.Change;
        }

        public uint ADCminWadc;
        public uint Ncal;
        public uint GLow;
        public uint GHigh;
        public uint YLow;
        public uint YHigh;
        /// <summary>
        /// Six consecutive 32-bit words from offset 0.
        /// </summary>
        private void ReadWeight_CfgFlag2(byte[] Read)
        {
            ADCminWadc = BitConverter.ToUInt32(Read, 0);
            Ncal = BitConverter.ToUInt32(Read, 4);
            GLow = BitConverter.ToUInt32(Read, 8);
            GHigh = BitConverter.ToUInt32(Read, 12);
            YLow = BitConverter.ToUInt32(Read, 16);
            YHigh = BitConverter.ToUInt32(Read, 20);
            ch_CfgFlag2 = CmdStatus.Change;
        }

        public int MaxMassa;
        public int MaxMassa2;
        public int KwStand;
        public int WCal;
        public int IntWCal;
        public int koefTemp;
        /// <summary>
        /// Values read unsigned are cast to int, so any above int.MaxValue become negative.
        /// </summary>
        private void ReadWeight_MaxW(byte[] Read)
        {
            MaxMassa = (int)BitConverter.ToUInt32(Read, 0);
            MaxMassa2 = (int)BitConverter.ToUInt32(Read, 4);
            WCal = BitConverter.ToInt32(Read, 8);
            IntWCal = BitConverter.ToInt32(Read, 12);
            koefTemp = (int)BitConverter.ToUInt32(Read, 16);
            KwStand = BitConverter.ToInt32(Read, 20);
            ch_MaxW = CmdStatus.Change;
        }

        public int ch_DotBits;
        public int DotMult; // byte 0 
        public int DotMult2;// byte 1 
        public int DigCost; // byte 2
        public int DigCost2;// byte 3 
        public int StablePoint;// byte 4 
        public int StableBit; // byte 5 
        public int StableBit2;// byte 6 
        public int StableZBit;// byte 7 
        private int baseCfg; // byte 8 
        public int CfgFlag_10x; //(ModBase & 1) >0
        public int CfgFlag_fixM; //(ModBase & 2) >0
        /// <summary>
        /// One byte per field, in the order given by the field comments; bits 0 and 1 of byte 8
        /// stay in position, so CfgFlag_10x is 0 or 1 and CfgFlag_fixM is 0 or 2.
        /// </summary>
        private void ReadWeight_DotBits(byte[] Read)
        {
            DotMult = Read[0];
            DotMult2 = Read[1];
            DigCost = Read[2];
            DigCost2 = Read[3];
            StablePoint = Read[4];
            StableBit = Read[5];
            StableBit2 = Read[6];
            StableZBit = Read[7];
            baseCfg = Read[8];
            CfgFlag_10x = baseCfg & 1;
            CfgFlag_fixM = baseCfg & 2;
            ch_DotBits = CmdStatus.Change;
        }

        public DateTime Date_Serial1;

        public byte LcdType;
        /// <summary>
        /// Only bit 0 of byte 0 is kept, so LcdType becomes 0 or 1 here, unlike the 255 set on
        /// reset.
        /// </summary>
        private void ReadWeight_Kaprox(byte[] Read)
        {
            LcdType = (byte)(Read[0] & 1);
            ch_Kaprox = CmdStatus.Change;
        }

        public int ch_OffTimer;
        public uint OffTimer;
        /// <summary>
        /// Reports Change only on the first read after a reset or write (status negative) or when
        /// the value differs from the stored one.
        /// </summary>
        private void ReadWeight_OffTimer(byte[] Read)
        {
            if ((ch_OffTimer >= 0) && (OffTimer == BitConverter.ToUInt32(Read, 0))) return;
            OffTimer = BitConverter.ToUInt32(Read, 0);
            ch_OffTimer = CmdStatus.Change;
        }


        /// <summary>
        /// Packs local time into 32 bits: seconds in bits 0-5, minutes 6-11, hours 12-16, day
        /// 17-21, month 22-25 and years since 2000 from bit 26. For example, second 30 and minute
        /// 20 give 30 + (20 &lt;&lt; 6) = 1310. WriteWpoll sends the 16-byte buffer with length 4.
        /// </summary>
        public static byte[] TimerCurrentFill()
        {
            var dataBuff = new byte[16];
            Array.Clear(dataBuff, 0, dataBuff.Length);

            var now = DateTime.Now;
            var Time = (uint)now.Second;
            Time += (uint)(now.Minute << 6);
            Time += (uint)(now.Hour << 12);
            Time += (uint)(now.Day << 17);
            Time += (uint)(now.Month << 22);
            Time += (uint)((now.Year - 2000) << 26);

            ByteWord.ArrayByteUInt32(dataBuff, 0, Time);
            return dataBuff;
        }

        /// <summary>
        /// Unpacks the layout written by TimerCurrentFill. A second above 59 or a year outside
        /// 2011-2099 gives default(DateTime). An invalid month, day, hour or minute also gives
        /// default, since the DateTime constructor throws and the exception is caught.
        /// </summary>
        public static DateTime ParseDate_try(uint ByteData)
        {
            try
            {
                var sec = (int)(ByteData & 0x3F);
                var min = (int)(ByteData = ByteData >> 6) & 0x3F;
                var hour = (int)(ByteData = ByteData >> 6) & 0x1F;
                var day = (int)(ByteData = ByteData >> 5) & 0x1F;
                var month = (int)(ByteData = ByteData >> 5) & 0x0F;
                var year = ((int)(ByteData = ByteData >> 4) & 0x1F) + 2000;



                return (sec >= 0) && (sec <= 59) && (year > 2010) && (year < 2100)
                    ? new DateTime(year, month, day, hour, min, sec)
                    : default;
            }
            catch (ArgumentOutOfRangeException)
            {
                return default;
            }

        }

        public uint Massa;
        public uint AltValue;
        public uint Adc;
        public uint AdcMedium;
        public uint AdcFixed;
        public uint AdcTare;
        public uint TareADC;
        public byte PoinW;
        public byte PoinAlter;
        public int Temp;
        public uint Znak;
        public uint OnOFF;
        private uint NowOn;
        public uint NeedCalibre;
        public uint Stab;        //--Было ли стабильное значение результата измерения (признак, сбрасываемый при разгрузке)
        public uint Zero;
        public uint Altern;
        public uint Max;
        public uint Min;
        public uint Mul10;
        public uint CalActiveExt;
        public uint CalActiveInt;
        public uint Range;
        public byte WeightMode;

        public int ch_Time;
        public uint Device_Date;
        public bool NeedDateTimeSet;
        public int ch_Kaprox;

        public byte AdcGain;
        public byte filterA;
        public byte filterB;
        public byte filterC;

        public int ch_CfgFlag;
        public int ch_CfgFlag2;

        public int ch_MaxW;


        /// <summary>
        /// One queued write; NeedCmdAddr 0 marks the slot free, and NeedCmd sets it last.
        /// </summary>
        private class NeedCmdStr
        {
            public ushort NeedCmdAddr;
            public ushort NeedCmdOperType;
            public ushort NeedCmdLen;
            public byte[] NeedCmdBuff = new byte[65];
        }

        /// <summary>
        /// Values for the ch_ fields. Not and Undef are both negative, so the poll's &lt; 0 tests
        /// read a block again after a reset or a write alike.
        /// </summary>
        public abstract class CmdStatus
        {
            public const int Not = -2;
            public const int Undef = -1;
            public const int Define = 0;
            public const int Ok = 1;


            public const int NeedChange = 3;
            public const int Change = 4;

        }

        /// <summary>
        /// Device addresses and operation types passed to UsbWeightSendCmd; RecvCmdTranslate
        /// dispatches on the same address values.
        /// </summary>
        public abstract class Cmd
        {
            // Массив команд доступа USB-Device
            public const ushort OperTypeWrite = 21079; // 0x5257
            public const ushort OperTypeRead = 17490; // 0x4452
            public const ushort OperTypeReadParam = 17491; // 0x4453
            public const ushort OperTypeExch = 22597; // 0x5845

            public const ushort Key_sw = 5192; //  KEY_ADR

            public const ushort Ident_sw = 0;
            public const ushort devIdent = 4608;
            public const ushort devSerial = 4640;

            public const ushort MaxW = 4672; // maximum weight
            public const ushort BaseCfgWrite = 4200; //      BASE_CFG_ADR
            public const ushort kTWrite = 4176;

            public const ushort DotBits = 4704;



            public const ushort Kaprox = 4736;
            public const ushort KaproxWrite = 4232;
            public const ushort KaproxMWrite = 4236;
            public const ushort KaproxLWrite = 4240;
            public const ushort KaproxHWrite = 4244;
            public const ushort KaproxJWrite = 4248;
            public const ushort KaproxKWrite = 4252;

            public const ushort UsStableBitWrite = 4358; // Задает выход на порт PC2 признака стабильного веса:	0 - значение всегда 0;1 - признак Stab; 2 - признак StableBit


            public const ushort Deflection = 4768;          // Смещение 0 аналогового входа АЦП

            public const ushort LcdTypeWrite = 4224;
            public const ushort Time = 41456;

            public const ushort CfgFlagWrite = 4352;
            public const ushort CfgFlag = 4864;     //      CONFIG_FLAG_ADR
            public const ushort CfgFlag2 = 4896;

            public const ushort GetCurrent = 5120;
            public const ushort GetAdcFilter = 5248;
            public const ushort GetMainTab_DateCalibre = 5376; // 5376..5472, step 32
            public const ushort GetMainTab_DateCalibreEnd = 5472;
            public const ushort Serial1 = 41468;

            public const ushort UnitWrite = 4356; // UNITS_ADR

            public const ushort Ncal_Write = 4388;
            public const ushort KwStand_Write = 4180;

            public const ushort LcdLangWrite = 4359;
            public const ushort ResetWrite = 41464;

            // write CMD
            public const ushort devIdentWrite = 4096;
            public const ushort devIdent1tWrite = 4096 + 16;
            public const ushort devSerialWrite = 4096 + 32;
            public const ushort devVerWrite = 4096 + 48;
            public const ushort WcalWrite = 4168;

            // Device data Tabel
            public const ushort MeasSetAddress = 5631;
            public const ushort MeasGetDate = 5568;
            public const ushort MeasId = 4432;
            public const ushort BalanceId = 4440;
            public const ushort Kdeflection = 4768;		// Смещение 0 аналогового входа АЦП
            public const ushort KdeflectionWrite = 4256;
            public const ushort NdeflectionWrite = 4260;

            public const ushort SleepTimer = 4204;
            public const ushort OffTimer = 4208;
        }


        public int ch_GetCurrent;   //Cmd.GetCurrent 
        public int ch_CalibreDate;    //  GetMainTab_DateCalibre 5376 .. 5472
        public int Calibre_Address;   // address calibre  min(Address to GetMainTab_DateCalibreEnd)
        public ushort Calibre_Point;   // address calibre  min(point to GetMainTab_DateCalibreEnd)
        /// <summary>
        /// Length of DateCalibre; calibration words beyond it are dropped.
        /// </summary>
        private const int CalibreCount = 120;

        public int ch_MeasSetAddress;
        public int ch_MeasGetData;
        /// <summary>
        /// Packed state: bits 0-12 table address, bit 16 set when the address is written or a retry
        /// is due, bit 17 read-back pending, bit 18 set when the record is requested, bits 20-23
        /// read-back count.
        /// </summary>
        public uint MeasAddress;
        /// <summary>
        /// Upper bound of the measurement-table address; MeasMaxAddr - 1 serves as the address
        /// mask.
        /// </summary>
        public const uint MeasMaxAddr = 8192; // max allowed MeasSetAddress
        /// <summary>
        /// Length of every Meas array.
        /// </summary>
        public const uint MeasCount = 1024;

        public int ch_MeasId;
    }
}
