/*
 * Writes one antenna's three WLAN result rows for one sensor type into a worksheet band: an
 * optional head block, the body block, then the distance column H. Row positions come from ant_idx
 * times WLANWorksheet.bandOffset plus fixed head and body start rows. After writing, it recomputes
 * each row's expected tune-up value from wlanConf and turns that row's tune-up cell red when the
 * written value differs. Last, it collects rows to hide with xApp.Union and hides them all in one
 * call.
 */
using System;
using System.Linq;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;
using System.Drawing;
using System.Windows.Controls;
using System.Data.OleDb;

namespace IXTEVIO
{
    internal partial class ExcelHandler
    {
        #region private Method
        /// <summary>
        /// lowMidHigh needs at least three entries. Index 0 is checked against the low target,
        /// index 1 against mid and index 2 against high.
        /// </summary>
        private void WriteWLAN24(WLAN_Conf wlanConf, Excel._Worksheet dst_sheet, int ant_idx, WLANData[] lowMidHigh, 
            SENSOR_TYPE sensorType)
        {
            // Sheet row i holds lowMidHigh[idxes[i]], so the mid entry goes on the first row, low
            // on the second and high on the third. The red marking below uses the same row
            // mapping.
            int[] idxes = { 1, 0, 2 };
            // For example, if bandOffset were 40 and Head.headRow 5, ant_idx 2 would start its
            // head block at row 85.
            int headRow = ant_idx * WLANWorksheet.bandOffset + WLANWorksheet.Head.headRow;
            int bodyRow = ant_idx * WLANWorksheet.bandOffset + WLANWorksheet.Body.Row[(int)sensorType];
            Excel.Range rng = null;
            bool bHead = wlanConf.SensorList[(int)sensorType].bHead;
            if (bHead)
            {
                object[,] values2 = new object[3, 9];
                for (int i = 0; i < 3; i++)
                {
                    values2[i, 0] = lowMidHigh[idxes[i]].Mode;
                    values2[i, 1] = lowMidHigh[idxes[i]].Tone;
                    values2[i, 2] = lowMidHigh[idxes[i]].RU;
                    values2[i, 3] = lowMidHigh[idxes[i]].DataRate;
                    values2[i, 4] = lowMidHigh[idxes[i]].Frequency;
                    values2[i, 5] = lowMidHigh[idxes[i]].Channel;
                    values2[i, 6] = lowMidHigh[idxes[i]].avePower;
                    // Column I's current formula is read and written back in the same array, so
                    // the bulk write over B to J keeps the formula instead of replacing it with a
                    // plain value.
                    values2[i, 7] = dst_sheet.Cells[headRow + i, "I"].Formula;
                    values2[i, 8] = lowMidHigh[idxes[i]].tuneupPower;
                }
                // This is a 3 x 9 block, B to J, over rows headRow to headRow + 2.
                rng = dst_sheet.Range[String.Format("B{0}", headRow), String.Format("J{0}", headRow + 2)];
                rng.Value = values2;
                rng.Font.Color = ColorTranslator.ToOle(Color.Black);
            }
            //Body Part
            object[,] values = new object[3, 10];
            for (int i = 0; i < 3; i++)
            {
                values[i, 0] = lowMidHigh[idxes[i]].Mode;
                values[i, 1] = lowMidHigh[idxes[i]].Tone;
                values[i, 2] = lowMidHigh[idxes[i]].RU;
                values[i, 3] = lowMidHigh[idxes[i]].DataRate;
                values[i, 4] = lowMidHigh[idxes[i]].Frequency;
                values[i, 5] = lowMidHigh[idxes[i]].Channel;
                values[i, 7] = lowMidHigh[idxes[i]].avePower;
                values[i, 8] = dst_sheet.Cells[bodyRow + i, "J"].Formula;
                values[i, 9] = lowMidHigh[idxes[i]].tuneupPower;
            }
            rng = dst_sheet.Range[String.Format("B{0}", bodyRow), String.Format("K{0}", bodyRow + 2)];
            rng.Value = values;
            rng.Font.Color = ColorTranslator.ToOle(Color.Black);

            if (sensorType == SENSOR_TYPE.BASIC)
            {
                // With the grip sensor active, GripDistance[d] - 1 goes into column H for six
                // 3-row groups starting at bodyRow, so GripDistance needs six entries. For
                // example, GripDistance[2] = 10 puts 9 into rows bodyRow+6 to bodyRow+8.
                if (wlanConf.SensorList[(int)SENSOR_TYPE.GRIP_SENSOR].bActive)
                {
                    object[,] gdColumn = new object[3, 2];
                    for (int d = 0; d < 6; d++)
                    {
                        gdColumn[0, 0] = wlanConf.GripDistance[d] - 1;
                        gdColumn[1, 0] = wlanConf.GripDistance[d] - 1;
                        gdColumn[2, 0] = wlanConf.GripDistance[d] - 1;
                        rng = dst_sheet.Range[String.Format("H{0}", bodyRow + d * 3), String.Format("H{0}", bodyRow + d * 3 + 2)];
                        rng.Value = gdColumn;
                    }
                }
                else
                {
                    // Without an active grip sensor, only the three rows just written get a
                    // distance, taken from the low entry, lowMidHigh[0].
                    object[,] HColumn = new object[3, 1];
                    HColumn[0, 0] = lowMidHigh[0].Distance;
                    HColumn[1, 0] = lowMidHigh[0].Distance;
                    HColumn[2, 0] = lowMidHigh[0].Distance;

                    rng = dst_sheet.Range[String.Format("H{0}", bodyRow), String.Format("H{0}", bodyRow + 2)];
                    rng.Value = HColumn;
                }
            }
            else
            {
                // Non-BASIC sensor types fill H the same way, from lowMidHigh[0].Distance for the
                // three written rows.
                object[,] HColumn = new object[3, 1];
                HColumn[0, 0] = lowMidHigh[0].Distance;
                HColumn[1, 0] = lowMidHigh[0].Distance;
                HColumn[2, 0] = lowMidHigh[0].Distance;

                rng = dst_sheet.Range[String.Format("H{0}", bodyRow), String.Format("H{0}", bodyRow + 2)];
                rng.Value = HColumn;
            }

            // This block checks the mid entry. A mode of -1 skips the check and leaves the cell
            // black. Modes below 4, or the tone "SU", take the expected value from
            // TargetPwList[mode]; other modes take it from axPwTones at the tone index. Both add
            // upperlimit, so a target of 17 with upperlimit 1.5 expects 18.5.
            int mode = GetWlan24Mode(lowMidHigh[1].Mode);
            double tuneuppower;
            if (mode != -1)
            {
                if (mode < 4 || lowMidHigh[1].Tone == "SU")
                {
                    tuneuppower = wlanConf.SensorList[(int)sensorType].Wlan24_ANTs[ant_idx].TargetPwList[mode].mid + wlanConf.upperlimit;
                }
                else
                {
                    int toneidx = GetWlanToneIdx(lowMidHigh[1].Tone);
                    tuneuppower = wlanConf.SensorList[(int)sensorType].Wlan24_ANTs[ant_idx].axPwTones[toneidx] + wlanConf.upperlimit;
                }
                // This is an exact double comparison, so any difference marks the cell red. Red
                // from an earlier run was reset to black when the rows were written.
                if (tuneuppower != lowMidHigh[1].tuneupPower)
                {
                    if (bHead)
                        dst_sheet.Cells[headRow, WLANWorksheet.Head.TuneupLimit].Font.Color = ColorTranslator.ToOle(Color.Red);
                    dst_sheet.Cells[bodyRow, WLANWorksheet.Body.TuneupLimit].Font.Color = ColorTranslator.ToOle(Color.Red);
                }
            }

            // This block checks the low entry on the second row (offset 1) against the .low
            // target. The SU test and the tone index still read the mid entry's Tone.
            mode = GetWlan24Mode(lowMidHigh[0].Mode);
            if (mode != -1)
            {
                if (mode < 4 || lowMidHigh[1].Tone == "SU")
                {
                    tuneuppower = wlanConf.SensorList[(int)sensorType].Wlan24_ANTs[ant_idx].TargetPwList[mode].low + wlanConf.upperlimit;
                }
                else
                {
                    int toneidx = GetWlanToneIdx(lowMidHigh[1].Tone);
                    tuneuppower = wlanConf.SensorList[(int)sensorType].Wlan24_ANTs[ant_idx].axPwTones[toneidx] + wlanConf.upperlimit;
                }

                if (tuneuppower != lowMidHigh[0].tuneupPower)
                {
                    if (bHead)
                        dst_sheet.Cells[headRow + 1, WLANWorksheet.Head.TuneupLimit].Font.Color = ColorTranslator.ToOle(Color.Red);
                    dst_sheet.Cells[bodyRow + 1, WLANWorksheet.Body.TuneupLimit].Font.Color = ColorTranslator.ToOle(Color.Red);
                }
            }

            // This block checks the high entry on the third row (offset 2) against the .high
            // target, again using the mid entry's Tone.
            mode = GetWlan24Mode(lowMidHigh[2].Mode);
            if (mode != -1)
            {
                if (mode < 4 || lowMidHigh[1].Tone == "SU")
                {
                    tuneuppower = wlanConf.SensorList[(int)sensorType].Wlan24_ANTs[ant_idx].TargetPwList[mode].high + wlanConf.upperlimit;
                }
                else
                {
                    int toneidx = GetWlanToneIdx(lowMidHigh[1].Tone);
                    tuneuppower = wlanConf.SensorList[(int)sensorType].Wlan24_ANTs[ant_idx].axPwTones[toneidx] + wlanConf.upperlimit;
                }

                if (tuneuppower != lowMidHigh[2].tuneupPower)
                {
                    if (bHead)
                        dst_sheet.Cells[headRow + 2, WLANWorksheet.Head.TuneupLimit].Font.Color = ColorTranslator.ToOle(Color.Red);
                    dst_sheet.Cells[bodyRow + 2, WLANWorksheet.Body.TuneupLimit].Font.Color = ColorTranslator.ToOle(Color.Red);
                }
            }

            Excel.Range hiddenRng = null;

            //Dummy Hide
            if (wlanConf.AntennaBottom <= 25)
            {
                // AntennaBottom at or below 25 hides rows 2 and 3 of four 3-row groups from
                // headRow; with headRow 10 that is rows 11–12, 14–15, 17–18 and 20–21. Either
                // branch leaves hiddenRng non-null, which the body loop's Union calls need.
                for (int i = 0; i < 4; i++)
                {
                    string start = String.Format("A{0}", headRow + i * 3 + 1);
                    string end = String.Format("A{0}", headRow + i * 3 + 2);
                    if (hiddenRng == null)
                        hiddenRng = dst_sheet.Range[start, end].EntireRow;
                    else
                        hiddenRng = xApp.Union(hiddenRng, dst_sheet.Range[start, end].EntireRow);
                }
            }
            else
            {
                // Otherwise rows 2 to 6 of two 6-row groups are hidden; with headRow 10 that is
                // rows 11–15 and 17–21.
                for (int i = 0; i < 2; i++)
                {
                    string start = String.Format("A{0}", headRow + i * 6 + 1);
                    string end = String.Format("A{0}", headRow + i * 6 + 5);
                    if (hiddenRng == null)
                        hiddenRng = dst_sheet.Range[start, end].EntireRow;
                    else
                        hiddenRng = xApp.Union(hiddenRng, dst_sheet.Range[start, end].EntireRow);
                }
            }

            // In each of the six 3-row body groups, rows 2 and 3 are hidden, so only the first
            // (mid) row stays visible. With bodyRow 50 this hides rows 51–52 through 66–67.
            for (int i = 0; i < 6; i++)
            {
                string start = String.Format("A{0}", bodyRow + i * 3 + 1);
                string end = String.Format("A{0}", bodyRow + i * 3 + 2);
                hiddenRng = xApp.Union(hiddenRng, dst_sheet.Range[start, end].EntireRow);
            }
            // The low and high rows written above, at offsets 1 and 2, are among those hidden.
            // They are hidden together in this one call instead of one call per group.
            hiddenRng.EntireRow.Hidden = true;
        }
        #endregion
    }
}
