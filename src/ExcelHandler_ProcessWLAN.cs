/*
 * Fills a copy of the WLAN/BT worksheet template with results from per-sensor measurement
 * workbooks, then hides the rows and sheets that do not apply. ProcessWLAN copies the template
 * into the working directory and opens it. For a revision run it first clears the earlier hides
 * and removes blocks. It then opens each active sensor's source workbook and passes both workbooks
 * to the 2.4G, 5G and BT passes, and finally runs the hide passes and saves. ProcessBT writes
 * through WriteBTValue and hides rows by power limit and antenna distance, while
 * WriteCellularBasic writes one cellular band's head and body blocks as whole-array writes that
 * keep the formula columns. All of them share the Excel application xApp.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        /// <summary>
        /// Rows go in Mid, Low, High order. The head block is written at headRow, and again at
        /// headRow+3 when antDistance is 25 or less; the body block starts at bodyRow.
        /// </summary>
        private void WriteCellularBasic(Microsoft.Office.Interop.Excel._Worksheet dst_sheet, Cellular conf, int headRow, int bodyRow, GsmData head, GsmData body, double antDistance)
        {
            // The three rows by six columns map to B..G: Mode, Frequency, Channel, MeasuredPower,
            // the column F value read back, and TuneupLimit.
            object[,] arr = new object[3, 6];
            arr[0, 0] = head.Mode;
            arr[0, 1] = head.Mid.Frequency; arr[0, 2] = head.Mid.Channel; arr[0, 3] = head.Mid.MeasuredPower; arr[0, 5] = head.TuneupLimit;
            arr[1, 0] = head.Mode;
            arr[1, 1] = head.Low.Frequency; arr[1, 2] = head.Low.Channel; arr[1, 3] = head.Low.MeasuredPower; arr[1, 5] = head.TuneupLimit;
            arr[2, 0] = head.Mode;
            arr[2, 1] = head.High.Frequency; arr[2, 2] = head.High.Channel; arr[2, 3] = head.High.MeasuredPower; arr[2, 5] = head.TuneupLimit;

            // Column F is read back so the block write puts its current content back instead of
            // clearing it. Reading Formula keeps a formula there as a formula.
            arr[0, 4] = dst_sheet.Cells[headRow, "F"].Formula;
            arr[1, 4] = dst_sheet.Cells[(headRow + 1), "F"].Formula;
            arr[2, 4] = dst_sheet.Cells[(headRow + 2), "F"].Formula;

            Microsoft.Office.Interop.Excel.Range dstRange;

            // For headRow 10 this is B10:G12, the same size as the 3x6 array, so one set_Value
            // call writes the whole block.
            dstRange = dst_sheet.Range[("B" + headRow.ToString()), "G" + (headRow + 2).ToString()];
            dstRange.set_Value(Type.Missing, arr);

            // At 25 or less the same head values go into the next three rows (headRow+3 to
            // headRow+5), which keep their own column F.
            if (antDistance <= 25)
            {
                // Clearing all 18 elements empties the array before it is refilled, so no column F
                // value from the first block remains.
                Array.Clear(arr, 0, 3 * 6);
                arr[0, 0] = head.Mode;
                arr[0, 1] = head.Mid.Frequency; arr[0, 2] = head.Mid.Channel; arr[0, 3] = head.Mid.MeasuredPower; arr[0, 5] = head.TuneupLimit;
                arr[1, 0] = head.Mode;
                arr[1, 1] = head.Low.Frequency; arr[1, 2] = head.Low.Channel; arr[1, 3] = head.Low.MeasuredPower; arr[1, 5] = head.TuneupLimit;
                arr[2, 0] = head.Mode;
                arr[2, 1] = head.High.Frequency; arr[2, 2] = head.High.Channel; arr[2, 3] = head.High.MeasuredPower; arr[2, 5] = head.TuneupLimit;

                arr[0, 4] = dst_sheet.Cells[(headRow + 3), "F"].Formula;
                arr[1, 4] = dst_sheet.Cells[(headRow + 4), "F"].Formula;
                arr[2, 4] = dst_sheet.Cells[(headRow + 5), "F"].Formula;

                dstRange = dst_sheet.Range["B" + (headRow + 3).ToString(), "G" + (headRow + 5).ToString()];
                dstRange.set_Value(Type.Missing, arr);
            }

            // Body rows span B..H: Mode, Frequency, Channel, an empty slot for column E,
            // MeasuredPower in F, the preserved G value and TuneupLimit in H. Index 3 stays null,
            // so the block write clears column E, and the step below refills it.
            object[,] arr2 = new object[3, 7];
            arr2[0, 0] = body.Mode;
            arr2[0, 1] = body.Mid.Frequency; arr2[0, 2] = body.Mid.Channel; arr2[0, 4] = body.Mid.MeasuredPower; arr2[0, 6] = body.TuneupLimit;
            arr2[1, 0] = body.Mode;
            arr2[1, 1] = body.Low.Frequency; arr2[1, 2] = body.Low.Channel; arr2[1, 4] = body.Low.MeasuredPower; arr2[1, 6] = body.TuneupLimit;
            arr2[2, 0] = body.Mode;
            arr2[2, 1] = body.High.Frequency; arr2[2, 2] = body.High.Channel; arr2[2, 4] = body.High.MeasuredPower; arr2[2, 6] = body.TuneupLimit;

            arr2[0, 5] = dst_sheet.Cells[(bodyRow), "G"].Formula;
            arr2[1, 5] = dst_sheet.Cells[(bodyRow + 1), "G"].Formula;
            arr2[2, 5] = dst_sheet.Cells[(bodyRow + 2), "G"].Formula;
            
            dstRange = dst_sheet.Range["B" + bodyRow.ToString(), "H" + (bodyRow + 2).ToString()];
            dstRange.set_Value(Type.Missing, arr2);


            // With grip distance active, column E gets three rows per position, taken in the order
            // of Cellular.GripDistance.positions.
            if (conf.SensorConf.settings[(int)cellularDef.MeasureCatagory.GripDistance].bActive)
            {
                object[] objList = new object[18];
                Cellular.GripDistance.Distance tmp;
                for (int i = 0; i < Cellular.GripDistance.positions.Length; i++)
                {
                    // A position with no configured distance leaves its three slots null, so those
                    // cells in column E end up cleared.
                    tmp = conf.Grip_Distance.distances.Find(x => x.position == Cellular.GripDistance.positions[i]);
                    if (tmp != null)
                    {
                        // The value written is the configured distance minus one. For example, a
                        // distance of 10 puts 9 into three consecutive rows.
                        objList[i * 3] = tmp.distance - 1;
                        objList[i * 3 + 1] = tmp.distance - 1;
                        objList[i * 3 + 2] = tmp.distance - 1;
                    }
                }
                for (int j = 0; j < 18; j++)
                {
                    // Writes one cell per call, from bodyRow through bodyRow+17.
                    dst_sheet.Cells[(bodyRow + j).ToString(), "E"] = objList[j];
                }
            }
            else
            {
                // Without grip distance, only the three body rows just written get body.Distance.
                for (int i = 0; i < 3; i++)
                {
                    dst_sheet.Cells[(bodyRow + i).ToString(), "E"] = body.Distance;
                }
            }
        }

        /// <summary>
        /// Needs the template in worksheetFolder and the open Excel instance xApp; sensor data
        /// files are looked up in workingDirectory.
        /// </summary>
        public void ProcessWLAN(
            string workingDirectory,
            string worksheetFolder, 
            WLAN_Conf wlanPower, 
            string revisionConf, 
            bool bLimb)
        {
            Microsoft.Office.Interop.Excel.Workbook srcWb = null;
            Microsoft.Office.Interop.Excel.Workbook dstWb = null;
            SENSOR_TYPE sensorType;

            mainWindow.DisplayStatus("Process WLAN ... ");

            string worksheetPath = System.IO.Path.Combine(worksheetFolder, "Worksheet_WLAN,BT.XLSM");
            string dstWlanSheet = System.IO.Path.Combine(workingDirectory, "Worksheet_WLAN,BT.XLSM");
            try
            {
                // If the copy fails, the error goes on to the caller, so the job does not go on
                // with an earlier file at the destination.
                System.IO.File.Copy(worksheetPath, dstWlanSheet, true);
            }
            catch (IOException e)
            {
                // Logs the error and shows it in the status line; the bare throw that follows
                // keeps the original exception and stack trace.
                BkLogger.Logger.Instance.Error(e.Message);
                mainWindow.DisplayStatus("[Error!] failed to copy WLAN template " + e.Message);
                throw;
            }

            // Edits go into the copy in workingDirectory, never into the template.
            dstWb = xApp.Workbooks.Open(dstWlanSheet);

            // A revision workbook still holds the blocks of sensors the revision configuration had.
            if (!string.IsNullOrEmpty(revisionConf))
            {
                // It also keeps what the earlier run hid: shown first, so that this run's hides
                // alone decide.
                foreach (_Worksheet sheet in dstWb.Sheets)
                    sheet.UsedRange.EntireRow.Hidden = false;
                // Runs after the rows are unhidden and before any sensor data is written.
                ProcessRemoved(dstWb, revisionConf, wlanPower);
            }

            // Index i selects the SensorList entry and the WLAN_DATAFILES name, and it is also
            // cast to SENSOR_TYPE, so all three must keep the same order.
            for (int i = 0; i < 8; i++)
            {
                if (wlanPower.SensorList[i].bActive == false)
                {
                    continue;
                }

                string srcFilePath = System.IO.Path.Combine(workingDirectory, mainWindow.WLAN_DATAFILES[i]);

                mainWindow.DisplayStatus("Open source : " + srcFilePath);
                // Only one source workbook is open at a time; it is closed and released before the
                // next sensor.
                srcWb = xApp.Workbooks.Open(srcFilePath);
                sensorType = (SENSOR_TYPE)i;

                mainWindow.DisplayStatus("Process WLAN 2.4G.");
                // All three passes read the same source workbook and write into the shared
                // destination, in the order 2.4G, 5G, BT.
                ProcessWLAN24G(wlanPower, srcWb, dstWb, sensorType);

                mainWindow.DisplayStatus("Process WLAN 5G");
                ProcessWLAN5G(wlanPower, srcWb, dstWb, sensorType);

                ProcessBT(wlanPower, srcWb, dstWb, sensorType, wlanPower.SensorList[i].bHead);
                
                srcWb.Close();
                ReleaseExcelObject(srcWb);
            }

            mainWindow.DisplayStatus("[WLAN] Hide range...");
            // Hiding runs only after every active sensor has been written.
            HideWLAN24(wlanPower, dstWb, bLimb);
            HideWLAN5(wlanPower, dstWb, bLimb);
            HideBT(wlanPower, dstWb, bLimb);

            dstWb.Save();
            dstWb.Close();
            ReleaseExcelObject(dstWb);

            mainWindow.DisplayStatus("WLAN processing is done. ");
        }
        
        /// <summary>
        /// Reads the "Bluetooth,Ant" sheet once, then handles three sections, each time writing the
        /// values and hiding the rows not needed.
        /// </summary>
        private void ProcessBT(WLAN_Conf wlanConf, Workbook srcWb, Workbook dstWb, SENSOR_TYPE sensorType, bool bHead)
        {
            Microsoft.Office.Interop.Excel._Worksheet srcSheet = srcWb.Worksheets["Bluetooth,Ant"];
            Microsoft.Office.Interop.Excel.Range last = srcSheet.UsedRange.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell, Type.Missing);
            Microsoft.Office.Interop.Excel.Range range = srcSheet.get_Range(srcSheet.Range["A1"], last);
            // Value of a multi-cell range is a 1-based 2-D array covering A1 to the last used
            // cell; every WriteBTValue call reuses it.
            object[,] srcData = range.Value;
            Microsoft.Office.Interop.Excel._Worksheet dstSheet = null;
            bool bandShown = false;

            // The sections of WriteBTValue: 0 conventional, 1 revision, 2 Ant+.
            for (int i = 0; i < 3; i++)
            {
                // The returned index picks the BT_PowerLimit entry that decides whether this
                // section is shown.
                int powerLimitIdx = WriteBTValue(i, wlanConf, dstWb, srcData, (int)sensorType, bHead);
                int position = i;
                dstSheet = dstWb.Worksheets["Bluetooth"];

                // Ant+ has its own sheet and starts at the top, so its row offset is zero.
                if (i == 2)
                {
                    dstSheet = dstWb.Worksheets["Ant+"];
                    position = 0;
                }

                // Sections lie bandOffset rows apart on the Bluetooth sheet; section 1 starts at
                // headRow+bandOffset.
                int headerRow = WLANWorksheet.Head.headRow + position * WLANWorksheet.bandOffset;
                int bodyRow = WLANWorksheet.Body.Row[(int)sensorType] + position * WLANWorksheet.bandOffset;

                string saddr, eaddr;
                Microsoft.Office.Interop.Excel.Range hiddenRows = null;

                // Below 13 the section's whole block is hidden. For section 1 that is rows
                // bandOffset+1 to 2*bandOffset. This branch leaves bandShown unchanged.
                if (wlanConf.BT_PowerLimit[powerLimitIdx] < 13)
                {
                    saddr = string.Format("A{0}", WLANWorksheet.bandOffset * position + 1);
                    eaddr = string.Format("A{0}", WLANWorksheet.bandOffset * (position + 1));
                    hiddenRows = dstSheet.Range[saddr, eaddr].EntireRow;
                    hiddenRows.EntireRow.Hidden = true;
                }
                else
                {
                    bandShown = true;
                    // At 25 or less the header has four groups of three rows, and only the first
                    // row of each stays visible: headerRow, +3, +6 and +9.
                    if (wlanConf.AntennaBottom <= 25)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            saddr = string.Format("A{0}", headerRow + j * 3 + 1);
                            eaddr = string.Format("A{0}", headerRow + j * 3 + 2);

                            if (hiddenRows == null)
                            {
                                hiddenRows = dstSheet.Range[saddr, eaddr].EntireRow;
                            }
                            else
                            {
                                // Union collects all ranges so that one Hidden assignment covers
                                // them.
                                hiddenRows = xApp.Union(hiddenRows, dstSheet.Range[saddr, eaddr].EntireRow);
                            }
                        }
                    }
                    else
                    {
                        // Otherwise there are two groups of six rows; headerRow and headerRow+6
                        // stay visible and the five rows after each are hidden.
                        for (int j = 0; j < 2; j++)
                        {
                            saddr = string.Format("A{0}", headerRow + j * 6 + 1);
                            eaddr = string.Format("A{0}", headerRow + j * 6 + 5);
                            if (hiddenRows == null)
                            {
                                hiddenRows = dstSheet.Range[saddr, eaddr].EntireRow;
                            }
                            else
                            {
                                hiddenRows = xApp.Union(hiddenRows, dstSheet.Range[saddr, eaddr].EntireRow);
                            }
                        }
                    }

                    // Keeps one body row per position out of each group of three. hiddenRows is
                    // never null here because both header branches assign it first.
                    for (int j = 0; j < 6; j++)
                    {
                        // For bodyRow 40 this hides 41-42, 44-45 and so on up to 56-57, leaving
                        // rows 40, 43, 46, 49, 52 and 55.
                        saddr = string.Format("A{0}", bodyRow + j * 3 + 1);
                        eaddr = string.Format("A{0}", bodyRow + j * 3 + 2);
                        hiddenRows = xApp.Union(hiddenRows, dstSheet.Range[saddr, eaddr].EntireRow);
                    }
                    hiddenRows.EntireRow.Hidden = true;
                }

                // bandShown collects over sections 0 and 1, which share the Bluetooth sheet, so
                // that sheet is hidden only when neither section was shown. Resetting it lets Ant+
                // be judged on its own.
                if (i == 1)
                {
                    if (!bandShown)
                    {
                        dstSheet.Visible = XlSheetVisibility.xlSheetHidden;
                    }
                    bandShown = false;
                }
                else if (i == 2 && !bandShown)
                {
                    // The Ant+ sheet is hidden when its section fell below the power limit.
                    dstSheet.Visible = XlSheetVisibility.xlSheetHidden;
                }
            }
        }
    }
}
