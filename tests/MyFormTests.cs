/*
 * Builds menu strips and combo boxes by hand and checks that the App_ wrappers put the values set
 * on them onto the real controls once Redraw runs.
 */
using System.Windows.Forms;
using MyForm.Control;
using Xunit;

namespace BrameTia.Tests
{
    /// <summary>The wrappers that carry the program's texts, checks and selections to its controls at each redraw.</summary>
    public class MyFormTests
    {
        [Fact]
        public void MenuStrip_RedrawsSubmenusWithSeparatorsAndMenusOfManyLines()
        {
            var sub = new ToolStripMenuItem("Sub");
            sub.DropDownItems.AddRange(new ToolStripItem[] { new ToolStripMenuItem("A"), new ToolStripSeparator(), new ToolStripMenuItem("B") });
            var top = new ToolStripMenuItem("Menu");
            top.DropDownItems.Add(sub);
            // Sixteen more items make a long drop-down. TextItems(0, 15, …) must still land on the
            // submenu, and (0, 2, …) on its item B, past the separator at index 1.
            for (int line = 1; line <= 16; line++) top.DropDownItems.Add(new ToolStripMenuItem("Line " + line));
            var strip = new MenuStrip();
            strip.Items.Add(top);

            var menu = new App_MenuStrip(strip);
            menu.TextItems(0, 15, "Submenu");
            menu.TextItems(0, 2, "Second");
            menu.ChekBox(0, 2, true);
            menu.Redraw();
            Assert.Equal("Submenu", sub.Text);
            Assert.Equal("Second", sub.DropDownItems[2].Text);
            Assert.True(((ToolStripMenuItem)sub.DropDownItems[2]).Checked);
        }

        [Fact]
        public void ComboBox_SelectionIsAppliedAndItsTextFollows()
        {
            var combo = new ComboBox();
            combo.Items.AddRange(new object[] { "one", "two", "three" });
            var box = new App_ComboBox(combo);

            // Setting the index alone is enough: after Redraw the combo box selects it, and its
            // Text is that item's text.
            box.SelectedIndex = 1;
            box.Redraw();
            Assert.Equal(1, combo.SelectedIndex);
            Assert.Equal("two", combo.Text);

            box.SelectedIndex = 2;
            box.Redraw();
            Assert.Equal(2, combo.SelectedIndex);
            Assert.Equal("three", combo.Text);
        }
    }
}
