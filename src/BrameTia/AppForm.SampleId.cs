using MyForm.Control;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Weight;

namespace BrameTia
{
    public partial class AppForm : Form
    {
        #region Processing End

        // Normalize
        private void ChangeEndProcessing()
        {
            // Change becomes Ok and Undef becomes Not, so each change reaches the one-shot
            // branches in a single cycle. ch_MeasId is set to Ok by ProcessingCurrent itself.
            if (Wp.ch_CfgFlag == Wpoll.CmdStatus.Change)
            { Wp.ch_CfgFlag = Wpoll.CmdStatus.Ok; }
            if (Wp.ch_CfgFlag2 == Wpoll.CmdStatus.Change)
            { Wp.ch_CfgFlag2 = Wpoll.CmdStatus.Ok; }
            if (Wp.ch_GetCurrent == Wpoll.CmdStatus.Change)
            { Wp.ch_GetCurrent = Wpoll.CmdStatus.Ok; }
            if (Wp.ch_DotBits == Wpoll.CmdStatus.Change)
            { Wp.ch_DotBits = Wpoll.CmdStatus.Ok; }
            if (Wp.ch_Time == Wpoll.CmdStatus.Change)
            { Wp.ch_Time = Wpoll.CmdStatus.Ok; }
            if (Wp.ch_MaxW == Wpoll.CmdStatus.Change)
            { Wp.ch_MaxW = Wpoll.CmdStatus.Ok; }
            if (Wp.ch_Kaprox == Wpoll.CmdStatus.Change)
            { Wp.ch_Kaprox = Wpoll.CmdStatus.Ok; }
            if (Wp.ch_OffTimer == Wpoll.CmdStatus.Change)
            { Wp.ch_OffTimer = Wpoll.CmdStatus.Ok; }
            if (Wp.ch_CfgFlag == Wpoll.CmdStatus.Undef)
            { Wp.ch_CfgFlag = Wpoll.CmdStatus.Not; }
            if (Wp.ch_CfgFlag2 == Wpoll.CmdStatus.Undef)
            { Wp.ch_CfgFlag2 = Wpoll.CmdStatus.Not; }
            if (Wp.ch_GetCurrent == Wpoll.CmdStatus.Undef)
            { Wp.ch_GetCurrent = Wpoll.CmdStatus.Not; }
            if (Wp.ch_DotBits == Wpoll.CmdStatus.Undef)
            { Wp.ch_DotBits = Wpoll.CmdStatus.Not; }
            if (Wp.ch_Time == Wpoll.CmdStatus.Undef)
            { Wp.ch_Time = Wpoll.CmdStatus.Not; }
            if (Wp.ch_MaxW == Wpoll.CmdStatus.Undef)
            { Wp.ch_MaxW = Wpoll.CmdStatus.Not; }
            if (Wp.ch_Kaprox == Wpoll.CmdStatus.Undef)
            { Wp.ch_Kaprox = Wpoll.CmdStatus.Not; }
            if (Wp.ch_OffTimer == Wpoll.CmdStatus.Undef)
            { Wp.ch_OffTimer = Wpoll.CmdStatus.Not; }
            if (Wp.ch_MeasId == Wpoll.CmdStatus.Undef)
            { Wp.ch_MeasId = Wpoll.CmdStatus.Not; }
        }

        #endregion

        #region Id Sample actions

        // Alphabet of the sample ID, in the order the scroll bar steps through it
        private static readonly String Letter = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        // Field colours: no balance, changed and not yet written, as the balance holds it, refused key
        private static readonly Color IdColorUndef = Color.LightGray;
        private static readonly Color IdColorChange = Color.Khaki;
        private static readonly Color IdColorNormal = Color.White;
        private static readonly Color IdColorError = Color.Red;

