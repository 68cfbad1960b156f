/*
 * Turns the balance state polled into Wp into what the main form shows: the mass text, the status
 * marks, the temperature, the unit and mode check marks, the load column, and the enabled state of
 * each menu. ProcessingCurrent first runs Processing_Undefine and stops while no reading has
 * arrived. It then handles the switched-off state before formatting the mass from Massa, the
 * decimal count and the unit. The other Processing methods read the same Wp flags, where a
 * positive ch_ value means that block has been read. The click handlers copy the mass, save it, or
 * queue a unit write back to Wp.
 */
using System.Resources;
using System.Drawing;
using Microsoft.Win32;
using System.Timers;
using System.Drawing.Drawing2D;
using Microsoft.VisualBasic;
using System;
using MyForm.Control;
using Weight;
using System.Windows.Forms;

namespace BrameTia
{
	public partial class AppForm : Form
	{

		#region Processing Current

		void ProcessingCurrent()
		{
			// A negative ch_GetCurrent means the balance does not answer; Processing_Undefine has
			// already blanked the displays, so nothing else here may run.
			if (!Processing_Undefine())
				return;

			if (Wp.ch_GetCurrent == Wpoll.CmdStatus.Change && Wp.OnOFF != 0)
			{
				// The balance is switched off, so ch_Kaprox is reset to Undef and the language
				// items stay disabled until a later read sets it positive again.
				Wp.ch_Kaprox = Wpoll.CmdStatus.Undef;
				LangStrip_.StripEnabled(1, 15, false);
				LangStrip_.StripEnabled(1, 0, false);
				LangStrip_.StripEnabled(1, 1, false);
				Disp_Massa_.Text = Language.Massa_OFF();
				Key_OnTare_.Set(Language.Key_OnTare_Off(),Language.Key_Tare_Tip(),true);  
				Calibre_.Enable = false;
				Disp_Temp_.Text = Disp_Zero_.Text = Disp_NeedCal_.Text = Disp_Stab_.Text = "";
				Disp_Temp_.Enable = false;
				UnitStrip_.Enable = false;
				Disp_Massa_.Enable = true;
				SaveData_.Enable = false;
				return;
			}
			
			if (Wp.ch_Kaprox > 0)
			{
				LangStrip_.StripEnabled(1, 15, (Wp.LcdType != 0));
				LangStrip_.StripEnabled(1, 0, (Wp.LcdType != 0));
				LangStrip_.StripEnabled(1, 1, (Wp.LcdType != 0));
			}

			// While switched off, the remaining updates are skipped once the off state has been
			// drawn on a Change.
			if (Wp.ch_GetCurrent > 0 && Wp.OnOFF != 0)
				return;
				
			if (Wp.ch_GetCurrent > 0)
            {
            	
            	if (Wp.ch_MeasId == Wpoll.CmdStatus.Change)
        		{
        			// The validated ID reaches IdMasked_Text only while the sample ID box ends in
        			// a space. Setting Ok afterwards makes this run once per ID change.
        			MeasIdStringValidate = IdValidityString(Wp.MeasIdString);
        			if(SampleID_.Text[SampleID_.Text.Length - 1] == ' ')
        				IdMasked_Text = MeasIdStringValidate;
        			Wp.ch_MeasId = Wpoll.CmdStatus.Ok;
        		}

				Key_OnTare_.Set(Language.Key_OnTare_Tare(), Language.Key_Tare_Tip(), true);
				Disp_Zero_.Enable = Disp_Stab_.Enable = Disp_NeedCal_.Enable = true;
				Disp_Massa_.Enable = true;
				UnitStrip_.Enable = true;
				
				Calibre_.Enable = true;
				SaveData_.Enable = true;
				SaveData_.StripEnabled(0, 15, true);
				Calibre_.StripEnabled(0, 15, true);
				
				Disp_Zero_.Text = "";
				// The zero mark wins over the stable mark: with Zero set, the stable mark is
				// cleared whatever Stab says. Each indicator is then enabled only when it shows
				// text.
				if (Wp.Zero != 0)
				{
					Disp_Zero_.Text = "⮞0⮜";
					Disp_Stab_.Text = "";
				}
				if (Wp.Zero == 0)
					Disp_Stab_.Text = (Wp.Stab == 0) ? "" : "⮞⮜";
				Disp_Zero_.Enable = Disp_Zero_.Text != "";
				Disp_Stab_.Enable = Disp_Stab_.Text != "";
            	
				if (Wp.NeedCalibre != 0)
				{
					Disp_NeedCal_.Text = "⯁";
					Disp_NeedCal_.TipText = Language.Disp_NeedCalibre();
				}
					
				else
				{
					Disp_NeedCal_.Text = "";
					Disp_NeedCal_.TipText = null;
				}
			}



			if (Wp.ch_MeasGetData < 0)
			{
				SaveData_.StripEnabled(1, 15, false);
				SaveData_.StripEnabled(2, 15, false);
				SaveData_.StripEnabled(3, 15,false);
				
				// Progress in percent. For example, with MeasMaxAddr 1024 and MeasAddress 256,
				// (256 & 1023) * 100 / 1024 = 25, shown as "25%". When MeasMaxAddr is a power of
				// two, the mask keeps the address below it.
				SaveData_.TextItems(3, 15, Language.LoadMesasure_Text() + (((Wp.MeasAddress & (Wpoll.MeasMaxAddr - 1)) * 100 / Wpoll.MeasMaxAddr).ToString("00")) + "%" );
			}

			if (Wp.ch_MeasGetData > 0)
			{
				SaveData_.StripEnabled(1, 15, ExcelStatusLaunch);
				SaveData_.StripEnabled(2, 15, (HomeDirectory != null));
				SaveData_.StripEnabled(3, 15, true);
				SaveData_.TextItems(3, 15, Language.Calibre_Refreh());
				// Resetting to 0 makes the save items be re-enabled once per completed load, not
				// on every pass.
				Wp.ch_MeasGetData = 0;
			}


			if (Wp.ch_CalibreDate < 0)
			{
				Calibre_.StripEnabled(2, 15, false);
				Calibre_.StripEnabled(3, 15, false);
				Calibre_.StripEnabled(4, 15, false);
				// Progress of the calibration table load by integer division. For example, a point
				// 64 past GetMainTab_DateCalibre gives 64 / 32 * 4 = 8, and Calibre_Address 256
				// adds 256 / 128 * 16 = 32, so "40%" is shown.
				int ii = (Wp.Calibre_Point - Wpoll.Cmd.GetMainTab_DateCalibre) / 32 * 4;
				ii += Wp.Calibre_Address / 128 * 16;
				Calibre_.TextItems(4, 15, Language.LoadMesasure_Text() + ii.ToString("00") + "%");
			}

			if (Wp.ch_CalibreDate == Wpoll.CmdStatus.Change)
			{
				Calibre_.StripEnabled(2, 15, ExcelStatusLaunch);
				Calibre_.StripEnabled(3, 15, (HomeDirectory != null));
				Calibre_.StripEnabled(4, 15, true);
				Calibre_.TextItems(4, 15, Language.Calibre_Refreh());
			}

			if(Wp.ch_MaxW > 0 && Wp.IntWCal > 50000 && Wp.IntWCal < 100000000) 
				Calibre_.StripEnabled(1, 15, true);

			if (Wp.ch_GetCurrent == Wpoll.CmdStatus.Change)
			{
				// Temp is in thousandths of a degree, e.g. 23456 shows "23.5 ºС".
				Disp_Temp_.Text = (Wp.Temp / 1000.0).ToString("F1") + " ºС";
				Disp_Temp_.Enable = true;

				// Unit is clamped to 6 for the seven strip items. It is -1 while the configuration
				// read has failed, which skips the check marks.
				int unit = (Wp.ch_CfgFlag >= 0) ? Math.Min(6, Wp.Unit) : -1; 
				if (Wp.WeightMode == 0 && unit >= 0)
				{
					for (int a = 0; a < 7; a++)
						UnitStrip_.ChekBox(a, 15, a == unit);

					UnitStrip_.Text = Language.Measure_Value(Wp.WeightMode) + " - " + Language.Unit_Value(unit);
				}
				if (Wp.WeightMode > 0)
					UnitStrip_.Text = Language.Measure_Value(Wp.WeightMode);

				// Overload and underload replace the mass text and end the pass, so no number is
				// formatted.
				if (Wp.Max != 0)
				{
					Disp_Massa_.Text = Language.Massa_MAX();
					return;
				}
				if (Wp.Min != 0)
				{
					Disp_Massa_.Text = Language.Massa_MIN();
					return;
				}

				uint data = Wp.Massa;
				int mDot = 0;

				// The range's decimal count is used only once both the dot bits and the
				// configuration flags have been read; otherwise the mass is shown as an integer.
				if (Wp.ch_DotBits > 0 && Wp.ch_CfgFlag > 0)
				{
					mDot = (Wp.CfgFlag_range == 0) ? Wp.DotMult : Wp.DotMult2;
				}

				// The unit shifts the decimal count. For example, DotMult 2 with unit 1 gives 5,
				// so Massa 123456 becomes "1.23456 ".
				switch (unit)
				{
					case 1:
						mDot = mDot + 3;
						break;
					case 2:
						mDot = mDot - 1;
						break;
					case 3:
						mDot = mDot + 3;
						break;
					case 4:
						mDot = mDot + 2;
						break;
					case 5:
						mDot = mDot + 2;
						break;
					case 6:
						mDot = mDot - 1;
						break;
					case 7:
						break;
				}

				string stMassa;
				// A count of 0, a negative count or one above 7 falls to the default and prints
				// the raw integer.
				switch (mDot)
				{
					case 1:
						stMassa = String.Format("{0:d}.{1:d1} ", data / 10, data % 10);
						break;
					case 2:
						stMassa = String.Format("{0:d}.{1:d2} ", data / 100, data % 100);
						break;
					case 3:
						stMassa = String.Format("{0:d}.{1:d3} ", data / 1000, data % 1000);
						break;
					case 4:
						stMassa = String.Format("{0:d}.{1:d4} ", data / 10000, data % 10000);
							break;
					case 5:
						stMassa = String.Format("{0:d}.{1:d5} ", data / 100000, data % 100000);
						break;
					case 6:
						stMassa = String.Format("{0:d}.{1:d6} ", data / 1000000, data % 1000000);
						break;
					case 7:
						stMassa = String.Format("{0:d}.{1:d7} ", data / 10000000, data % 10000000);
						break;
					default:
						stMassa = String.Format("{0:d} ", data);
						break;
				}
				// The minus sign is added only for a nonzero value with Znak 1, so zero never
				// shows as "-0".
				stMassa = ((data == 0) ? 0 : Wp.Znak) == 1 ? ("-" + stMassa) : stMassa;

				switch (Wp.WeightMode)
				{
                    case 0:
						Disp_Massa_.Text = stMassa + Language.Unit_Engl(unit);
						break;
					case 1:
						Disp_Massa_.Text = Wp.AltValue.ToString("D") + " " + Language.AltMeasure_Value(Wp.WeightMode);
						break;
					case 2:
						// Mode 2 shows AltValue in hundredths, e.g. 1234 gives "12.34".
						Disp_Massa_.Text = (Wp.AltValue / 100.0).ToString("F2") + " " + Language.AltMeasure_Value(Wp.WeightMode);
						break;
					case 3:
					case 4:
                    case 5:
                    case 6:
                        Disp_Massa_.Text = stMassa + Language.Unit_Engl(unit);
						break;

					default:
						Disp_Massa_.Text = stMassa + " ??";
						break;
				}
			}
		}

