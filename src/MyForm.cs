/*
 * Wraps WinForms controls in classes that cache the wanted text, tooltip text and enabled state,
 * and that set a dirty flag whenever that cache changes. Nothing reaches a control until Redraw
 * runs. Redraw returns at once while the flag is clear; otherwise it copies the cache onto the
 * control and clears the flag. Callers update the wrappers in any order and then call Redraw on
 * the thread that owns the controls, as WinForms requires. The menu wrapper applies the same
 * scheme to a 16 by 16 grid of item texts, check marks and enabled flags on the first top-level
 * menu's items and their sub-items.
 */
using System;
using System.Windows.Forms;

namespace MyForm
{
    namespace Control
    {
        /// <summary>
        /// Cache for a TextBox's text, tooltip and enabled state; only Redraw writes to the TextBox
        /// itself.
        /// </summary>
        public class App_Text
        {
            /// <summary>
            /// Wanted text, which can differ from the TextBox's current Text until the next Redraw.
            /// </summary>
            private string Text_;
            public string Text
            {
                get
                {
                    return Text_;
                }
                set
                {
                    // Assigning the value already cached returns here without setting the dirty
                    // flag, so repeated identical assignments cause no Redraw work. The same check
                    // guards every setter and every grid method in this file.
                    if (Text_ == value)
                    {
                        return;
                    }
                    Text_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            private string TipText_;
            public string TipText
            {
                get
                {
                    return TipText_;
                }
                set
                {
                    if (TipText_ == value)
                    {
                        return;
                    }
                    TipText_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            private TextBox Ctrl_TextBox;

            /// <summary>
            /// Tooltip owned by this wrapper; Redraw attaches TipText to the TextBox through it.
            /// </summary>
            private ToolTip Tip;

            /// <summary>
            /// Dirty flag: set by any setter that changes a value, by Set and by the constructor,
            /// and cleared by Redraw before it writes to the control.
            /// </summary>
            private bool ThisClassNeedRedraw;

            private bool Enable_;

            public bool Enable
            {
                get
                {
                    return Enable_;
                }
                set
                {
                    if (Enable_ == value)
                    {
                        return;
                    }
                    Enable_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            /// <summary>
            /// Takes the control's current Text and Enabled as the starting cache, so the first
            /// Redraw writes them back unchanged apart from the tooltip. The control must be
            /// non-null here, because its properties are read at once.
            /// </summary>
            public App_Text(TextBox Ctrl)
            {
                Ctrl_TextBox = Ctrl;
                Text_ = Ctrl_TextBox.Text;
                Enable_ = Ctrl_TextBox.Enabled;
                // The delays are in milliseconds: a tip appears after 200 ms and stays for 10000
                // ms, and the reshow delay comes from integer division.
                Tip = new ToolTip
                {
                    UseAnimation = true,
                    UseFading = true,
                    ToolTipIcon = ToolTipIcon.Info,
                    AutoPopDelay = 10000,
                    InitialDelay = 200,
                    ReshowDelay = 33333 / 100//333
                };
                // Starts from the new ToolTip's title rather than from any tooltip already on the
                // control, so the first Redraw replaces the control's tip if it differs.
                TipText_ = Tip.ToolTipTitle;
                // Marked dirty so that the first Redraw applies the cache even though no setter
                // ran.
                ThisClassNeedRedraw = true;
            }

            /// <summary>
            /// Replaces all three cached values without the setters' equality checks, so it marks
            /// the wrapper dirty even when nothing changed; a null TipText is stored as given.
            /// </summary>
            public void Set(string Text, string TipText, bool Enable)
            {
                Text_ = Text;
                TipText_ = TipText;
                Enable_ = Enable;
                ThisClassNeedRedraw = true;
            }

            /// <summary>
            /// Pushes the cache to the TextBox only when something changed since the last Redraw.
            /// The tooltip is rewritten only if its text differs from what the ToolTip currently
            /// holds for this control.
            /// </summary>
            public void Redraw()
            {
                if (!ThisClassNeedRedraw)
                {
                    return;
                }
                // The flag is cleared before the null check, so with no control the pending change
                // is dropped rather than kept.
                ThisClassNeedRedraw = false;
                if (Ctrl_TextBox == null)
                {
                    return;
                }

                Ctrl_TextBox.Text = Text_;
                Ctrl_TextBox.Enabled = Enable_;
                // GetToolTip returns the text currently attached to the control, so an unchanged
                // tip does not call SetToolTip again.
                if (TipText != Tip.GetToolTip(Ctrl_TextBox))
                {
                    Tip.SetToolTip(Ctrl_TextBox, TipText);
                }
            }
        }

        /// <summary>
        /// Same cache-and-Redraw scheme as App_Text, applied to a Button.
        /// </summary>
        public class App_Button
        {
            private string Text_;
            public string Text
            {
                get
                {
                    return Text_;
                }
                set
                {
                    if (Text_ == value)
                    {
                        return;
                    }
                    Text_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            private string TipText_;
            public string TipText
            {
                get
                {
                    return TipText_;
                }
                set
                {
                    if (TipText_ == value)
                    {
                        return;
                    }
                    TipText_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            private Button Ctrl_Button;

            /// <summary>
            /// Public here, so callers outside the class can reach the ToolTip directly; Redraw
            /// still sets only this Button's tip through it.
            /// </summary>
            public ToolTip Tip;

            private bool ThisClassNeedRedraw;

            private bool Enable_;

            public bool Enable
            {
                get
                {
                    return Enable_;
                }
                set
                {
                    if (Enable_ == value)
                    {
                        return;
                    }
                    Enable_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            public App_Button(Button Ctrl)
            {
                Ctrl_Button = Ctrl;
                Text_ = Ctrl_Button.Text;
                Enable_ = Ctrl_Button.Enabled;
                Tip = new ToolTip
                {
                    UseAnimation = true,
                    UseFading = true,
                    ToolTipIcon = ToolTipIcon.Info,
                    AutoPopDelay = 10000,
                    InitialDelay = 200,
                    ReshowDelay = 33333 / 100//333
                };
                TipText_ = Tip.ToolTipTitle;
                ThisClassNeedRedraw = true;
            }

            public void Set(string Text, string TipText, bool Enable)
            {
                Text_ = Text;
                TipText_ = TipText;
                Enable_ = Enable;
                ThisClassNeedRedraw = true;
            }

            public void Redraw()
            {
                if (!ThisClassNeedRedraw)
                {
                    return;
                }
                ThisClassNeedRedraw = false;
                if (Ctrl_Button == null)
                {
                    return;
                }

                Ctrl_Button.Text = Text_;
                Ctrl_Button.Enabled = Enable_;
                if (TipText != Tip.GetToolTip(Ctrl_Button))
                {
                    Tip.SetToolTip(Ctrl_Button, TipText);
                }
            }
        }

        /// <summary>
        /// Adds a cached SelectedIndex to the App_Text scheme; the index and text are applied only
        /// while the ComboBox is not focused.
        /// </summary>
        public class App_ComboBox
        {
            private string Text_;
            public string Text
            {
                get
                {
                    return Text_;
                }
                set
                {
                    if (Text_ == value)
                    {
                        return;
                    }
                    Text_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            /// <summary>
            /// Cached selection; a negative value means no index is to be applied.
            /// </summary>
            private int SelectedIndex_;
            public int SelectedIndex
            {
                get
                {
                    return SelectedIndex_;
                }
                set
                {
                    if (SelectedIndex_ == value)
                    {
                        return;
                    }
                    SelectedIndex_ = value;
                    // Only a non-negative index marks the wrapper dirty: -1 is stored but triggers
                    // no Redraw, and Redraw ignores it anyway. Example: once index 2 has been
                    // applied, setting -1 leaves the control on item 2.
                    if (SelectedIndex_ >= 0)
                    {
                        ThisClassNeedRedraw = true;
                    }
                }
            }

            private string TipText_;
            public string TipText
            {
                get
                {
                    return TipText_;
                }
                set
                {
                    if (TipText_ == value)
                    {
                        return;
                    }
                    TipText_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            private ComboBox Ctrl_ComboBox;

            private ToolTip Tip;

            private bool ThisClassNeedRedraw;

            private bool Enable_;

            public bool Enable
            {
                get
                {
                    return Enable_;
                }
                set
                {
                    if (Enable_ == value)
                    {
                        return;
                    }
                    Enable_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            /// <summary>
            /// Captures the control's text, enabled state and selected index as the starting cache.
            /// If the ComboBox has no selection, the index is -1, so the first Redraw leaves the
            /// text and selection alone.
            /// </summary>
            public App_ComboBox(ComboBox Ctrl)
            {
                Ctrl_ComboBox = Ctrl;
                Text_ = Ctrl_ComboBox.Text;
                Enable_ = Ctrl_ComboBox.Enabled;
                SelectedIndex_ = Ctrl_ComboBox.SelectedIndex;
                Tip = new ToolTip
                {
                    UseAnimation = true,
                    UseFading = true,
                    ToolTipIcon = ToolTipIcon.Info,
                    AutoPopDelay = 10000,
                    InitialDelay = 200,
                    ReshowDelay = 33333 / 100//333
                };
                TipText_ = Tip.ToolTipTitle;
                ThisClassNeedRedraw = true;
            }

            /// <summary>
            /// Unlike the setters, Set neither checks for equality nor touches SelectedIndex.
            /// </summary>
            public void Set(string Text, string TipText, bool Enable)
            {
                Text_ = Text;
                TipText_ = TipText;
                Enable_ = Enable;
                ThisClassNeedRedraw = true;
            }

            public void Redraw()
            {
                if (!ThisClassNeedRedraw)
                {
                    return;
                }
                ThisClassNeedRedraw = false;
                if (Ctrl_ComboBox == null)
                {
                    return;
                }

                // While the ComboBox has focus, nothing about its text or selection is written.
                // Because the dirty flag is already cleared, the skipped text and index wait until
                // another change sets the flag again.
                if (!Ctrl_ComboBox.Focused && SelectedIndex_ >= 0)
                {
                    // Changing the selection and then reading Text back makes the cached text
                    // follow the newly selected item, overriding any Text assigned earlier. When
                    // the index already matches, the cached Text is written instead.
                    if (Ctrl_ComboBox.SelectedIndex != SelectedIndex_)
                    {
                        Ctrl_ComboBox.SelectedIndex = SelectedIndex_;
                        Text_ = Ctrl_ComboBox.Text;
                    }
                    Ctrl_ComboBox.Text = Text_;
                }

                // Unlike the other wrappers, the tip is set on every dirty Redraw without
                // comparing it to the current one, and a null TipText leaves the existing tip in
                // place.
                if (TipText != null)
                {
                    Tip.SetToolTip(Ctrl_ComboBox, TipText);
                }

                // Enabled is written last, whatever the focus or selection.
                Ctrl_ComboBox.Enabled = Enable_;
            }
        }

        /// <summary>
        /// Holds a 16 by 16 grid of texts, check states and enabled flags for the first top-level
        /// menu item's drop-down. Row i is drop-down item i, column 15 is that item itself, and
        /// columns 0 to 14 are its sub-items. A null text hides the matching item.
        /// </summary>
        public class App_MenuStrip
        {
            /// <summary>
            /// Wanted text of top-level item 0; null leaves that item's text unchanged on Redraw.
            /// </summary>
            private string Text_ = "";
            public string Text
            {
                get
                {
                    return Text_;
                }
                set
                {
                    if (Text_ == value)
                    {
                        return;
                    }
                    Text_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            /// <summary>
            /// Highest row index, so Redraw handles at most ItemLine + 1 = 16 drop-down items.
            /// </summary>
            public const int ItemLine = 16 - 1;     // = ToolStripDropDownItem
            /// <summary>
            /// Column reserved for a drop-down item's own state, and also the cap on sub-items per
            /// item, so sub-items 0 to 14 use columns 0 to 14. Example: TextItems(2, 15, "x") names
            /// drop-down item 2, and TextItems(2, 0, "y") names its first sub-item.
            /// </summary>
            public const int SubItemCount = 16 - 1; // = ToolStripMenuItem


            /// <summary>
            /// Allocated only when the constructor gets a control. Every entry starts null, so all
            /// managed items are hidden on the first Redraw until they are given text.
            /// </summary>
            private string[,] TextItems_;
            /// <summary>
            /// Indices must lie in 0 to 15 or the array access throws. Returns null when no control
            /// was supplied, the same value an unset entry holds.
            /// </summary>
            public string TextItems(int L1, int L2)
            {
                if (Ctrl_MenuStrip == null)
                {
                    return null;
                }
                return TextItems_[L1, L2];
            }

            /// <summary>
            /// Does nothing without a control, because the array is then never allocated.
            /// </summary>
            public void TextItems(int L1, int L2, string TextItem)
            {
                if (Ctrl_MenuStrip == null)
                {
                    return;
                }
                if (TextItems_[L1, L2] == TextItem)
                {
                    return;
                }
                TextItems_[L1, L2] = TextItem;
                ThisClassNeedRedraw = true;
            }


            private bool[,] MenuStripCheck_ = new bool[16, 16];
            /// <summary>
            /// Check state for grid cell [L1, L2]; Redraw applies it as CheckState for column 15
            /// and as Checked for sub-items.
            /// </summary>
            public void ChekBox(int L1, int L2, bool Check)
            {
                if (Ctrl_MenuStrip == null)
                {
                    return;
                }
                if (MenuStripCheck_[L1, L2] == Check)
                {
                    return;
                }
                MenuStripCheck_[L1, L2] = Check;
                ThisClassNeedRedraw = true;
            }

            /// <summary>
            /// Every flag starts false, so each managed item is disabled on its first Redraw until
            /// enabled here.
            /// </summary>
            private bool[,] MenuStripEnabled_ = new bool[16, 16];
            public void StripEnabled(int L1, int L2, bool Enable)
            {
                if (Ctrl_MenuStrip == null)
                {
                    return;
                }
                if (MenuStripEnabled_[L1, L2] == Enable)
                {
                    return;
                }
                MenuStripEnabled_[L1, L2] = Enable;
                ThisClassNeedRedraw = true;
            }

            public bool Enable
            {
                get
                {
                    return Enable_;
                }
                set
                {
                    if (Enable_ == value)
                    {
                        return;
                    }
                    Enable_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            private string TipText_;
            public string TipText
            {
                get
                {
                    return TipText_;
                }
                set
                {
                    if (TipText_ == value)
                    {
                        return;
                    }
                    TipText_ = value;
                    ThisClassNeedRedraw = true;
                }
            }

            /// <summary>
            /// Null when the constructor got null; every method that writes to the grid or the
            /// control then returns early.
            /// </summary>
            private MenuStrip Ctrl_MenuStrip;

            public ToolTip Tip;

            private bool ThisClassNeedRedraw;

            private bool Enable_;


            /// <summary>
            /// A null control leaves the wrapper inert, with no text array and no ToolTip, and
            /// Redraw then touches nothing. Unlike the other wrappers, the dirty flag is not set
            /// here, so nothing is written until a setter or Set records a change.
            /// </summary>
            public App_MenuStrip(MenuStrip Ctrl)
            {
                if (Ctrl == null)
                {
                    return;
                }
                Ctrl_MenuStrip = Ctrl;
                // Starting text is that of the first top-level item, or null when the strip has no
                // items.
                Text_ = Ctrl_MenuStrip.Items.Count > 0 ? Ctrl_MenuStrip.Items[0].Text : null;
                TextItems_ = new string[16, 16];

                for (int f1 = 0; f1 < 16; f1++)
                {
                    for (int f2 = 0; f2 < 16; f2++)
                    {
                        MenuStripCheck_[f1, f2] = false;
                        MenuStripEnabled_[f1, f2] = false;
                    }
                }

                Tip = new ToolTip
                {
                    UseAnimation = true,
                    UseFading = true,
                    ToolTipIcon = ToolTipIcon.Info,
                    AutoPopDelay = 10000,
                    InitialDelay = 200,
                    ReshowDelay = 33333 / 100//333
                };
                Enable_ = Ctrl_MenuStrip.Enabled;
            }

            /// <summary>
            /// Sets the text, enabled state and tip without equality checks and marks the strip
            /// dirty; the item grid is left as it is.
            /// </summary>
            public void Set(string Text, string TipText, bool Enable)
            {
                Text_ = Text;
                Enable_ = Enable;

                TipText_ = TipText;
                ThisClassNeedRedraw = true;
            }

            /// <summary>
            /// Writes the tooltip, the text of item 0, the strip's Enabled and then the grid. The
            /// dirty flag is cleared only at the end, so a call with no control keeps the change
            /// pending.
            /// </summary>
            public void Redraw()
            {
                if (!ThisClassNeedRedraw)
                {
                    return;
                }

                if (Ctrl_MenuStrip == null)
                {
                    return;
                }

                // Tip is null only when no control was given; the comparison avoids calling
                // SetToolTip when the tip is unchanged.
                if (Tip != null && TipText != Tip.GetToolTip(Ctrl_MenuStrip))
                {
                    Tip.SetToolTip(Ctrl_MenuStrip, TipText);
                }

                // Only the first top-level item is managed; it must exist and be a
                // ToolStripDropDownItem for this cast to succeed.
                var ToolStripDropDownItemDropDownItem = (ToolStripDropDownItem)Ctrl_MenuStrip.Items[0];

                if (Text_ != null)
                {
                    ToolStripDropDownItemDropDownItem.Text = Text_;
                }

                Ctrl_MenuStrip.Enabled = Enable_;

                if (ToolStripDropDownItemDropDownItem != null)
                {
                    // Rows beyond 16, or beyond the actual drop-down count, are not visited.
                    // Entries that are not drop-down items, such as separators, keep their row
                    // index but are left untouched.
                    for (int i = 0; i < Math.Min(ItemLine + 1, ToolStripDropDownItemDropDownItem.DropDownItems.Count); i++)
                    {
                        if (ToolStripDropDownItemDropDownItem.DropDownItems[i] is ToolStripDropDownItem)
                        {
                            var ToolStripDropDownItemDropDownItemDropDownItem = (ToolStripDropDownItem)ToolStripDropDownItemDropDownItem.DropDownItems[i];
                            if (ToolStripDropDownItemDropDownItem.DropDownItems[i] is ToolStripDropDownItem)
                            {
                                ToolStripMenuItem ToolStripMenuItemDropDownItemDropDownItem = (ToolStripMenuItem)ToolStripDropDownItemDropDownItem.DropDownItems[i];

                                // Column SubItemCount (15) holds the drop-down item's own state.
                                ToolStripMenuItemDropDownItemDropDownItem.Enabled = MenuStripEnabled_[i, SubItemCount];
                                ToolStripMenuItemDropDownItemDropDownItem.Text = TextItems_[i, SubItemCount];
                                ToolStripMenuItemDropDownItemDropDownItem.CheckState =
                                    MenuStripCheck_[i, SubItemCount] ? CheckState.Checked : CheckState.Unchecked;

                                // A null text hides the item; any text shows it.
                                if (TextItems_[i, SubItemCount] == null)
                                {
                                    ToolStripMenuItemDropDownItemDropDownItem.Visible = false;
                                }
                                else
                                {
                                    ToolStripMenuItemDropDownItemDropDownItem.Visible = true;
                                }

                                // Sub-items are capped at 15, so column 15 stays reserved for the
                                // parent item.
                                int NumItems = Math.Min(SubItemCount, ToolStripDropDownItemDropDownItemDropDownItem.DropDownItems.Count);
                                for (int ii = 0; ii < NumItems; ii++)
                                {
                                    // Non-menu sub-items, such as separators, are skipped but
                                    // still use up their index ii, so column ii always matches the
                                    // sub-item's position.
                                    if (!(ToolStripDropDownItemDropDownItemDropDownItem.DropDownItems[ii] is ToolStripMenuItem))
                                    {
                                        continue;
                                    }
                                    ToolStripMenuItemDropDownItemDropDownItem =
                                        (ToolStripMenuItem)ToolStripDropDownItemDropDownItemDropDownItem.DropDownItems[ii];

                                    ToolStripMenuItemDropDownItemDropDownItem.Checked = MenuStripCheck_[i, ii];

                                    ToolStripMenuItemDropDownItemDropDownItem.Enabled = MenuStripEnabled_[i, ii];
                                    ToolStripMenuItemDropDownItemDropDownItem.Text = TextItems_[i, ii];

                                    ToolStripMenuItemDropDownItemDropDownItem.Visible = TextItems_[i, ii] != null;
                                }
                            }
                        }
                    }
                }

                // Cleared only after all writes, whereas the other wrappers clear it before
                // writing.
                ThisClassNeedRedraw = false;
            }
        }
    }
}