        // Id's appearance 
        private void Id_Show()
        {
            // Conditions for blocking field settings
            if (Wp.ch_GetCurrent < 0 || Wp.ch_GetCurrent >= 0 && Wp.OnOFF != 0u)
            {
                // All three strings are set alike, so no pending edit exists until the balance's
                // ID arrives again.
                IdMaskedText.Text = IdMasked_Text = MeasIdStringValidate = "-------";

                IdMaskedText.BackColor = IdColorUndef;

                return;
            }

            // Scrollbar setting value
            if (SampleID_.Text[SampleID_.Text.Length - 1] == ' ')
            {
                // The balance's ID reaches the field only while the label shows no unsaved edit.
                if (IdMaskedText.Text != IdMasked_Text)
                { IdMaskedText.Text = IdMasked_Text; }
            }

            // Checking for modification and preservation
            if (IdMasked_Text != MeasIdStringValidate)
            {
                IdMaskedText.BackColor = IdColorChange;

                // The prefix length comes from ID_Weight, not from the current label, so repeated
                // calls never stack markers.
                SampleID_.Text = SampleID_.Text.Substring(0, Language.ID_Weight().Length - 1) + "💾";

                SampleID_.TipText = Language.ID_WeightTip();
            }

            // Checking for saving
            if (IdMasked_Text == MeasIdStringValidate)
            {
                IdMaskedText.BackColor = IdColorNormal;

                SampleID_.Text = Language.ID_Weight();

                SampleID_.TipText = "";
            }
        }

        // Configuring the ID value Text Box and the Scrollbar
        private void IdMaskedText_Load()
        {
            // Filter
            IdMaskedText.Mask = "AAAAAAA";

            // Default char
            IdMasked_Text = IdMaskedText.Text = "1234567";

            IdMaskedText.ValidatingType = null;
            IdMaskedText.AsciiOnly = true;

            IdMaskedText.KeyDown += IdMaskedText_KeyDown;
            IdMaskedText.TextChanged += new System.EventHandler(this.IdMaskedText_TextChanged);
        }

        // Getting text input value
        private void IdMaskedText_TextChanged_(object sender, EventArgs e)
        {
            // IdValidityString can return dashes (for empty input, or a refused last character),
            // so dashes become spaces here too.
            IdMasked_Text = IdValidityString(IdMaskedText.Lines[0]).Replace("-", " ");
        }

        // Restriction of input values
        private void IdMaskedText_KeyDown_(object sender, KeyEventArgs e)
        {
            // Pressed key
            Keys KeyPressed = e.KeyCode;

            // Buttons Ascii ClA...Z
            if (KeyPressed >= Keys.A && KeyPressed <= Keys.Z)
            { return; }

            // Buttons Ascii Cl 0...9
            if (KeyPressed >= Keys.D0 && KeyPressed <= Keys.D9)
            { return; }

            // Buttons Ascii Cl Numpad 1 0...9
            if (KeyPressed >= Keys.NumPad0 && KeyPressed <= Keys.NumPad9)
            { return; }

            // Editing keys: Backspace, Shift, End, Home, arrows, Delete
            if (KeyPressed == Keys.Back || KeyPressed == Keys.ShiftKey || KeyPressed >= Keys.End && KeyPressed <= Keys.Down || KeyPressed == Keys.Delete)
            { return; }

            // Warning Error color char
            IdMaskedText.BackColor = IdColorError;

            // Finalizing an Invalid Button Event
            e.SuppressKeyPress = true;
        }

        // Align string undef letters 
        public static String IdValidityString(string Stroka)
        {
            // The result always has 7 characters: left-padded with '-', cut on the right, with
            // characters outside Letter turned into '-'. Lowercase letters pass the check
            // unchanged: "ab1" gives "    ab1". The input must not be null.
            Int32 StringLength;

            // Filling an empty string
            if ((StringLength = Stroka.Length) == 0)
            { return "-------"; }

            // Trimming an string more than 7
            if (StringLength > 7)
            { Stroka = Stroka.Substring(0, 7); }

            // White space to low and more decimal points
            while ((StringLength = Stroka.Length) < 7)
            { Stroka = "-" + Stroka; }

            if (StringLength != 7)
            { return "-------"; }

            // A space is not in Letter, so spaces become '-' before the check.
            Stroka = Stroka.Replace(' ', '-');

            // Purification of the tail by the Alphabet # -
            for (Int32 i = 0; i < StringLength; i++)
                if (!char.ToUpper(Stroka[i]).ToString().All(c => Letter.Contains(c)))
                {
                    // A refused last character returns at once, before the dashes become spaces:
                    // "12345#" gives "-12345-".
                    if (i == StringLength - 1)
                    { return Stroka.Substring(0, i) + "-"; }

                    Stroka = i == 0 ? "-" + Stroka.Substring(1, StringLength - 1) :
                        Stroka.Substring(0, i) + "-" + Stroka.Substring(i + 1, StringLength - 1 - i);
                }

            return Stroka.Replace("-", " ");
        }

