/*
 * Fills the Bluetooth and Ant+ sheets of an Excel workbook from a source value array, and clears
 * the slots of sensors that a revision configuration had but the current configuration no longer
 * has active. WriteBTValue picks a sheet and a row block from the section and sensor position. It
 * builds three-row arrays from srcValue and wlanConf.BT_PowerLimit and writes each array with one
 * Range.Value assignment, reading the sheet's formulas first so they are written back unchanged.
 * Column E of the body rows is written last with starting values, replacing the empty cells the
 * body array leaves there. ProcessRemoved compares the revision XML with Conf's active flags and
 * clears 18-row sensor slots on four sheets, stepping between blocks by the same bandOffset that
 * WriteBTValue uses for the revision section.
 */
using System;
using System.Xml;
using Excel = Microsoft.Office.Interop.Excel;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        #region Print
        /// <summary>
        /// Writes one section of the Bluetooth or Ant+ sheet: section 0 is the conventional
        /// section, 1 the revision section, 2 Ant+. Each is gated by its bit in wlanConf.appliance. With
        /// bHead the fixed three-row header block is written too. The body goes into the 19-row
        /// block of sensorType, then column E gets the starting values.
        /// </summary>
        private int WriteBTValue(int section, WLAN_Conf wlanConf, Excel.Workbook dstWb, object[,] srcValue, int sensorType, bool bHead)
        {
            Excel._Worksheet dstWorksheet = null;
            Excel.Range dstRange = null;

            // Stays 0 when no case runs its branch, so the method then returns 0.
            int powerLimitIdx = 0;

            int headRow = 0;
            int maxRow = 0;
            int row = 0;

            switch (section)
            {
                #region Conventional Header
                case 0:
                    if ((wlanConf.appliance & 0x10) > 0)
                    {
                        //SRD
                        headRow = WLANWorksheet.Head.headRow;
                        // First of the three body rows for this sensor position; the next two rows
                        // take the other entries of the group.
                        row = WLANWorksheet.Body.Row[sensorType];

                        dstWorksheet = dstWb.Worksheets["Bluetooth"];

                        // Row of the chosen power entry, searched with the arguments 16, 4 and 30;
                        // the index and group arithmetic below assume a result from 4 to 30.
                        maxRow = GetMaxPowerRow(srcValue, 16, 4, 30);
                        // Each nine rows from row 4 share one power limit: maxRow 4 to 12 gives
                        // index 0, 13 to 21 gives 1, and 22 to 30 gives 2.
                        powerLimitIdx = (maxRow - 4) / 9;
                        // Body array for B:H. Index 3 (column E) is left null, index 4 (F) takes
                        // source column 6, index 5 (G) keeps the sheet's formula, and index 6 (H)
                        // takes the power limit.
                        object[,] mSRDClassic = new object[3, 7];

                        // Rounds the max-power row down to the first row of its three-row group,
                        // counting from row 4. For example, maxRow 11 gives (11-4)%3 = 1, so the
                        // group is rows 10 to 12.
                        int groupRow = maxRow - (maxRow - 4) % 3;

                        //FrameBody part.
                        if (bHead)
                        {
                            // Header array for B:G: label in B, source columns 4 to 6 in C to E,
                            // formula in F, and power limit in G. The first target row takes the
                            // middle source row groupRow+1, the second takes groupRow, and the
                            // third takes groupRow+2.
                            object[,] mSRDClassicPart = new object[3, 6];
                            mSRDClassicPart[0, 0] = srcValue[groupRow, 2];
                            mSRDClassicPart[0, 1] = srcValue[groupRow + 1, 4];
                            mSRDClassicPart[0, 2] = srcValue[groupRow + 1, 5];
                            mSRDClassicPart[0, 3] = srcValue[groupRow + 1, 6];
                            mSRDClassicPart[0, 5] = wlanConf.BT_PowerLimit[powerLimitIdx];

                            mSRDClassicPart[1, 0] = srcValue[groupRow, 2];
                            mSRDClassicPart[1, 1] = srcValue[groupRow, 4];
                            mSRDClassicPart[1, 2] = srcValue[groupRow, 5];
                            mSRDClassicPart[1, 3] = srcValue[groupRow, 6];
                            mSRDClassicPart[1, 5] = wlanConf.BT_PowerLimit[powerLimitIdx];

                            mSRDClassicPart[2, 0] = srcValue[groupRow, 2];
                            mSRDClassicPart[2, 1] = srcValue[groupRow + 2, 4];
                            mSRDClassicPart[2, 2] = srcValue[groupRow + 2, 5];
                            mSRDClassicPart[2, 3] = srcValue[groupRow + 2, 6];
                            mSRDClassicPart[2, 5] = wlanConf.BT_PowerLimit[powerLimitIdx];

                            // The array write replaces every cell in B:G, so the formulas in F are
                            // read first and written back as strings, which Excel keeps as
                            // formulas.
                            mSRDClassicPart[0, 4] = dstWorksheet.Cells[headRow, "F"].Formula;
                            mSRDClassicPart[1, 4] = dstWorksheet.Cells[headRow + 1, "F"].Formula;
                            mSRDClassicPart[2, 4] = dstWorksheet.Cells[headRow + 2, "F"].Formula;

                            // One write for the whole three-by-six header block.
                            dstRange = dstWorksheet.Range["B" + headRow, "G" + (headRow + 2)];
                            dstRange.Value = mSRDClassicPart;
                        }

                        //FrameBody part.
                        mSRDClassic[0, 0] = srcValue[groupRow, 2];
                        mSRDClassic[0, 1] = srcValue[groupRow + 1, 4];
                        mSRDClassic[0, 2] = srcValue[groupRow + 1, 5];
                        mSRDClassic[0, 4] = srcValue[groupRow + 1, 6];
                        mSRDClassic[0, 6] = wlanConf.BT_PowerLimit[powerLimitIdx];

                        mSRDClassic[1, 0] = srcValue[groupRow, 2];
                        mSRDClassic[1, 1] = srcValue[groupRow, 4];
                        mSRDClassic[1, 2] = srcValue[groupRow, 5];
                        mSRDClassic[1, 4] = srcValue[groupRow, 6];
                        mSRDClassic[1, 6] = wlanConf.BT_PowerLimit[powerLimitIdx];

                        mSRDClassic[2, 0] = srcValue[groupRow, 2];
                        mSRDClassic[2, 1] = srcValue[groupRow + 2, 4];
                        mSRDClassic[2, 2] = srcValue[groupRow + 2, 5];
                        mSRDClassic[2, 4] = srcValue[groupRow + 2, 6];
                        mSRDClassic[2, 6] = wlanConf.BT_PowerLimit[powerLimitIdx];

                        // Same reason as in the header: G is inside the written range, so its
                        // formulas are read back before the write.
                        mSRDClassic[0, 5] = dstWorksheet.Cells[row, "G"].Formula;
                        mSRDClassic[1, 5] = dstWorksheet.Cells[row + 1, "G"].Formula;
                        mSRDClassic[2, 5] = dstWorksheet.Cells[row + 2, "G"].Formula;

                        // This writes null to column E of these rows; the starting-value write
                        // after the switch fills them again, so it must come after this write.
                        dstRange = dstWorksheet.Range["B" + row, "H" + (row + 2)];
                        dstRange.Value = mSRDClassic;
                    }
                    break;
                #endregion
                #region Revision Header
                case 1:
                    if ((wlanConf.appliance & 0x20) > 0)
                    {
                        // The revision section shares the Bluetooth sheet with the conventional
                        // section, one bandOffset further down.
                        dstWorksheet = dstWb.Worksheets["Bluetooth"];

                        // The revision section is the second band block: header row 228 and,
                        // with the same 19-row stride, body rows from 249, so sensorType 1 starts
                        // at row 268.
                        int revisionHeadRow = WLANWorksheet.bandOffset + WLANWorksheet.Head.headRow;

                        row = WLANWorksheet.bandOffset + WLANWorksheet.Body.Row[sensorType];

                        // Searches rows 35 to 58 with the same width argument 16.
                        maxRow = GetMaxPowerRow(srcValue, 16, 35, 58);

                        // Every three rows map to one index, starting at 3 so the revision limits
                        // follow the conventional 0 to 2. For example, maxRow 35 gives 3, 41 gives
                        // (7/3)+3 = 5, and 58 gives 11.
                        powerLimitIdx = (maxRow - 34) / 3 + 3;

                        // Same B:H column layout as the conventional body, with column E left
                        // null.
                        object[,] mSRDClassic = new object[3, 7];
                        object[,] mSRDClassicPart;

                        // modeRow is the first row of the six-row block counted from row 34, and
                        // groupRow the first row of the three-row group counted from row 4.
                        // Since 34-4 is a multiple of three, the two stay aligned; row 41 gives
                        // modeRow 40 and group 40.
                        int modeRow = maxRow - (maxRow - 34) % 6;
                        int groupRow = maxRow - (maxRow - 4) % 3;
                        // Only the first target row gets this combined label; the other two rows
                        // get the mode cell alone. Both cells must hold a value, since ToString on
                        // a null cell throws.
                        string modeLabel = srcValue[modeRow, 2].ToString() + " " + srcValue[groupRow, 3].ToString();


                        //FrameBody part.
                        if (bHead)
                        {
                            // Header array with the same B:G layout and middle-first row order as
                            // the conventional header.
                            mSRDClassicPart = new object[3, 6];
                            mSRDClassicPart[0, 0] = modeLabel;
                            mSRDClassicPart[0, 1] = srcValue[groupRow + 1, 4];
                            mSRDClassicPart[0, 2] = srcValue[groupRow + 1, 5];
                            mSRDClassicPart[0, 3] = srcValue[groupRow + 1, 6];
                            mSRDClassicPart[0, 5] = wlanConf.BT_PowerLimit[powerLimitIdx];

                            mSRDClassicPart[1, 0] = srcValue[modeRow, 2];
                            mSRDClassicPart[1, 1] = srcValue[groupRow, 4];
                            mSRDClassicPart[1, 2] = srcValue[groupRow, 5];
                            mSRDClassicPart[1, 3] = srcValue[groupRow, 6];
                            mSRDClassicPart[1, 5] = wlanConf.BT_PowerLimit[powerLimitIdx];

                            mSRDClassicPart[2, 0] = srcValue[modeRow, 2];
                            mSRDClassicPart[2, 1] = srcValue[groupRow + 2, 4];
                            mSRDClassicPart[2, 2] = srcValue[groupRow + 2, 5];
                            mSRDClassicPart[2, 3] = srcValue[groupRow + 2, 6];
                            mSRDClassicPart[2, 5] = wlanConf.BT_PowerLimit[powerLimitIdx];

                            // Formulas are read from the revision header rows, not from headRow.
                            mSRDClassicPart[0, 4] = dstWorksheet.Cells[revisionHeadRow, "F"].Formula;
                            mSRDClassicPart[1, 4] = dstWorksheet.Cells[revisionHeadRow + 1, "F"].Formula;
                            mSRDClassicPart[2, 4] = dstWorksheet.Cells[revisionHeadRow + 2, "F"].Formula;

                            dstRange = dstWorksheet.Range["B" + revisionHeadRow, "G" + (revisionHeadRow + 2)];
                            dstRange.Value = mSRDClassicPart;
                        }

                        //FrameBody part.
                        mSRDClassic[0, 0] = modeLabel;
                        mSRDClassic[0, 1] = srcValue[groupRow + 1, 4];
                        mSRDClassic[0, 2] = srcValue[groupRow + 1, 5];
                        mSRDClassic[0, 4] = srcValue[groupRow + 1, 6];
                        mSRDClassic[0, 6] = wlanConf.BT_PowerLimit[powerLimitIdx];

                        mSRDClassic[1, 0] = srcValue[modeRow, 2];
                        mSRDClassic[1, 1] = srcValue[groupRow, 4];
                        mSRDClassic[1, 2] = srcValue[groupRow, 5];
                        mSRDClassic[1, 4] = srcValue[groupRow, 6];
                        mSRDClassic[1, 6] = wlanConf.BT_PowerLimit[powerLimitIdx];

                        mSRDClassic[2, 0] = srcValue[modeRow, 2];
                        mSRDClassic[2, 1] = srcValue[groupRow + 2, 4];
                        mSRDClassic[2, 2] = srcValue[groupRow + 2, 5];
                        mSRDClassic[2, 4] = srcValue[groupRow + 2, 6];
                        mSRDClassic[2, 6] = wlanConf.BT_PowerLimit[powerLimitIdx];

                        // Formulas are read from the revision body rows so that they survive the
                        // B:H write.
                        mSRDClassic[0, 5] = dstWorksheet.Cells[row, "G"].Formula;
                        mSRDClassic[1, 5] = dstWorksheet.Cells[row + 1, "G"].Formula;
                        mSRDClassic[2, 5] = dstWorksheet.Cells[row + 2, "G"].Formula;

                        dstRange = dstWorksheet.Range["B" + row, "H" + (row + 2)];
                        dstRange.Value = mSRDClassic;
                    }
                    break;
                #endregion
                #region AntPlus Header
                case 2:
                    if ((wlanConf.appliance & 0x80) > 0)
                    {
                        // The Ant+ section uses no power search: its limit index is fixed at 11,
                        // and its source rows 62 to 64 are fixed.
                        dstWorksheet = dstWb.Worksheets["Ant+"];

                        powerLimitIdx = 11;
                        headRow = WLANWorksheet.Head.headRow;

                        row = WLANWorksheet.Body.Row[sensorType];

                        //FrameBody part.
                        object[,] aSRDClassic = new object[3, 7];

                        if (bHead)
                        {
                            object[,] aSRDClassicPart = new object[3, 6];
                            aSRDClassicPart[0, 0] = "Ant+";
                            // Source columns here are 2 to 4, not 4 to 6. The rows follow the same
                            // middle-first order as Bluetooth: 63, then 62, then 64.
                            aSRDClassicPart[0, 1] = srcValue[63, 2];
                            aSRDClassicPart[0, 2] = srcValue[63, 3];
                            aSRDClassicPart[0, 3] = srcValue[63, 4];
                            aSRDClassicPart[0, 5] = wlanConf.BT_PowerLimit[powerLimitIdx];

                            aSRDClassicPart[1, 0] = "Ant+";
                            aSRDClassicPart[1, 1] = srcValue[62, 2];
                            aSRDClassicPart[1, 2] = srcValue[62, 3];
                            aSRDClassicPart[1, 3] = srcValue[62, 4];
                            aSRDClassicPart[1, 5] = wlanConf.BT_PowerLimit[powerLimitIdx];

                            aSRDClassicPart[2, 0] = "Ant+";
                            aSRDClassicPart[2, 1] = srcValue[64, 2];
                            aSRDClassicPart[2, 2] = srcValue[64, 3];
                            aSRDClassicPart[2, 3] = srcValue[64, 4];
                            aSRDClassicPart[2, 5] = wlanConf.BT_PowerLimit[powerLimitIdx];

                            aSRDClassicPart[0, 4] = dstWorksheet.Cells[headRow, "F"].Formula;
                            aSRDClassicPart[1, 4] = dstWorksheet.Cells[headRow + 1, "F"].Formula;
                            aSRDClassicPart[2, 4] = dstWorksheet.Cells[headRow + 2, "F"].Formula;

                            dstRange = dstWorksheet.Range["B" + headRow, "G" + (headRow + 2)];
                            dstRange.Value = aSRDClassicPart;
                        }

                        //FrameBody part.
                        aSRDClassic[0, 0] = "Ant+";
                        // Body array with the same B:H layout; index 3 (column E) stays null until
                        // the starting-value write.
                        aSRDClassic[0, 1] = srcValue[63, 2];
                        aSRDClassic[0, 2] = srcValue[63, 3];
                        aSRDClassic[0, 4] = srcValue[63, 4];
                        aSRDClassic[0, 6] = wlanConf.BT_PowerLimit[powerLimitIdx];

                        aSRDClassic[1, 0] = "Ant+";
                        aSRDClassic[1, 1] = srcValue[62, 2];
                        aSRDClassic[1, 2] = srcValue[62, 3];
                        aSRDClassic[1, 4] = srcValue[62, 4];
                        aSRDClassic[1, 6] = wlanConf.BT_PowerLimit[powerLimitIdx];

                        aSRDClassic[2, 0] = "Ant+";
                        aSRDClassic[2, 1] = srcValue[64, 2];
                        aSRDClassic[2, 2] = srcValue[64, 3];
                        aSRDClassic[2, 4] = srcValue[64, 4];
                        aSRDClassic[2, 6] = wlanConf.BT_PowerLimit[powerLimitIdx];

                        // Column G formulas of the Ant+ body rows are preserved in the same way.
                        aSRDClassic[0, 5] = dstWorksheet.Cells[row, "G"].Formula;
                        aSRDClassic[1, 5] = dstWorksheet.Cells[row + 1, "G"].Formula;
                        aSRDClassic[2, 5] = dstWorksheet.Cells[row + 2, "G"].Formula;

                        dstRange = dstWorksheet.Range["B" + row, "H" + (row + 2)];
                        dstRange.Value = aSRDClassic;
                    }
                    break;
                #endregion
            }


            // dstWorksheet and row come from the case that ran. If section is not 0 to 2, or the
            // case's appliance bit is clear, dstWorksheet is still null here.
            double startValue = 5;
            // Only the BASIC position can get grip-based starting values; every other position
            // gets the fixed value in its three rows.
            if (sensorType == (int)SENSOR_TYPE.BASIC)
            {
                // On the first sensor position, an active grip sensor gives starting values
                // taken from GripDistance instead of the fixed 5.
                if (wlanConf.SensorList[(int)SENSOR_TYPE.GRIP_SENSOR].bActive)
                {
                    // The loop writes six three-row groups, covering 18 rows of column E from row
                    // onward, not just the three body rows. For example, GripDistance[0] = 10
                    // writes 9 into rows row to row+2, and GripDistance[5] fills rows row+15 to
                    // row+17. GripDistance needs at least six entries.
                    object[,] StartingPoint = new object[3, 2];
                    for (int i = 0; i < 6; i++)
                    {
                        StartingPoint[0, 0] = wlanConf.GripDistance[i] - 1;
                        StartingPoint[1, 0] = wlanConf.GripDistance[i] - 1;
                        StartingPoint[2, 0] = wlanConf.GripDistance[i] - 1;

                        dstRange = dstWorksheet.Range["E" + (row + i * 3), "E" + (row + i * 3 + 2)];
                        dstRange.Value = StartingPoint;
                    }
                }
                else
                {
                    // Fixed starting value 5 in column E of the three body rows just written.
                    object[,] StartingPoint = new object[3, 1];
                    StartingPoint[0, 0] = startValue;
                    StartingPoint[1, 0] = startValue;
                    StartingPoint[2, 0] = startValue;

                    dstRange = dstWorksheet.Range["E" + row, "E" + (row + 2)];
                    dstRange.Value = StartingPoint;
                }
            }
            else
            {
                // Same fixed value 5 for positions other than BASIC.
                object[,] StartingPoint = new object[3, 1];
                StartingPoint[0, 0] = startValue;
                StartingPoint[1, 0] = startValue;
                StartingPoint[2, 0] = startValue;

                dstRange = dstWorksheet.Range["E" + row, "E" + (row + 2)];
                dstRange.Value = StartingPoint;
            }

            // The limit index used for this section: 0 to 2 for section 0, from 3 for section 1,
            // 11 for Ant+, or 0 when nothing was written.
            return powerLimitIdx;
        }
        #endregion

        #region ProcessRemoved
        /// <summary>
        /// Clears, on all four sheets, the slots of every sensor that the revision configuration
        /// had (its element Root/WLAN/Sensor/&lt;SENSOR_TYPE name&gt; exists in revisionConfFile)
        /// and Conf no longer has active, like the sensor pass of NrAddRemoved.
        /// </summary>
        public void ProcessRemoved(Excel.Workbook dstWb, string revisionConfFile, WLAN_Conf Conf)
        {
            XmlDocument doc = new XmlDocument();
            // Load throws if the file cannot be read or is not well-formed XML, and nothing is
            // cleared in that case.
            doc.Load(revisionConfFile);

            // Blocks per sheet as ProcessWLAN writes them: three antennas on 2.4 GHz, three band
            // groups of three antennas on 5 GHz, two Bluetooth sections and one Ant+ section. The
            // WLAN writers fill B:K, WriteBTValue B:H.
            string[] sheetNames = { "WLAN 2.4GHz", "WLAN 5GHz", "Bluetooth", "Ant+" };
            // Each sheet's block count pairs by position with sheetNames and lastCols.
            int[] blockCounts = { 3, 9, 2, 1 };
            string[] lastCols = { "K", "K", "H", "H" };

            // Sensor types 0 to 7 are checked, so Conf.SensorList needs at least eight entries.
            // Each enum name is used as the element name under Root/WLAN/Sensor.
            for (int s = 0; s < 8; s++)
            {
                XmlNode node = doc.SelectSingleNode("Root/WLAN/Sensor/" + ((SENSOR_TYPE)s).ToString());
                // A sensor is cleared only if the revision XML has its element and Conf now marks
                // it inactive. A missing element or an active sensor leaves its slots untouched.
                if (node == null || Conf.SensorList[s].bActive)
                {
                    continue;
                }

                // One status message for each removed sensor, before its slots on all sheets are
                // cleared.
                mainWindow.DisplayStatus("[WLAN] Clear " + ((SENSOR_TYPE)s).ToString());
                for (int n = 0; n < sheetNames.Length; n++)
                {
                    Excel._Worksheet dst_sheet = dstWb.Worksheets[sheetNames[n]];
                    for (int block = 0; block < blockCounts[n]; block++)
                    {
                        // The sensor's 18 rows; its title row above them stays.
                        int row = block * WLANWorksheet.bandOffset + WLANWorksheet.Body.Row[s];
                        // ClearContents removes values and formulas in B to the last column but
                        // keeps cell formatting.
                        dst_sheet.Range["B" + row, lastCols[n] + (row + 17)].ClearContents();
                    }
                }
            }
        }
        #endregion
    }
}
