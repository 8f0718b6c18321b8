/*
 * Pulls per-group WLAN figures out of a worksheet's cell array into WLANData entries, alongside
 * two small helpers for copying a template file and checking whether a workbook holds a named
 * sheet. GetWLAN5axData uses maxRow, and for one case bw_idx, to pick a fixed block of rows,
 * splits it into groups of equal stride, and for each group calls GetMaxPowerRow to find the row
 * whose average-power cell is largest. Frequency and channel come from each group's first row,
 * while tone, RU, data rate and both powers come from that max-power row. Column positions come
 * from one of two fixed tables chosen by ant_idx, with one table row per bw_idx. CopyWorksheetFile
 * and FindWorkSheet share no state with the extraction code.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace IXTEVIO
{
    internal partial class ExcelHandler
    {
        /// <summary>
        /// Fills modeData from ax_Value, one entry per row group. bw_idx must be 0 to 2 since it
        /// indexes the first dimension of both column tables, and modeData must hold at least three
        /// entries because two branches write indexes 0 to 2. Entries beyond the groups a branch
        /// handles are left as they were. A null cell becomes an empty string or 0, but a non-null
        /// cell that isn't numeric makes Double.Parse throw out of this method.
        /// </summary>
        private void GetWLAN5axData(object[,] ax_Value, int maxRow, int bw_idx, int ant_idx, ref WLANData[] modeData)
        {
            // Holds the chosen max-power row for each group; three slots cover the largest group
            // count any branch uses, and slots a branch doesn't reach stay 0 and are never read.
            int[] maxingRow = new int[3] { 0, 0, 0 };
            // Column numbers per bw_idx row, read by position: 0 Mode, 1 Frequency, 2 Channel, 3
            // Tone, 4 RU, 5 DataRate, 6 avePower (also the column scanned for the maximum), 7
            // tuneupPower. For example bw_idx 1 scans column 22 and reads tune-up power from
            // column 23.
            Int32[,] data_loc = new Int32[3, 8]
            {
                {2,3,4,5,6,7,9,10},
                {15,16,17,18,19,20,22,23},
                {28,29,30,31,32,33,35,36}
            };

            // Same layout used when ant_idx is 2; the first six columns match the auto table's but
            // the two power columns sit further right, e.g. bw_idx 0 uses columns 13 and 14
            // instead of 9 and 10, and bw_idx 2 starts at column 36 instead of 28.
            Int32[,] data_loc_Manual = new Int32[3, 8]
            {
                {2,3,4,5,6,7,13,14},
                {19,20,21,22,23,24,30,31},
                {36,37,38,39,40,41,47,48}
            };

            // Row distance between the first rows of consecutive groups; each looping branch sets
            // it before its loop, and the single-group branches leave it unused.
            int groupStride = 0;
            // This test runs before the general maxRow ladder, so for bw_idx 2 a maxRow of 20 to
            // 38 takes the layout here; bw_idx 2 with any other maxRow, and every other bw_idx,
            // falls through to the ladder below.
            if ((bw_idx == 2) && (20 <= maxRow && maxRow < 39))//160MHz, Row - 20~38 (multi-sheet)
            {
                // Rows 20 to 31 are read as two groups of six: rows 20-25 and 26-31.
                if (maxRow < 32) // 20-31
                {
                    groupStride = 6;
                    // idx runs 0 and 1, filling modeData[0] and modeData[1]; modeData[2] is not
                    // touched in this layout.
                    for (int idx = 0; idx < 2; idx++)
                    {
                        // ant_idx 2 picks the column table with the shifted power columns and any
                        // other value uses data_loc; both arms otherwise make the same reads.
                        if (ant_idx == 2) // manual
                        {
                            // Scan range for idx 1 is 1*6+20 = 26 to 1*6+25 = 31, so each group
                            // covers six rows inclusive.
                            maxingRow[idx] = GetMaxPowerRow(ax_Value, data_loc_Manual[bw_idx, 6], idx * groupStride + 20, (idx) * groupStride + 25);

                            // Mode always comes from row 20, the block's first row, so every group
                            // gets the same Mode.
                            modeData[idx].Mode = ax_Value[20, data_loc_Manual[bw_idx, 0]] != null ? ax_Value[20, data_loc_Manual[bw_idx, 0]].ToString() : "";
                            // Frequency and Channel are taken from the group's first row, not the
                            // max-power row, so they stay fixed whichever row wins the power scan.
                            modeData[idx].Frequency = (ax_Value[idx * groupStride + 20, data_loc_Manual[bw_idx, 1]] != null) ? Double.Parse(ax_Value[idx * groupStride + 20, data_loc_Manual[bw_idx, 1]].ToString()) : 0;
                            modeData[idx].Channel = (ax_Value[idx * groupStride + 20, data_loc_Manual[bw_idx, 2]] != null) ? Double.Parse(ax_Value[idx * groupStride + 20, data_loc_Manual[bw_idx, 2]].ToString()) : 0;
                            // Tone, RU, DataRate and both power values come from the max-power
                            // row, so they all belong to one sheet row; avePower re-reads the very
                            // cell the scan compared.
                            modeData[idx].Tone = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 3]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 3]].ToString() : "";
                            modeData[idx].RU = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 4]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 4]].ToString() : "";
                            modeData[idx].DataRate = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 5]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 5]].ToString() : "";
                            modeData[idx].avePower = (ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 6]].ToString()) : 0;
                            modeData[idx].tuneupPower = (ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 7]].ToString()) : 0;

                        }
                        else // auto
                        {
                            // Same reads as the manual arm, with columns from data_loc.
                            maxingRow[idx] = GetMaxPowerRow(ax_Value, data_loc[bw_idx, 6], idx * groupStride + 20, (idx) * groupStride + 25);

                            modeData[idx].Mode = ax_Value[20, data_loc[bw_idx, 0]] != null ? ax_Value[20, data_loc[bw_idx, 0]].ToString() : "";
                            modeData[idx].Frequency = (ax_Value[idx * groupStride + 20, data_loc[bw_idx, 1]] != null) ? Double.Parse(ax_Value[idx * groupStride + 20, data_loc[bw_idx, 1]].ToString()) : 0;
                            modeData[idx].Channel = (ax_Value[idx * groupStride + 20, data_loc[bw_idx, 2]] != null) ? Double.Parse(ax_Value[idx * groupStride + 20, data_loc[bw_idx, 2]].ToString()) : 0;
                            modeData[idx].Tone = ax_Value[maxingRow[idx], data_loc[bw_idx, 3]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 3]].ToString() : "";
                            modeData[idx].RU = ax_Value[maxingRow[idx], data_loc[bw_idx, 4]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 4]].ToString() : "";
                            modeData[idx].DataRate = ax_Value[maxingRow[idx], data_loc[bw_idx, 5]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 5]].ToString() : "";
                            modeData[idx].avePower = (ax_Value[maxingRow[idx], data_loc[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc[bw_idx, 6]].ToString()) : 0;
                            modeData[idx].tuneupPower = (ax_Value[maxingRow[idx], data_loc[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc[bw_idx, 7]].ToString()) : 0;

                        }
                    }
                }
                else // 32-38
                {
                    // Rows 32 to 38 form one group, so only modeData[0] and maxingRow[0] are
                    // written here.
                    int idx = 0;
                    if (ant_idx == 2) // manual
                    {
                        // Scans all seven rows 32-38 inclusive.
                        maxingRow[idx] = GetMaxPowerRow(ax_Value, data_loc_Manual[bw_idx, 6], 32, 38);

                        // Here the group's first row, 32, supplies Mode as well as Frequency and
                        // Channel.
                        modeData[idx].Mode = ax_Value[32, data_loc_Manual[bw_idx, 0]] != null ? ax_Value[32, data_loc_Manual[bw_idx, 0]].ToString() : "";
                        modeData[idx].Frequency = (ax_Value[32, data_loc_Manual[bw_idx, 1]] != null) ? Double.Parse(ax_Value[32, data_loc_Manual[bw_idx, 1]].ToString()) : 0;
                        modeData[idx].Channel = (ax_Value[32, data_loc_Manual[bw_idx, 2]] != null) ? Double.Parse(ax_Value[32, data_loc_Manual[bw_idx, 2]].ToString()) : 0;
                        modeData[idx].Tone = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 3]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 3]].ToString() : "";
                        modeData[idx].RU = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 4]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 4]].ToString() : "";
                        modeData[idx].DataRate = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 5]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 5]].ToString() : "";
                        modeData[idx].avePower = (ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 6]].ToString()) : 0;
                        modeData[idx].tuneupPower = (ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 7]].ToString()) : 0;
                    }
                    else // auto
                    {
                        // Same single-group reads with columns from data_loc.
                        maxingRow[idx] = GetMaxPowerRow(ax_Value, data_loc[bw_idx, 6], 32, 38);

                        modeData[idx].Mode = ax_Value[32, data_loc[bw_idx, 0]] != null ? ax_Value[32, data_loc[bw_idx, 0]].ToString() : "";
                        modeData[idx].Frequency = (ax_Value[32, data_loc[bw_idx, 1]] != null) ? Double.Parse(ax_Value[32, data_loc[bw_idx, 1]].ToString()) : 0;
                        modeData[idx].Channel = (ax_Value[32, data_loc[bw_idx, 2]] != null) ? Double.Parse(ax_Value[32, data_loc[bw_idx, 2]].ToString()) : 0;
                        modeData[idx].Tone = ax_Value[maxingRow[idx], data_loc[bw_idx, 3]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 3]].ToString() : "";
                        modeData[idx].RU = ax_Value[maxingRow[idx], data_loc[bw_idx, 4]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 4]].ToString() : "";
                        modeData[idx].DataRate = ax_Value[maxingRow[idx], data_loc[bw_idx, 5]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 5]].ToString() : "";
                        modeData[idx].avePower = (ax_Value[maxingRow[idx], data_loc[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc[bw_idx, 6]].ToString()) : 0;
                        modeData[idx].tuneupPower = (ax_Value[maxingRow[idx], data_loc[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc[bw_idx, 7]].ToString()) : 0;
                    }
                }
            }
            else
            {
                // Ladder on maxRow: below 20 gives three groups from row 5, below 38 three from
                // row 20, below 52 two from row 38, below 60 one from row 52. The first matching
                // test wins, so for example maxRow 45 takes the row-38 layout.
                if (maxRow < 20)        //20MHz, Row - 5~19 (multi-sheet)
                {
                    // Three groups of five rows: 5-9, 10-14 and 15-19.
                    groupStride = 5;
                    // idx 0 to 2 fills all three modeData entries.
                    for (int idx = 0; idx < 3; idx++)
                    {
                        if (ant_idx == 2) // manual
                        {
                            // For idx 2 the range is 2*5+5 = 15 to (2+1)*5+4 = 19; this branch
                            // writes the end as (idx + 1) * stride + 4 while the others use idx *
                            // stride plus an offset, both giving stride rows per group.
                            maxingRow[idx] = GetMaxPowerRow(ax_Value, data_loc_Manual[bw_idx, 6], idx * groupStride + 5, (idx + 1) * groupStride + 4);

                            // Mode comes from row 5 for all three groups.
                            modeData[idx].Mode = ax_Value[5, data_loc_Manual[bw_idx, 0]] != null ? ax_Value[5, data_loc_Manual[bw_idx, 0]].ToString() : "";
                            modeData[idx].Frequency = (ax_Value[idx * groupStride + 5, data_loc_Manual[bw_idx, 1]] != null) ? Double.Parse(ax_Value[idx * groupStride + 5, data_loc_Manual[bw_idx, 1]].ToString()) : 0;
                            modeData[idx].Channel = (ax_Value[idx * groupStride + 5, data_loc_Manual[bw_idx, 2]] != null) ? Double.Parse(ax_Value[idx * groupStride + 5, data_loc_Manual[bw_idx, 2]].ToString()) : 0;
                            modeData[idx].Tone = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 3]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 3]].ToString() : "";
                            modeData[idx].RU = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 4]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 4]].ToString() : "";
                            modeData[idx].DataRate = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 5]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 5]].ToString() : "";
                            modeData[idx].avePower = (ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 6]].ToString()) : 0;
                            modeData[idx].tuneupPower = (ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 7]].ToString()) : 0;

                        }
                        else // auto
                        {
                            // Same reads as the manual arm, with columns from data_loc.
                            maxingRow[idx] = GetMaxPowerRow(ax_Value, data_loc[bw_idx, 6], idx * groupStride + 5, (idx + 1) * groupStride + 4);

                            modeData[idx].Mode = ax_Value[5, data_loc[bw_idx, 0]] != null ? ax_Value[5, data_loc[bw_idx, 0]].ToString() : "";
                            modeData[idx].Frequency = (ax_Value[idx * groupStride + 5, data_loc[bw_idx, 1]] != null) ? Double.Parse(ax_Value[idx * groupStride + 5, data_loc[bw_idx, 1]].ToString()) : 0;
                            modeData[idx].Channel = (ax_Value[idx * groupStride + 5, data_loc[bw_idx, 2]] != null) ? Double.Parse(ax_Value[idx * groupStride + 5, data_loc[bw_idx, 2]].ToString()) : 0;
                            modeData[idx].Tone = ax_Value[maxingRow[idx], data_loc[bw_idx, 3]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 3]].ToString() : "";
                            modeData[idx].RU = ax_Value[maxingRow[idx], data_loc[bw_idx, 4]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 4]].ToString() : "";
                            modeData[idx].DataRate = ax_Value[maxingRow[idx], data_loc[bw_idx, 5]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 5]].ToString() : "";
                            modeData[idx].avePower = (ax_Value[maxingRow[idx], data_loc[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc[bw_idx, 6]].ToString()) : 0;
                            modeData[idx].tuneupPower = (ax_Value[maxingRow[idx], data_loc[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc[bw_idx, 7]].ToString()) : 0;


                        }
                    }
                }
                else if (maxRow < 38)   //40MHz, Row - 20~37 (multi-sheet)
                {
                    // Three groups of six rows: 20-25, 26-31 and 32-37, the same first two groups
                    // as the bw_idx 2 layout plus a third.
                    groupStride = 6;
                    for (int idx = 0; idx < 3; idx++)
                    {
                        if (ant_idx == 2) // manual
                        {
                            // idx 2 scans 2*6+20 = 32 to 2*6+25 = 37.
                            maxingRow[idx] = GetMaxPowerRow(ax_Value, data_loc_Manual[bw_idx, 6], idx * groupStride + 20, (idx) * groupStride + 25);

                            modeData[idx].Mode = ax_Value[20, data_loc_Manual[bw_idx, 0]] != null ? ax_Value[20, data_loc_Manual[bw_idx, 0]].ToString() : "";
                            modeData[idx].Frequency = (ax_Value[idx * groupStride + 20, data_loc_Manual[bw_idx, 1]] != null) ? Double.Parse(ax_Value[idx * groupStride + 20, data_loc_Manual[bw_idx, 1]].ToString()) : 0;
                            modeData[idx].Channel = (ax_Value[idx * groupStride + 20, data_loc_Manual[bw_idx, 2]] != null) ? Double.Parse(ax_Value[idx * groupStride + 20, data_loc_Manual[bw_idx, 2]].ToString()) : 0;
                            modeData[idx].Tone = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 3]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 3]].ToString() : "";
                            modeData[idx].RU = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 4]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 4]].ToString() : "";
                            modeData[idx].DataRate = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 5]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 5]].ToString() : "";
                            modeData[idx].avePower = (ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 6]].ToString()) : 0;
                            modeData[idx].tuneupPower = (ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 7]].ToString()) : 0;
                        }
                        else // auto
                        {
                            // Same reads as the manual arm, with columns from data_loc.
                            maxingRow[idx] = GetMaxPowerRow(ax_Value, data_loc[bw_idx, 6], idx * groupStride + 20, (idx) * groupStride + 25);

                            modeData[idx].Mode = ax_Value[20, data_loc[bw_idx, 0]] != null ? ax_Value[20, data_loc[bw_idx, 0]].ToString() : "";
                            modeData[idx].Frequency = (ax_Value[idx * groupStride + 20, data_loc[bw_idx, 1]] != null) ? Double.Parse(ax_Value[idx * groupStride + 20, data_loc[bw_idx, 1]].ToString()) : 0;
                            modeData[idx].Channel = (ax_Value[idx * groupStride + 20, data_loc[bw_idx, 2]] != null) ? Double.Parse(ax_Value[idx * groupStride + 20, data_loc[bw_idx, 2]].ToString()) : 0;
                            modeData[idx].Tone = ax_Value[maxingRow[idx], data_loc[bw_idx, 3]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 3]].ToString() : "";
                            modeData[idx].RU = ax_Value[maxingRow[idx], data_loc[bw_idx, 4]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 4]].ToString() : "";
                            modeData[idx].DataRate = ax_Value[maxingRow[idx], data_loc[bw_idx, 5]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 5]].ToString() : "";
                            modeData[idx].avePower = (ax_Value[maxingRow[idx], data_loc[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc[bw_idx, 6]].ToString()) : 0;
                            modeData[idx].tuneupPower = (ax_Value[maxingRow[idx], data_loc[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc[bw_idx, 7]].ToString()) : 0;


                        }
                    }
                }
                else if (maxRow < 52)   //80MHz, Row - 38~51 (multi-sheet)
                {
                    // Two groups of seven rows: 38-44 and 45-51.
                    groupStride = 7;
                    for (int idx = 0; idx < 2; idx++)
                    {
                        if (ant_idx == 2) // manual
                        {
                            // idx 1 scans 1*7+38 = 45 to 1*7+44 = 51.
                            maxingRow[idx] = GetMaxPowerRow(ax_Value, data_loc_Manual[bw_idx, 6], idx * groupStride + 38, (idx) * groupStride + 44);

                            // Mode for both groups comes from row 38.
                            modeData[idx].Mode = ax_Value[38, data_loc_Manual[bw_idx, 0]] != null ? ax_Value[38, data_loc_Manual[bw_idx, 0]].ToString() : "";
                            modeData[idx].Frequency = (ax_Value[idx * groupStride + 38, data_loc_Manual[bw_idx, 1]] != null) ? Double.Parse(ax_Value[idx * groupStride + 38, data_loc_Manual[bw_idx, 1]].ToString()) : 0;
                            modeData[idx].Channel = (ax_Value[idx * groupStride + 38, data_loc_Manual[bw_idx, 2]] != null) ? Double.Parse(ax_Value[idx * groupStride + 38, data_loc_Manual[bw_idx, 2]].ToString()) : 0;
                            modeData[idx].Tone = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 3]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 3]].ToString() : "";
                            modeData[idx].RU = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 4]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 4]].ToString() : "";
                            modeData[idx].DataRate = ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 5]] != null ? ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 5]].ToString() : "";
                            modeData[idx].avePower = (ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 6]].ToString()) : 0;
                            modeData[idx].tuneupPower = (ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc_Manual[bw_idx, 7]].ToString()) : 0;
                        }
                        else // auto
                        {
                            // Same reads as the manual arm, with columns from data_loc.
                            maxingRow[idx] = GetMaxPowerRow(ax_Value, data_loc[bw_idx, 6], idx * groupStride + 38, (idx) * groupStride + 44);

                            modeData[idx].Mode = ax_Value[38, data_loc[bw_idx, 0]] != null ? ax_Value[38, data_loc[bw_idx, 0]].ToString() : "";
                            modeData[idx].Frequency = (ax_Value[idx * groupStride + 38, data_loc[bw_idx, 1]] != null) ? Double.Parse(ax_Value[idx * groupStride + 38, data_loc[bw_idx, 1]].ToString()) : 0;
                            modeData[idx].Channel = (ax_Value[idx * groupStride + 38, data_loc[bw_idx, 2]] != null) ? Double.Parse(ax_Value[idx * groupStride + 38, data_loc[bw_idx, 2]].ToString()) : 0;
                            modeData[idx].Tone = ax_Value[maxingRow[idx], data_loc[bw_idx, 3]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 3]].ToString() : "";
                            modeData[idx].RU = ax_Value[maxingRow[idx], data_loc[bw_idx, 4]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 4]].ToString() : "";
                            modeData[idx].DataRate = ax_Value[maxingRow[idx], data_loc[bw_idx, 5]] != null ? ax_Value[maxingRow[idx], data_loc[bw_idx, 5]].ToString() : "";
                            modeData[idx].avePower = (ax_Value[maxingRow[idx], data_loc[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc[bw_idx, 6]].ToString()) : 0;
                            modeData[idx].tuneupPower = (ax_Value[maxingRow[idx], data_loc[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[idx], data_loc[bw_idx, 7]].ToString()) : 0;
                        }
                    }
                }
                else if (maxRow < 60)  //Row - 52~59 (multi-sheet)
                {
                    // One group, rows 52 to 59; with maxRow 60 or above none of the branches match
                    // and modeData keeps its previous contents.
                    if (ant_idx == 2) // manual
                    {
                        maxingRow[0] = GetMaxPowerRow(ax_Value, data_loc_Manual[bw_idx, 6], 52, 59);

                        modeData[0].Mode = ax_Value[52, data_loc_Manual[bw_idx, 0]] != null ? ax_Value[52, data_loc_Manual[bw_idx, 0]].ToString() : "";
                        modeData[0].Frequency = (ax_Value[52, data_loc_Manual[bw_idx, 1]] != null) ? Double.Parse(ax_Value[52, data_loc_Manual[bw_idx, 1]].ToString()) : 0;
                        modeData[0].Channel = (ax_Value[52, data_loc_Manual[bw_idx, 2]] != null) ? Double.Parse(ax_Value[52, data_loc_Manual[bw_idx, 2]].ToString()) : 0;
                        modeData[0].Tone = ax_Value[maxingRow[0], data_loc_Manual[bw_idx, 3]] != null ? ax_Value[maxingRow[0], data_loc_Manual[bw_idx, 3]].ToString() : "";
                        modeData[0].RU = ax_Value[maxingRow[0], data_loc_Manual[bw_idx, 4]] != null ? ax_Value[maxingRow[0], data_loc_Manual[bw_idx, 4]].ToString() : "";
                        modeData[0].DataRate = ax_Value[maxingRow[0], data_loc_Manual[bw_idx, 5]] != null ? ax_Value[maxingRow[0], data_loc_Manual[bw_idx, 5]].ToString() : "";
                        modeData[0].avePower = (ax_Value[maxingRow[0], data_loc_Manual[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[0], data_loc_Manual[bw_idx, 6]].ToString()) : 0;
                        modeData[0].tuneupPower = (ax_Value[maxingRow[0], data_loc_Manual[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[0], data_loc_Manual[bw_idx, 7]].ToString()) : 0;
                    }
                    else // auto
                    {
                        // Same single-group reads as the manual arm, with columns from data_loc.
                        maxingRow[0] = GetMaxPowerRow(ax_Value, data_loc[bw_idx, 6], 52, 59);

                        modeData[0].Mode = ax_Value[52, data_loc[bw_idx, 0]] != null ? ax_Value[52, data_loc[bw_idx, 0]].ToString() : "";
                        modeData[0].Frequency = (ax_Value[52, data_loc[bw_idx, 1]] != null) ? Double.Parse(ax_Value[52, data_loc[bw_idx, 1]].ToString()) : 0;
                        modeData[0].Channel = (ax_Value[52, data_loc[bw_idx, 2]] != null) ? Double.Parse(ax_Value[52, data_loc[bw_idx, 2]].ToString()) : 0;
                        modeData[0].Tone = ax_Value[maxingRow[0], data_loc[bw_idx, 3]] != null ? ax_Value[maxingRow[0], data_loc[bw_idx, 3]].ToString() : "";
                        modeData[0].RU = ax_Value[maxingRow[0], data_loc[bw_idx, 4]] != null ? ax_Value[maxingRow[0], data_loc[bw_idx, 4]].ToString() : "";
                        modeData[0].DataRate = ax_Value[maxingRow[0], data_loc[bw_idx, 5]] != null ? ax_Value[maxingRow[0], data_loc[bw_idx, 5]].ToString() : "";
                        modeData[0].avePower = (ax_Value[maxingRow[0], data_loc[bw_idx, 6]] != null) ? Double.Parse(ax_Value[maxingRow[0], data_loc[bw_idx, 6]].ToString()) : 0;
                        modeData[0].tuneupPower = (ax_Value[maxingRow[0], data_loc[bw_idx, 7]] != null) ? Double.Parse(ax_Value[maxingRow[0], data_loc[bw_idx, 7]].ToString()) : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the row in start..end, inclusive, whose cell in column col holds the largest
        /// number, or start if no later row beats the start row's value.
        /// </summary>
        private int GetMaxPowerRow(object[,] src_Value, int col, int start, int end)
        {
            // The start cell seeds the maximum and is parsed with Double.Parse before the try, so
            // a non-numeric start cell throws to the caller; a null start cell seeds 0, so rows
            // holding only negative values never replace start.
            double maxPower = (src_Value[start, col] != null) ? Double.Parse(src_Value[start, col].ToString()) : 0;
            int maxingRow = start;
            // A non-numeric cell counts as 0, as a blank one does. A row past the array bounds ends
            // the scan without an error, and the best row found before it is returned.
            try
            {
                // The loop revisits start; its value equals the seed, so it never wins the strict
                // comparison again.
                for (int row = start; row <= end; row++)
                {
                    // Reset for every row so a blank cell compares as 0 rather than carrying the
                    // previous row's value; TryParse also leaves 0 when it rejects the text.
                    double avePower = 0;
                    if (src_Value[row, col] != null)
                        Double.TryParse(src_Value[row, col].ToString(), out avePower);
                    // Strict greater-than keeps the earliest row on ties: values 10.5, 12, 12, 11
                    // starting at row 20 give row 21.
                    if (avePower > maxPower)
                    {
                        maxPower = avePower;
                        maxingRow = row;
                    }
                }
            }
            catch(Exception) { }
            // The result is always within start..end, so callers can index the same array with it.
            return maxingRow;

        }

        /// <summary>
        /// Copies the template file to output and reports success as a bool. Only IOException is
        /// caught; other exceptions from File.Copy, such as UnauthorizedAccessException or
        /// ArgumentException, reach the caller.
        /// </summary>
        private bool CopyWorksheetFile(string template, string output)
        {
            try
            {
                // The true argument allows overwrite, so an existing output file is replaced
                // rather than raising an IOException for that reason.
                File.Copy(template, output, true);
            }
            catch (IOException error)
            {
                // Only the exception message is logged, then false tells the caller the copy did
                // not happen.
                BkLogger.Logger.Instance.Error(error.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when any sheet in the workbook has a name equal to toFindSheetName,
        /// compared with string equality, which is case-sensitive.
        /// </summary>
        private bool FindWorkSheet(Excel.Workbook workbook, string toFindSheetName)
        {
            for (int sheetIdx = 0; sheetIdx < workbook.Sheets.Count; sheetIdx++)
            {
                // Excel collections are 1-based, so index sheetIdx + 1 covers sheets 1 to Count.
                // Using sheetIdx alone would ask for sheet 0 and fail.
                if (workbook.Sheets[sheetIdx + 1].Name == toFindSheetName)
                {
                    // Stops at the first match.
                    return true;
                }
            }
            // Reached when no sheet matches, including a workbook whose Sheets count is 0.
            return false;
        }
    }
}