		void Disp_Massa_MouseClick_(object sender, MouseEventArgs e)
		{
			// A right click copies the displayed mass text; a left click saves the current value
			// through the save handler.
			if (e.Button == MouseButtons.Right)
			{
				System.Windows.Forms.Clipboard.Clear();
				System.Windows.Forms.Clipboard.SetText(Disp_Massa_.Text);
			}
			if (e.Button == MouseButtons.Left)
				SaveCurrentValue_Click_(null, null);
		}

		void UnitStrip0_Click_(object sender, EventArgs e)
		{
			// The starting value matches no strip item, so a sender that is none of the seven
			// items returns below.
			int v = 60000 - 17670;
			
			if (sender == UnitStrip0)
				v = 0;
			if (sender == UnitStrip1)
				v = 1;
			if (sender == UnitStrip2)
				v = 2;
			if (sender == UnitStrip3)
				v = 3;
			if (sender == UnitStrip4)
				v = 4;
			if (sender == UnitStrip5)
				v = 5;
			if (sender == UnitStrip6)
				v = 6;
			if (60000 - 17670 == v)
				return;

			if (v < 0) 
				return;
			// Choosing the unit already in use sends nothing.
			if (Wp.Unit == v)
				return;
				
			Cursor saveC = WaitMainsDisable();
			
			byte[] wrdata = new byte[4];
			Array.Clear(wrdata,0,wrdata.Length);
            // Only the low three bits of the first byte carry the unit index; the other bytes stay
            // zero.
            wrdata[0] = (byte)(7 & v);
            
			Wp.NeedCmd(wrdata, Wpoll.Cmd.UnitWrite, Wpoll.Cmd.OperTypeWrite, 1, false);

			Pict_Logo.Focus();
			WaitMainsEnable(saveC, 333);
		}

