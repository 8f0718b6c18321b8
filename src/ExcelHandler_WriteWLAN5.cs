/*
 * Writes one band/antenna block of a WLAN5 result worksheet through Excel interop. The low, mid
 * and high entries of lowMidHigh become rows in an optional head section and in the body section
 * for the given sensor. Each tune-up power cell turns red when it differs from the configured
 * target plus wlanConf.upperlimit. An empty Mode on the mid entry selects a single-row layout;
 * otherwise mid is written first, then low, then high when its Mode is set. Column H of the body
 * is filled with distances after the rows are written, and the method ends by hiding the spare
 * rows of the block.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Reflection;

using System.Drawing;
using System.Reflection.Emit;
using System.Windows.Media;
using Excel = Microsoft.Office.Interop.Excel;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        /// <summary>
        /// lowMidHigh must hold at least three entries (0 low, 1 mid, 2 high), because indexes 1
        /// and 2 are read on every path. band_idx, ant_idx and sensorType index both the row layout
        /// and the configuration arrays.
        /// </summary>
        void WriteWLAN5(WLAN_Conf wlanConf, Excel._Worksheet dst_sheet, int band_idx, int ant_idx, WLANData[] lowMidHigh, SENSOR_TYPE sensorType)
        {
            // Each band holds three antenna blocks, each bandOffset rows tall, so the block number
            // is band_idx * 3 + ant_idx. For example, band_idx 1 and ant_idx 2 give block 5, a
            // head row 5 * bandOffset rows below Head.headRow.
            int headRow = (band_idx * 3 + ant_idx) * WLANWorksheet.bandOffset + WLANWorksheet.Head.headRow;
            // The body uses the same block offset but starts at the row configured for this sensor
            // type, so each sensor type has its own body section inside the block.
            int bodyRow = (band_idx * 3 + ant_idx) * WLANWorksheet.bandOffset + WLANWorksheet.Body.Row[(int)sensorType];
            // Only compared after a recognised mode has set it from the configuration.
            double targetPw = 0;
            // Runs before any cell is touched; nothing it returns is used here.
            CheckTargetPowerValue(band_idx, ant_idx, lowMidHigh, sensorType, wlanConf);

            int mode;
            // bHead decides whether the head section gets rows and red marks at all, while the
            // body is written in every case.
            bool bHead = wlanConf.SensorList[(int)sensorType].bHead;
            // Ten columns match B..K of a body row and nine match B..J of a head row. Three rows
            // allow mid, low and high, and a range with fewer rows takes only the top rows of the
            // array.
            object[,] objData = new object[3, 10];
            object[,] objData_H = new object[3, 9];
            Excel.Range excelRange = null;
            int ch;

            // The test compares against the empty string, so a null Mode on the mid entry takes
            // the multi-row branch.
            if (lowMidHigh[1].Mode == "")   // only one power value. e.g) 1.2.3.4 ADG.
            {
                ch = 0;
                if (bHead)
                {
                    objData_H[0, 0] = lowMidHigh[ch].Mode;
                    objData_H[0, 1] = lowMidHigh[ch].Tone;
                    objData_H[0, 2] = lowMidHigh[ch].RU;
                    objData_H[0, 3] = lowMidHigh[ch].DataRate;
                    objData_H[0, 4] = lowMidHigh[ch].Frequency;
                    objData_H[0, 5] = lowMidHigh[ch].Channel;
                    objData_H[0, 6] = lowMidHigh[ch].avePower;
                    objData_H[0, 8] = lowMidHigh[ch].tuneupPower;
                    objData_H[0, 7] = dst_sheet.Cells[headRow, "I"].Formula;

                    excelRange = dst_sheet.Range[$"B{headRow}", $"J{headRow}"];
                    excelRange.set_Value(Missing.Value, objData_H);
                    excelRange.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Black);
                }
                // 27 is 3 × 9, every element, so no value from this row reaches a later write.
                Array.Clear(objData_H, 0, 27);

                // The body layout differs from the head. Index 6 (column H) stays null and is
                // filled with a distance below. Average power moves to I, the kept formula to J
                // and tune-up power to K.
                objData[0, 0] = lowMidHigh[ch].Mode;
                objData[0, 1] = lowMidHigh[ch].Tone;
                objData[0, 2] = lowMidHigh[ch].RU;
                objData[0, 3] = lowMidHigh[ch].DataRate;
                objData[0, 4] = lowMidHigh[ch].Frequency;
                objData[0, 5] = lowMidHigh[ch].Channel;
                objData[0, 7] = lowMidHigh[ch].avePower;
                objData[0, 9] = lowMidHigh[ch].tuneupPower;
                objData[0, 8] = dst_sheet.Cells[bodyRow, "J"].Formula;

                // This write blanks column H, which is why every distance write comes after it.
                excelRange = dst_sheet.Range[$"B{bodyRow}", $"K{bodyRow}"];
                excelRange.set_Value(Missing.Value, objData);
                excelRange.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Black);

                if (sensorType == SENSOR_TYPE.BASIC)   // Screen antenna
                {
                    if (wlanConf.SensorList[(int)SENSOR_TYPE.GRIP_SENSOR].bActive)  // Screen & Grip antenna.
                    {
                        // Eighteen rows cover six three-row groups in H from bodyRow to bodyRow +
                        // 17. The array's second column lies outside the one-column range and is
                        // not written.
                        object[,] objGripDist = new object[18, 2];
                        for (int i = 0; i < 6; i++)
                        {
                            // Six grip distances go in, one per group of three rows, each one less
                            // than configured. For example, a GripDistance of 10 at i = 2 writes 9
                            // to row bodyRow + 6. The other rows of each group are written
                            // empty. GripDistance must hold at least six values.
                            objGripDist[i * 3, 0] = (wlanConf.GripDistance[i] - 1);
                        }
                        excelRange = dst_sheet.Range[$"H{bodyRow}", $"H{bodyRow + 17}"];
                        excelRange.set_Value(Missing.Value, objGripDist);
                    }
                    else // Scree only
                    {
                        // Only the first of three rows gets the distance; the other two are
                        // written empty, clearing older values there.
                        object[,] objScreenDist = new object[3, 2];
                        objScreenDist[0, 0] = lowMidHigh[0].Distance;
                        excelRange = dst_sheet.Range[$"H{bodyRow}", $"H{bodyRow + 2}"];
                        excelRange.set_Value(Missing.Value, objScreenDist);
                    }
                }
                else  // Grip antennna.
                {
                    // Same as the screen-only case: the low entry's Distance goes in the first
                    // row.
                    object[,] objScreenDist = new object[3, 2];
                    objScreenDist[0, 0] = lowMidHigh[0].Distance;
                    excelRange = dst_sheet.Range[$"H{bodyRow}", $"H{bodyRow + 2}"];
                    excelRange.set_Value(Missing.Value, objScreenDist);
                }

                // A result of -1 skips the target check, leaving the tune-up cells black from the
                // writes above.
                mode = GetWlan5Mode(lowMidHigh[0].Mode);
                if (mode != -1)
                {
                    // Modes below 7, or any mode whose tone is "SU", take the per-band low target
                    // from TargetPwList. Higher modes use the per-tone table at row mode - 7; for
                    // example, mode 8 with a non-SU tone reads row 1 of axPwTones5 at that tone's
                    // column.
                    if (mode < 7 || lowMidHigh[0].Tone == "SU")
                        targetPw = wlanConf.SensorList[(int)sensorType].Wlan5_ANTs[ant_idx].TargetPwList[band_idx, mode].low + wlanConf.upperlimit;
                    else
                    {
                        int toneIdx = GetWlanToneIdx(lowMidHigh[0].Tone);
                        targetPw = wlanConf.SensorList[(int)sensorType].Wlan5_ANTs[ant_idx].axPwTones5[mode - 7, toneIdx] + wlanConf.upperlimit;
                    }

                    // This is an exact double comparison, so any difference, even from rounding,
                    // marks the tune-up limit cell red in the body, and in the head when there is
                    // one.
                    if (targetPw != lowMidHigh[0].tuneupPower)
                    {
                        if (bHead)
                            dst_sheet.Cells[headRow, WLANWorksheet.Head.TuneupLimit].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                        dst_sheet.Cells[bodyRow, WLANWorksheet.Body.TuneupLimit].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                    }
                }
            }
            else
            {
                // The mid entry fills the first row of each section.
                ch = 1;
                Array.Clear(objData_H, 0, 27);
                if (bHead)
                {
                    objData_H[0, 0] = lowMidHigh[ch].Mode;
                    objData_H[0, 1] = lowMidHigh[ch].Tone;
                    objData_H[0, 2] = lowMidHigh[ch].RU;
                    objData_H[0, 3] = lowMidHigh[ch].DataRate;
                    objData_H[0, 4] = lowMidHigh[ch].Frequency;
                    objData_H[0, 5] = lowMidHigh[ch].Channel;
                    objData_H[0, 6] = lowMidHigh[ch].avePower;
                    objData_H[0, 8] = lowMidHigh[ch].tuneupPower;

                    // The low entry fills the second row, directly under mid.
                    ch = 0;     // low ch.
                    objData_H[1, 0] = lowMidHigh[ch].Mode;
                    objData_H[1, 1] = lowMidHigh[ch].Tone;
                    objData_H[1, 2] = lowMidHigh[ch].RU;
                    objData_H[1, 3] = lowMidHigh[ch].DataRate;
                    objData_H[1, 4] = lowMidHigh[ch].Frequency;
                    objData_H[1, 5] = lowMidHigh[ch].Channel;
                    objData_H[1, 6] = lowMidHigh[ch].avePower;
                    objData_H[1, 8] = lowMidHigh[ch].tuneupPower;
                    // Both formulas are read before the two-row write replaces B..J on both rows.
                    objData_H[0, 7] = dst_sheet.Cells[headRow, "I"].Formula;
                    objData_H[1, 7] = dst_sheet.Cells[headRow + 1, "I"].Formula;

                    // A two-row range takes only the first two array rows; row three stays null
                    // and is not written.
                    excelRange = dst_sheet.Range[$"B{headRow}", $"J{headRow + 1}"];
                    excelRange.set_Value(Missing.Value, objData_H);
                    excelRange.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Black);
                }
                // 30 is 3 × 10, every element of the body array.
                Array.Clear(objData, 0, 30);
                // Write Data
                ch = 1;     // mid ch.
                objData[0, 0] = lowMidHigh[ch].Mode;
                objData[0, 1] = lowMidHigh[ch].Tone;
                objData[0, 2] = lowMidHigh[ch].RU;
                objData[0, 3] = lowMidHigh[ch].DataRate;
                objData[0, 4] = lowMidHigh[ch].Frequency;
                objData[0, 5] = lowMidHigh[ch].Channel;
                objData[0, 7] = lowMidHigh[ch].avePower;
                objData[0, 9] = lowMidHigh[ch].tuneupPower;
                ch = 0;
                objData[1, 0] = lowMidHigh[ch].Mode;
                objData[1, 1] = lowMidHigh[ch].Tone;
                objData[1, 2] = lowMidHigh[ch].RU;
                objData[1, 3] = lowMidHigh[ch].DataRate;
                objData[1, 4] = lowMidHigh[ch].Frequency;
                objData[1, 5] = lowMidHigh[ch].Channel;
                objData[1, 7] = lowMidHigh[ch].avePower;
                objData[1, 9] = lowMidHigh[ch].tuneupPower;
                objData[0, 8] = dst_sheet.Cells[bodyRow, "J"].Formula;
                objData[1, 8] = dst_sheet.Cells[bodyRow + 1, "J"].Formula;

                excelRange = dst_sheet.Range[$"B{bodyRow}", $"K{bodyRow + 1}"];
                excelRange.set_Value(Missing.Value, objData);
                excelRange.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Black);

                ch = 1;
                // The mid check reads the .mid target and marks the first row of head and body.
                mode = GetWlan5Mode(lowMidHigh[ch].Mode);
                if (mode != -1)
                {
                    if (mode < 7 || lowMidHigh[1].Tone == "SU")
                        targetPw = wlanConf.SensorList[(int)sensorType].Wlan5_ANTs[ant_idx].TargetPwList[band_idx, mode].mid + wlanConf.upperlimit;
                    else
                    {
                        int toneIdx = GetWlanToneIdx(lowMidHigh[1].Tone);
                        targetPw = wlanConf.SensorList[(int)sensorType].Wlan5_ANTs[ant_idx].axPwTones5[mode - 7, toneIdx] + wlanConf.upperlimit;
                    }

                    if (targetPw != lowMidHigh[ch].tuneupPower)
                    {
                        if (bHead)
                            dst_sheet.Cells[headRow, WLANWorksheet.Head.TuneupLimit].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                        dst_sheet.Cells[bodyRow, WLANWorksheet.Body.TuneupLimit].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                    }
                }
                ch = 0;
                // The low check reads the .low target and marks the second row, headRow + 1 and
                // bodyRow + 1.
                mode = GetWlan5Mode(lowMidHigh[ch].Mode);
                if (mode != -1)
                {
                    if (mode < 7 || lowMidHigh[1].Tone == "SU")
                        targetPw = wlanConf.SensorList[(int)sensorType].Wlan5_ANTs[ant_idx].TargetPwList[band_idx, mode].low + wlanConf.upperlimit;
                    else
                    {
                        int toneIdx = GetWlanToneIdx(lowMidHigh[1].Tone);
                        targetPw = wlanConf.SensorList[(int)sensorType].Wlan5_ANTs[ant_idx].axPwTones5[mode - 7, toneIdx] + wlanConf.upperlimit;
                    }

                    if (targetPw != lowMidHigh[ch].tuneupPower)
                    {
                        if (bHead)
                            dst_sheet.Cells[headRow + 1, WLANWorksheet.Head.TuneupLimit].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                        dst_sheet.Cells[bodyRow + 1, WLANWorksheet.Body.TuneupLimit].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                    }
                }

                // The third row (rowOffset 2) is written only when the high entry has a Mode;
                // otherwise that row keeps whatever the sheet held.
                if (lowMidHigh[2].Mode != "")       // High Band Antenna Check
                {
                    Array.Clear(objData_H, 0, 27);
                    ch = 2;
                    int rowOffset = 2;

                    if (bHead)
                    {
                        objData_H[0, 0] = lowMidHigh[ch].Mode;
                        objData_H[0, 1] = lowMidHigh[ch].Tone;
                        objData_H[0, 2] = lowMidHigh[ch].RU;
                        objData_H[0, 3] = lowMidHigh[ch].DataRate;
                        objData_H[0, 4] = lowMidHigh[ch].Frequency;
                        objData_H[0, 5] = lowMidHigh[ch].Channel;
                        objData_H[0, 6] = lowMidHigh[ch].avePower;
                        objData_H[0, 8] = lowMidHigh[ch].tuneupPower;
                        objData_H[0, 7] = dst_sheet.Cells[headRow + rowOffset, "I"].Formula;

                        excelRange = dst_sheet.Range[$"B{headRow + rowOffset}", $"J{headRow + rowOffset}"];
                        excelRange.set_Value(Missing.Value, objData_H);
                        excelRange.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Black);
                    }
                    Array.Clear(objData, 0, 30);

                    // Write Data
                    ch = 2;
                    objData[0, 0] = lowMidHigh[ch].Mode;
                    objData[0, 1] = lowMidHigh[ch].Tone;
                    objData[0, 2] = lowMidHigh[ch].RU;
                    objData[0, 3] = lowMidHigh[ch].DataRate;
                    objData[0, 4] = lowMidHigh[ch].Frequency;
                    objData[0, 5] = lowMidHigh[ch].Channel;
                    objData[0, 7] = lowMidHigh[ch].avePower;
                    objData[0, 9] = lowMidHigh[ch].tuneupPower;
                    objData[0, 8] = dst_sheet.Cells[bodyRow + rowOffset, "J"].Formula;

                    excelRange = dst_sheet.Range[$"B{bodyRow + rowOffset}", $"K{bodyRow + rowOffset}"];
                    excelRange.set_Value(Missing.Value, objData);
                    excelRange.Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Black);

                    // The high check reads the .high target and marks the third row of each
                    // section.
                    mode = GetWlan5Mode(lowMidHigh[ch].Mode);
                    if (mode != -1)
                    {
                        if (mode < 7 || lowMidHigh[1].Tone == "SU")
                            targetPw = wlanConf.SensorList[(int)sensorType].Wlan5_ANTs[ant_idx].TargetPwList[band_idx, mode].high + wlanConf.upperlimit;
                        else
                        {
                            int toneIdx = GetWlanToneIdx(lowMidHigh[1].Tone);
                            targetPw = wlanConf.SensorList[(int)sensorType].Wlan5_ANTs[ant_idx].axPwTones5[mode - 7, toneIdx] + wlanConf.upperlimit;
                        }

                        if (targetPw != lowMidHigh[ch].tuneupPower)
                        {
                            if (bHead)
                                dst_sheet.Cells[headRow + 2, WLANWorksheet.Head.TuneupLimit].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                            dst_sheet.Cells[bodyRow + 2, WLANWorksheet.Body.TuneupLimit].Font.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red);
                        }
                    }
                }

                // Distance Data
                if (sensorType == SENSOR_TYPE.BASIC)   // Screen antenna
                {
                    if (wlanConf.SensorList[(int)SENSOR_TYPE.GRIP_SENSOR].bActive)  // Screen & Grip antenna.
                    {
                        // Each of the six groups gets its distance, GripDistance[i] - 1, in the
                        // first two rows, and in the third only when a high entry exists. This
                        // matches the rows written above.
                        object[,] objArr = new object[18, 2];
                        for (int i = 0; i < 6; i++)
                        {
                            objArr[i * 3, 0] = (wlanConf.GripDistance[i] - 1);
                            objArr[i * 3 + 1, 0] = (wlanConf.GripDistance[i] - 1);
                            if (lowMidHigh[2].Mode != "")
                                objArr[i * 3 + 2, 0] = (wlanConf.GripDistance[i] - 1);
                        }
                        excelRange = dst_sheet.Range[$"H{bodyRow}", $"H{bodyRow + 17}"];
                        excelRange.set_Value(Missing.Value, objArr);
                    }
                    else // Scree only
                    {
                        // Every filled row uses the low entry's Distance; row three is left empty
                        // when there is no high entry.
                        object[,] objScreenDist = new object[3, 2];
                        objScreenDist[0, 0] = lowMidHigh[0].Distance;
                        objScreenDist[1, 0] = lowMidHigh[0].Distance;
                        if (lowMidHigh[2].Mode != "")
                            objScreenDist[2, 0] = lowMidHigh[0].Distance;
                        excelRange = dst_sheet.Range[$"H{bodyRow}", $"H{bodyRow + 2}"];
                        excelRange.set_Value(Missing.Value, objScreenDist);
                    }
                }
                else  // Grip antennna.
                {
                    // Grip antennas use the low entry's Distance the same way the screen-only case
                    // does, never the grip distance list.
                    object[,] objScreenDist = new object[3, 2];
                    objScreenDist[0, 0] = lowMidHigh[0].Distance;
                    objScreenDist[1, 0] = lowMidHigh[0].Distance;
                    if (lowMidHigh[2].Mode != "")
                        objScreenDist[2, 0] = lowMidHigh[0].Distance;
                    excelRange = dst_sheet.Range[$"H{bodyRow}", $"H{bodyRow + 2}"];
                    excelRange.set_Value(Missing.Value, objScreenDist);
                }
            }

            string rowID_from, rowID_to;
            // Resetting to null makes the loops below start a new union instead of extending the
            // last range written.
            excelRange = null;
            // With AntennaBottom at or below 25, rows 2 and 3 of four three-row head groups are
            // hidden; above 25, rows 2 to 6 of two six-row groups. For headRow 10 that is rows
            // 11-12, 14-15, 17-18 and 20-21, versus rows 11-15 and 17-21.
            if (wlanConf.AntennaBottom <= 25)
            {
                for (ch = 0; ch < 4; ch++)
                {
                    rowID_from = $"A{headRow + ch * 3 + 1}";
                    rowID_to = $"A{headRow + ch * 3 + 2}";
                    if (excelRange == null)
                        excelRange = dst_sheet.Range[rowID_from, rowID_to].EntireRow;
                    else
                        excelRange = xApp.Union(excelRange, dst_sheet.Range[rowID_from, rowID_to].EntireRow);
                }
            }
            else
            {
                for (ch = 0; ch < 2; ch++)
                {
                    rowID_from = $"A{headRow + ch * 6 + 1}";
                    rowID_to = $"A{headRow + ch * 6 + 5}";
                    if (excelRange == null)
                        excelRange = dst_sheet.Range[rowID_from, rowID_to].EntireRow;
                    else
                        excelRange = xApp.Union(excelRange, dst_sheet.Range[rowID_from, rowID_to].EntireRow);
                }
            }
            // Both head loops run at least once, so excelRange is already set before this Union.
            // The body loop collects rows 2 and 3 of six groups, bodyRow + 1..2 through bodyRow +
            // 16..17, the same span the grip distances use.
            for (ch = 0; ch < 6; ch++)
            {
                rowID_from = $"A{bodyRow + ch * 3 + 1}";
                rowID_to = $"A{bodyRow + ch * 3 + 2}";
                excelRange = xApp.Union(excelRange, dst_sheet.Range[rowID_from, rowID_to].EntireRow);
            }
            // A single Hidden assignment on the union hides every collected row at once, including
            // rows that received channel data or distances above.
            excelRange.EntireRow.Hidden = true;
        }
    }
}
