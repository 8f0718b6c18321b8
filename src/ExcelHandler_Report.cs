/*
 * Builds 5G NR SAR report sheets in an Excel workbook through Office interop. One method opens the
 * FR1 template workbook, picks the band's template sheet and row layout, inserts one block's worth
 * of rows at the target block in the destination sheet, pastes the template table there and writes
 * its head and body titles. Another blanks a single sensor's rows in a block, using the same
 * arithmetic of block index times the band's row offset plus a per-sensor row. A third walks the
 * visible band sheets and, for each of eight sensors, calls HideNrBand when the sensor is inactive
 * or does not list that sheet's band. Block height and row layout come from the shared NRWorksheet
 * tables, and iBandIndex or bandType selects the band's entry in them.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using BkLogger;
using Microsoft.Office.Interop.Excel;

namespace IXTEVIO
{
    internal partial class ExcelHandler
    {
        /// <summary>
        /// Inserts the band's template table into the destination sheet as block number table_index,
        /// then writes the head and body titles for that block. The destination sheet must already
        /// exist under the name built below.
        /// </summary>
        private void NrInsertCopyTemplate(Workbook dstWb, string band, int table_index, bool bAS, bool bHPUE)
        {
            string src_path;
            string src_sheet_name = "n1";
            int bodyTitleOffset;
            int iBandIndex = 0;
            string dst_sheet_name;

            // The template path is built from the process's current working directory, not the
            // executable's folder, so it depends on where the program is started from.
            src_path = System.Environment.CurrentDirectory + "\\Template\\SAR\\Worksheet_5G NR FR1.xlsm";
            // The workbook is opened in the shared xApp instance and is closed and released at the
            // end of this method.
            Workbook srcWb = xApp.Workbooks.Open(src_path);

            // Any band other than n77 and n78 falls to the n1 sheet with index 0, so an unlisted
            // band still gets a table, laid out like n1 and using the first entry of every
            // NRWorksheet table.
            switch (band)
            {
                case "n77":
                    iBandIndex = 1;
                    src_sheet_name = "n77";
                    // bodyTitleOffset is the row offset from the head title to the body title
                    // inside one block. It is indexed by band like bandOffset.
                    bodyTitleOffset = NRWorksheet.Body.BodyTitle[iBandIndex];
                    break;
                case "n78":
                    iBandIndex = 2;
                    src_sheet_name = "n78";
                    bodyTitleOffset = NRWorksheet.Body.BodyTitle[iBandIndex];
                    break;
                case "n1":
                default:
                    src_sheet_name = "n1";
                    bodyTitleOffset = NRWorksheet.Body.BodyTitle[0];
                    break;
            }

            // When both flags are set the HPUE_ prefix replaces AS_, giving "HPUE_n78" rather than
            // "HPUE_AS_n78"; Hide5GNr strips these prefixes back off.
            dst_sheet_name = band;
            if (bAS == true)
                dst_sheet_name = "AS_" + band;
            if (bHPUE == true)
                dst_sheet_name = "HPUE_" + band;

            // copy head title and SAR table
            Worksheet source = (Worksheet)srcWb.Sheets[src_sheet_name];     // original worksheet
            // The last used cell bounds the copy, so the copied area runs from column A of
            // template row 2 to the template's last used row and column; template row 1 is not
            // copied.
            Range lastCell = source.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell);           // SAR table copy
            Range copyRange = source.Range[source.Cells[2, 1], source.Cells[lastCell.Row, lastCell.Column]];

            // Blocks are stacked every bandOffset rows, template row 2 at row 2 of its block as in
            // NrCopyTemplate and WriteNr: table_index 2 with an offset of 40 starts at row 82.
            int startRow = (table_index * NRWorksheet.bandOffset[iBandIndex]) + 2;
            // One table height of whole rows goes in at the block first, so the table that sat
            // there, and every one below it, moves down one block.
            Worksheet dstWs = dstWb.Sheets[dst_sheet_name];
            dstWs.Range[dstWs.Cells[startRow, 1], dstWs.Cells[startRow + NRWorksheet.bandOffset[iBandIndex] - 1, 1]].EntireRow.Insert();
            Range destRange = dstWs.Cells[startRow, 1];
            // Copy with a single destination cell pastes the whole range with its top-left corner
            // at column A of startRow, and the insert above keeps the paste from overwriting an
            // existing block.
            copyRange.Copy(destRange);

            // The titles are written after the paste, so they replace whatever the template held
            // in those cells; with startRow 82 and a bodyTitleOffset of 20 the body title lands on
            // row 102.
            dstWs.Cells[startRow, 1] = string.Format("5G NR {0} Head SAR", band);
            dstWs.Cells[startRow + bodyTitleOffset, 1] = string.Format("5G NR {0} Body SAR", band);

            BkLogger.Logger.Instance.Info(dst_sheet_name + " insert copy to " + startRow.ToString());

            // The template is only read, so it is closed without saving.
            srcWb.Close(false);
            ReleaseExcelObject(srcWb);
        }

        /// <summary>
        /// Blanks one sensor's part of block tableIndex. It clears three rows of B:H at the
        /// sensor's first row, plus column G from there to two rows above the next sensor's first
        /// row. A sensor type with no case leaves topLeft empty, and nothing is cleared.
        /// </summary>
        private void ClearSensorRange(_Worksheet dst_sheet, int tableIndex, SENSOR_TYPE sensorType, int bandType)
        {
            Range clearRange = null;
            string topLeft = "";
            string bottomRight = "";
            string col;

            col = "G";
            // Each case takes Body.Row[bandType, k] as this sensor's first row and Row[bandType, k
            // + 1] as the next sensor's, with k running from 1 for GRIP_SENSOR to 7 for USB, so
            // Row needs at least nine columns per band.
            switch (sensorType)
            {
                case SENSOR_TYPE.GRIP_SENSOR:
                    // With tableIndex 1, bandOffset 40, this sensor at row 10 and the next at row
                    // 20, this gives B50:H52, later joined with G50:G58.
                    topLeft = string.Format("B{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 1]);
                    bottomRight = string.Format("H{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 1] + 2);
                    clearRange = dst_sheet.Range[topLeft, bottomRight];
                    topLeft = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 1]);
                    bottomRight = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 2] - 2);
                    // Union joins the two areas into one multi-area range so that a single
                    // ClearContents blanks both; G50:G52 lies inside both parts.
                    clearRange = xApp.Union(clearRange, dst_sheet.get_Range(topLeft, bottomRight));
                    break;
                case SENSOR_TYPE.RCV:
                    topLeft = string.Format("B{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 2]);
                    bottomRight = string.Format("H{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 2] + 2);
                    clearRange = dst_sheet.Range[topLeft, bottomRight];
                    topLeft = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 2]);
                    bottomRight = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 3] - 2);
                    clearRange = xApp.Union(clearRange, dst_sheet.get_Range(topLeft, bottomRight));
                    break;
                case SENSOR_TYPE.PROXIMITY_RCV:
                    topLeft = string.Format("B{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 3]);
                    bottomRight = string.Format("H{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 3] + 2);
                    clearRange = dst_sheet.Range[topLeft, bottomRight];
                    topLeft = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 3]);
                    bottomRight = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 4] - 2);
                    clearRange = xApp.Union(clearRange, dst_sheet.get_Range(topLeft, bottomRight));
                    break;
                case SENSOR_TYPE.PROXIMITY:
                    topLeft = string.Format("B{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 4]);
                    bottomRight = string.Format("H{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 4] + 2);
                    clearRange = dst_sheet.Range[topLeft, bottomRight];
                    topLeft = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 4]);
                    bottomRight = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 5] - 2);
                    clearRange = xApp.Union(clearRange, dst_sheet.get_Range(topLeft, bottomRight));
                    break;
                case SENSOR_TYPE.HOTSPOT:
                    topLeft = string.Format("B{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 5]);
                    bottomRight = string.Format("H{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 5] + 2);
                    clearRange = dst_sheet.Range[topLeft, bottomRight];
                    topLeft = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 5]);
                    bottomRight = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 6] - 2);
                    clearRange = xApp.Union(clearRange, dst_sheet.get_Range(topLeft, bottomRight));

                    break;
                case SENSOR_TYPE.EARPHONE:
                    topLeft = string.Format("B{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 6]);
                    bottomRight = string.Format("H{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 6] + 2);
                    clearRange = dst_sheet.Range[topLeft, bottomRight];
                    topLeft = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 6]);
                    bottomRight = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 7] - 2);
                    clearRange = xApp.Union(clearRange, dst_sheet.get_Range(topLeft, bottomRight));
                    break;
                case SENSOR_TYPE.USB:
                    topLeft = string.Format("B{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 7]);
                    bottomRight = string.Format("H{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 7] + 2);
                    clearRange = dst_sheet.Range[topLeft, bottomRight];
                    topLeft = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 7]);
                    bottomRight = col + string.Format("{0}", tableIndex * NRWorksheet.bandOffset[bandType] + NRWorksheet.Body.Row[bandType, 8] - 2);
                    clearRange = xApp.Union(clearRange, dst_sheet.get_Range(topLeft, bottomRight));
                    break;
            }

            // if exist clear range, clear
            if (topLeft != "" && bottomRight != "")
                clearRange.ClearContents();
        }


        /// <summary>
        /// Walks every sheet of the report that is not hidden, except "Plot Count", and for each of
        /// eight sensors calls HideNrBand on that sheet when the sensor is inactive or has no entry
        /// for the sheet's band. The SCS count passed along is always taken from sensor 0's entry
        /// for the band, and bLimb is passed through unchanged.
        /// </summary>
        private void Hide5GNr(NRConf nrConf, _Workbook dstWb, bool bLimb)
        {
            int target_Index;
            string strBand;
            // sensorCount is fixed at 8, so nrConf.sensorList must hold at least eight entries.
            int sensorCount = 8;

            foreach (_Worksheet sheet in dstWb.Sheets)
            {

                if (sheet.Visible != XlSheetVisibility.xlSheetHidden)
                {
                    if (sheet.Name == "Plot Count") continue;

                    strBand = sheet.Name;
                    // The part up to and including the first underscore is dropped, so "AS_n78"
                    // and "HPUE_n78" map back to band "n78"; the test IndexOf > 0 leaves a name
                    // that starts with an underscore unchanged.
                    if (strBand.IndexOf("_") > 0)
                        strBand = strBand.Substring(strBand.IndexOf("_") + 1);
                    for (int sensor = 0; sensor < sensorCount; sensor++)
                    {
                        // The index is looked up in sensor 0's list rather than the current
                        // sensor's, so an SCS count is available even when the current sensor has
                        // no entry for the band.
                        target_Index = nrConf.sensorList[0].bandList.FindIndex(x => x.strBand.Equals(strBand));

                        if (nrConf.sensorList[sensor].bActive)
                        {
                            // Find returns null when this active sensor does not cover the band,
                            // and only then is the band hidden for it.
                            NRBand nrBand = nrConf.sensorList[sensor].bandList.Find(x => x.strBand.Equals(strBand));

                            if (nrBand == null)
                                HideNrBand(strBand, sheet, nrConf.sensorList[0].bandList[target_Index].scsList.Count(), sensor, bLimb);
                        }
                        else
                        {
                            // An inactive sensor gets HideNrBand on every visible band sheet,
                            // whatever its own band list holds.
                            HideNrBand(strBand, sheet, nrConf.sensorList[0].bandList[target_Index].scsList.Count(), sensor, bLimb);
                        }
                    }
                }
            }
        }
    }
}
