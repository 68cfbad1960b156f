/*
 * Drives commands on the shared balance from the window and checks what the program shows or reads
 * back: tare, off and on, reset, saving and copying the weight, units, languages, the balance
 * clock, settings and the sample ID. Each step waits with app.Until for a displayed text, a menu
 * check or a Wpoll field, because the balance's answers can take several polls to arrive.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Languages.BrameTia;
using Weight;
using Xunit;

namespace BrameTia.Tests
{
    [Collection("One balance")]
    public class CommandTests
    {
        private readonly App app;

        public CommandTests(OneBalance Balance)
        {
            app = Balance.App;
        }

        private Lng Language => app.Field<Lng>("Language");

        private Wpoll Wp => app.Field<Wpoll>("Wp");

        private void Shows(string Weight) => app.Until(() => app.Text("Disp_Massa") == Weight);

        private bool Checked(string Item) => app.Do(() => app.Field<ToolStripMenuItem>(Item).Checked);

        /// <summary>
        /// Packs a time as the balance's clock word: seconds in bits 0-5, minutes 6-11, hours
        /// 12-16, day 17-21, month 22-25 and the year minus 2000 from bit 26. For example, 10:30:15
        /// puts 15 + 30·64 + 10·4096 = 42895 in the low 17 bits.
        /// </summary>
        private static uint Packed(DateTime t) => (uint)(t.Second | t.Minute << 6 | t.Hour << 12 | t.Day << 17 | t.Month << 22 | (t.Year - 2000) << 26);

        [Fact]
        public void J4_TareSwitchOffAndOnResetTheBalance()
        {
            App.Load(50);
            Shows("50.000 g");
            // Taring at 50 g zeroes the display, so a 70 g load then shows the 20 g difference.
            app.Click("Key_OnTare");
            Shows("0.000 g");
            App.Load(70);
            Shows("20.000 g");

            app.Click("OffStrip");
            app.Until(() => app.Text("Disp_Massa") == Language.Massa_OFF() && app.Text("Key_OnTare") == Language.Key_OnTare_Off());
            // Switching back on keeps the tare: the display returns to 20 g and the key reads as
            // tare again.
            app.Click("Key_OnTare");
            app.Until(() => app.Text("Disp_Massa") == "20.000 g" && app.Text("Key_OnTare") == Language.Key_OnTare_Tare());

            // Reset drops the tare, so the whole 70 g load shows.
            app.Click("ResetStrip");
            Shows("70.000 g");
        }

        [Fact]
        public void J5_WeightIsSavedByTheMenuAndByAClickAndCopiedByARightClick()
        {
            app.Until(() => app.Do(() => app.Field<ToolStripMenuItem>("SaveData2").Enabled), 120);
            App.Load(44.4);
            Shows("44.400 g");
            app.Raise("Disp_Massa", "OnMouseUp", App.Mouse(MouseButtons.Right));
            app.Until(() => Clipboard.GetText() == "44.400 g", 5);

            // The left click and the menu item each save the current weight, so after SaveData2
            // reads the archive back, two records of 44400 are expected side by side.
            app.Raise("Disp_Massa", "OnMouseUp", App.Mouse(MouseButtons.Left));
            app.Click("SaveCurrentValue");
            string sample = Wp.MeasIdString;
            app.Click("SaveData2");
            app.Until(() => Wp.ch_MeasGetData >= 0, 120);

            // 44.4 g with three decimals is stored as the integer 44400. The first match must lie
            // at index 2 or later, and the record after it must match too.
            int saved = Array.FindIndex(Wp.MeasWeight, w => w == 44400);
            Assert.True(saved >= 2);
            Assert.Equal(44400, Wp.MeasWeight[saved + 1]);
            Assert.Equal(3, Wp.MeasDots[saved]);
            Assert.Equal(sample, Encoding(Wp.MeasID[saved]));
            Assert.Equal(DateTime.Now, Wpoll.ParseDate_try(Wp.MeasDate[saved]), TimeSpan.FromDays(1));
        }

        /// <summary>
        /// Turns an 8-byte ID into ASCII text in the machine's byte order, dropping padding NULs.
        /// </summary>
        private static string Encoding(ulong Id) => System.Text.Encoding.ASCII.GetString(BitConverter.GetBytes(Id)).Trim('\0');

        [Fact]
        public void J6_UnitChosenIsWrittenAndShown()
        {
            App.Load(12.345);
            Shows("12.345 g");
            // 12.345 g in kilograms is 0.012345, shown with six decimals. In carats, at 5 ct per
            // gram, it is 61.725, shown as 61.73.
            app.Click("UnitStrip1");
            Shows("0.012345 kg");
            app.Until(() => Checked("UnitStrip1") && !Checked("UnitStrip0"));
            app.Click("UnitStrip2");
            Shows("61.73 ct");
            app.Click("UnitStrip0");
            Shows("12.345 g");
        }

        [Fact]
        public void J7_SoftwareAndBalanceLanguages()
        {
            // Items 01 and 00 switch the program's texts, as the titles checked here show. Items
            // 10 and 11 are checked only as marks that exclude each other.
            app.Click("LangStripMenuItem01");
            Assert.Equal("CYLELIX weight management program", app.Do(() => app.Form.Text));
            app.Until(() => app.Item("ModeStripItem") == "Settings" && app.Item("CalibreStrip4") == "Synchronize" && Checked("LangStripMenuItem01"));

            app.Click("LangStripMenuItem11");
            app.Until(() => Checked("LangStripMenuItem11") && !Checked("LangStripMenuItem10"));
            app.Click("LangStripMenuItem10");
            app.Until(() => Checked("LangStripMenuItem10"));

            app.Click("LangStripMenuItem00");
            app.Until(() => app.Item("ModeStripItem") == "Установки" && app.Do(() => app.Form.Text) == new Lng().AppName());
        }

        [Fact]
        public void J8_TimeMenuSetsTheBalanceClockToThePc()
        {
            // Writes a clock five hours behind into the balance with a 4-byte write command, then
            // waits until the poll reads it back within 5 seconds and the time menu is enabled.
            Wp.NeedCmd(BitConverter.GetBytes(Packed(DateTime.Now.AddHours(-5))), Wpoll.Cmd.Time, Wpoll.Cmd.OperTypeWrite, 4, false);
            app.Until(() => Math.Abs((Wpoll.ParseDate_try(Wp.Device_Date) - DateTime.Now.AddHours(-5)).TotalSeconds) < 5
                            && app.Do(() => app.Field<MenuStrip>("TimeStrip").Enabled && app.Field<ToolStripMenuItem>("TimeStripMenuItem0").Enabled));
            app.Click("TimeStripMenuItem0");
            app.Until(() => Math.Abs((Wpoll.ParseDate_try(Wp.Device_Date) - DateTime.Now).TotalSeconds) < 5);
            app.Until(() => app.Item("TimeStripMenuItem").StartsWith(DateTime.Now.ToString("dd.MM.yyyy HH:")));
        }

        [Fact]
        public void J8_PollSetsAClockYearsOffWhenTheBalanceIsSwitchedOn()
        {
            // Writes a clock years behind. After the balance is switched off and on again, the
            // poll must have set its year to the PC's.
            Wp.NeedCmd(BitConverter.GetBytes(Packed(new DateTime(2015, 6, 1, 12, 0, 0))), Wpoll.Cmd.Time, Wpoll.Cmd.OperTypeWrite, 4, false);
            app.Until(() => Wpoll.ParseDate_try(Wp.Device_Date).Year == 2015);
            app.Click("OffStrip");
            app.Until(() => app.Text("Key_OnTare") == Language.Key_OnTare_Off());
            app.Click("Key_OnTare");
            app.Until(() => Wpoll.ParseDate_try(Wp.Device_Date).Year == DateTime.Now.Year);
        }

        [Fact]
        public void J9_SettingsFollowWhatTheBalanceReadsBack()
        {
            App.Load(12.345);
            app.Until(() => Wp.ch_CfgFlag > 0 && app.Do(() => app.Field<MenuStrip>("ModeStrip").Enabled));
            // Zero tracking is toggled from whatever state the shared program is in, and the check
            // must follow the state the balance reads back.
            bool zeroTracking = Checked("ModeStrip0");
            app.Click("ModeStrip0");
            app.Until(() => Checked("ModeStrip0") == !zeroTracking);

            app.Click("ModeStrip21");
            app.Until(() => Checked("ModeStrip21") && !Checked("ModeStrip20") && !Checked("ModeStrip22"));
            app.Click("ModeStrip42");
            app.Until(() => Checked("ModeStrip42") && !Checked("ModeStrip41"));
            app.Click("ModeStrip73");
            app.Until(() => Checked("ModeStrip73") && !Checked("ModeStrip71"));
            app.Click("ModeStrip51");
            app.Until(() => Checked("ModeStrip51") && !Checked("ModeStrip50"));

            // ModeStrip31 adds a fourth decimal to the display and ModeStrip30 takes it away, on
            // the same 12.345 g load.
            app.Click("ModeStrip31");
            app.Until(() => Checked("ModeStrip31") && app.Text("Disp_Massa") == "12.3450 g");
            app.Click("ModeStrip30");
            app.Until(() => Checked("ModeStrip30") && app.Text("Disp_Massa") == "12.345 g");

            Assert.False(app.Do(() => app.Field<ToolStripMenuItem>("SerialSetting100").Enabled));
        }

        [Fact]
        public void J10_SampleIdIsWrittenReadBackAndStepped()
        {
            app.Until(() => Wp.MeasIdString != null);
            var field = app.Field<MaskedTextBox>("IdMaskedText");
            // Text typed but not yet written turns the field from white. SampleID writes it, and
            // white returns once Wp reads the same ID back.
            app.Do(() => field.Text = "AB12CD3");
            app.Until(() => field.BackColor != Color.White);
            app.Click("SampleID");
            app.Until(() => Wp.MeasIdString == "AB12CD3" && field.BackColor == Color.White);

            // A comma is refused: the key event is marked handled and the field turns red.
            var key = new KeyEventArgs(Keys.Oemcomma);
            Assert.Equal(Color.Red, app.Do(() => { app.Raise("IdMaskedText", "OnKeyDown", key); return field.BackColor; }));
            Assert.True(key.Handled);

            // One scroll step moves the ID's last digit from 3 to 4.
            app.Raise("IDvScroll", "OnScroll", new ScrollEventArgs(ScrollEventType.SmallDecrement, 1, 0));
            Assert.Equal("AB12CD4", app.Do(() => field.Text));
        }
    }
}