		// Not connected: the balance does not answer
		bool Processing_Undefine()
		{
			// Any non-negative ch_GetCurrent lets ProcessingCurrent continue; a negative one
			// disables every display and menu.
			if (Wp.ch_GetCurrent >= 0)
				return true;

			Disp_Massa_.Text = Language.DevsHandle0();
			Disp_Temp_.Text = Disp_Zero_.Text = Disp_NeedCal_.Text = Disp_Stab_.Text = "";
			Disp_Temp_.Enable = Disp_Zero_.Enable = Disp_NeedCal_.Enable = Disp_Stab_.Enable = false;
			UnitStrip_.Enable = false;
			Calibre_.Enable = false;
			SaveData_.Enable = false;
			return false;
		}

		// Identification of the selected balance, in the tooltip of the balances menu
		void ProcessingIdent()
		{
			// The tooltip is built only with a device path present and the range, dot bits and
			// second configuration block all read; otherwise it is cleared.
			if (Usb_DevicePath.Count == 0 || Wp.ch_MaxW <= 0 || Wp.ch_DotBits <= 0 || Wp.ch_CfgFlag2 <= 0)
			{
				HidFound_.TipText = null;
				return;
			}

			// Mass divides the raw digits by 10^dots and prints that many decimals, e.g.
			// Mass(12345, 2) gives "123.45" followed by the first unit's name.
			string Mass(int digits, int dots) => ((decimal)digits / (decimal)Math.Pow(10, dots)).ToString("F" + dots) + " " + Language.Unit_Engl(0);

			// The Usb_ lists are indexed by HidSelected. The second range is added only when
			// MaxMassa2 is positive.
			HidFound_.TipText = Language.Ident_Model() + Usb_ModelID[HidSelected] + "-" + Usb_ModelWeight[HidSelected] + " / " + ConvertUInt64toString(Wp.BalanceId) + Environment.NewLine +
				Language.Ident_HwSw() + Usb_HwDate[HidSelected] + Environment.NewLine +
				Language.Ident_Ver() + Usb_Ver[HidSelected] + Environment.NewLine +
				Language.Ident_Wrange() + " " + Mass(Wp.MaxMassa, Wp.DotMult) + ((Wp.MaxMassa2 > 0) ? " / " + Mass(Wp.MaxMassa2, Wp.DotMult2) : "") + Environment.NewLine +
				Language.Ident_DigitsAP() + " " + Wp.DotMult + ((Wp.MaxMassa2 > 0) ? " / " + Wp.DotMult2 : "") + Environment.NewLine +
				Language.Ident_ExCal() + " " + Mass(Wp.WCal, Wp.DotMult) + Environment.NewLine +
				Language.Ident_IntW() + " " + ((Wp.IntWCal > 50000 && Wp.IntWCal < 100000000) ? Mass(Wp.IntWCal, Wp.DotMult) : Language.Ident_WCal()) + Environment.NewLine +
				Language.Ident_CalibreN() + " " + Wp.Ncal +
				Language.Ident_Epilog();
		}

