/*
 * Puts loads on the shared balance and checks the main display, its stability, zero and
 * temperature marks, the load column and the clock shown in the time menu.
 */
using System.Drawing;
using System.Windows.Forms;
using Languages.BrameTia;
using Weight;
using Xunit;

namespace BrameTia.Tests
{
    [Collection("One balance")]
    public class WeighingTests
    {
        private readonly App app;
        private readonly Lng Language = new Lng();

        public WeighingTests(OneBalance Balance)
        {
            app = Balance.App;
        }

        private void Shows(string Weight) => app.Until(() => app.Text("Disp_Massa") == Weight);

        [Fact]
        public void J3_DisplayFollowsTheLoadWithItsMarks()
        {
            // A steady 12.345 g shows the stable mark, a temperature starting with 23.5 and no
            // zero mark; the zero mark appears only at 0.
            App.Load(12.345);
            app.Until(() => app.Text("Disp_Massa") == "12.345 g" && app.Text("Disp_Stab") == "⮞⮜");
            Assert.StartsWith("23.5 ", app.Text("Disp_Temp"));
            Assert.Equal("", app.Text("Disp_Zero"));

            App.Load(-1.5);
            Shows("-1.500 g");
            // 400 g must show the Massa_MAX text instead of a number.
            App.Load(400);
            Shows(Language.Massa_MAX());
            App.Load(0);
            app.Until(() => app.Text("Disp_Massa") == "0.000 g" && app.Text("Disp_Zero") == "⮞0⮜");
        }

        [Fact]
        public void J3_ColumnIsTheLoadAgainstTheRange()
        {
            App.Load(155);
            Shows("155.000 g");
            ColumnIsHalfFull();
            // Switching to ounces must leave the column unchanged, because it shows the load
            // against the range whatever the unit.
            app.Click("UnitStrip4");
            app.Until(() => app.Text("Disp_Massa").EndsWith(" oz"));
            ColumnIsHalfFull();
            app.Click("UnitStrip0");
            Shows("155.000 g");
        }

        private void ColumnIsHalfFull()
        {
            // Paints the column onto a bitmap of its client size. The pixel 55% down from the top
            // must be SeaGreen and the one 45% down must not be, so the fill rises from the bottom
            // to about halfway.
            using (var picture = new Bitmap(app.Do(() => app.Field<PictureBox>("pict_Column").ClientSize.Width), app.Do(() => app.Field<PictureBox>("pict_Column").ClientSize.Height)))
            {
                using (var graphics = Graphics.FromImage(picture))
                    app.Raise("pict_Column", "OnPaint", new PaintEventArgs(graphics, new Rectangle(Point.Empty, picture.Size)));
                Assert.Equal(Color.SeaGreen.ToArgb(), picture.GetPixel(picture.Width / 2, picture.Height * 55 / 100).ToArgb());
                Assert.NotEqual(Color.SeaGreen.ToArgb(), picture.GetPixel(picture.Width / 2, picture.Height * 45 / 100).ToArgb());
            }
        }

        [Fact]
        public void J3_BalanceClockIsShownInTheTimeMenu()
        {
            app.Until(() => app.Field<Wpoll>("Wp").ch_Time > 0);
            string shown = app.Item("TimeStripMenuItem");
            // Compares only the first 13 characters, the date and hour, since the menu text and
            // this later read may be seconds apart.
            Assert.Equal(Wpoll.ParseDate_try(app.Field<Wpoll>("Wp").Device_Date).ToString("dd.MM.yyyy HH:mm:ss").Substring(0, 13), shown.Substring(0, 13));
        }
    }
}
