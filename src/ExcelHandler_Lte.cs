/*
 * Reads LTE measurement results from a source worksheet and writes them, band by band, into a
 * result worksheet. ProcessLteValue loads the source's used range once into a value array. For
 * each target power it locates the band's 150-row block and scans its visible rows for the largest
 * values in columns I, T and AE. It then reads the channel settings beside each maximum. The
 * gathered LteData goes to WriteLte at a row chosen by sensor type and band target row, the BASIC
 * sensor also gets an MCC/MNC/tune-code box, and a fixed pattern of rows in the written block is
 * hidden. Any exception stops the remaining bands and is reported to the status line and log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        /// <summary>
        /// Results go only to dst_sheet, the status line and the log; nothing is returned. Bands
        /// are handled in powerSet order, and an empty powerSet leaves dst_sheet unchanged after
        /// the source range has been read.
        /// </summary>
        public void ProcessLteValue(CELLULAR_RESULT_SHEET sheetType, Cellular conf, List<Cellular.TargetPowers> powerSet, 
                                    Microsoft.Office.Interop.Excel._Worksheet src_sheet, Microsoft.Office.Interop.Excel._Worksheet dst_sheet, SENSOR_TYPE sensor, bool bAS = false)
        {

            // If either sheet is missing, the call ends before any range is read, so nothing is
            // shown or logged.
            if ((src_sheet == null) || (dst_sheet == null))
                return;

            // 33 is the first data row of a band block (header row 31 plus 2). The scan below and
            // the reads of its maxima both count from it.
            int offset = 31 + 2;
            // Each band occupies a 150-row block in the source sheet, with its header at 31 +
            // rowIndex * 150. For example, rowIndex 2 puts the header on row 331 and the first
            // data row on 333.
            int band_rows = 150;

            // A single try covers the whole loop. An exception in any band therefore ends all
            // later bands, while writes already made to dst_sheet for earlier bands stay.
            try
            {
                int rowIndex;
                int target_row = 0;
                Microsoft.Office.Interop.Excel.Range usedRange = src_sheet.UsedRange;           //workSheet의 Data 사용범위
                Microsoft.Office.Interop.Excel.Range lastCell = usedRange.SpecialCells(Microsoft.Office.Interop.Excel.XlCellType.xlCellTypeLastCell, Type.Missing);  //실제 Data값이 있는 cell
                // The range runs from A1 to the furthest used cell, so the single bulk read that
                // follows covers every value the scan can reach.
                Microsoft.Office.Interop.Excel.Range dataRange = src_sheet.Range[src_sheet.Range["A1"], lastCell];

                // Because the range starts at A1, the 1-based array's indices equal sheet row and
                // column numbers: 9 is column I, 20 is T and 31 is AE. A row past the last used
                // cell throws IndexOutOfRangeException, which the catch reports.
                object[,] lte_data_vals = (object[,])dataRange.Value;

                foreach (Cellular.TargetPowers powers in powerSet)
                {

                    // TDD sheets number their band blocks from band type 1060, and every other
                    // sheet from 1025. For example, band type 1027 on a non-TDD sheet gives
                    // rowIndex 2.
                    switch (sheetType)
                    {
                        case CELLULAR_RESULT_SHEET.LTE_TDD:
                        case CELLULAR_RESULT_SHEET.AS_LTE_TDD:
                        case CELLULAR_RESULT_SHEET.LTE_TDD_HPUE:
                            rowIndex = powers.BandType - 1060;
                            break;
                        default:
                            rowIndex = powers.BandType - 1025;
                            break;
                    }

                    // target_row selects the band's block in dst_sheet. The MCC box, the WriteLte
                    // rows and the hidden rows all add target_row * CellularWorksheet.bandOffset
                    // to their base row.
                    target_row = GetLteTargetRow(powers.BandType);
                    mainWindow.DisplayStatus("[Cellular] LTE " + sensor.ToString() + "\t" + powers.Band + " >>> ");

                    LteData target_power = new LteData();
                    LteData src_power = new LteData();

                    // Each maximum starts at 0 and is replaced only by a strictly greater value.
                    // Zero or negative readings are never chosen, ties keep the earliest row, and
                    // a column with no positive value leaves its index at 0, the block's first
                    // data row.
                    double highPower = 0;
                    double lowPower = 0;
                    double midPower = 0;
                    int iHigh, iLow, iMid;
                    iHigh = iLow = iMid = 0;

                    // Cleared when a visible row has an empty column T. It only triggers a message
                    // after the scan; this band is still read and written.
                    bool bLTEBandExist = true;

                    // Only the row's hidden state matters, since EntireRow is tested. A hidden
                    // header row skips the band entirely: nothing is read or written for it.
                    if (!src_sheet.Cells[31 + rowIndex * band_rows, 'B' - 65].EntireRow.Hidden)
                    {
                        // Only the first 72 rows of the 150-row block are scanned, which is rows
                        // 33 to 104 for rowIndex 0.
                        for (int i=0; i<(72); i++)
                        {
                            // Hidden rows inside the block are skipped, so they can never supply a
                            // maximum.
                            if (!src_sheet.Cells[i + offset + rowIndex * band_rows, 'T' - 65].EntireRow.Hidden)
                            {
                                if (lte_data_vals[i + offset + rowIndex * band_rows, 20] == null)
                                {
                                    bLTEBandExist = false;
                                    // The message gives the sheet row, for example 338 for
                                    // rowIndex 2 and i = 5, so the empty cell can be found in
                                    // column T.
                                    Console.WriteLine(powers.Band + "-> cell[{0},T] 의 값이 없습니다.", i + offset + rowIndex * band_rows);
                                    BkLogger.Logger.Instance.Warn(powers.Band + "-> cell[" + (i + offset + rowIndex * band_rows) + ",T] 의 값이 없습니다.");
                                }

                                // A null cell in any of the three columns is skipped. A value that
                                // double.Parse cannot read throws FormatException, which ends all
                                // processing through the catch.
                                double d = 0;
                                if (lte_data_vals[i + offset + rowIndex * band_rows, 20] != null)
                                {
                                    d = double.Parse(lte_data_vals[i + offset + rowIndex * band_rows, 20].ToString());
                                    if (d > midPower)
                                    {
                                        midPower = d;
                                        iMid = i;
                                    }
                                }

                                if (lte_data_vals[i + offset + rowIndex * band_rows, 9] != null)
                                {
                                    d = double.Parse(lte_data_vals[i + offset + rowIndex * band_rows, 9].ToString());
                                    if (d > lowPower)
                                    {
                                        lowPower = d;
                                        iLow = i;
                                    }
                                }

                                if (lte_data_vals[i + offset + rowIndex * band_rows, 31] != null)
                                {
                                    d = double.Parse(lte_data_vals[i + offset + rowIndex * band_rows, 31].ToString());
                                    if (d > highPower)
                                    {
                                        highPower = d;
                                        iHigh = i;
                                    }
                                }
                            }
                        }

                        if (!bLTEBandExist)
                        {
                            // This is only a console message; the settings reads and writes below
                            // still run for this band.
                            Console.WriteLine("데이터 없음. 다음 band로...");
                        }


                        // Only the first grip distance entry is used. An empty distances
                        // collection throws, and the catch then stops all bands.
                        target_power.TuneupLimit = GetTuneupLimit(powers, sensor, conf.upperlimit);
                        target_power.Distance = conf.Grip_Distance.distances[0].distance;
                        // Each power comes from its own maximum row, and so do its settings. Index
                        // 0 holds column I, index 1 column T and index 2 column AE, and each column
                        // directly follows its six-column settings group in range.
                        int[] maxRow = { iLow, iMid, iHigh };
                        // If a column had no positive value, its entry here is the first data
                        // row's cell, which may be null; MeasuredPower then becomes 0.0 below.
                        object[] maxPowers = { lte_data_vals[iLow + offset + rowIndex * band_rows, 9],
                                          lte_data_vals[iMid + offset + rowIndex * band_rows, 20],
                                          lte_data_vals[iHigh + offset + rowIndex * band_rows, 31]
                                        };
                        string[] settingColumns = {"C","D","E","F","G","H", 
                                          "N","O","P","Q","R","S" ,
                                          "Y" ,"Z" ,"AA","AB","AC","AD"};
                        // For each of low, mid and high, the settings are read from the row that
                        // held that power. For example, i = 1 with iMid 5 and rowIndex 2 reads
                        // N338 through S338.
                        for (int i = 0; i < 3; i++)
                        {
                            target_power.LowMidHigh[i] = new LteData.Data();


                            Microsoft.Office.Interop.Excel.Range Cell = src_sheet.Cells[maxRow[i] + offset + rowIndex * band_rows, settingColumns[i * 6 + 0]];
                            // MergeArea.Value2[1, 1] takes the top-left value of a merged cell, so
                            // a channel merged over several rows is found from any row inside it.
                            // The cast throws if that value is not a double.
                            target_power.LowMidHigh[i].Channel = (double)Cell.MergeArea.Value2[1, 1];
                            Cell = src_sheet.Cells[maxRow[i] + offset + rowIndex * band_rows, settingColumns[i * 6 + 1]];
                            target_power.LowMidHigh[i].Frequency = (double)Cell.MergeArea.Value2[1, 1];
                            Cell = src_sheet.Cells[maxRow[i] + offset + rowIndex * band_rows, settingColumns[i * 6 + 2]];
                            target_power.LowMidHigh[i].Bandwidth = (string)Cell.MergeArea.Value2[1, 1];
                            Cell = src_sheet.Cells[maxRow[i] + offset + rowIndex * band_rows, settingColumns[i * 6 + 3]];
                            target_power.LowMidHigh[i].Modulation = (string)Cell.MergeArea.Value2[1, 1];
                            Cell = src_sheet.Cells[maxRow[i] + offset + rowIndex * band_rows, settingColumns[i * 6 + 4]];
                            // RbSize and RbOffset cast Value2 of the merge area directly, which
                            // yields a scalar when that area is a single cell.
                            target_power.LowMidHigh[i].RbSize = (double)Cell.MergeArea.Value2;
                            Cell = src_sheet.Cells[maxRow[i] + offset + rowIndex * band_rows, settingColumns[i * 6 + 5]];
                            target_power.LowMidHigh[i].RbOffset = (double)Cell.MergeArea.Value2;
                            target_power.LowMidHigh[i].MeasuredPower = maxPowers[i] != null ? double.Parse(maxPowers[i].ToString()) : 0.0;

                            src_power.LowMidHigh[i] = new LteData.Data();
                            // src_power receives the same entries as target_power, so both LteData
                            // arguments to WriteLte carry the same low, mid and high data.
                            src_power.LowMidHigh[i] = target_power.LowMidHigh[i];
                        }


                        mainWindow.DisplayStatus("[Cellular] LTE " + sensor.ToString() + "\t" + powers.Band);

                        int target_row_cell = 0;
                        // src_power gets the tune-up limit, but Distance is set only on
                        // target_power.
                        src_power.TuneupLimit = target_power.TuneupLimit;

                        {

                        // Only this block is limited to BASIC. The brace after the data writes
                        // closes it, so the sensor switch and the row hiding run for every sensor.
                        if (sensor == SENSOR_TYPE.BASIC)
                        {
                            Microsoft.Office.Interop.Excel.Range Cell = null;
                            object[,] data = new object[5, 2];
                                // The box starts two rows into the band's destination block;
                                // target_row 0 gives the range N2:O6.
                                int cellOffset = (target_row * CellularWorksheet.bandOffset) + 2;

                                // The five-by-two array matches the N:O range: labels go in the
                                // first column and values in the second. The three tune codes fill
                                // value rows 2 to 4, with one "Tune Code" label beside the first
                                // of them.
                                data[(int)MCC_MNC.MCC_CODE, (int)INFO_ARRAY.INFO_TXT] = "MCC Code";
                                data[(int)MCC_MNC.MNC_CODE, (int)INFO_ARRAY.INFO_TXT] = "MNC Code";
                                data[2, (int)INFO_ARRAY.INFO_TXT] = "Tune Code";
                                data[(int)MCC_MNC.MCC_CODE, (int)INFO_ARRAY.INFO_VALUE] = conf.MCCCode;
                                data[(int)MCC_MNC.MNC_CODE, (int)INFO_ARRAY.INFO_VALUE] = conf.MNCCode;
                                data[2, (int)INFO_ARRAY.INFO_VALUE] = powers.TuneCode[0];
                                data[3, (int)INFO_ARRAY.INFO_VALUE] = powers.TuneCode[1];
                                data[4, (int)INFO_ARRAY.INFO_VALUE] = powers.TuneCode[2];

                                Cell = dst_sheet.Range["N" + cellOffset.ToString(), "O" + (cellOffset + 4).ToString()];
                                Cell.Value2 = data;
                                // A thin outline plus inner horizontal and vertical lines, all in
                                // theme color Dark 1, turn the box into a grid.
                                Cell.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous,
                                                  Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin,
                                                  Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic, Type.Missing, Microsoft.Office.Interop.Excel.XlThemeColor.xlThemeColorDark1);

                                Cell.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
                                Cell.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;

                                Cell.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideHorizontal].ThemeColor = Microsoft.Office.Interop.Excel.XlThemeColor.xlThemeColorDark1;
                                Cell.Borders[Microsoft.Office.Interop.Excel.XlBordersIndex.xlInsideVertical].ThemeColor = Microsoft.Office.Interop.Excel.XlThemeColor.xlThemeColorDark1;
                            }
                            // Every branch uses the same head row and differs only in the body
                            // row. The last argument is true only in the default branch, which
                            // BASIC and any unlisted sensor take. settings must have an entry at
                            // each sensor's enum value, and target_row_cell keeps the body row for
                            // the hiding step.
                            switch (sensor)
                            {
                                case SENSOR_TYPE.GRIP_SENSOR:
                                    WriteLte(conf,  conf.SensorConf.settings[(int)sensor].bHead, dst_sheet, 
                                        CellularWorksheet.Head.headRow + (target_row * CellularWorksheet.bandOffset),
                                        CellularWorksheet.Body.GripSensor + (target_row * CellularWorksheet.bandOffset),
                                        src_power, target_power, false);
                                    target_row_cell = CellularWorksheet.Body.GripSensor + (target_row * CellularWorksheet.bandOffset);
                                    break;
                                case SENSOR_TYPE.RCV:
                                    WriteLte(conf, conf.SensorConf.settings[(int)sensor].bHead, dst_sheet, 
                                        CellularWorksheet.Head.headRow  + (target_row * CellularWorksheet.bandOffset),
                                        CellularWorksheet.Body.Rcv + (target_row * CellularWorksheet.bandOffset),
                                        src_power, target_power, false);
                                    target_row_cell = CellularWorksheet.Body.Rcv + (target_row * CellularWorksheet.bandOffset);
                                    break;
                                case SENSOR_TYPE.PROXIMITY_RCV:
                                    WriteLte(conf, conf.SensorConf.settings[(int)sensor].bHead, dst_sheet, 
                                        CellularWorksheet.Head.headRow + (target_row * CellularWorksheet.bandOffset),
                                        CellularWorksheet.Body.ProximityRcv + (target_row * CellularWorksheet.bandOffset),
                                        src_power, target_power, false);
                                    target_row_cell = CellularWorksheet.Body.ProximityRcv + (target_row * CellularWorksheet.bandOffset);
                                    break;
                                case SENSOR_TYPE.PROXIMITY:
                                    WriteLte(conf, conf.SensorConf.settings[(int)sensor].bHead, dst_sheet, 
                                        CellularWorksheet.Head.headRow + (target_row * CellularWorksheet.bandOffset),
                                        CellularWorksheet.Body.Proximity + (target_row * CellularWorksheet.bandOffset),
                                        src_power, target_power, false);
                                    target_row_cell = CellularWorksheet.Body.Proximity + (target_row * CellularWorksheet.bandOffset);
                                    break;
                                case SENSOR_TYPE.HOTSPOT:
                                    WriteLte(conf, conf.SensorConf.settings[(int)sensor].bHead, dst_sheet, 
                                        CellularWorksheet.Head.headRow + (target_row * CellularWorksheet.bandOffset),
                                        CellularWorksheet.Body.Hotspot + (target_row * CellularWorksheet.bandOffset),
                                        src_power, target_power, false);
                                    target_row_cell = CellularWorksheet.Body.Hotspot + (target_row * CellularWorksheet.bandOffset);
                                    break;
                                case SENSOR_TYPE.EARPHONE:
                                    WriteLte(conf, conf.SensorConf.settings[(int)sensor].bHead, dst_sheet, 
                                        CellularWorksheet.Head.headRow + (target_row * CellularWorksheet.bandOffset),
                                        CellularWorksheet.Body.Earjack + (target_row * CellularWorksheet.bandOffset),
                                        src_power, target_power, false);
                                    target_row_cell = CellularWorksheet.Body.Earjack + (target_row * CellularWorksheet.bandOffset);
                                    break;
                                case SENSOR_TYPE.USB:
                                    WriteLte(conf, conf.SensorConf.settings[(int)sensor].bHead, dst_sheet, 
                                        CellularWorksheet.Head.headRow + (target_row * CellularWorksheet.bandOffset),
                                        CellularWorksheet.Body.USB + (target_row * CellularWorksheet.bandOffset),
                                        src_power, target_power, false);
                                    target_row_cell = CellularWorksheet.Body.USB + (target_row * CellularWorksheet.bandOffset);
                                    break;
                                default:
                                    WriteLte(conf, conf.SensorConf.settings[(int)sensor].bHead, dst_sheet, 
                                        CellularWorksheet.Head.headRow + (target_row * CellularWorksheet.bandOffset) ,
                                        CellularWorksheet.Body.basicRow + (target_row * CellularWorksheet.bandOffset),
                                        src_power, target_power, true);
                                    target_row_cell = CellularWorksheet.Body.basicRow + (target_row * CellularWorksheet.bandOffset);
                                    break;
                            }

                            //Set hide
                            //'--- start : hide unused row --------------------------------------
                            int start_row = CellularWorksheet.Head.headRow + (target_row * CellularWorksheet.bandOffset);
                            Microsoft.Office.Interop.Excel.Range rows_to_hide = null;

                            // With AntennaBottom at or below 25, rows 1–2, 4–5, 7–8 and 10–11
                            // after start_row are hidden, leaving start_row and every third row
                            // after it visible. Above 25, rows 1–5 and 7–11 are hidden, leaving
                            // only start_row and start_row + 6 visible.
                            if (conf.AntennaBottom <= 25)
                            {
                                for (int r_i = 0; r_i < 4; r_i++)
                                {
                                    string st = String.Format("A{0}", start_row + (r_i * 3) + 1);
                                    string ed = String.Format("A{0}", start_row + (r_i * 3) + 2);
                                    if (rows_to_hide == null)
                                        rows_to_hide = dst_sheet.Range[st, ed].EntireRow;
                                    else
                                        rows_to_hide = xApp.Union(rows_to_hide, dst_sheet.Range[st, ed].EntireRow);
                                }
                            }
                            else
                            {
                                for (int r_i = 0; r_i < 2; r_i++)
                                {
                                    string st = String.Format("A{0}", start_row + (r_i * 6) + 1);
                                    string ed = String.Format("A{0}", start_row + (r_i * 6) + 5);
                                    if (rows_to_hide == null)
                                        rows_to_hide = dst_sheet.Range[st, ed].EntireRow;
                                    else
                                        rows_to_hide = xApp.Union(rows_to_hide, dst_sheet.Range[st, ed].EntireRow);
                                }
                            }

                            // rows_to_hide is already set here, because either branch above adds
                            // at least one range. Six pairs are hidden from target_row_cell + 1 up
                            // to + 17, so target_row_cell, +3, …, +15 stay visible; a body row of
                            // 40 hides 41–42 through 56–57.
                            for (int r_i = 0; r_i < 6; r_i++)
                            {
                                string st = String.Format("A{0}", target_row_cell + (r_i * 3) + 1);
                                string ed = String.Format("A{0}", target_row_cell + (r_i * 3) + 2);
                                rows_to_hide = xApp.Union(rows_to_hide, dst_sheet.Range[st, ed].EntireRow);
                            }
                            // All collected rows are hidden in one call on the union. Rows hidden
                            // earlier in the sheet are not unhidden here.
                            rows_to_hide.EntireRow.Hidden = true;
                            //'--- end : hide unused row ----------------------------------------
                        }
                }
            }
            }
            catch (Exception ee)
            {
                // Only the exception message is shown and logged, not the stack trace, and
                // processing does not resume with the next band.
                mainWindow.DisplayStatus("[Error!] on LTE :" +  ee.Message);
                BkLogger.Logger.Instance.Error(ee.Message);
            }
        }
    }
}