		// The balance's clock in the title of the time menu
		void ProcessingTime()
		{
			// The clock is shown only when both the time and the current reading are known;
			// otherwise the menu title falls back to the setting text.
			bool known = Wp.ch_Time > 0 && Wp.ch_GetCurrent > 0;
			TimeStrip_.Enable = known;
			TimeStrip_.StripEnabled(0, 15, known);
			TimeStrip_.Text = known ? Weight.Wpoll.ParseDate_try(Wp.Device_Date).ToString("dd.MM.yyyy HH:mm:ss") : Language.SettingTime();
		}

		// Auto power off, minutes: ModeStrip line 8
		static readonly uint[] OffTimerMinutes = { 30, 60, 120, 240 };

		// Settings of the balance as it reads them back: check marks of ModeStrip and of the balance's language
		void ProcessingMode()
		{
			// The mode menu is enabled only with the configuration read, a current reading and the
			// balance switched on. The check marks are still refreshed while it is disabled.
			ModeStrip_.Enable = Wp.ch_CfgFlag > 0 && Wp.ch_GetCurrent > 0 && Wp.OnOFF == 0;
			if (Wp.ch_CfgFlag <= 0)
				return;

			ModeStrip_.ChekBox(0, 15, Wp.CfgFlag_0 != 0);
			ModeStrip_.ChekBox(1, 15, Wp.CfgFlag_buzz != 0);
			ModeStrip_.ChekBox(2, 0, Wp.CfgFlag_aLight != 0);
			ModeStrip_.ChekBox(2, 1, Wp.CfgFlag_aLight == 0 && Wp.CfgFlag_light != 0);
			ModeStrip_.ChekBox(2, 2, Wp.CfgFlag_aLight == 0 && Wp.CfgFlag_light == 0);
			ModeStrip_.ChekBox(3, 0, Wp.CfgFlag_range == 0);
			ModeStrip_.ChekBox(3, 1, Wp.CfgFlag_range != 0);
			for (int i = 0; i < 4; i++)
				ModeStrip_.ChekBox(4, i, Wp.ch_DotBits > 0 && Wp.StableBit == i);
			ModeStrip_.ChekBox(5, 0, Wp.CfgFlag_fast == 0);
			ModeStrip_.ChekBox(5, 1, Wp.CfgFlag_fast != 0);
			ModeStrip_.ChekBox(6, 15, Wp.CfgFlag_add != 0);
			ModeStrip_.ChekBox(7, 15, Wp.CfgFlag_avtoc != 0);
			for (int i = 0; i < 4; i++)
				ModeStrip_.ChekBox(8, i, Wp.ch_OffTimer > 0 && Wp.OffTimer == OffTimerMinutes[i]);
			ModeStrip_.ChekBox(9, 0, Wp.CfgFlag_stream != 0);
			ModeStrip_.ChekBox(9, 1, Wp.CfgFlag_stablePrint != 0);
			ModeStrip_.ChekBox(9, 2, Wp.CfgFlag_stable0Print != 0);

			LangStrip_.ChekBox(1, 0, Wp.LcdLang == 0);
			LangStrip_.ChekBox(1, 1, Wp.LcdLang != 0);
		}

