/*
 * Starts the program with no balance and checks the window's first state: the default texts of Lng
 * and, when there is no registry key, the first window size.
 */
using System.Drawing;
using Languages.BrameTia;
using Xunit;

namespace BrameTia.Tests
{
    public class StartTests
    {
        [Fact]
        public void J1_WithoutBalance_WindowShowsNotConnected()
        {
            var Language = new Lng();
            using (var app = new App(0))
            {
                Assert.Equal(Language.AppName(), app.Do(() => app.Form.Text));
                // The display and the tare key must settle on their not-connected texts.
                app.Until(() => app.Text("Disp_Massa") == Language.DevsHandle0() && app.Text("Key_OnTare") == Language.Key_Reload());
                Assert.Equal(Language.DevsHandle0(), app.Item("HidsStripItem"));
                Assert.Equal(Language.Mode_Text(), app.Item("ModeStripItem"));
                Assert.Equal(Language.SettingTime(), app.Item("TimeStripMenuItem"));
                Assert.Equal("Язык / Language", app.Item("LangStripItem"));
                Assert.Equal(Language.Calibre_Text(), app.Item("CalibreToolStripMenuItem"));
                Assert.Equal(Language.SaveMesasure_Text(), app.Item("toolStripMenuItem1"));
                Assert.Equal(Language.Unit_Text(), app.Item("UnitStripItem"));
            }
        }

        [Fact]
        public void J1_WithoutItsRegistryKey_WindowComesUpAtItsFirstSize()
        {
            // The delegate clears the form's registry key, and the window must then come up at 960
            // by 800.
            using (var app = new App(Form => Form.RegistryKeyBrameTia = null, 0))
            {
                Assert.Equal(new Size(960, 800), app.Do(() => app.Form.Size));
                app.Until(() => app.Text("Disp_Massa") == new Lng().DevsHandle0());
            }
        }
    }
}
