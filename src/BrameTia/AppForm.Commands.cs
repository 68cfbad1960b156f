/*
 * Turns menu, button and mouse actions on the main form into device writes through Wp.NeedCmd,
 * each carrying a byte payload, a command code, the write operation type and a length. Key presses
 * go through KeySend, and the mode handlers first rebuild the configuration flag word from its
 * current value. Most handlers check Wp state before they send anything, and some return without
 * writing at all.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Weight;
using Languages.BrameTia;

namespace BrameTia
{
    public partial class AppForm : Form
    {
        // Key codes written to Key_sw (5192): a key pressed on the balance
        abstract class KeyCode
        {
            public const byte OnOff = 1;
            public const byte Tare = 2;
            public const byte Save = 3;
            public const byte CalibreExt = 4;
            public const byte CalibreInt = 5;
        }

        void KeySend(byte Code)
        {
            Wp.NeedCmd(new byte[] { Code }, Wpoll.Cmd.Key_sw, Wpoll.Cmd.OperTypeWrite, 1, false);
            Pict_Logo.Focus();
        }

        void Key_OnTare_Click_(object sender, EventArgs e)
        {
            if (!Wp.FileHandleStatus())
            {
                Reload_Click(sender, e);
                return;
            }
            // A value of 0 passes this check, but the Off and Save handlers need a value above 0.
            if (Wp.ch_GetCurrent < 0) return;
            // A nonzero OnOFF sends the OnOff key and zero sends Tare, so one button does both.
            KeySend(Wp.OnOFF != 0 ? KeyCode.OnOff : KeyCode.Tare);
        }

        void Key_Off_Click_(object sender, EventArgs e)
        {
            if (Wp.ch_GetCurrent > 0 && Wp.OnOFF == 0) KeySend(KeyCode.OnOff);
        }

        void Reset_Click(object sender, EventArgs e)
        {
            // The payload is four zero bytes, matching the length of 4.
            Wp.NeedCmd(new byte[4], Wpoll.Cmd.ResetWrite, Wpoll.Cmd.OperTypeWrite, 4, false);
        }

        void Reload_Click(object sender, EventArgs e)
        {
            Application.Restart();
        }

        void SaveCurrentValue_Click_(object sender, EventArgs e)
        {
            if (Wp.ch_GetCurrent > 0 && Wp.OnOFF == 0) KeySend(KeyCode.Save);
        }

        void Calibre_Ext_Click(object sender, EventArgs e)
        {
            KeySend(KeyCode.CalibreExt);
        }

        void Calibre_Int_Click(object sender, EventArgs e)
        {
            KeySend(KeyCode.CalibreInt);
        }

        void SinchronizeTime(object sender, EventArgs e)
        {
            Wp.NeedCmd(Wpoll.TimerCurrentFill(), Wpoll.Cmd.Time, Wpoll.Cmd.OperTypeWrite, 4, false);
        }

        void LangStripMenuItem_Click_(object sender, EventArgs e)
        {
            if (sender == LangStripMenuItem00 || sender == LangStripMenuItem01)
            {
                // Item 00 selects Rus and item 01 selects Lat, then the title and combo texts are
                // rebuilt in that language.
                Language.Language = (sender == LangStripMenuItem00) ? (int)Lng.Lang.Rus : (int)Lng.Lang.Lat;
                Text = Language.AppName();
                ComboSetValue();
            }
            // Item 10 sends byte 0 and item 11 sends byte 1; this is checked separately from the
            // block above.
            if (sender == LangStripMenuItem10 || sender == LangStripMenuItem11)
                Wp.NeedCmd(new byte[] { (byte)((sender == LangStripMenuItem10) ? 0 : 1) }, Wpoll.Cmd.LcdLangWrite, Wpoll.Cmd.OperTypeWrite, 1, false);
        }

        void ModeFlags_Clik(object sender, EventArgs e)
        {
            if (Wp.ch_CfgFlag <= 0) return;

            // IndexOf returns -1 when the sender is not under ModeStrip4, so flag items fall
            // through to the bit edits below.
            int stability = ModeStrip4.DropDownItems.IndexOf(sender as ToolStripItem);
            if (stability >= 0)
            {
                Wp.NeedCmd(new byte[] { (byte)stability }, 4197, Wpoll.Cmd.OperTypeWrite, 1, false);
                return;
            }

            uint flags = Wp.CfgFlag;
            if (sender == ModeStrip0) flags ^= 1;
            if (sender == ModeStrip1) flags ^= 64;
            if (sender == ModeStrip20) flags |= 2048;
            // Clears bit 2048 and sets bit 128, so 2048 becomes 128; ModeStrip22 clears both.
            if (sender == ModeStrip21) flags = (flags & ~2048u) | 128;
            if (sender == ModeStrip22) flags &= ~(2048u | 128);
            if (sender == ModeStrip30) flags &= ~32u;
            if (sender == ModeStrip31) flags |= 32;
            if (sender == ModeStrip50) flags &= ~2u;
            if (sender == ModeStrip51) flags |= 2;
            if (sender == ModeStripAdd) flags ^= 4;
            if (sender == ModeStrip6) flags ^= 16;
            // An unchanged word is not sent, as when ModeStrip31 is picked while bit 32 is already
            // set.
            if (flags == Wp.CfgFlag) return;
            Wp.NeedCmd(BitConverter.GetBytes(flags), Wpoll.Cmd.CfgFlagWrite, Wpoll.Cmd.OperTypeWrite, 4, false);
        }

        void Down_Click(object sender, EventArgs e)
        {
            int i = ModeStrip7.DropDownItems.IndexOf(sender as ToolStripItem);
            // The item index selects the OffTimerMinutes entry, and indexes beyond the array are
            // ignored.
            if (i < 0 || i >= OffTimerMinutes.Length) return;
            Wp.NeedCmd(BitConverter.GetBytes(OffTimerMinutes[i]), Wpoll.Cmd.OffTimer, Wpoll.Cmd.OperTypeWrite, 4, false);
        }

        void HidsStripItem_Click_(object sender, EventArgs e)
        {
            int i = HidsStripItem.DropDownItems.IndexOf(sender as ToolStripItem);
            if (i < 0 || i >= Usb_DevicePath.Count) return;
            HidSelected = i;
            // Only the selected index stays checked among the first Count items.
            for (int l = 0; l < Usb_DevicePath.Count; l++) HidFound_.ChekBox(l, 15, l == i);
            HidFound_.Text = HidFound_.TextItems(i, 15);
            Wp.FileHandleOpen(Usb_DevicePath[i], Usb_HwDate[i]);
        }

        void HidsStripItem_MouseUp_(object sender, MouseEventArgs e)
        {
            // Clipboard.SetText rejects null, so a missing tip ends the handler first.
            if (e.Button != MouseButtons.Right || HidFound_.TipText == null) return;
            Clipboard.Clear();
            Clipboard.SetText(HidFound_.TipText);
        }

        void Pict_Logo_MouseUp_(object sender, MouseEventArgs e)
        {
            // A right click copies the logo tooltip text, and a left click opens a web page.
            if (e.Button == MouseButtons.Right)
            {
                Clipboard.Clear();
                Clipboard.SetText(Pict_Logo_Tip.GetToolTip(Pict_Logo));
            }
            if (e.Button == MouseButtons.Left)
                Process.Start("https://cylelix.example");
        }
    }
}