		// Digits of the load as shown in g, kg, ct, lb, oz, ozt, GN, to the range's gram digits
		static readonly double[] ColumnToGram = { 1, 1, 10 / 5.0, 453.59237 / 1000, 28.349523125 / 100, 31.1034768 / 100, 10 / 15.4323584 };

		// The load as a column against the range of the balance
		void pict_Column_Paint_(object sender, PaintEventArgs e)
		{
			// Nothing is drawn until a reading and the range are known and the balance is on, so
			// the column stays empty.
			if (Wp == null || Wp.ch_GetCurrent <= 0 || Wp.OnOFF != 0 || Wp.ch_MaxW <= 0)
				return;
			int max = (Wp.CfgFlag_range == 0) ? Wp.MaxMassa : Wp.MaxMassa2;
			if (max <= 0)
				return;

			// Overload fills the column and a negative sign empties it. Otherwise the mass is
			// converted to gram digits and clamped to 1, e.g. unit 0, Massa 500 and max 2000 fill
			// a quarter.
			double part = (Wp.Max != 0) ? 1 : (Wp.Znak != 0) ? 0 : Math.Min(1.0, Wp.Massa * ColumnToGram[Math.Min(6, Wp.Unit)] / max);
			int height = (int)(pict_Column.ClientSize.Height * part);
			// The bar grows up from the bottom edge and is red on overload.
			e.Graphics.FillRectangle((Wp.Max != 0) ? Brushes.Red : Brushes.SeaGreen, 0, pict_Column.ClientSize.Height - height, pict_Column.ClientSize.Width, height);
		}

		#endregion

	#region

		string ConvertUInt64toString(ulong u64)
		{
			string st = "";
			{  byte u8;
				// Only the seven low bytes are read, least significant first. Zero bytes are
				// skipped, so 0x4241 yields "AB".
				for (int i = 0; i < 7; i++)
				{
					u8 = (byte)(u64 & 0xFF);
					u64 = u64 >> 8;
					if (u8 == 0)
						continue;
					// Only digits and uppercase letters A to Z pass; every other nonzero byte
					// becomes '-'.
					if (u8 > 90)
						u8 = (byte)'-';
					else if (u8 < 45)
						u8 = (byte)'-';
					else if (!(char.IsDigit((char)u8) || (u8 >= 65)))
						u8 = (byte)'-';
					st = st + ((char)u8).ToString();
				}
			}
			return st;
		}

	#endregion
    }
}
