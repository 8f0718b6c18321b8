/*
 * Reads WLAN transmit power rows from Excel source sheets into arrays of three WLANData entries,
 * one per channel of a group, and for 5 GHz passes them on to be written into the destination
 * workbook. ProcessWLAN5G loads each source sheet's used range from A1 as a 1-based object array.
 * For every bandwidth index and antenna index it asks GetMaxPowerRow for a row in the legacy sheet
 * and in that antenna's 802.11ax sheet, then compares the two power cells. It fills the shared
 * modeData array through GetWLAN5legacyData or GetWLAN5axData and hands it to WriteWLAN5,
 * resetting it before the next pass. The 2.4 GHz readers use the same grouping of rows into
 * channel sets and switch to separate power columns when ant_idx is 2; empty cells become an empty
 * string or 0.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        /// <summary>
        /// Always returns false; none of its parameters are read.
        /// </summary>
        private bool CheckTargetPowerValue(int bw_idx, int ant_idx, WLANData[] lowMidHigh, SENSOR_TYPE sensorType, WLAN_Conf wlanPower)
        {
            return false;
        }

        /// <summary>
        /// Fills data[0..2] from the three consecutive rows that contain maxRow, in a layout that
        /// repeats every 17 rows; data must hold at least three entries, and rows and columns index
        /// legacy_value directly.
        /// </summary>
        private void GetWLAN24legacyData(Object[,] legacy_value, int maxRow, int ant_idx, ref WLANData[] data)
        {
            int len = 17;
            int[] tripleRows, colIdx_a, colIdx_b;
            tripleRows = new int[3];
            // Columns 2 to 5 hold mode, frequency, channel and data rate. The last two entries are
            // the average and tune-up power columns, which move from 7 and 8 to 11 and 12 in
            // colIdx_b for ant_idx 2.
            colIdx_a = new int[6] { 2, 3, 4, 5, 7, 8 };
            colIdx_b = new int[6] { 2, 3, 4, 5, 11, 12 };

            // Within each 17-row block, groups of three start at offsets where offset % 3 is 2, so
            // the remainder tells where maxRow sits in its group. For example maxRow 9 gives 9 %
            // 17 = 9 and 9 % 3 = 0, the middle row, so rows 8, 9 and 10 are read; maxRow 8 or 10
            // yields the same triple.
            switch (maxRow % len % 3)
            {
                case 2:
                    tripleRows[0] = maxRow;
                    tripleRows[1] = maxRow + 1;
                    tripleRows[2] = maxRow + 2;
                    break;

                case 0:
                    tripleRows[0] = maxRow - 1;
                    tripleRows[1] = maxRow;
                    tripleRows[2] = maxRow + 1;
                    break;

                case 1:
                    tripleRows[0] = maxRow - 2;
                    tripleRows[1] = maxRow - 1;
                    tripleRows[2] = maxRow;
                    break;
            }

            for (int i = 0; i < 3; i++)
            {
                // Mode comes from the group's first row for all three entries, while every other
                // field comes from the entry's own row.
                data[i].Mode = legacy_value[tripleRows[0], colIdx_a[0]] != null ? legacy_value[tripleRows[0], colIdx_a[0]].ToString() : "";
                // Only a null cell falls back to 0; double.Parse throws on a non-empty cell whose
                // text is not a number.
                data[i].Frequency = legacy_value[tripleRows[i], colIdx_a[1]] != null ? double.Parse(legacy_value[tripleRows[i], colIdx_a[1]].ToString()) : 0;
                data[i].Channel = legacy_value[tripleRows[i], colIdx_a[2]] != null ? double.Parse(legacy_value[tripleRows[i], colIdx_a[2]].ToString()) : 0;
                data[i].DataRate = legacy_value[tripleRows[i], colIdx_a[3]] != null ? legacy_value[tripleRows[i], colIdx_a[3]].ToString() : "";
                if (ant_idx == 2)
                {
                    data[i].avePower = legacy_value[tripleRows[i], colIdx_b[4]] != null ? double.Parse(legacy_value[tripleRows[i], colIdx_b[4]].ToString()) : 0;
                    data[i].tuneupPower = legacy_value[tripleRows[i], colIdx_b[5]] != null ? double.Parse(legacy_value[tripleRows[i], colIdx_b[5]].ToString()) : 0;
                }
                else
                {
                    data[i].avePower = legacy_value[tripleRows[i], colIdx_a[4]] != null ? double.Parse(legacy_value[tripleRows[i], colIdx_a[4]].ToString()) : 0;
                    data[i].tuneupPower = legacy_value[tripleRows[i], colIdx_a[5]] != null ? double.Parse(legacy_value[tripleRows[i], colIdx_a[5]].ToString()) : 0;
                }
            }
        }

        /// <summary>
        /// Fills three entries from an 802.11ax sheet, one per channel group. maxRow only chooses
        /// between two fixed row layouts; the rows actually read come from GetMaxPowerRow within
        /// each group.
        /// </summary>
        private void GetWLAN24axData(Object[,] ax_Value, int maxRow, int ant_idx, ref WLANData[] modeData)
        {
            int[] maxRows;
            int[] colIdxA, colIdxB;

            maxRows = new int[3];
            // Power columns are 9 and 10 for antennas 0 and 1, and 13 and 14 (colIdxB) for ant_idx
            // 2; columns 2 to 7 are shared.
            colIdxA = new int[8] { 2, 3, 4, 5, 6, 7, 9, 10 };
            colIdxB = new int[8] { 2, 3, 4, 5, 6, 7, 13, 14 };
            int m;
            int StartRow;
            // Below row 20 the groups are five rows each, starting at row 5: 5–9, 10–14 and 15–19,
            // and each group's first row supplies frequency and channel.
            if (maxRow < 20)
            {
                StartRow = 5;
                for (int i = 0; i < 3; i++)
                {
                    // Frequency and channel come from the group's first row, while tone, RU, data
                    // rate and powers come from the row GetMaxPowerRow picks in the antenna's
                    // average power column within the group.
                    maxRows[i] = GetMaxPowerRow(ax_Value, ant_idx == 2 ? colIdxB[6] : colIdxA[6], i * 5 + 5, (i + 1) * 5 + 4);
                    // Mode is read from row StartRow for every group, not from each group's own
                    // first row.
                    modeData[i].Mode = ax_Value[StartRow, colIdxA[0]] != null ? ax_Value[StartRow, colIdxA[0]].ToString() : "";
                    modeData[i].Frequency = ax_Value[i * 5 + 5, colIdxA[1]] != null ? double.Parse(ax_Value[i * 5 + 5, colIdxA[1]].ToString()) : 0;
                    modeData[i].Channel = ax_Value[i * 5 + 5, colIdxA[2]] != null ? double.Parse(ax_Value[i * 5 + 5, colIdxA[2]].ToString()) : 0;
                    modeData[i].Tone = ax_Value[maxRows[i], colIdxA[3]] != null ? ax_Value[maxRows[i], colIdxA[3]].ToString() : "";
                    modeData[i].RU = ax_Value[maxRows[i], colIdxA[4]] != null ? ax_Value[maxRows[i], colIdxA[4]].ToString() : "";
                    modeData[i].DataRate = ax_Value[maxRows[i], colIdxA[5]] != null ? ax_Value[maxRows[i], colIdxA[5]].ToString() : "";
                    if (ant_idx == 2)
                    {
                        modeData[i].avePower = ax_Value[maxRows[i], colIdxB[6]] != null ? double.Parse(ax_Value[maxRows[i], colIdxB[6]].ToString()) : 0;
                        modeData[i].tuneupPower = ax_Value[maxRows[i], colIdxB[7]] != null ? double.Parse(ax_Value[maxRows[i], colIdxB[7]].ToString()) : 0;
                    }
                    else
                    {
                        modeData[i].avePower = ax_Value[maxRows[i], colIdxA[6]] != null ? double.Parse(ax_Value[maxRows[i], colIdxA[6]].ToString()) : 0;
                        modeData[i].tuneupPower = ax_Value[maxRows[i], colIdxA[7]] != null ? double.Parse(ax_Value[maxRows[i], colIdxA[7]].ToString()) : 0;
                    }
                }
            }
            else
            {
                // From row 20 on, the groups are six rows each: 20–25, 26–31 and 32–37, and Mode
                // comes from row 20.
                StartRow = 20;
                for (m = 0; m < 3; m++)
                {
                    maxRows[m] = GetMaxPowerRow(ax_Value, ant_idx == 2 ? colIdxB[6] : colIdxA[6], m * 6 + 20, m * 6 + 25);
                    modeData[m].Mode = ax_Value[StartRow, colIdxA[0]] != null ? ax_Value[StartRow, colIdxA[0]].ToString() : "";
                    modeData[m].Frequency = ax_Value[m * 6 + 20, colIdxA[1]] != null ? double.Parse(ax_Value[m * 6 + 20, colIdxA[1]].ToString()) : 0;
                    modeData[m].Channel = ax_Value[m * 6 + 20, colIdxA[2]] != null ? double.Parse(ax_Value[m * 6 + 20, colIdxA[2]].ToString()) : 0;
                    modeData[m].Tone = ax_Value[maxRows[m], colIdxA[3]] != null ? ax_Value[maxRows[m], colIdxA[3]].ToString() : "";
                    modeData[m].RU = ax_Value[maxRows[m], colIdxA[4]] != null ? ax_Value[maxRows[m], colIdxA[4]].ToString() : "";
                    modeData[m].DataRate = ax_Value[maxRows[m], colIdxA[5]] != null ? ax_Value[maxRows[m], colIdxA[5]].ToString() : "";
                    if (ant_idx == 2)
                    {
                        modeData[m].avePower = ax_Value[maxRows[m], colIdxB[6]] != null ? double.Parse(ax_Value[maxRows[m], colIdxB[6]].ToString()) : 0;
                        modeData[m].tuneupPower = ax_Value[maxRows[m], colIdxB[7]] != null ? double.Parse(ax_Value[maxRows[m], colIdxB[7]].ToString()) : 0;
                    }
                    else
                    {
                        modeData[m].avePower = ax_Value[maxRows[m], colIdxA[6]] != null ? double.Parse(ax_Value[maxRows[m], colIdxA[6]].ToString()) : 0;
                        modeData[m].tuneupPower = ax_Value[maxRows[m], colIdxA[7]] != null ? double.Parse(ax_Value[maxRows[m], colIdxA[7]].ToString()) : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Makes nine passes, one per pair of bandwidth index and antenna index, and each pass ends
        /// in a WriteWLAN5 call with the freshly filled modeData.
        /// </summary>
        private void ProcessWLAN5G(WLAN_Conf wlanConf, Workbook srcWb, Workbook dstWb, SENSOR_TYPE sensorType)
        {
            int length = 23;

            Worksheet wlanSheet = (Worksheet)dstWb.Worksheets["WLAN 5GHz"], legacy_sheet;
            wlanSheet.Activate();
            Worksheet[] ax_sheets = new Worksheet[3];
            legacy_sheet = (Worksheet)srcWb.Worksheets["WLAN 5 GHz Legacy"];
            ax_sheets[0] = (Worksheet)srcWb.Worksheets["WLAN 5 GHz 802.11ax Ant1"];
            ax_sheets[1] = (Worksheet)srcWb.Worksheets["WLAN 5 GHz 802.11ax Ant2"];
            ax_sheets[2] = (Worksheet)srcWb.Worksheets["WLAN 5 GHz 802.11ax Ant1+2"];

            // Bounding the read by the last used cell makes get_Value return a 1-based object
            // array whose indices equal sheet row and column numbers.
            Range lastCell = legacy_sheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell, Type.Missing);
            Range dataRange = legacy_sheet.get_Range("A1", lastCell);
            Object[,] legacy_Value = (Object[,])dataRange.get_Value(Type.Missing);
            WLANData[] modeData = new WLANData[3];
            for (int i = 0; i < 3; i++)
            {
                modeData[i] = new WLANData();
                modeData[i].Distance = wlanConf.distance;
            }

            int maxLegacyRow = -1, maxAxRow = -1;
            // Indexed [ant_idx, bw_idx]. Each bandwidth occupies its own 15-column band in the
            // legacy sheet, and ant_idx 2 reads average power four columns further right; these
            // are the same average power columns GetWLAN5legacyData reads.
            int[,] legacyPowerCol = new int[3, 3] { { 7, 22, 37 }, { 7, 22, 37 }, { 11, 26, 41 } };
            // Also indexed [ant_idx, bw_idx]: in each antenna's 802.11ax sheet the average power
            // column is 9, 22 or 35 by bandwidth for antennas 0 and 1, and 13, 30 or 47 for
            // ant_idx 2.
            int[,] axPowerCol = new int[3, 3] { { 9, 22, 35 }, { 9, 22, 35 }, { 13, 30, 47 } };
            // Last row searched in each band group's 802.11ax layout; the search starts at row 5.
            int[] bandRowMax = { 59, 59, 38 };

            for (int bw_idx = 0; bw_idx < 3; bw_idx++)
            {
                for (int ant_idx = 0; ant_idx < 3; ant_idx++)
                {
                    // The legacy sheet stacks one 23-row block per antenna, so the search covers
                    // rows 5–22, 28–45 or 51–68 for ant_idx 0, 1 or 2.
                    maxLegacyRow = GetMaxPowerRow(legacy_Value, legacyPowerCol[ant_idx, bw_idx], ant_idx * length + 5, ant_idx * length + 22);
                    double maxLegacyValue = legacy_Value[maxLegacyRow, legacyPowerCol[ant_idx, bw_idx]] != null ? double.Parse(legacy_Value[maxLegacyRow, legacyPowerCol[ant_idx, bw_idx]].ToString()) : 0;

                    // Each antenna has its own 802.11ax sheet, and it is read again on every pass.
                    lastCell = ax_sheets[ant_idx].UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell, Type.Missing);
                    dataRange = ax_sheets[ant_idx].get_Range("A1", lastCell);
                    Object[,] ax_valueArray = (Object[,])dataRange.get_Value(Type.Missing);
                    maxAxRow = GetMaxPowerRow(ax_valueArray, axPowerCol[ant_idx, bw_idx], 5, bandRowMax[bw_idx]);
                    double maxAxValue = ax_valueArray[maxAxRow, axPowerCol[ant_idx, bw_idx]] != null ? double.Parse(ax_valueArray[maxAxRow, axPowerCol[ant_idx, bw_idx]].ToString()) : 0;
                    // Reset runs before each fill because the readers leave some slots untouched,
                    // such as the -1 rows in GetWLAN5legacyData. Without it, values from the
                    // previous pass would reach WriteWLAN5.
                    for (int i = 0; i < 3; i++)
                    {
                        modeData[i].Reset();
                    }
                    // The comparison is strict, so a tie goes to the 802.11ax data. For example a
                    // legacy value of 17.5 against an 802.11ax value of 17.5 takes the else
                    // branch.
                    if (maxLegacyValue > maxAxValue)
                    {
                        GetWLAN5legacyData(legacy_Value, maxLegacyRow, bw_idx, ant_idx, ref modeData);
                    }
                    else
                    {
                        GetWLAN5axData(ax_valueArray, maxAxRow, bw_idx, ant_idx, ref modeData);
                    }

                    WriteWLAN5(wlanConf, wlanSheet, bw_idx, ant_idx, modeData, sensorType);
                }
            }
        }

        /// <summary>
        /// Fills up to three entries from the legacy group containing maxRow for bandwidth index
        /// bw_idx. The column tables give one six-column set per bandwidth, with the power pair
        /// taken from modeColIndex_b when ant_idx is 2. ModeIndex is set only in the bw_idx 2
        /// branch; for other bandwidths it keeps the value it held before the call.
        /// </summary>
        private void GetWLAN5legacyData(Object[,] legacy_Value, int maxRow, int bw_idx, int ant_idx, ref WLANData[] data)
        {
            int[] tripleRows;

            tripleRows = new int[3];
            int[,] modeColIndex_a = new int[3, 6] { { 2, 3, 4, 5, 7, 8 }, { 17, 18, 19, 20, 22, 23 }, { 32, 33, 34, 35, 37, 38 } };
            int[,] modeColIndex_b = new int[3, 6] { { 2, 3, 4, 5, 11, 12 }, { 17, 18, 19, 20, 26, 27 }, { 32, 33, 34, 35, 41, 42 } };

            int len = 23;

            if (bw_idx != 2)
            {
                // For bw_idx 0 and 1 the remainder groups block offsets 5–7, 8–10, 11–13, 14–16
                // and 17–19 in threes, then 20–21 as a pair and 22 alone, and the inner checks
                // mark the missing slots with -1. For example maxRow 44 in ant_idx 1's block gives
                // 44 % 23 = 21 and 21 % 3 = 0, so the rows are 43, 44 and -1.
                switch ((maxRow % len) % 3)
                {
                    case 2:
                        {
                            tripleRows[0] = maxRow;
                            tripleRows[1] = maxRow + 1;
                            tripleRows[2] = maxRow + 2;
                            if ((maxRow % len) == 20)
                            {
                                tripleRows[0] = maxRow;
                                tripleRows[1] = maxRow + 1;
                                tripleRows[2] = -1;
                            }
                            break;
                        }

                    case 0:
                        {
                            tripleRows[0] = maxRow - 1;
                            tripleRows[1] = maxRow;
                            tripleRows[2] = maxRow + 1;
                            if ((maxRow % len) == 21)
                            {
                                tripleRows[0] = maxRow - 1;
                                tripleRows[1] = maxRow;
                                tripleRows[2] = -1;
                            }
                            break;
                        }

                    case 1:
                        {
                            tripleRows[0] = maxRow - 2;
                            tripleRows[1] = maxRow - 1;
                            tripleRows[2] = maxRow;
                            if ((maxRow % len) == 22)
                            {
                                tripleRows[0] = maxRow;
                                tripleRows[1] = -1;
                                tripleRows[2] = -1;
                            }
                            break;
                        }
                }
            }
            else
            {
                // For bw_idx 2 the groups are fixed row ranges, given as rows of ant_idx 0's block,
                // and each range also sets ModeIndex; groups of two rows or one row mark the
                // missing channels with -1. maxRow is taken into that block, and the rows found
                // are moved back into the antenna's block below.
                maxRow -= ant_idx * len;
                // For example ant_idx 1 with maxRow 35 gives 35 - 23 = 12, the n40 range, so rows
                // 11, 12 and -1 become 34, 35 and -1 after the shift.
                if (5 <= maxRow && maxRow < 8)
                {
                    tripleRows[0] = 5;
                    tripleRows[1] = 6;
                    tripleRows[2] = 7;
                    for (int i = 0; i < 3; i++)
                    {
                        data[i].ModeIndex = WLAN5_MODE.a;
                    }
                }
                else if (8 <= maxRow && maxRow < 11)
                {
                    tripleRows[0] = 8;
                    tripleRows[1] = 9;
                    tripleRows[2] = 10;
                    for (int i = 0; i < 3; i++)
                    {
                        data[i].ModeIndex = WLAN5_MODE.n20;
                    }

                }
                else if (11 <= maxRow && maxRow < 13)
                {
                    tripleRows[0] = 11;
                    tripleRows[1] = 12;
                    tripleRows[2] = -1;
                    for (int i = 0; i < 3; i++)
                    {
                        data[i].ModeIndex = WLAN5_MODE.n40;
                    }
                }
                else if (13 <= maxRow && maxRow < 16)
                {
                    tripleRows[0] = 13;
                    tripleRows[1] = 14;
                    tripleRows[2] = 15;
                    for (int i = 0; i < 3; i++)
                    {
                        data[i].ModeIndex = WLAN5_MODE.ac20;
                    }
                }
                else if (16 <= maxRow && maxRow < 18)
                {
                    tripleRows[0] = 16;
                    tripleRows[1] = 17;
                    tripleRows[2] = -1;
                    for (int i = 0; i < 3; i++)
                    {
                        data[i].ModeIndex = WLAN5_MODE.ac40;
                    }
                }
                else if (maxRow == 18)
                {
                    tripleRows[0] = 18;
                    tripleRows[1] = -1;
                    tripleRows[2] = -1;
                    for (int i = 0; i < 3; i++)
                    {
                        data[i].ModeIndex = WLAN5_MODE.ac80;
                    }
                }
                // Slots marked -1 are not shifted, so the read loop below can still recognize and
                // skip them.
                for (int i = 0; i < 3; i++)
                    if (tripleRows[i] != -1)
                        tripleRows[i] += ant_idx * len;
            }

            for (int i = 0; i < 3; i++)
            {
                // Slots marked -1 are skipped and keep the values Reset gave them, so WriteWLAN5
                // sees them as unused.
                if (tripleRows[i] != -1)
                {
                    // Mode is always read from the first row of the group.
                    data[i].Mode = legacy_Value[tripleRows[0], modeColIndex_a[bw_idx, 0]] != null ? legacy_Value[tripleRows[0], modeColIndex_a[bw_idx, 0]].ToString() : "";
                    // Frequency, channel and data rate come from each slot's own row, in the
                    // column set chosen by bw_idx.
                    data[i].Frequency = legacy_Value[tripleRows[i], modeColIndex_a[bw_idx, 1]] != null ? double.Parse(legacy_Value[tripleRows[i], modeColIndex_a[bw_idx, 1]].ToString()) : 0;
                    data[i].Channel = legacy_Value[tripleRows[i], modeColIndex_a[bw_idx, 2]] != null ? double.Parse(legacy_Value[tripleRows[i], modeColIndex_a[bw_idx, 2]].ToString()) : 0;
                    data[i].DataRate = legacy_Value[tripleRows[i], modeColIndex_a[bw_idx, 3]] != null ? legacy_Value[tripleRows[i], modeColIndex_a[bw_idx, 3]].ToString() : "";
                    if (ant_idx == 2)
                    {
                        data[i].avePower = legacy_Value[tripleRows[i], modeColIndex_b[bw_idx, 4]] != null ? double.Parse(legacy_Value[tripleRows[i], modeColIndex_b[bw_idx, 4]].ToString()) : 0;
                        data[i].tuneupPower = legacy_Value[tripleRows[i], modeColIndex_b[bw_idx, 5]] != null ? double.Parse(legacy_Value[tripleRows[i], modeColIndex_b[bw_idx, 5]].ToString()) : 0;
                    }
                    else
                    {
                        data[i].avePower = legacy_Value[tripleRows[i], modeColIndex_a[bw_idx, 4]] != null ? double.Parse(legacy_Value[tripleRows[i], modeColIndex_a[bw_idx, 4]].ToString()) : 0;
                        data[i].tuneupPower = legacy_Value[tripleRows[i], modeColIndex_a[bw_idx, 5]] != null ? double.Parse(legacy_Value[tripleRows[i], modeColIndex_a[bw_idx, 5]].ToString()) : 0;
                    }
                }
            }
        }
    }
}
