/*
 * Reads 5G NR measurement sheets from a source workbook and writes per-channel results into band
 * sheets of a destination workbook. ProcessNrBands, ProcessNrBandsAS and ProcessNrBandsHPUE differ
 * only in which bands they visit and in the destination sheet name. Each of them loads one source
 * sheet per band and SCS, passes the cell values to GetNrData and hands the resulting NRData array
 * to WriteNr. GetNrData maps a band to one of three column layouts, finds each channel's
 * maximum-power row and reads that row's settings. HideNrBand hides unused rows in each SCS block,
 * and the two Copy methods place one NRData into a row of an object array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Runtime.InteropServices;

using Microsoft.Office;
using Microsoft.Office.Interop.Excel;
using BkLogger;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        //미사용 row 숨김 처리
        private void HideNrBand(string band, _Worksheet dst_sheet, int scsCount, int s_idx, bool bLimb)
        {
            // Rows from every SCS block are collected into one Range through Union and hidden in a
            // single call at the end; null means nothing has been collected yet.
            Range unionrow = null;
            string startRC = "", endRC = "";
            // Each SCS occupies a block of bandOffset rows, so block i is shifted down by i *
            // baseoffset. For example, with a bandOffset of 100, the second SCS (i = 1) hides rows
            // 100 below those of the first.
            for (int i = 0; i < scsCount; i++)
            {
                int idx = 0;
                int baseoffset = 0;
                // n77 and n78 use table index 1 and 2. Any other band builds its first range here
                // from index 0 and leaves idx at 0, so the later ranges also use index 0.
                switch (band)
                {
                    case "n77":
                        idx = 1;
                        break;
                    case "n78":
                        idx = 2;
                        break;
                    default:
                        baseoffset = NRWorksheet.bandOffset[0];
                        startRC = string.Format("A{0}", i* baseoffset + NRWorksheet.Body.Row[0, s_idx] - 1);
                        endRC = string.Format("A{0}", i* baseoffset + NRWorksheet.Body.Row[0, s_idx] + NRWorksheet.Body.sensor_lineCount[0]);
                        break;
                }

                // For n77 and n78, the first range runs from one row above Body.Row[idx, s_idx] to
                // sensor_lineCount[idx] rows below it, inclusive.
                if (idx > 0)
                {
                    baseoffset = NRWorksheet.bandOffset[idx];
                    startRC = string.Format("A{0}", i * baseoffset + NRWorksheet.Body.Row[idx, s_idx] - 1);
                    endRC = string.Format("A{0}", i * baseoffset + NRWorksheet.Body.Row[idx,s_idx] + NRWorksheet.Body.sensor_lineCount[idx]);
                }

                // On the first pass the range itself starts the union, because Union needs two
                // ranges.
                if (unionrow == null) unionrow = dst_sheet.Range[startRC, endRC].EntireRow;
                else unionrow = xApp.Union(unionrow, dst_sheet.Range[startRC, endRC].EntireRow);

                // The second range lies strictly between Body.Row[idx, 8] and Body.Row[idx, 9]. It
                // runs from one row after the first to two rows before the second, and s_idx has
                // no effect on it.
                startRC = string.Format("A{0}", i*baseoffset + NRWorksheet.Body.Row[idx, 8] + 1);
                endRC = string.Format("A{0}", i* baseoffset + NRWorksheet.Body.Row[idx,9] - 2);
                if (unionrow == null) unionrow = dst_sheet.Range[startRC, endRC].EntireRow;
                else unionrow = xApp.Union(unionrow, dst_sheet.Range[startRC, endRC].EntireRow);

                // With bLimb, the hidden tail starts two rows later, so two extra rows around
                // NRWorksheet.Body.Row[idx, 9] stay visible.
                if (!bLimb)
                {
                    startRC = string.Format("A{0}", i * baseoffset + NRWorksheet.Body.Row[idx, 9] - 1);
                }
                else
                {
                    startRC = string.Format("A{0}", i * baseoffset + NRWorksheet.Body.Row[idx, 9] + 1);
                }
                // The tail range always ends at the last row of block i, which is i * baseoffset +
                // baseoffset - 1.
                endRC = string.Format("A{0}", i * baseoffset + baseoffset - 1);
                if (unionrow == null) unionrow = dst_sheet.Range[startRC, endRC].EntireRow;
                else unionrow = xApp.Union(unionrow, dst_sheet.Range[startRC, endRC].EntireRow);
            }
            // When scsCount is 0, unionrow stays null and nothing is hidden.
            if (unionrow != null)
            {
                unionrow.EntireRow.Hidden = true;
            }
        }

        /// <summary>
        /// Visits every band in sensorConf.bandList and each of its SCS values in order. It returns
        /// false at the first source sheet that cannot be fetched, leaving bands already written in
        /// place, and returns true otherwise.
        /// </summary>
        private bool ProcessNrBands(NRConf nrConf, NRSensor sensorConf, Workbook srcWb, Workbook dstWb, SENSOR_TYPE sensorType, double AntennaBottom)
        {
            foreach (NRBand band in sensorConf.bandList)
            {
                for (int i = 0; i < band.scsList.Count(); i++)
                {
                    // Source sheet names join band and SCS; band "n78" with SCS 30 gives
                    // "n78_30kHz".
                    string strSheet = band.strBand + "_" + band.scsList[i] + "kHz";
                    mainWindow.DisplayStatus("[5G NR] " + sensorType.ToString() + " >>> " + strSheet);
                    Worksheet sheet = null;

                    try
                    {
                        sheet = srcWb.Sheets[strSheet];
                    }
                    catch (Exception ex)
                    {
                        // Only this HResult shows the missing-sheet status message. Every
                        // exception is logged and ends processing with false.
                        if (ex.HResult == -2147352565) mainWindow.DisplayStatus("[Error!] " + srcWb.Name + " --- " + strSheet + " 시트가 없습니다.");
                        Logger.Instance.Error(srcWb.Name + " : " + strSheet + " : " + ex.Message);
                        return false;
                    }

                    // The block read spans A1 to the sheet's last used cell. Value returns it as a
                    // 1-based array, so array indices equal sheet row and column numbers.
                    Range lastCell = sheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell);
                    Range dataRange = sheet.Range[sheet.Range["A1"], lastCell];
                    object[,] src_value = dataRange.Value;

                    Worksheet dst_sheet = null;
                    // The destination sheet is named after the band alone, while the AS and HPUE
                    // paths use prefixed names.
                    dst_sheet = dstWb.Sheets[band.strBand];

                    NRData[] lowMidHigh = null;
                    int bandType = 0;
                    // This mapping must agree with the table indices in HideNrBand and GetNrData:
                    // 0 for other bands, 1 for n77 and 2 for n78.
                    switch (band.strBand)
                    {
                        case "n77":
                            bandType = 1;
                            break;
                        case "n78":
                            bandType = 2;
                            break;
                    }
                    // The limit passed on is the band's target power plus the configured upper
                    // limit; a target of 23 with an upper limit of 1 gives 24.
                    lowMidHigh = GetNrData(bandType, src_value, band.TargetPw + nrConf.upperlimit);
                    // i, the SCS position, tells WriteNr which SCS block of the destination sheet
                    // to fill.
                    WriteNr(nrConf, band.strBand, dst_sheet, i, lowMidHigh, sensorType, AntennaBottom);
                }
            }
            return true;
        }

        /// <summary>
        /// Follows the same flow as ProcessNrBands, but only for bands named in
        /// nrConf.antennaSwitchingList and in that list's order, writing into the "AS_" + band
        /// sheet.
        /// </summary>
        private bool ProcessNrBandsAS(NRConf nrConf, NRSensor sensorConf, Workbook srcWb, Workbook dstWb, SENSOR_TYPE sensorType, double AntennaBottom)
        {
            for (int itmp = 0; itmp < nrConf.antennaSwitchingList.Count; itmp++)
            {
                // Find returns the first band with that name. A list entry with no matching band
                // is skipped without any message.
                var band = sensorConf.bandList.Find(p => p.strBand == nrConf.antennaSwitchingList[itmp]);
                if (band == null)
                    continue;

                for (int i = 0; i < band.scsList.Count(); i++)
                {
                    string strSheet = band.strBand + "_" + band.scsList[i] + "kHz";
                    mainWindow.DisplayStatus("[5G NR] " + sensorType.ToString() + " >>> " + strSheet);
                    Worksheet sheet = null;

                    try
                    {
                        sheet = srcWb.Sheets[strSheet];
                    }
                    catch (Exception ex)
                    {
                        if (ex.HResult == -2147352565) mainWindow.DisplayStatus("[Error!] " + srcWb.Name + " --- " + strSheet + " 시트가 없습니다.");
                        Logger.Instance.Error(srcWb.Name + " : " + strSheet + " : " + ex.Message);
                        return false;
                    }

                    Range lastCell = sheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell);
                    Range dataRange = sheet.Range[sheet.Range["A1"], lastCell];
                    object[,] src_value = dataRange.Value;

                    Worksheet dst_sheet = null;
                    dst_sheet = dstWb.Sheets["AS_" + band.strBand];

                    NRData[] lowMidHigh = null;
                    int bandType = 0;
                    switch (band.strBand)
                    {
                        case "n77":
                            bandType = 1;
                            break;
                        case "n78":
                            bandType = 2;
                            break;
                    }
                    lowMidHigh = GetNrData(bandType, src_value, band.TargetPw + nrConf.upperlimit);
                    WriteNr(nrConf, band.strBand, dst_sheet, i, lowMidHigh, sensorType, AntennaBottom);
                }
            }
            return true;
        }

        /// <summary>
        /// Follows the same flow as ProcessNrBands, but only for bands named in nrConf.hpueList and
        /// in that list's order, writing into the "HPUE_" + band sheet.
        /// </summary>
        private bool ProcessNrBandsHPUE(NRConf nrConf, NRSensor sensorConf, Workbook srcWb, Workbook dstWb, SENSOR_TYPE sensorType, double AntennaBottom)
        {
            for (int itmp = 0; itmp < nrConf.hpueList.Count; itmp++)
            {
                // A name in hpueList that has no band in sensorConf is skipped, so the method can
                // return true while writing nothing.
                var band = sensorConf.bandList.Find(p => p.strBand == nrConf.hpueList[itmp]);
                if (band == null)
                    continue;

                for (int i = 0; i < band.scsList.Count(); i++)
                {
                    string strSheet = band.strBand + "_" + band.scsList[i] + "kHz";
                    mainWindow.DisplayStatus("[5G NR] " + sensorType.ToString() + " >>> " + strSheet);
                    Worksheet sheet = null;

                    try
                    {
                        sheet = srcWb.Sheets[strSheet];
                    }
                    catch (Exception ex)
                    {
                        if (ex.HResult == -2147352565) mainWindow.DisplayStatus("[Error!] " + srcWb.Name + " --- " + strSheet + " 시트가 없습니다.");
                        Logger.Instance.Error(srcWb.Name + " : " + strSheet + " : " + ex.Message);
                        return false;
                    }

                    Range lastCell = sheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell);
                    Range dataRange = sheet.Range[sheet.Range["A1"], lastCell];
                    object[,] src_value = dataRange.Value;

                    Worksheet dst_sheet = null;
                    dst_sheet = dstWb.Sheets["HPUE_" + band.strBand];

                    NRData[] lowMidHigh = null;
                    int bandType = 0;
                    switch (band.strBand)
                    {
                        case "n77":
                            bandType = 1;
                            break;
                        case "n78":
                            bandType = 2;
                            break;
                    }
                    lowMidHigh = GetNrData(bandType, src_value, band.TargetPw + nrConf.upperlimit);
                    WriteNr(nrConf, band.strBand, dst_sheet, i, lowMidHigh, sensorType, AntennaBottom);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns one NRData per channel of the band's layout, in column order: 3 for other bands,
        /// 7 for n77 and 5 for n78.
        /// </summary>
        private NRData[] GetNrData(int bandType, object[,] src_value, double TuneupLimit)
        {
            // Tables are indexed by bandType: 0 for other bands (3 channels), 1 for n77 (7), 2 for
            // n78 (5). Each row of powerCol and colInfo must have channelCount[bandType] entries.
            int[] channelCount = { 3, 7, 5 };
            //각대역의 ch List
            int[][] powerCol = { new int[] { 12, 60, 108 },
                                    new int[] { 12, 28, 44, 60, 76, 92, 108 },
                                    new int[] { 12, 28, 60, 76, 108 }
                                    };
            //각대역의 SCS 값
            int[][] colInfo = { new int[] { 3, 51, 99 },
                                         new int[] { 3, 19, 35, 51, 67, 83, 99 },
                                         new int[] { 3, 19, 51, 67, 99 } };
            int chInterval = 77;
            int chStart = 9;

            NRData[] lowMidHigh = new NRData[channelCount[bandType]];
            // Every slot is filled first, so a channel with no max row (maxRow < 0) still returns
            // an NRData with default values instead of null.
            for (int i = 0; i < channelCount[bandType]; i++) lowMidHigh[i] = new NRData();

            for (int i = 0; i < channelCount[bandType]; ++i)
            {
                // Each powerCol entry is the channel's measured-power column and equals its
                // colInfo entry plus 9, the same offset used below for MeasuredPower; for example
                // 3 + 9 = 12.
                int maxRow = Get5GNrMaxRow(src_value, powerCol[bandType][i]);
                if (maxRow >= 0)
                {
                    // The sheet repeats in 77-row blocks starting at row 9. For maxRow = 100,
                    // blockIdx = 91 / 77 = 1 and blockRow = 86, the block's first row.
                    int blockIdx = (maxRow - chStart) / chInterval;
                    int blockRow = (blockIdx * chInterval) + chStart;
                    int waveformRow = 0;

                    // Within a block, rows up to 39 below blockRow read the waveform from blockRow
                    // and later rows from blockRow + 40. For maxRow = 100 this gives waveformRow =
                    // 86; for maxRow = 130 it gives waveformRow = 126.
                    if (maxRow - blockRow <= 39)
                        waveformRow = blockRow;
                    else
                        waveformRow = blockRow + 40;

                    // Fields are read at fixed offsets from firstCol: +1 channel, +2 frequency, +3
                    // bandwidth, +4 waveform, +5 modulation, +7 RB size, +8 RB offset, +9 power.
                    // For n77's third channel firstCol is 35, so power comes from column 44.
                    int firstCol = colInfo[bandType][i];
                    // src_value comes from Range.Value and is 1-based, so maxRow, blockRow and
                    // waveformRow are sheet row numbers. Waveform, BandWidth, Modulation and SCS
                    // cells must be non-empty; empty numeric cells become 0.
                    lowMidHigh[i].Waveform = src_value[waveformRow, firstCol + 4].ToString();
                    // Channel, bandwidth, frequency and SCS come from the block's first row.
                    // Power, modulation and RB values come from the maximum-power row itself.
                    lowMidHigh[i].Channel = src_value[blockRow, firstCol + 1] == null ? 0 : double.Parse(src_value[blockRow, firstCol + 1].ToString());
                    lowMidHigh[i].BandWidth = src_value[blockRow, firstCol + 3].ToString();
                    lowMidHigh[i].Frequency = src_value[blockRow, firstCol + 2] == null ? 0 : double.Parse(src_value[blockRow, firstCol + 2].ToString());
                    lowMidHigh[i].MeasuredPower = src_value[maxRow, firstCol + 9] == null ? 0 : double.Parse(src_value[maxRow, firstCol + 9].ToString());
                    lowMidHigh[i].Modulation = src_value[maxRow, firstCol + 5].ToString();
                    lowMidHigh[i].RB_Offset = src_value[maxRow, firstCol + 8] == null ? 0 : int.Parse(src_value[maxRow, firstCol + 8].ToString());
                    lowMidHigh[i].RB_Size = src_value[maxRow, firstCol + 7] == null ? 0 : int.Parse(src_value[maxRow, firstCol + 7].ToString());
                    lowMidHigh[i].SCS = src_value[blockRow, firstCol].ToString();
                    // Every channel that has a max row gets the same tune-up limit. Channels
                    // without one keep the NRData defaults.
                    lowMidHigh[i].TuneUp_Limit = TuneupLimit;
                }
            }

            return lowMidHigh;
        }

        /// <summary>
        /// Writes one channel's values into row iobj of objData, in columns 0 to 8 with the tune-up
        /// limit at 10. Column 9 is left as it was, and objData needs at least 11 columns.
        /// </summary>
        private void CopyNrHeadToObject(int ichn, NRData[] lowMidHigh, int iobj, ref object[,] objData)
        {
            objData[iobj, 0] = lowMidHigh[ichn].Waveform;
            objData[iobj, 1] = lowMidHigh[ichn].Modulation;
            objData[iobj, 2] = lowMidHigh[ichn].SCS;
            objData[iobj, 3] = lowMidHigh[ichn].BandWidth;
            objData[iobj, 4] = lowMidHigh[ichn].Frequency;
            objData[iobj, 5] = lowMidHigh[ichn].Channel;
            objData[iobj, 6] = lowMidHigh[ichn].RB_Size;
            objData[iobj, 7] = lowMidHigh[ichn].RB_Offset;
            objData[iobj, 8] = lowMidHigh[ichn].MeasuredPower;
            objData[iobj, 10] = lowMidHigh[ichn].TuneUp_Limit;
        }

        /// <summary>
        /// Writes the same fields as CopyNrHeadToObject, but with power at column 9 and the tune-up
        /// limit at 11. Columns 8 and 10 are left unchanged, and objData needs at least 12 columns.
        /// </summary>
        private void CopyNrBodyToObject(int ichn, NRData[] lowMidHigh, int iobj, ref object[,] objData)
        {
            objData[iobj, 0] = lowMidHigh[ichn].Waveform;
            objData[iobj, 1] = lowMidHigh[ichn].Modulation;
            objData[iobj, 2] = lowMidHigh[ichn].SCS;
            objData[iobj, 3] = lowMidHigh[ichn].BandWidth;
            objData[iobj, 4] = lowMidHigh[ichn].Frequency;
            objData[iobj, 5] = lowMidHigh[ichn].Channel;
            objData[iobj, 6] = lowMidHigh[ichn].RB_Size;
            objData[iobj, 7] = lowMidHigh[ichn].RB_Offset;
            objData[iobj, 9] = lowMidHigh[ichn].MeasuredPower;
            objData[iobj, 11] = lowMidHigh[ichn].TuneUp_Limit;
        }
    }
}
