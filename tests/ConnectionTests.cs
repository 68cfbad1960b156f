/*
 * Starts the program on its own set of balances in each test, rather than the shared one, to check
 * finding, choosing, opening and finding a balance again. Environment variables set before the
 * start shape the devices seen, and deleting App.LoadFile makes a balance vanish until App.Load
 * writes it again.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace BrameTia.Tests
{
    /// <summary>Finding balances, choosing one and finding it again: each test starts the program on balances of its own.</summary>
    public class ConnectionTests
    {
        [Fact]
        public void J2_EachBalanceIsListedAndAnotherCanBeChosen()
        {
            // listed first, a HID device of another kind that never answers: the search passes it over
            Environment.SetEnvironmentVariable("BRAMETIA_OTHER_HIDS", "1");
            // Two balances with loads of 1.5 g and 2.25 g; the first listed is the one chosen at
            // start.
            using (var app = new App(2, 1.5, 2.25))
            {
                // Cleared at once so that no later start sees the extra device.
                Environment.SetEnvironmentVariable("BRAMETIA_OTHER_HIDS", null);
                app.Until(() => app.Text("Disp_Massa") == "1.500 g");
                Assert.Equal("VLTE-310 / 26001001 / 2.1.07", app.Item("HidsStripItem_00"));
                Assert.Equal("VLTE-310 / 26001002 / 2.1.07", app.Item("HidsStripItem_01"));
                Assert.Equal(app.Item("HidsStripItem_00"), app.Item("HidsStripItem"));
                app.Until(() => app.Do(() => app.Field<ToolStripMenuItem>("HidsStripItem_00").Checked));

                app.Click("HidsStripItem_01");
                app.Until(() => app.Text("Disp_Massa") == "2.250 g");
                Assert.Equal(app.Item("HidsStripItem_01"), app.Item("HidsStripItem"));
                Assert.True(app.Do(() => app.Field<ToolStripMenuItem>("HidsStripItem_01").Checked && !app.Field<ToolStripMenuItem>("HidsStripItem_00").Checked));

                // The identification tip fills in after the choice; the wait is for its text to
                // hold BAL0002.
                app.Until(() => app.Do(() => app.Field<MyForm.Control.App_MenuStrip>("HidFound_").TipText?.Contains("BAL0002") == true));
                string identification = app.Do(() => app.Field<MyForm.Control.App_MenuStrip>("HidFound_").TipText);
                Assert.Contains("Микропрограмма 63210415", identification);
                Assert.Contains("НПВ 310.000 g / 62.0000 g", identification);
                Assert.Contains("Внутренняя гиря 100.000 g", identification);

                // A right click on the balance menu must copy that same identification.
                app.Raise("HidsStrip", "OnMouseUp", App.Mouse(MouseButtons.Right));
                app.Until(() => Clipboard.GetText() == identification, 5);
            }
        }

        [Fact]
        public void OpeningTellsWhetherTheBalanceOpened()
        {
            Environment.SetEnvironmentVariable("BRAMETIA_BALANCES", "1");
            Environment.SetEnvironmentVariable("BRAMETIA_LOAD", App.LoadFile);
            App.Load(0);
            // Opens through the HID layer directly, with no window. It must open while the load
            // file exists and fail once the file is deleted.
            var hids = new UsbHids.Hids();
            Assert.True(hids.UsbWeightOpen(@"\\?\hid#brametia_balance#0"));
            System.IO.File.Delete(App.LoadFile);
            Assert.False(hids.UsbWeightOpen());
        }

        [Fact]
        public void J3_PollReconnectsWhenTheBalanceComesBack()
        {
            using (var app = new App(1, 7))
            {
                app.Until(() => app.Text("Disp_Massa") == "7.000 g");
                // Removing the load file makes the balance vanish, and the display shows the
                // not-connected text until a load is written again.
                System.IO.File.Delete(App.LoadFile);
                app.Until(() => app.Text("Disp_Massa") == new Languages.BrameTia.Lng().DevsHandle0());
                App.Load(8);
                app.Until(() => app.Text("Disp_Massa") == "8.000 g");
            }
        }
    }
}
