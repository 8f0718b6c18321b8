using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using Brushes = System.Windows.Media.Brushes;
using System.Runtime.Remoting;
using System.Xml.XPath;
using System.Drawing;
using System.Data.SqlClient;
using System.Windows.Media.TextFormatting;
namespace IXTEVIO
{
    partial class ExcelHandler
    {
        /// <summary>
        /// bAS selects the ANTENNA_SWITCHING target list instead of WCDMA_TARGET_POWER, both for
        /// the powers copied into src_sheet and for the tune-up lookup later. A null worksheet
        /// makes the method return before anything is written.
        /// </summary>
        public void ProcessWcdmaValue(Cellular cellular, _Worksheet src_sheet, _Worksheet dst_sheet, SENSOR_TYPE sensor, bool bAS = false)
        {
            // Indexed by the worst-case row offset from row_start, so entry j names the mode of
            // sheet row 19 + j in a block. The groups (1 AMR, 1 RMC, 4 HSDPA, 5 HSUPA, 4 DC-HSDPA)
            // line up with the modeRowCount steps 1, 2, 6, 11 and 15 below.
            string[] mode = { "AMR", "RMC", "HSDPA", "HSDPA", "HSDPA", "HSDPA", "HSUPA", "HSUPA", "HSUPA", "HSUPA", "HSUPA", "DC-HSDPA", "DC-HSDPA", "DC-HSDPA", "DC-HSDPA" };
            string[,] wcdmaMode = {{ "WCDMA 1 AMR", "WCDMA 1 RMC", "WCDMA 1 HSDPA", "WCDMA 1 HSUPA", "WCDMA 1 DC-HSDPA" },
                                   { "WCDMA 2 AMR", "WCDMA 2 RMC", "WCDMA 2 HSDPA", "WCDMA 2 HSUPA", "WCDMA 2 DC-HSDPA" },
                                   { "WCDMA 4 AMR", "WCDMA 4 RMC", "WCDMA 4 HSDPA", "WCDMA 4 HSUPA", "WCDMA 4 DC-HSDPA" },
                                   { "WCDMA 5 AMR", "WCDMA 5 RMC", "WCDMA 5 HSDPA", "WCDMA 5 HSUPA", "WCDMA 5 DC-HSDPA" },
                                   { "WCDMA 6 AMR", "WCDMA 6 RMC", "WCDMA 6 HSDPA", "WCDMA 6 HSUPA", "WCDMA 6 DC-HSDPA" },
                                   { "WCDMA 8 AMR", "WCDMA 8 RMC", "WCDMA 8 HSDPA", "WCDMA 8 HSUPA", "WCDMA 8 DC-HSDPA" }};
            string[,] as_wcdmaMode = {{ "AS_WCDMA 1 AMR", "AS_WCDMA 1 RMC", "AS_WCDMA 1 HSDPA", "AS_WCDMA 1 HSUPA", "AS_WCDMA 1 DC-HSDPA" },
                                      { "AS_WCDMA 2 AMR", "AS_WCDMA 2 RMC", "AS_WCDMA 2 HSDPA", "AS_WCDMA 2 HSUPA", "AS_WCDMA 2 DC-HSDPA" },
                                      { "AS_WCDMA 4 AMR", "AS_WCDMA 4 RMC", "AS_WCDMA 4 HSDPA", "AS_WCDMA 4 HSUPA", "AS_WCDMA 4 DC-HSDPA" },
                                      { "AS_WCDMA 5 AMR", "AS_WCDMA 5 RMC", "AS_WCDMA 5 HSDPA", "AS_WCDMA 5 HSUPA", "AS_WCDMA 5 DC-HSDPA" },
                                      { "AS_WCDMA 6 AMR", "AS_WCDMA 6 RMC", "AS_WCDMA 6 HSDPA", "AS_WCDMA 6 HSUPA", "AS_WCDMA 6 DC-HSDPA" },
                                      { "AS_WCDMA 8 AMR", "AS_WCDMA 8 RMC", "AS_WCDMA 8 HSDPA", "AS_WCDMA 8 HSUPA", "AS_WCDMA 8 DC-HSDPA" }};
            if (src_sheet == null || dst_sheet == null)
                return;

            // Both records are created once, before either loop, and every selected band
            // overwrites their fields in turn. top gets bottom's data copied into it, so the two
            // halves written to the destination carry the same values.
            GsmData top = new GsmData();
            GsmData bottom = new GsmData();

            // Each band owns a 50-row block in the source sheet, and its target powers go on row
            // 14 of that block. For example, order 1 gives row 14 + 1 * 50 = 64.
            int init_row = 14;
            int gap = 50;
            double [] powers = new double[6];
            // order maps the band index to a block index, and block 2 is never used. i = 0 and 1
            // keep 0 and 1, and i = 2 becomes 3. So band index 2 writes its targets to row 14 + 3
            // * 50 = 164.
            int order = 0;

            try
            {
                for (int i = 0; i < (int)POWER_UNIT.WCDMA_COUNT; i++)
                {
                    if (i > 1)
                        order = i + 1;
                    else
                        order = i;

                    // WCDMA bands occupy the bits just above the GSM bits, so band i tests bit i +
                    // GSM_COUNT. Unselected bands are skipped in both passes.
                    int bandBit = (1 << (i + (int)POWER_UNIT.GSM_COUNT));
                    if ((cellular.selectedBand & bandBit) != 0)
                    {
                        if (bAS)
                        {
                            // The five lookups use bandName values i, i + 21, i + 27, i + 33 and i
                            // + 39, and fill columns C to G of the band's target row. Find returns
                            // null for a missing entry, and that cell is then left as it was. Only
                            // the column C value is kept in powers.
                            Cellular.TargetPowers targetPower = cellular.ToDoList[(int)CRITERION.ANTENNA_SWITCHING].targetPowerSet.Find(p => p.bandName == i);
                            if (targetPower != null)
                            {
                                src_sheet.Cells[init_row + order * gap, "C"] = targetPower.TargetPower;
                                powers[i] = targetPower.TargetPower;
                            }

                            targetPower = cellular.ToDoList[(int)CRITERION.ANTENNA_SWITCHING].targetPowerSet.Find(p => p.bandName == i + 21);
                            if (targetPower != null)
                            {
                                src_sheet.Cells[init_row + order * gap, "D"] = targetPower.TargetPower;
                            }
                            targetPower = cellular.ToDoList[(int)CRITERION.ANTENNA_SWITCHING].targetPowerSet.Find(p => p.bandName == i + 27);
                            if (targetPower != null)
                            {
                                src_sheet.Cells[init_row + order * gap, "E"] = targetPower.TargetPower;
                            }
                            targetPower = cellular.ToDoList[(int)CRITERION.ANTENNA_SWITCHING].targetPowerSet.Find(p => p.bandName == i + 33);
                            if (targetPower != null)
                            {
                                src_sheet.Cells[init_row + order * gap, "F"] = targetPower.TargetPower;
                            }
                            targetPower = cellular.ToDoList[(int)CRITERION.ANTENNA_SWITCHING].targetPowerSet.Find(p => p.bandName == i + 39);
                            if (targetPower != null)
                            {
                                src_sheet.Cells[init_row + order * gap, "G"] = targetPower.TargetPower;
                            }
                        }
                        else
                        {
                            // The lookups here use the same offsets and columns as the
                            // antenna-switching branch, but read from the WCDMA_TARGET_POWER list.
                            Cellular.TargetPowers targetPower = cellular.ToDoList[(int)CRITERION.WCDMA_TARGET_POWER].targetPowerSet.Find(p => p.bandName == i);
                            if (targetPower != null)
                            {
                                src_sheet.Cells[init_row + order * gap, "C"] = targetPower.TargetPower;
                                powers[i] = targetPower.TargetPower;
                            }
                            targetPower = cellular.ToDoList[(int)CRITERION.WCDMA_TARGET_POWER].targetPowerSet.Find(p => p.bandName == i + 21);
                            if (targetPower != null)
                            {
                                src_sheet.Cells[init_row + order * gap, "D"] = targetPower.TargetPower;
                            }
                            targetPower = cellular.ToDoList[(int)CRITERION.WCDMA_TARGET_POWER].targetPowerSet.Find(p => p.bandName == i + 27);
                            if (targetPower != null)
                            {
                                src_sheet.Cells[init_row + order * gap, "E"] = targetPower.TargetPower;
                            }
                            targetPower = cellular.ToDoList[(int)CRITERION.WCDMA_TARGET_POWER].targetPowerSet.Find(p => p.bandName == i + 33);
                            if (targetPower != null)
                            {
                                src_sheet.Cells[init_row + order * gap, "F"] = targetPower.TargetPower;
                            }
                            targetPower = cellular.ToDoList[(int)CRITERION.WCDMA_TARGET_POWER].targetPowerSet.Find(p => p.bandName == i + 39);
                            if (targetPower != null)
                            {
                                src_sheet.Cells[init_row + order * gap, "G"] = targetPower.TargetPower;
                            }
                        }
                    }
                }
                // The range runs from A1 to the last used cell, so totalRange.Cells[row, column]
                // addresses the same row numbers as the sheet itself. It is taken after the first
                // pass has written the targets.
                Range range = src_sheet.UsedRange;
                Range lastLabel = range.SpecialCells(XlCellType.xlCellTypeLastCell, Type.Missing);
                Range totalRange = src_sheet.Range[src_sheet.Range["A1"], lastLabel];
                // Starts at 0 for each band, so only a positive measured power in a visible row can
                // pick a worst-case row. If none qualifies, maxRow stays 0 and the mode reported is AMR.
                double maxPower = 0;
                int maxRow = 0;
                // These rows are offsets within a band's 50-row block: channels sit on row 17,
                // frequencies on row 18, and mode rows start at row 19. The channel and frequency
                // rows are shared by every mode row.
                int row_start = 19;
                int row_channel = 17;
                int row_freq = 18;

                for (int i = 0; i < (int)POWER_UNIT.WCDMA_COUNT; i++)
                {
                    int bandBit = (1 << (i + (int)POWER_UNIT.GSM_COUNT));
                    if ((cellular.selectedBand & bandBit) != 0)
                    {
                        // This uses the same mapping as the first pass, so both passes address the
                        // same block for a given band.
                        order = i > 1 ? i + 1 : i;
                        maxPower = 0;
                        maxRow = 0;
                        // Row 11, column B of the block acts as the band's visibility switch. If
                        // that row is hidden, the band writes nothing to dst_sheet and hides
                        // nothing. For example, order 3 checks row 161.
                        Range cell = totalRange.Cells[11 + order * gap, "B"];
                        if (cell.EntireRow.Hidden == false)
                        {
                            int modeRowCount = 1;
                            // WCDMAMode decides how many mode rows are scanned: above 15 gives 15,
                            // 8 to 15 gives 11, 4 to 7 gives 6, 2 or 3 gives 2, and anything lower
                            // gives 1. For example, WCDMAMode 5 scans 6 rows: AMR, RMC and the
                            // four HSDPA rows.
                            if (cellular.WCDMAMode > 15)
                                modeRowCount = 15;
                            else if (cellular.WCDMAMode > 7)
                                modeRowCount = 11;
                            else if (cellular.WCDMAMode > 3)
                                modeRowCount = 6;
                            else if (cellular.WCDMAMode > 1)
                                modeRowCount = 2;
                            else
                                modeRowCount = 1;

                            for (int j = 0; j < modeRowCount; j++)
                            {
                                // Column E holds the mid-channel power, and it alone decides the
                                // worst-case row. Hidden rows are skipped. Because the test is
                                // strictly greater, a tie keeps the earlier row.
                                cell = totalRange.Cells[j + row_start + order * gap, "E"];
                                if (cell.EntireRow.Hidden == false)
                                {
                                    if (cell.Value2 > maxPower)
                                    {
                                        // Example: E19 = 20.1, E20 = 22.3 and E21 hidden give
                                        // maxPower 22.3 and maxRow 1, so the reported mode is RMC.
                                        maxPower = (double)cell.Value2;
                                        maxRow = j;
                                    }
                                }
                            }

                            bottom.Mode = mode[maxRow];
                            // The bottom distance comes from entry 0 of the grip distances. The
                            // writers below receive entry 5 instead.
                            bottom.Distance = cellular.Grip_Distance.distances[0].distance;
                            Cellular.TargetPowers result;
                            // This looks up the same band entry as in the first pass, by bandName
                            // == i, in the list chosen by bAS.
                            if (bAS)
                                result = cellular.ToDoList[(int)CRITERION.ANTENNA_SWITCHING].targetPowerSet.Find(p => p.bandName == i);
                            else
                                result = cellular.ToDoList[(int)CRITERION.WCDMA_TARGET_POWER].targetPowerSet.Find(p => p.bandName == i);

                            // A band with no target entry gets a tune-up limit of 0 instead of a
                            // call to GetTuneupLimit.
                            bottom.TuneupLimit = result == null ? 0 : GetTuneupLimit(result, sensor, cellular.upperlimit);

                            // On the worst-case row, D holds the low, E the mid and F the high
                            // measured power.
                            Range lowPowerCell = totalRange.Cells[maxRow + row_start + order * gap, "D"];
                            Range midPowerCell = totalRange.Cells[maxRow + row_start + order * gap, "E"];

                            Range highPowerCell = totalRange.Cells[maxRow + row_start + order * gap, "F"];

                            // Channel and frequency come from the shared rows 17 and 18, while the
                            // power comes from the worst-case row. An empty cell is stored as 0.
                            cell = totalRange.Cells[row_channel + order * gap, "D"];
                            bottom.Low.Channel = cell.Value != null ? cell.Value2 : 0;

                            cell = totalRange.Cells[row_freq + order * gap, "D"];
                            bottom.Low.Frequency = cell.Value != null ? cell.Value2 : 0;

                            bottom.Low.MeasuredPower = lowPowerCell.Value != null ? lowPowerCell.Value2 : 0;

                            cell = totalRange.Cells[row_channel + order * gap, "E"];
                            bottom.Mid.Channel = cell.Value != null ? cell.Value2 : 0;

                            cell = totalRange.Cells[row_freq + order * gap, "E"];
                            bottom.Mid.Frequency = cell.Value != null ? cell.Value2 : 0;

                            bottom.Mid.MeasuredPower = midPowerCell.Value != null ? midPowerCell.Value2 : 0;

                            cell = totalRange.Cells[row_channel + order * gap, "F"];
                            bottom.High.Channel = cell.Value != null ? cell.Value2 : 0;

                            cell = totalRange.Cells[row_freq + order * gap, "F"];
                            bottom.High.Frequency = cell.Value != null ? cell.Value2 : 0;

                            bottom.High.MeasuredPower = highPowerCell.Value != null ? highPowerCell.Value2 : 0;

                            // The switch below sets this to the first destination row of the
                            // sensor section. The hiding loop then counts from it.
                            int bottomSensorRow = 0;
                            top.Low = bottom.Low;
                            top.Mid = bottom.Mid;
                            top.High = bottom.High;
                            top.Mode = bottom.Mode;
                            top.TuneupLimit = bottom.TuneupLimit;

                            // Only BASIC writes the MCC, MNC and tune-code table into columns K
                            // and L. It starts at row i * bandOffset + 2, and here i is the band
                            // index, not order.
                            if (sensor == SENSOR_TYPE.BASIC)
                            {
                                object[,] conditions = new object[5, 2];
                                int iRow = i * CellularWorksheet.bandOffset + 2;
                                conditions[(int)MCC_MNC.MCC_CODE, (int)INFO_ARRAY.INFO_TXT] = "MCC Code";
                                conditions[(int)MCC_MNC.MNC_CODE, (int)INFO_ARRAY.INFO_TXT] = "MNC Code";
                                // Rows 3 and 4 of the table get values only, with no label. The
                                // three tune codes sit under the single "Tune Code" label.
                                conditions[2, (int)INFO_ARRAY.INFO_TXT] = "Tune Code";
                                conditions[(int)MCC_MNC.MCC_CODE, (int)INFO_ARRAY.INFO_VALUE] = cellular.MCCCode;
                                conditions[(int)MCC_MNC.MNC_CODE, (int)INFO_ARRAY.INFO_VALUE] = cellular.MNCCode;
                                Microsoft.Office.Interop.Excel.Range oRange =  null;
                                if (result != null)
                                {
                                    conditions[2, (int)INFO_ARRAY.INFO_VALUE] = result.TuneCode[0];
                                    conditions[3, (int)INFO_ARRAY.INFO_VALUE] = result.TuneCode[1];
                                    conditions[4, (int)INFO_ARRAY.INFO_VALUE] = result.TuneCode[2];
                                    oRange = dst_sheet.Range["K" + iRow.ToString(), "L" + (iRow + 4).ToString()];
                                }
                                else
                                {
                                    // Without a target entry the range is two rows tall, so only
                                    // the MCC and MNC rows of the 5-by-2 array land in the sheet.
                                    oRange = dst_sheet.Range["K" + iRow.ToString(), "L" + (iRow + 1).ToString()];
                                }
                                oRange.Value = conditions;
                                // The table gets a thin outline plus inside horizontal and
                                // vertical lines, all in the Dark1 theme color.
                                oRange.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, XlThemeColor.xlThemeColorDark1);
                                oRange.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
                                oRange.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
                                oRange.Borders[XlBordersIndex.xlInsideHorizontal].ThemeColor = XlThemeColor.xlThemeColorDark1;
                                oRange.Borders[XlBordersIndex.xlInsideVertical].ThemeColor = XlThemeColor.xlThemeColorDark1;

                            }
                            // Entry 5 of the grip distances goes to every writer below. It also
                            // decides which head rows get hidden further down.
                            double tmpDistance = cellular.Grip_Distance.distances[5].distance;
                            switch (sensor)
                            {
                                case SENSOR_TYPE.GRIP_SENSOR:
                                    // Each sensor case differs only in its Body row constant,
                                    // offset by bandOffset per band. bottomSensorRow records that
                                    // same row so the hiding loop matches what was written.
                                    WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet,
                                        CellularWorksheet.Head.headRow + i * CellularWorksheet.bandOffset,
                                        CellularWorksheet.Body.GripSensor + i * CellularWorksheet.bandOffset,
                                        top, bottom, tmpDistance);
                                    bottomSensorRow = CellularWorksheet.Body.GripSensor + i * CellularWorksheet.bandOffset;
                                    break;
                                case SENSOR_TYPE.RCV:
                                    WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet,
                                        CellularWorksheet.Head.headRow + i * CellularWorksheet.bandOffset,
                                        CellularWorksheet.Body.Rcv + i * CellularWorksheet.bandOffset,
                                        top, bottom, tmpDistance);
                                    bottomSensorRow = CellularWorksheet.Body.Rcv + i * CellularWorksheet.bandOffset;
                                    break;
                                case SENSOR_TYPE.PROXIMITY_RCV:
                                    WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet,
                                        CellularWorksheet.Head.headRow + i * CellularWorksheet.bandOffset,
                                        CellularWorksheet.Body.ProximityRcv + i * CellularWorksheet.bandOffset,
                                        top, bottom, tmpDistance);
                                    bottomSensorRow = CellularWorksheet.Body.ProximityRcv + i * CellularWorksheet.bandOffset;
                                    break;
                                case SENSOR_TYPE.PROXIMITY:
                                    WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet,
                                        CellularWorksheet.Head.headRow + i * CellularWorksheet.bandOffset,
                                        CellularWorksheet.Body.Proximity + i * CellularWorksheet.bandOffset,
                                        top, bottom, tmpDistance);
                                    bottomSensorRow = CellularWorksheet.Body.Proximity + i * CellularWorksheet.bandOffset;
                                    break;
                                case SENSOR_TYPE.HOTSPOT:
                                    WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet,
                                        CellularWorksheet.Head.headRow + i * CellularWorksheet.bandOffset,
                                        CellularWorksheet.Body.Hotspot + i * CellularWorksheet.bandOffset,
                                        top, bottom, tmpDistance);
                                    bottomSensorRow = CellularWorksheet.Body.Hotspot + i * CellularWorksheet.bandOffset;
                                    break;
                                case SENSOR_TYPE.EARPHONE:
                                    WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet,
                                        CellularWorksheet.Head.headRow + i * CellularWorksheet.bandOffset,
                                        CellularWorksheet.Body.Earjack + i * CellularWorksheet.bandOffset,
                                        top, bottom, tmpDistance);
                                    bottomSensorRow = CellularWorksheet.Body.Earjack + i * CellularWorksheet.bandOffset;
                                    break;
                                case SENSOR_TYPE.USB:
                                    WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet,
                                        CellularWorksheet.Head.headRow + i * CellularWorksheet.bandOffset,
                                        CellularWorksheet.Body.USB + i * CellularWorksheet.bandOffset,
                                        top, bottom, tmpDistance);
                                    bottomSensorRow = CellularWorksheet.Body.USB + i * CellularWorksheet.bandOffset;
                                    break;
                                default:
                                    // Sensor types without their own case, including BASIC, use
                                    // the basic layout.
                                    WriteCellularBasic(dst_sheet, cellular,
                                        CellularWorksheet.Head.headRow + i * CellularWorksheet.bandOffset,
                                        CellularWorksheet.Body.basicRow + i * CellularWorksheet.bandOffset,
                                        top, bottom, tmpDistance);
                                    bottomSensorRow = CellularWorksheet.Body.basicRow + i * CellularWorksheet.bandOffset;
                                    break;
                            }
                            // This is the same head row the writers received. Rows are hidden
                            // relative to it.
                            int headRow = CellularWorksheet.Head.headRow + i * CellularWorksheet.bandOffset;
                            Microsoft.Office.Interop.Excel.Range hidden_row = null;
                            // At 25 or less WriteCellular fills the Plan A rows, so they stay visible.
                            if (tmpDistance <= 25)
                            {
                                // With head row H, this hides H+1, H+2, H+4, H+5, H+7, H+8, H+10
                                // and H+11, and leaves every third row visible: H+3, H+6, H+9 and
                                // H+12.
                                for (int j = 0; j < 4; j++)
                                {
                                    string strT1 = string.Format("A{0}", headRow + (j * 3) + 1);
                                    string strT2 = string.Format("A{0}", headRow + (j * 3) + 2);
                                    if (hidden_row == null)
                                        hidden_row = dst_sheet.Range[strT1, strT2].EntireRow;
                                    else
                                        hidden_row = xApp.Union(hidden_row, dst_sheet.Range[strT1, strT2].EntireRow);
                                }
                            }
                            else
                            {
                                // Above 25, this hides H+1 to H+5 and H+7 to H+11, so only H+6 and
                                // H+12 stay visible.
                                for (int j = 0; j < 2; j++)
                                {
                                    string strT1 = string.Format("A{0}", headRow + (j * 6) + 1);
                                    string strT2 = string.Format("A{0}", headRow + (j * 6) + 5);
                                    if (hidden_row == null)
                                        hidden_row = dst_sheet.Range[strT1, strT2].EntireRow;
                                    else
                                        hidden_row = xApp.Union(hidden_row, dst_sheet.Range[strT1, strT2].EntireRow);
                                }
                            }
                            // Both branches above have already set hidden_row, so the union always
                            // starts from a range. This loop hides sensor rows +1, +2, +4, +5 and
                            // so on up to +16, +17, and leaves +3, +6, ..., +18 visible.
                            for (int j = 0; j < 6; j++)
                            {

                                string strT1 = string.Format("A{0}", bottomSensorRow + (j * 3) + 1);
                                string strT2 = string.Format("A{0}", bottomSensorRow + (j * 3) + 2);
                                hidden_row = xApp.Union(hidden_row, dst_sheet.Range[strT1, strT2].EntireRow);
                            }
                            // The head rows and sensor rows are hidden together in one assignment
                            // on the combined range.
                            hidden_row.EntireRow.Hidden = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The message goes to the console and to the logger. Nothing is rethrown, so the
                // caller gets no sign of failure, and any bands after the failing one are not
                // processed.
                System.Console.WriteLine("ProcessWcdmaValue :" + ex.Message);
                BkLogger.Logger.Instance.Error(ex.Message);
            }
        }
    }
}
