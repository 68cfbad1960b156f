/*
 * Checks whether Excel automation can start, and builds a bilingual calibration-date protocol for
 * the selected HID device in a new workbook, which is then shown and saved as .xls. The save
 * handler reads shared form state: Usb_ModelID, Usb_ModelWeight and Usb_SN indexed by HidSelected,
 * the calibration strings in Wp.DateCalibre, and HomeDirectory. The sheet has a header block in
 * rows 1 to 11, a numbered table of calibration timestamps starting at row 13, and a signature
 * line.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using Excel = Microsoft.Office.Interop.Excel;

namespace BrameTia
{
    public partial class AppForm : Form
    {
        // Excel can be started: its exports are offered
        private bool ExcelCanLaunch()
        {
            // Starting and quitting an instance is the probe; a COMException from either step
            // yields false.
            try
            {
                Excel.Application excel = new Excel.Application();
                excel.Quit();
                return true;
            }
            catch (COMException)
            {
                return false;
            }
        }

		private void SaveCalibreExcel_Click_(object sender, EventArgs e)
		{
			Excel.Application excel = new Excel.Application();
            if (excel == null)
            {
                return;
            }
			// The sheet is filled while Excel is hidden and is made visible only after layout is
			// finished.
			excel.Visible = false;
			excel.Workbooks.Add(Type.Missing);
            if(excel.Workbooks.Count == 0)
            {
                return;
            }
            Excel._Worksheet workSheet = excel.ActiveSheet;
            if(workSheet == null)
            {
                return;
            }
            workSheet.Name = "CalibreDate";
            // Column 1 is a narrow counter column, columns 2 and 3 hold labels and values, and
            // column 4 is a thin spacer.
            workSheet.Columns[1, Type.Missing].ColumnWidth = 4;
            workSheet.Columns[1, Type.Missing].HorizontalAlignment = Excel.Constants.xlLeft;
            workSheet.Columns[2, Type.Missing].ColumnWidth = 28;
            workSheet.Columns[2, Type.Missing].HorizontalAlignment = Excel.Constants.xlLeft;
            workSheet.Columns[3, Type.Missing].ColumnWidth = 28;
            workSheet.Columns[3, Type.Missing].HorizontalAlignment = Excel.Constants.xlLeft;
            workSheet.Columns[4, Type.Missing].ColumnWidth = 2;
            workSheet.Columns[4, Type.Missing].HorizontalAlignment = Excel.Constants.xlLeft;
            workSheet.Cells[1, 2] = "Изготовитель" + Environment.NewLine + "Manufactorer";
            workSheet.Cells[1, 3] = "НПП Вектор" + Environment.NewLine + "NPP Vektor";
            workSheet.Cells[1, 3].WrapText = true;
            workSheet.Cells[3, 2] = "Модель" + Environment.NewLine + "Model";
            workSheet.Cells[3, 2].WrapText = true;
            // HidSelected must be a valid index into all three device arrays.
            workSheet.Cells[3, 3] = Usb_ModelID[HidSelected] + " " + Usb_ModelWeight[HidSelected];
            workSheet.Cells[5, 2] = "№" + Environment.NewLine + "S/N";
            workSheet.Cells[5, 3] = Usb_SN[HidSelected];
            workSheet.Cells[7, 2] = "Оператор" + Environment.NewLine + "Operator";
            workSheet.Cells[7, 3] = Environment.UserName + Environment.NewLine + Environment.MachineName;
            workSheet.Cells[7, 3].WrapText = true;
            workSheet.Cells[9, 2] = "Дата протокола" + Environment.NewLine + "Protocol date";
            workSheet.Cells[9, 3] = DateTime.Now.ToString("dd.MM.yyyy");
            workSheet.Cells[11, 2] = "Время протокола" + Environment.NewLine + "Protocol time";
            workSheet.Cells[11, 3] = DateTime.Now.ToString("HH:mm:ss");
            // Header entries sit on odd rows 1 to 11, so this bordered range covers rows 1 to 12
            // across columns 1 to 3, and row 13 becomes the table heading.
            int lineNumbers = 13;
            Excel.Range r = workSheet.Range[workSheet.Cells[1, 1], workSheet.Cells[lineNumbers - 1, 3]];
            r.WrapText = true;
            r.HorizontalAlignment = Excel.Constants.xlRight;
            r.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
            r.Borders.Weight = Excel.XlBorderWeight.xlThin;
            workSheet.Cells[lineNumbers, 1] = "№";
            workSheet.Cells[lineNumbers, 2] = "Дата  калибровки" + Environment.NewLine + "Calibration date";
            workSheet.Cells[lineNumbers, 2].WrapText = true;
            workSheet.Cells[lineNumbers, 3] = "Время калибровки" + Environment.NewLine + "Calibration time";
            workSheet.Cells[lineNumbers, 3].WrapText = true;
            // The pre-increment makes pos 14, the first data row, and pos - 1 the heading row.
            int pos = ++lineNumbers;
            int num = 1;
            for (int i = 0; i < Wp.DateCalibre.Length; i++)
            {
                DateTime dt = Weight.Wpoll.ParseDate_try(Wp.DateCalibre[i]);
                // Dates before 2010 are skipped without using a row or a number, so the numbering
                // stays consecutive; with three entries where the second is older, rows 14 and 15
                // get numbers 1 and 2.
                if (dt.Year >= 2010)
                {
                    workSheet.Cells[lineNumbers, 1] = num++;
                    workSheet.Cells[lineNumbers, 2] = dt.ToString("dd.MM.yyyy");
                    // The post-increment advances the row only when a row is written, so after the
                    // loop lineNumbers is one past the last data row.
                    workSheet.Cells[lineNumbers++, 3] = dt.ToString("HH:mm:ss");
                }
            }
            // The range runs from the heading row to the last data row; with no dates it is the
            // heading row alone. Its outer edges are then made thick.
            r = workSheet.Range[workSheet.Cells[pos - 1, 1], workSheet.Cells[lineNumbers - 1, 3]];
            r.WrapText = true;
            r.HorizontalAlignment = Excel.Constants.xlRight;
            r.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
            r.Borders.Weight = Excel.XlBorderWeight.xlThin;
            r.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
            r.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlThick;
            r.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
            r.Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlThick;
            r.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
            r.Borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlThick;
            r.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
            r.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlThick;
            // The pre-increment leaves one blank row; with two dates on rows 14 and 15, the
            // signature goes on row 17.
            workSheet.Cells[++lineNumbers, 2] = "Подпись" + Environment.NewLine + "Signature";
            workSheet.Cells[lineNumbers, 2].WrapText = true;
            workSheet.Cells[lineNumbers, 3] = "_______________________";
            // One page of height is allowed per 70 rows: row 17 gives 1, and row 140 gives 3.
            workSheet.PageSetup.FitToPagesTall = lineNumbers / 70 + 1;
            workSheet.PageSetup.FitToPagesWide = 1;
            excel.Visible = true;
            try
            {
                // Without a home directory, the visible workbook stays open but is not saved.
                if (HomeDirectory == null)
                {
                    return;
                }
                // The time stamp has minute resolution, so two saves in the same minute produce
                // the same name. xlExcel8 is the binary format that matches the .xls extension.
                string fileName = HomeDirectory + "\\CalibreDate" + DateTime.Now.ToString("-yyyyMMdd-HHmm") + ".xls";
                workSheet.SaveAs(fileName,
                    Excel.XlFileFormat.xlExcel8, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing);
            }
            catch (COMException)
            {
                return;
            }
        }
    }
}
