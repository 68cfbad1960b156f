/*
 * Checks what the program keeps between runs: size, position and language in its registry key
 * under the current user, plus its copy in AppData and its desktop shortcut. Each test starts and
 * closes its own window with no balance and sets the language back to item 00 before closing,
 * because closing stores the language for the next start.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Languages.BrameTia;
using Microsoft.Win32;
using Weight;
using Xunit;

namespace BrameTia.Tests
{
    public class LifecycleTests
    {
        private const string Key = @"Software\Cylelix\VL";
        /// <summary>
        /// The value name as the program reads and writes it; it must match character for
        /// character.
        /// </summary>
        private const string LanguageValue = "Lаnguage";

        [Fact]
        public void J1_StartTakesSizePositionAndLanguageFromTheRegistry()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
            {
                key.SetValue("Width", 700, RegistryValueKind.DWord);
                key.SetValue("Height", 500, RegistryValueKind.DWord);
                key.SetValue("WidthPoint", 30, RegistryValueKind.DWord);
                key.SetValue("HeightPoint", 40, RegistryValueKind.DWord);
                key.SetValue(LanguageValue, (int)Lng.Lang.Lat, RegistryValueKind.DWord);
            }
            using (var app = new App(0))
            {
                Assert.Equal(new Size(700, 500), app.Do(() => app.Form.Size));
                Assert.Equal(new Point(30, 40), app.Do(() => app.Form.Location));
                Assert.Equal("CYLELIX weight management program", app.Do(() => app.Form.Text));
                app.Until(() => app.Text("Disp_Massa") == "No connect");
                // Puts the language back to item 00 so that the English choice is not stored on
                // close for later tests.
                app.Click("LangStripMenuItem00");
            }
        }

        [Fact]
        public void J15_CloseKeepsSizePositionLanguageAndStopsTheThreads()
        {
            // Not in a using block: the test disposes the program itself and then checks what
            // closing left behind.
            var app = new App(0);
            app.Do(() =>
            {
                app.Form.Size = new Size(640, 480);
                app.Form.Location = new Point(50, 60);
            });
            app.Click("LangStripMenuItem00");
            // Both threads are captured before Dispose, and each must end within five seconds
            // after it.
            Thread poll = app.Field<Wpoll>("Wp").ThreadWPoll, redraw = app.Field<Thread>("ThreadAppUser");
            app.Dispose();

            Assert.True(poll.Join(5000) && redraw.Join(5000));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Key))
            {
                Assert.Equal(640, key.GetValue("Width"));
                Assert.Equal(480, key.GetValue("Height"));
                Assert.Equal(50, key.GetValue("WidthPoint"));
                Assert.Equal(60, key.GetValue("HeightPoint"));
                Assert.Equal((int)Lng.Lang.Rus, key.GetValue(LanguageValue));
            }
        }

        [Fact]
        public void J13_LogoTooltipHoldsTheVersionAndARightClickCopiesIt()
        {
            using (var app = new App(0))
            {
                string tip = app.Do(() => app.Field<ToolTip>("Pict_Logo_Tip").GetToolTip(app.Field<PictureBox>("Pict_Logo")));
                Version version = typeof(AppForm).Assembly.GetName().Version;
                Assert.StartsWith(app.Field<Lng>("Language").Logo_Tip(), tip);
                // The build number is read as days counted from the start of 2000, giving the
                // build date shown after the major and minor version.
                Assert.Contains(version.Major + "." + version.Minor + " " + new DateTime(2000, 1, 1).AddDays(version.Build).ToShortDateString(), tip);
                Assert.Contains("OS - ", tip);
                Assert.EndsWith(app.Field<Lng>("Language").Logo_Tip_Epilog(), tip);

                app.Raise("Pict_Logo", "OnMouseUp", App.Mouse(MouseButtons.Right));
                app.Until(() => Clipboard.GetText() == tip, 5);
            }
        }

        [Fact]
        public void J14_ShortcutOnTheDesktopPointsAtTheCopyInAppData()
        {
            string name = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            string copy = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + name + "\\" + name + ".exe";
            string shortcut = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + name + ".lnk";
            File.Delete(shortcut);

            // Copies the running program into a folder of its own name under AppData and writes a
            // desktop shortcut whose text names that copy as TargetPath.
            CreateShortcut.CreateShortcut.MakeShortcut("Ctrl+Shift+B", "BrameTia");
            Assert.Equal(File.ReadAllBytes(Application.ExecutablePath), File.ReadAllBytes(copy));
            Assert.Contains("TargetPath=" + copy, File.ReadAllLines(shortcut));

            // A line appended to the shortcut must survive a second call, so an existing shortcut
            // is left as it is.
            File.AppendAllText(shortcut, "Kept=1" + Environment.NewLine);
            CreateShortcut.CreateShortcut.MakeShortcut("Ctrl+Shift+B", "BrameTia");
            Assert.Contains("Kept=1", File.ReadAllLines(shortcut));
        }
    }
}
