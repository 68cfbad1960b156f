/*
 * Event handlers for the main form: most control and menu events are passed straight to matching
 * methods whose names end in an underscore, and two of them write CSV protocol files of stored
 * measurements and calibration dates. Export handlers bracket their work with WaitMainsDisable and
 * WaitMainsEnable, which must be called as a pair, the cursor returned by the first going to the
 * second. The CSV writers read device records from Wp and per-device arrays indexed by
 * HidSelected, write a semicolon-separated UTF-8 file named with a timestamp into HomeDirectory,
 * and then open that folder. SaveDataRefresh_Click_ resets Wp's measurement address and command
 * states.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using System.Linq;
using Weight;
using MyForm.Control;
using Languages.BrameTia;

namespace BrameTia
{
    public partial class AppForm : Form
    {
        /// <summary>
        /// Renders each measurement unit twice per CSV row, once in the Rus form and once in the
        /// Lat form.
        /// </summary>
        Lng Language = new Lng();

        /// <summary>
        /// Static, so it is set once when the type is initialised and before any instance field
        /// below that depends on it.
        /// </summary>
        public static string ExeNameFullPath = Application.ExecutablePath;
        /// <summary>
        /// Opens the key under the current user, or creates it if absent, every time a form
        /// instance is constructed.
        /// </summary>
        public RegistryKey RegistryKeyBrameTia = Registry.CurrentUser.CreateSubKey(@"Software\Cylelix\VL");
        public string ExeDirectory = Path.GetDirectoryName(ExeNameFullPath);
        byte TimeLoop = 250;
        public AppForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// AppClose is reached from both FormClosing and FormClosed, so a normal close runs it
        /// twice.
        /// </summary>
        void AppForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            AppClose(sender);
        }
        void AppForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            AppClose(sender);
        }
        private void AppForm_Load(object sender, EventArgs e)
        {
            AppLoad();
        }
        private void Key_OnTare_Click(object sender, EventArgs e)
        {
            Key_OnTare_Click_(sender, e);
        }

        /// <summary>
        /// Disables the whole form and shows the wait cursor, returning the previous cursor so
        /// WaitMainsEnable can restore it.
        /// </summary>
        Cursor WaitMainsDisable()
        {
            this.Enabled = false;
            Cursor CursorSaved = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            return CursorSaved;
        }
        /// <summary>
        /// Clamps Delay to 10..5000 ms before sleeping on the UI thread: 100 stays 100, 0 becomes
        /// 10, 8000 becomes 5000. Then it forces a garbage collection, waits for finalizers,
        /// restores the saved cursor, re-enables the form and clears the form's own Cursor.
        /// </summary>
        void WaitMainsEnable(Cursor CursorSaved, int Delay)
        {
            Delay = Math.Min(5000, Delay);
            Delay = Math.Max(10, Delay);
            Thread.Sleep(Delay);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Cursor.Current = CursorSaved;
            this.Enabled = true;
            this.Cursor = null;
        }
        void pict_Column_Paint(object sender, PaintEventArgs e)
        {
            pict_Column_Paint_(sender, e);
        }

        void ResetStrip_Click(object sender, EventArgs e)
        {
            Reset_Click(sender, e);
        }
        void DateStripMenuItem0_Click(object sender, EventArgs e)
        {
            SinchronizeTime(sender, e);
        }
        void LangStripMenuItem_Click(object sender, EventArgs e)
        {
            LangStripMenuItem_Click_(sender, e);
        }
        void CalibreStrip0_Click(object sender, EventArgs e)
        {
            Calibre_Ext_Click(sender, e);
        }
        void CalibreStrip1_Click(object sender, EventArgs e)
        {
            Calibre_Int_Click(sender, e);
        }
        void ModeStrip15_Click(object sender, EventArgs e)
        {
            // Opens whatever address the UpdateUrl application setting holds through the shell.
            Process.Start(System.Configuration.ConfigurationManager.AppSettings["UpdateUrl"]);
        }
        void ModeStrip10_Click(object sender, EventArgs e)
        {
            ModeFlags_Clik(sender, e);
        }
        void ModeStrip70_Click(object sender, EventArgs e)
        {
            Down_Click(sender, e);
        }
        void UnitStrip0_Click(object sender, EventArgs e)
        {
            UnitStrip0_Click_(sender, e);
        }

        /// <summary>
        /// Form is disabled for the export, focus is moved to Pict_Logo, and the form is re-enabled
        /// after a 100 ms pause.
        /// </summary>
        private void SaveCalibreCsv_Click(object sender, EventArgs e)
        {
            Cursor CursorSaved = WaitMainsDisable();
            this.Enabled = false;
            SaveCalibreCsv_Click_(sender, e);
            Pict_Logo.Focus();
            WaitMainsEnable(CursorSaved, 100);
        }

        private void SaveCalibreExcel_Click(object sender, EventArgs e)
        {
            Cursor CursorSaved = WaitMainsDisable();
            this.Enabled = false;
            SaveCalibreExcel_Click_(sender, e);
            Pict_Logo.Focus();
            WaitMainsEnable(CursorSaved, 100);
        }

        private void SaveCalibreRefresh_Click(object sender, EventArgs e)
        {
            SaveCalibreRefresh_Click_(sender, e);
        }
        private void SaveDataExcel_Click(object sender, EventArgs e)
        {
            Cursor CursorSaved = WaitMainsDisable();
            this.Enabled = false;
            SaveDataExcel_Click_(sender, e);
            Pict_Logo.Focus();
            WaitMainsEnable(CursorSaved, 100);
            // Unlike the other export handlers, this one also gives focus back to the form after
            // re-enabling it.
            this.Focus();
        }
        private void SaveDataCsv_Click(object sender, EventArgs e)
        {
            Cursor CursorSaved = WaitMainsDisable();
            this.Enabled = false;
            SaveDataCsv_Click_(sender, e);
            Pict_Logo.Focus();
            WaitMainsEnable(CursorSaved, 100);
        }
        /// <summary>
        /// Returns without writing anything when HomeDirectory is null or Wp.ch_CalibreDate is
        /// negative. The file name ends in "-yyyyMMdd-HHmm", and FileMode.Create overwrites, so two
        /// exports in the same minute leave only the later file.
        /// </summary>
        private void SaveDataCsv_Click_(object sender, EventArgs e)
        {
            if (HomeDirectory == null) return;
            if (Wp.ch_CalibreDate < 0) return;
            try
            {
                using (FileStream fs1 = new FileStream(HomeDirectory + "\\MesasureData" + DateTime.Now.ToString("-yyyyMMdd-HHmm") + ".csv", FileMode.Create))
                using (StreamWriter str = new StreamWriter(fs1, Encoding.UTF8))
                {
                    fs1.Seek(0, SeekOrigin.Begin);
                    str.WriteLine(";Изготовитель (Manufactorer):;;НПП Cylelix (NPP Cylelix)");
                    str.WriteLine("");
                    str.WriteLine("");
                    // Model, weight and serial fields come from the device currently chosen by
                    // HidSelected.
                    str.WriteLine(";Модель (Model):;" + Usb_ModelID[HidSelected] + ";" + Usb_ModelWeight[HidSelected]);
                    str.WriteLine("");
                    // The ID column appears only when Wp.Usb_HwDateUInt32 >= Wp.Usb_HwDateId. The
                    // same test is repeated in the header and in every row so the columns stay
                    // aligned.
                    str.WriteLine(";S/N, Идентификатор (ID);" + Usb_SN[HidSelected] +
                        (Wp.Usb_HwDateUInt32 >= Wp.Usb_HwDateId ? (";" + ConvertUInt64toString(Wp.MeasID[0])):""));
                    str.WriteLine("");
                    str.WriteLine(";Оператор (Operator) :;" + Environment.UserName + "/" + Environment.MachineName);
                    str.WriteLine("");
                    str.WriteLine(";Дата протокола (Protocol date) :;" + DateTime.Now.ToString("dd.MM.yyyy"));
                    str.WriteLine("");
                    str.WriteLine(";Время протокола (Protocol time):;" + DateTime.Now.ToString("HH:mm:ss"));
                    str.WriteLine("");
                    str.WriteLine(
                        " N;Значение измерения (Measurement result);" +
                        "Размерность  (Unit);Дата измерения (Measurement date);Время измерения (Measurement Time)"+
                        (Wp.Usb_HwDateUInt32 >= Wp.Usb_HwDateId ? (";Идентификатор измерения (Measurement IDENT)"):""));
                    {
                        // ic walks every stored slot, while iq numbers only the rows actually
                        // written, so numbering stays 1, 2, 3 even when slots are skipped.
                        int ic = 0, iq = 1;
                        for (; ic < Wp.MeasDate.Length; ic++)
                        {
                            DateTime T = Wpoll.ParseDate_try(Wp.MeasDate[ic]);
                            // Slots whose date parses to a year before 2010 are skipped.
                            if (T.Year >= 2010)
                            {
                                String Str;
                                // MeasWeight holds an integer scaled by MeasDots decimal places,
                                // and decimal keeps the division exact. For example, 12345 with 2
                                // dots gives "123.45", and 12300 with 2 dots gives "123.00"
                                // because the trailing 0 in "0.#0" forces two decimals. 1 dot
                                // gives "1234.5", and dots of 0 or above 7 print the raw integer.
                                // The decimal separator follows the current culture.
                                decimal w = (decimal)Wp.MeasWeight[ic];
                                switch (Wp.MeasDots[ic])
                                {
                                    case 1:
                                        Str = (w / 10).ToString("0.#");
                                        break;
                                    case 2:
                                        Str = (w / 100).ToString("0.#0");
                                        break;
                                    case 3:
                                        Str = (w / 1000).ToString("0.##0");
                                        break;
                                    case 4:
                                        Str = (w / 10000).ToString("0.###0");
                                        break;
                                    case 5:
                                        Str = (w / 100000).ToString("0.####0");
                                        break;
                                    case 6:
                                        Str = (w / 1000000).ToString("0.#####0");
                                        break;
                                    case 7:
                                        Str = (w / 10000000).ToString("0.######0");
                                        break;
                                    default:
                                        Str = w.ToString("0");
                                        break;
                                }

                                // Row layout is: number; value; unit in Rus form ( unit in Lat
                                // form ); date; time; and, when enabled, the measurement ID.
                                str.WriteLine(iq++ + ";" + Str + ";" +
                                    Language.Unit_Value_Save(Wp.MeasUnit[ic], Languages.BrameTia.Lng.Lang.Rus) + " ( " +
                                    Language.Unit_Value_Save(Wp.MeasUnit[ic], Languages.BrameTia.Lng.Lang.Lat) + " );" +
                                    T.ToString("dd.MM.yyyy") + ";" + T.ToString("HH:mm:ss") +
                                    (Wp.Usb_HwDateUInt32 >= Wp.Usb_HwDateId ? ("; " + ConvertUInt64toString(Wp.MeasID[ic])):"") );
                            }
                        }
                        str.WriteLine("");
                        str.WriteLine(";Подпись(Signature):;; ______________________________");
                        str.Close();
                        str.Dispose();
                        fs1.Dispose();
                    }
                }
                // Runs after the using blocks have closed the file, and opens the folder through
                // the shell.
                Process.Start(HomeDirectory);
            }
            catch (Exception exception)
            {
                // Any failure, such as an I/O error or a bad index, is reported in a message box.
                // A partly written file may remain.
                MessageBox.Show(exception.Message, "BrameTia", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same guards and timestamped naming as the measurement export. Passing false for append
        /// makes the StreamWriter overwrite an existing file of the same minute.
        /// </summary>
        private void SaveCalibreCsv_Click_(object sender, EventArgs e)
        {
            if (HomeDirectory == null) return;
            if (Wp.ch_CalibreDate < 0) return;
            try
            {
                using (StreamWriter str = new StreamWriter(HomeDirectory + "\\CalibreDate" + DateTime.Now.ToString("-yyyyMMdd-HHmm") + ".csv", false, Encoding.UTF8))
                {
                    str.WriteLine(";Изготовитель (Manufactorer):;;НПП Cylelix (NPP Cylelix)");
                    str.WriteLine("");
                    str.WriteLine(";Модель (Model):;" + Usb_ModelID[HidSelected] + ";" + Usb_ModelWeight[HidSelected]);
                    str.WriteLine(";S/N:;" + Usb_SN[HidSelected]);
                    str.WriteLine(";Оператор (Operator) :;" + Environment.UserName + "/" + Environment.MachineName);
                    str.WriteLine(";Дата протокола (Protocol date) :;" + DateTime.Now.ToString("dd.MM.yyyy"));
                    str.WriteLine(";Время протокола (Protocol time):;" + DateTime.Now.ToString("HH:mm:ss"));
                    str.WriteLine("");
                    str.WriteLine(" N;Дата калибровки (Calibration date);Время калибровки (Calibration time)");
                    int iq = 1;
                    // Uses the same pre-2010 filter and continuous iq numbering as the measurement
                    // export, so skipped slots leave no gaps.
                    for (int ic = 0; ic < Wp.DateCalibre.Length; ic++)
                    {
                        DateTime T = Wpoll.ParseDate_try(Wp.DateCalibre[ic]);
                        if (T.Year >= 2010)
                            str.WriteLine(iq++ + ";" + T.ToString("dd.MM.yyyy") + ";" + T.ToString("HH:mm:ss"));
                    }
                    str.WriteLine("");
                    str.WriteLine(";Подпись(Signature):;; ______________________________");
                }
                Process.Start(HomeDirectory);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "BrameTia", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void SaveDataRefresh_Click(object sender, EventArgs e)
        {
            SaveDataRefresh_Click_(sender, e);
        }
        /// <summary>
        /// Sets the measurement read position back to 0 and marks both the get-data and set-address
        /// commands as Undef.
        /// </summary>
        private void SaveDataRefresh_Click_(object sender, EventArgs e)
        {
            Wp.MeasAddress =0;
            Wp.ch_MeasGetData = Wp.ch_MeasSetAddress = Wpoll.CmdStatus.Undef;
            Pict_Logo.Focus();
        }

        void HidsStripItem_Click(object sender, EventArgs e)
        {
            HidsStripItem_Click_(sender, e);
        }

        private void ReloadStrip_Click(object sender, EventArgs e)
        {
            Reload_Click(sender, e);
        }

        void SaveCurrentValue_Click(object sender, EventArgs e)
        {
            SaveCurrentValue_Click_(sender, e);
        }

        private void Key_Off_Click(object sender, EventArgs e)
        {
            Key_Off_Click_(sender, e);
        }

        void Key_OnTare_MouseUp(object sender, MouseEventArgs e)
        {
            // Hides the tooltip attached to Key_OnTare as soon as the mouse button is released
            // over it.
            Key_OnTare_.Tip.Hide(Key_OnTare);
        }

        private void IDvScroll_Scroll(object sender, ScrollEventArgs e)
        {
            IDvScroll_Scroll_(sender, e);
        }

        private void SampleID_Click(object sender, System.EventArgs e)
        {
            SampleIDClick_(sender, e);
        }

        private void IdMaskedText_TextChanged(object sender, System.EventArgs e)
        {
            IdMaskedText_TextChanged_(sender, e);
        }

        private void IdMaskedText_KeyDown(object sender, KeyEventArgs e)
        {
            IdMaskedText_KeyDown_(sender, e);
        }

        private void Disp_Massa_MouseClick(object sender, MouseEventArgs e)
        {
            Disp_Massa_MouseClick_(sender, e);
        }

        private void Pict_Logo_MouseUp(object sender, MouseEventArgs e)
        {
            Pict_Logo_MouseUp_(sender, e);
        }

        /// <summary>
        /// Handler body is empty, so raising this event does nothing.
        /// </summary>
        void SerialSettingClik100(object sender, EventArgs e)
        {
        }
        void HidsStripItem_MouseUp(object sender, MouseEventArgs e)
        {
            HidsStripItem_MouseUp_(sender, e);
        }

        /// <summary>
        /// Designer components are released only on an explicit dispose (disposing true). The base
        /// form is disposed in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
