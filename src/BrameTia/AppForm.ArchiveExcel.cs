/*
 * Builds a printable Excel protocol of the measurement archive for the selected scale and then
 * shows it to the user. It starts a hidden Excel instance with one worksheet. It fills a
 * two-column block of device and operator details, then a results table made from the Wp
 * measurement arrays, then a signature line. It makes Excel visible and, if HomeDirectory is set,
 * saves the sheet as a timestamped .xls file. Each early return leaves the Excel instance running,
 * and nothing here quits or releases it.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using Languages.BrameTia;
using Excel = Microsoft.Office.Interop.Excel;

namespace BrameTia
{
    //==================================================================

    public partial class AppForm : Form
    {
        //----------------------------------------------------------------------------------------
        // Measurement archive to Excel
        //----------------------------------------------------------------------------------------

        private void SaveDataExcel_Click_(object sender, EventArgs e)
        {
            //------------------------------------------
            //------------------------------------------
            Excel.Application aExcel = new Excel.Application();
            //------------------------------------------
            if (aExcel == null) return;
            // Excel stays hidden while cells and borders are written, so the user never sees the
            // sheet half built; it becomes visible only after page setup.
            aExcel.Visible = false;
            //------------------------------------------
            aExcel.Workbooks.Add(Type.Missing);
            // Any failure to create a workbook ends the handler quietly, with no message to the
            // user.
            if (aExcel.Workbooks.Count == 0) return;
            //------------------------------------------
            // Текущий лист в рабочей книге:
            //------------------------------------------
            Excel._Worksheet MyWorksheet = aExcel.ActiveSheet;
            if (MyWorksheet == null) return;
            MyWorksheet.Name = "MesasureData";
            //------------------------------------------
            // Установим ширину колонок и положение данных в ячейках колонки
            // (Выравнивание по умолчанию общее - как потом после распечатает...)
            //------------------------------------------
            MyWorksheet.Columns[1].ColumnWidth = 4;
            // Column 1 holds row numbers and column 7 is a narrow spacer. Columns 2 to 6 are wide
            // enough for the two-line bilingual labels.
            MyWorksheet.Columns[1].HorizontalAlignment = Excel.Constants.xlLeft;
            //------------------------------------------
            MyWorksheet.Columns[2].ColumnWidth = 20;
            MyWorksheet.Columns[2].HorizontalAlignment = Excel.Constants.xlLeft;
            // -------------------------------------------
            MyWorksheet.Columns[3].ColumnWidth = 20;
            MyWorksheet.Columns[3].HorizontalAlignment = Excel.Constants.xlLeft;
            // -------------------------------------------
            MyWorksheet.Columns[4].ColumnWidth = 20;
            MyWorksheet.Columns[4].HorizontalAlignment = Excel.Constants.xlLeft;
            // -------------------------------------------
            MyWorksheet.Columns[5].ColumnWidth = 20;
            MyWorksheet.Columns[5].HorizontalAlignment = Excel.Constants.xlLeft;
            // -------------------------------------------
            MyWorksheet.Columns[6].ColumnWidth = 20;
            MyWorksheet.Columns[6].HorizontalAlignment = Excel.Constants.xlLeft;
            // -------------------------------------------
            MyWorksheet.Columns[7].ColumnWidth = 2;
            MyWorksheet.Columns[7].HorizontalAlignment = Excel.Constants.xlLeft;
            //------------------------------------------
            // 1 строка
            //---------
            int iRow = 1;
            // Each header label is Russian and English joined by a newline. This only shows as two
            // lines because WrapText is switched on later for the header range.
            MyWorksheet.Cells[iRow, 2] = "Изготовитель" + Environment.NewLine + "Manufactorer";
            MyWorksheet.Cells[iRow, 3] = "НПП Pelrorex " + Environment.NewLine + "NPP Cylelix";
            //-------------------------------
            MyWorksheet.Cells[iRow += 2, 2] = "Модель" + Environment.NewLine + "Model";
            // Model, serial and weight come from the Usb_ arrays at index HidSelected, so a device
            // must already be selected before this handler runs.
            MyWorksheet.Cells[iRow, 3] = Usb_ModelID[HidSelected]
                                       + Environment.NewLine + Usb_ModelWeight[HidSelected];
            //-------------------------------
            MyWorksheet.Cells[iRow += 2, 2] = "№" + Environment.NewLine + "S/N";
            MyWorksheet.Cells[iRow, 3] = Usb_SN[HidSelected];
            //-------------------------------
            MyWorksheet.Cells[iRow += 2, 2] = "ID весов" + Environment.NewLine + "Balance ID";
            // The balance ID is taken from slot 0 of Wp.MeasID, the same array whose later slots
            // give each sample ID in the table.
            MyWorksheet.Cells[iRow, 3] = ConvertUInt64toString(Wp.MeasID[0]);
            //-------------------------------
            MyWorksheet.Cells[iRow += 2, 2] = "Оператор" + Environment.NewLine + "Operator";
            // The operator field records the Windows user name and the machine name, not anything
            // entered in the form.
            MyWorksheet.Cells[iRow, 3] = System.Environment.UserName + Environment.NewLine +
                                         System.Environment.MachineName;
            //-------------------------------
            MyWorksheet.Cells[iRow += 2, 2] = "Дата протокола" + Environment.NewLine + "Protocol date";
            MyWorksheet.Cells[iRow, 3] = DateTime.Now.ToString("dd.MM.yyyy");
            //-------------------------------
            MyWorksheet.Cells[iRow += 2, 2] = "Время протокола" + Environment.NewLine + "Protocol time";
            MyWorksheet.Cells[iRow, 3] = DateTime.Now.ToString("HH:mm:ss");
            //-------------------------------
            // Объединение ячеек в один диапазон
            // и применяем к нему границы && ... 
            //-------------------------------
            iRow += 2;
            // The info block uses every second row, because iRow steps by 2 after each label: rows
            // 1, 3, 5, 7, 9, 11 and 13. The final += 2 moves iRow to 15, so this range covers rows
            // 1 to 14, columns 1 to 3, and the table header starts at row 15.
            Excel.Range MyExcRge_HW = MyWorksheet.Range[
                                      MyWorksheet.Cells[1, 1],
                                      MyWorksheet.Cells[iRow - 1, 3]];
            MyExcRge_HW.WrapText = true;
            //-------------------------------
            MyExcRge_HW.HorizontalAlignment = Excel.Constants.xlRight; //Выравнивание по правому краю
            MyExcRge_HW.Borders.LineStyle   = Excel.XlLineStyle.xlContinuous; //Границы
            MyExcRge_HW.Borders.Weight      = Excel.XlBorderWeight.xlThin;

            //------------------------------------------
            // Таблица с результатами:
            //------------------------------------------
            MyWorksheet.Cells[iRow, 1] = "№";
            MyWorksheet.Cells[iRow, 2] = "Значение измерения" + Environment.NewLine + "Measurement result";
            MyWorksheet.Cells[iRow, 3] = "Размерность" + Environment.NewLine + "Unit";
            MyWorksheet.Cells[iRow, 4] = "Дата измерения" + Environment.NewLine + "Measurement date";
            MyWorksheet.Cells[iRow, 5] = "Время измерения" + Environment.NewLine + "Measurement Time";
            // The Sample ID column is written only when Usb_HwDateUInt32 >= Usb_HwDateId. The same
            // test is repeated for each data row and for the border range, and all three must stay
            // in step.
            if (Wp.Usb_HwDateUInt32 >= Wp.Usb_HwDateId) MyWorksheet.Cells[iRow, 6] = "ID образца" + Environment.NewLine + "Sample ID";
            //-------------------------------
            int iRow0 = ++iRow;
            ushort dot_res;
            // All 1024 archive slots are scanned. Slots are skipped rather than compacted, so the
            // printed numbering has no gaps even when filled slots are not contiguous.
            for (int iForRow = 0, iForRow0 = 1; iForRow < 1024; iForRow++)
            {
                DateTime DateTime0 = Weight.Wpoll.ParseDate_try(Wp.MeasDate[iForRow]);
                // Only slots whose parsed date falls in 2010 or later produce a row. Every other
                // slot is left out of the table.
                if (DateTime0.Year >= 2010)
                {
                    // MeasWeight holds an integer count, and MeasDots gives the number of decimal
                    // places. For example, 12345 with dots 3 becomes 12.345. A dots value of 0 or
                    // above 7 leaves the number unscaled.
                    decimal decimal0 = (decimal)Wp.MeasWeight[iForRow];
                    dot_res = Wp.MeasDots[iForRow];
                    if (dot_res == 1) decimal0 = decimal0 / 10;
                    else
                    if (dot_res == 2) decimal0 = decimal0 / 100;
                    else
                    if (dot_res == 3) decimal0 = decimal0 / 1000;
                    else
                    if (dot_res == 4) decimal0 = decimal0 / 10000;
                    else
                    if (dot_res == 5) decimal0 = decimal0 / 100000;
                    else
                    if (dot_res == 6) decimal0 = decimal0 / 1000000;
                    else
                    if (dot_res == 7) decimal0 = decimal0 / 10000000;
                    // Storing decimal0 as a number, not as text, keeps the result cell numeric in
                    // Excel.
                    MyWorksheet.Cells[iRow, 1] = iForRow0++;
                    MyWorksheet.Cells[iRow, 2] = decimal0;
                    // The unit cell shows the Russian unit name followed by the Latin one in
                    // parentheses, both taken from Language.Unit_Value_Save.
                    MyWorksheet.Cells[iRow, 3] = Language.Unit_Value_Save(Wp.MeasUnit[iForRow], Languages.BrameTia.Lng.Lang.Rus) +
                                           " ( " + Language.Unit_Value_Save(Wp.MeasUnit[iForRow], Languages.BrameTia.Lng.Lang.Lat) + " )";
                    MyWorksheet.Cells[iRow, 4] = DateTime0.ToString("dd.MM.yyyy");
                    MyWorksheet.Cells[iRow, 5] = DateTime0.ToString("HH:mm:ss");
                    // This sample ID comes from the same slot as the measurement, unlike the
                    // header block, which always uses slot 0.
                    if (Wp.Usb_HwDateUInt32 >= Wp.Usb_HwDateId) MyWorksheet.Cells[iRow, 6] = ConvertUInt64toString(Wp.MeasID[iForRow]);
                    iRow++;
                }
            }
            // объединение ячеек и добавляем границы во всей таблице:
            Excel.Range MyExcRgw_MesData = MyWorksheet.Range
                [MyWorksheet.Cells[iRow0 - 1, 1], MyWorksheet.Cells[iRow - 1, Wp.Usb_HwDateUInt32 >= Wp.Usb_HwDateId ? 6 : 5]];
            // The table range runs from the header row (iRow0 - 1) to the last written row, with 5
            // or 6 columns. If no slot passes the date filter, it covers the header row only.
            MyExcRgw_MesData.WrapText = true;
            //-------------------------------
            MyExcRgw_MesData.HorizontalAlignment = Excel.Constants.xlRight; //Выравнивание по правому краю
            MyExcRgw_MesData.Borders.LineStyle = Excel.XlLineStyle.xlContinuous; //Границы
            MyExcRgw_MesData.Borders.Weight = Excel.XlBorderWeight.xlThin;
            // Thin inner grid lines come first, then the four outer edges are redrawn thick, so
            // the table gets a heavy frame. Swapping the order would let the thin setting
            // overwrite the frame.
            MyExcRgw_MesData.Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
            MyExcRgw_MesData.Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlThick;
            //-------------------------------
            MyExcRgw_MesData.Borders[Excel.XlBordersIndex.xlEdgeTop].LineStyle = Excel.XlLineStyle.xlContinuous;
            MyExcRgw_MesData.Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlThick;
            //-------------------------------
            MyExcRgw_MesData.Borders[Excel.XlBordersIndex.xlEdgeLeft].LineStyle = Excel.XlLineStyle.xlContinuous;
            MyExcRgw_MesData.Borders[Excel.XlBordersIndex.xlEdgeLeft].Weight = Excel.XlBorderWeight.xlThick;
            //-------------------------------
            MyExcRgw_MesData.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlContinuous;
            MyExcRgw_MesData.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlThick;
            //-------------------------------
            MyWorksheet.Cells[iRow += 1, 2] = "Подпись" + Environment.NewLine + "Signature";
            // The signature label was placed at iRow + 1, and iRow was already the first empty row
            // after the table. This leaves one blank row between the table and the signature, and
            // the label needs wrapping for its two lines.
            MyWorksheet.Cells[iRow, 2].WrapText = true;
            //-------------------------------
            MyWorksheet.Range[MyWorksheet.Cells[iRow, 2], MyWorksheet.Cells[iRow, 2]]
               .Borders[Excel.XlBordersIndex.xlEdgeBottom].LineStyle = Excel.XlLineStyle.xlContinuous;
            MyWorksheet.Range[MyWorksheet.Cells[iRow, 2], MyWorksheet.Cells[iRow, 2]]
             .Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlThin;
            //-------------------------------
            MyWorksheet.Cells[iRow, 3] = "_____________";
            MyWorksheet.Cells[iRow, 4] = "_____________";
            //-------------------------------
            MyWorksheet.PageSetup.Zoom = false;
            // With Zoom off, Excel scales the sheet to one page wide and iRow / 70 + 1 pages tall.
            // For example, iRow 150 gives 3 pages and iRow 40 gives 1.
            MyWorksheet.PageSetup.FitToPagesTall = iRow / 70 + 1;
            MyWorksheet.PageSetup.FitToPagesWide = 1;
            //------------------------------------------
            aExcel.Visible = true;
            //------------------------------------------
            //---------------------
            // XLS файл Record Excel:
            //---------------------
            //------------------------
            // Рабочая папка - DEFAULT
            //------------------------
            if (HomeDirectory == null) return;
            //---------------------
            try
            {
                // The file name holds the current date and time to the minute, so two saves within
                // the same minute get the same name. xlExcel8 writes the legacy .xls format. A
                // COMException from the save is swallowed, leaving the visible workbook unsaved
                // and the user not told.
                MyWorksheet.SaveAs(HomeDirectory + "\\MesasureData" + DateTime.Now.ToString("-yyyyMMdd-HHmm") + ".xls",
                              Excel.XlFileFormat.xlExcel8, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                              Type.Missing, Type.Missing, Type.Missing);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }
            //------------------------------------------
        }

    }

    //==================================================================
    //==================================================================

}