        // Save Sample ID 
        public void SampleIDClick_(Object sender, EventArgs e)
        {
            // Bytes 0..6 take the characters and byte 7 is the write index. This needs at most 7
            // characters, which IdValidityString ensures. Byte 7 is zeroed before sending.
            Byte[] SendParam = new Byte[8];

            // White space in "-"
            String StrTemp = IdMasked_Text.Replace(' ', '-');

            // Byte 7 serves as the counter
            foreach (Char CharAtemp in StrTemp)
            { SendParam[SendParam[7]++] = (Byte)CharAtemp; }

            SendParam[7] = 0;

            Wp.NeedCmd(SendParam, Wpoll.Cmd.MeasId, Wpoll.Cmd.OperTypeWrite, 8, false);
        }

        // Processing of input values 
        public void IDvScroll_Scroll_(object sender, ScrollEventArgs e)
        {
            if (Wp.ch_GetCurrent < 0 || Wp.ch_GetCurrent >= 0 && Wp.OnOFF != 0u) { return; }

            if (sender as VScrollBar != IDvScroll) { return; }

            // Scrolling up lowers the value, so old 5 and new 3 give +2, which is two upward
            // steps.
            Int32 Value = e.OldValue - e.NewValue;

            if (Value == 0) { return; }

            UpDownValue(Value);
        }

        // Upstream
        private void UpDownValue(Int32 change)
        {
            // Character position setting function in the line
            int CharPosition(Char C)
            {
                for (int i = 0; i < Letter.Length; i++)
                    if (Letter[i] == C) { return i; }

                return -1;
            }

            // Exit if the upstream is zero
            if (change == 0) { return; }

            // The text is padded to at least 8 characters, and only the first 7 are stepped.
            String TempString = IdMaskedText.Text;

            // White space at 7
            while (TempString.Length <= 7) { TempString += " "; }

            //White space in sub-string "-" and converting it to symbols array 
            Char[] CharVaue = TempString.Replace(' ', '-').ToUpper().ToCharArray();

            // Counts like an odometer from the last character. 'Z' wraps to '-' and carries left,
            // so "000000Z" becomes "000001-". A character outside Letter becomes '-'.
            void UpValue()
            {
                // We go through the symbols in reverse order starting with the sixth character
                for (Int32 i = 6; i >= 0; i--)
                {
                    // Determine the character position in the array
                    Int32 ChPos = CharPosition(CharVaue[i]);

                    // Check whether the symbol is the last one or not
                    if (ChPos != Letter.Length - 1)
                    {
                        CharVaue[i] = Letter[ChPos + 1];

                        return;
                    }

                    CharVaue[i] = Letter[0];
                }
            }

            string DownValue() { return IdMasked_Text; }

            if (change > 0)
            {
                for (Int32 i = 0; i < change; i++) { UpValue(); }

                // The field is written once, after all steps. Its TextChanged handler then updates
                // IdMasked_Text.
                IdMaskedText.Text = new string(CharVaue).Replace('-', ' ');
            }
            else
            {
                change = 0 - change;

                DownValue();
            }
        }

        // Cache calibration data
        private void SaveCalibreRefresh_Click_(object sender, EventArgs e)
        {
            Calibre_.StripEnabled(2, 15, false);
            Calibre_.StripEnabled(3, 15, false);
            Calibre_.StripEnabled(4, 15, false);

            // With Address 0 and Point at the table start, the progress formula in
            // ProcessingCurrent starts at 0%.
            Wp.Calibre_Address = 0;
            Wp.Calibre_Point = Wpoll.Cmd.GetMainTab_DateCalibre;
            Wp.ch_CalibreDate = Wpoll.CmdStatus.Undef;

            Pict_Logo.Focus();
        }
        #endregion
    }
}
