/*
 * Copies GSM target powers from the cellular to-do list into the source power sheet, then reads
 * that sheet back to fill the report sheet for one sensor type. For each band whose bit is set in
 * cellular.selectedBand, the first loop writes the band-level target and the eight GPRS/EGPRS slot
 * targets into the band's normal row. The second loop snapshots the used range of the source sheet
 * and builds two GsmData records per visible band: one in plain GSM mode, and one for the slot
 * mode with the highest visible power. It passes both to WriteCellular or WriteCellularBasic and
 * hides unused report rows. Any exception stops the remaining bands and is logged and shown in the
 * status bar instead of being thrown.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Office.Interop;


namespace IXTEVIO
{
    partial class ExcelHandler
    {
		public void ProcessGsmValue(Cellular cellular, Microsoft.Office.Interop.Excel._Worksheet src_sheet, Microsoft.Office.Interop.Excel._Worksheet dst_sheet, SENSOR_TYPE sensor, bool bAS = false)
        {
            // Index 0 to 3 matches the bit order of cellular.selectedBand, so bit 1 is GSM 850 and
            // bit 8 is GSM 1900; the AS table is used in its place when bAS is true.
            string[] bandName = { "GSM 850", "GSM 900", "GSM 1800", "GSM 1900" };
            string[] as_bandName = { "AS_GSM 850", "AS_GSM 900", "AS_GSM 1800", "AS_GSM 1900" };
            // Indexes 0 to 3 are GPRS slot counts and 4 to 7 are EGPRS; the same index picks the
            // second dimension of src_gsmMode and as_gsmMode and the entries of
            // GsmSrcInfo.framePowerItem and GsmSrcInfo.gsmItem, so the order must stay aligned
            // across all of them.
            string[] gsmMode = { "GPRS 1Tx", "GPRS 2Tx", "GPRS 3Tx", "GPRS 4Tx", "EGPRS 1Tx", "EGPRS 2Tx", "EGPRS 3Tx", "EGPRS 4Tx" };

            // Names looked up in targetPowerSet for each band and slot mode; the row is the band
            // index and the column is the gsmMode index.
            string[,] src_gsmMode = { {"GPRS 850 1TX", "GPRS 850 2TX", "GPRS 850 3TX", "GPRS 850 4TX","EGPRS 850 1TX", "EGPRS 850 2TX", "EGPRS 850 3TX", "EGPRS 850 4TX"},
                                      {"GPRS 900 1TX", "GPRS 900 2TX", "GPRS 900 3TX", "GPRS 900 4TX","EGPRS 900 1TX", "EGPRS 900 2TX", "EGPRS 900 3TX", "EGPRS 900 4TX"},
                                      {"GPRS 1800 1TX", "GPRS 1800 2TX", "GPRS 1800 3TX", "GPRS 1800 4TX","EGPRS 1800 1TX", "EGPRS 1800 2TX", "EGPRS 1800 3TX", "EGPRS 1800 4TX"},
                                      {"GPRS 1900 1TX", "GPRS 1900 2TX", "GPRS 1900 3TX", "GPRS 1900 4TX","EGPRS 1900 1TX", "EGPRS 1900 2TX", "EGPRS 1900 3TX", "EGPRS 1900 4TX"}
            };

            // AS counterpart of src_gsmMode, searched in the CELLULAR_BODY_GSM_AS to-do entry when
            // bAS is true.
            string[,] as_gsmMode = { {"AS_GPRS 850 1TX", "AS_GPRS 850 2TX", "AS_GPRS 850 3TX", "AS_GPRS 850 4TX","AS_EGPRS 850 1TX", "AS_EGPRS 850 2TX", "AS_EGPRS 850 3TX", "AS_EGPRS 850 4TX"},
                                     {"AS_GPRS 900 1TX", "AS_GPRS 900 2TX", "AS_GPRS 900 3TX", "AS_GPRS 900 4TX","AS_EGPRS 900 1TX", "AS_EGPRS 900 2TX", "AS_EGPRS 900 3TX", "AS_EGPRS 900 4TX"},
                                     {"AS_GPRS 1800 1TX", "AS_GPRS 1800 2TX", "AS_GPRS 1800 3TX", "AS_GPRS 1800 4TX","AS_EGPRS 1800 1TX", "AS_EGPRS 1800 2TX", "AS_EGPRS 1800 3TX", "AS_EGPRS 1800 4TX"},
                                     {"AS_GPRS 1900 1TX", "AS_GPRS 1900 2TX", "AS_GPRS 1900 3TX", "AS_GPRS 1900 4TX","AS_EGPRS 1900 1TX", "AS_EGPRS 1900 2TX", "AS_EGPRS 1900 3TX", "AS_EGPRS 1900 4TX"}
            };

            // With either sheet missing, the method writes nothing and reports nothing.
            if (src_sheet == null || dst_sheet == null)
            {
                return;
            }

            // Both records are created once and reused for every band; each band overwrites the
            // fields set below, and any field not set here keeps its earlier value.
            GsmData gsmData = new GsmData();
            GsmData maxgsmData = new GsmData();

            // write GSM peak tx power
            try
            {
                {
                    int maxColumn = 0;

                    // Example: selectedBand = 5 (binary 101) passes the bit test for band 0 (bit
                    // 1, GSM 850) and band 2 (bit 4, GSM 1800) only.
                    for (int band = 0; band < bandName.Count() ; band++)
                    {
                        int bandBit = 1 << band;
                        if ((cellular.selectedBand & bandBit) > 0)
                        {
                            mainWindow.DisplayStatus("[Cellular] Writing GSM conducted power " + bandName[band]);

                            Cellular.TargetPowers targetpowers;
                            // bAS chooses both the to-do entry and the "AS_" name table, so the
                            // two lookups stay paired.
                            if (bAS)
                                targetpowers = cellular.ToDoList[(int)SAR_TYPE.CELLULAR_BODY_GSM_AS].targetPowerSet.Find(x => x.Band == as_bandName[band]);
                            else
                                targetpowers = cellular.ToDoList[(int)SAR_TYPE.CELLULAR].targetPowerSet.Find(x => x.Band == bandName[band]);

                            // When the band has no band-level target entry, none of its slot
                            // columns are written either, and their existing cell contents stay as
                            // they are.
                            if (targetpowers != null)
                            {
                                // The band-level target goes in column E of the band's normal row,
                                // GsmSrcInfo.normalRow shifted by band * GsmSrcInfo.gsmBandOffset.
                                src_sheet.Cells[GsmSrcInfo.normalRow + band * GsmSrcInfo.gsmBandOffset, "E"] = targetpowers.TargetPower;

                                // Slot i goes into GPRS column 6 + i (F to I) and EGPRS column 10
                                // + i (J to M); for i = 2 that is the 3TX names in columns H and
                                // L.
                                for (int i = 0; i < 4; i++)
                                {
                                    int gprsColumn = (6 + i);
                                    int egprsColumn = (10 + i);
                                    if (bAS)
                                    {
                                        targetpowers = cellular.ToDoList[(int)SAR_TYPE.CELLULAR_BODY_GSM_AS].targetPowerSet.Find(x => x.Band == as_gsmMode[band, i]);
                                        // A missing slot entry leaves that cell unchanged, so any
                                        // value already there is still read later by the maximum
                                        // search.
                                        if (targetpowers != null)
                                            src_sheet.Cells[GsmSrcInfo.normalRow + band * GsmSrcInfo.gsmBandOffset, gprsColumn] = targetpowers.TargetPower;

                                        targetpowers = cellular.ToDoList[(int)SAR_TYPE.CELLULAR_BODY_GSM_AS].targetPowerSet.Find(x => x.Band == as_gsmMode[band, i + 4]);
                                        if (targetpowers != null)
                                            src_sheet.Cells[GsmSrcInfo.normalRow + band * GsmSrcInfo.gsmBandOffset, egprsColumn] = targetpowers.TargetPower;
                                    }
                                    else
                                    {
                                        targetpowers = cellular.ToDoList[(int)SAR_TYPE.CELLULAR].targetPowerSet.Find(x => x.Band == src_gsmMode[band, i]);
                                        if (targetpowers != null)
                                            src_sheet.Cells[GsmSrcInfo.normalRow + band * GsmSrcInfo.gsmBandOffset, gprsColumn] = targetpowers.TargetPower;

                                        targetpowers = cellular.ToDoList[(int)SAR_TYPE.CELLULAR].targetPowerSet.Find(x => x.Band == src_gsmMode[band, i + 4]);
                                        if (targetpowers != null)
                                            src_sheet.Cells[GsmSrcInfo.normalRow + band * GsmSrcInfo.gsmBandOffset, egprsColumn] = targetpowers.TargetPower;
                                    }
                                }
                            }
                        }
                    }

                    // The snapshot is taken after the target writes above, so it includes them;
                    // Excel returns it as a 1-based array, so values[r, 3], [r, 4] and [r, 5] are
                    // columns C, D and E of sheet row r.
                    Microsoft.Office.Interop.Excel.Range last = src_sheet.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell, Type.Missing);
                    Microsoft.Office.Interop.Excel.Range range = src_sheet.get_Range(src_sheet.get_Range("A1", Missing.Value), last);
                    object[,] values = (object[,])range.get_Value(Missing.Value);

                    // Low, mid and high data sit in rows 17, 18 and 19 of the first band's block,
                    // and each later band adds band * GsmSrcInfo.gsmBandOffset.
                    double maxpower = 0;
                    maxColumn = 0;
                    int lowRow = 17;
                    int midRow = 18;
                    int highRow = 19;

                    Cellular.TargetPowers targetlimit;

                    // Write GSM Peak Tx Power
                    for (int band = 0; band < bandName.Count(); band++)
                    {
                        int bandBit = 1 << band;
                        if ((cellular.selectedBand & bandBit) > 0)
                        {
                            Microsoft.Office.Interop.Excel.Range modeCell;
                            // A selected band whose max-limit row is hidden on the source sheet is
                            // skipped entirely, so nothing is written or hidden for it on the
                            // report sheet.
                            if (src_sheet.Cells[GsmSrcInfo.maxLimRow + band * GsmSrcInfo.gsmBandOffset, "B"].EntireRow.Hidden == false)
                            {
                                if (bAS)
                                    mainWindow.DisplayStatus("[Cellular] GSM " + sensor.ToString() + "\t" + as_bandName[band]);
                                else
                                    mainWindow.DisplayStatus("[Cellular] GSM " + sensor.ToString() + "\t" + bandName[band]);

                                gsmData.Mode = "GSM";

                                // The plain GSM record takes channel and frequency from the low
                                // row only and copies them to mid and high; only the measured
                                // power comes from each row's own column E. An empty cell gives 0,
                                // while non-numeric text makes Double.Parse throw and ends
                                // processing through the catch below.
                                gsmData.Low.Channel = (values[lowRow + band * GsmSrcInfo.gsmBandOffset, 3] != null ? Double.Parse(values[lowRow + band * GsmSrcInfo.gsmBandOffset, 3].ToString()) : 0);
                                gsmData.Mid.Channel = gsmData.Low.Channel;
                                gsmData.High.Channel = gsmData.Low.Channel;

                                gsmData.Low.Frequency = (values[lowRow + band * GsmSrcInfo.gsmBandOffset, 4] != null ? Double.Parse(values[lowRow + band * GsmSrcInfo.gsmBandOffset, 4].ToString()) : 0);
                                gsmData.Mid.Frequency = gsmData.Low.Frequency;
                                gsmData.High.Frequency = gsmData.Low.Frequency;

                                gsmData.Low.MeasuredPower = (values[lowRow + band * GsmSrcInfo.gsmBandOffset, 5] != null ? Double.Parse(values[lowRow + band * GsmSrcInfo.gsmBandOffset, 5].ToString()) : 0);
                                gsmData.Mid.MeasuredPower = (values[midRow + band * GsmSrcInfo.gsmBandOffset, 5] != null ? Double.Parse(values[midRow + band * GsmSrcInfo.gsmBandOffset, 5].ToString()) : 0);
                                gsmData.High.MeasuredPower = (values[highRow + band * GsmSrcInfo.gsmBandOffset, 5] != null ? Double.Parse(values[highRow + band * GsmSrcInfo.gsmBandOffset, 5].ToString()) : 0);

                                // The band-level target entry decides the plain record's tune-up
                                // limit; with no entry the limit is 0.
                                if (bAS)
                                    targetlimit = cellular.ToDoList[(int)SAR_TYPE.CELLULAR_BODY_GSM_AS].targetPowerSet.Find(x => x.Band == as_bandName[band]);
                                else
                                    targetlimit = cellular.ToDoList[(int)SAR_TYPE.CELLULAR].targetPowerSet.Find(x => x.Band == bandName[band]);
                                gsmData.TuneupLimit = (targetlimit == null ? 0 : GetTuneupLimit(targetlimit, sensor, cellular.upperlimit));

                                int gsm_max_num = 0;
                                int toDoIndex = 0;
                                if (bAS)
                                    toDoIndex = (int)SAR_TYPE.CELLULAR_BODY_GSM_AS;
                                if(cellular.ToDoList[toDoIndex].targetPowerSet.Find(x => x.Band.Contains("EGPRS")) != null)
                                    gsm_max_num = 8;
                                else
                                    gsm_max_num = 4;
                                // maxpower and maxColumn are reset for each band so an earlier
                                // band's maximum cannot carry over.
                                maxpower = 0;
                                maxColumn = 0;
                                // The comparison is strict and starts from 0, so ties keep the
                                // lower index and, with no visible value above 0, maxColumn stays
                                // 0 (GPRS 1Tx). Example: values 30.5, 32, 32, 31 select index 1,
                                // GPRS 2Tx.
                                for (int i = 0; i < gsm_max_num; i++)
                                {
                                    modeCell = src_sheet.Cells[GsmSrcInfo.normalRow + band * GsmSrcInfo.gsmBandOffset, GsmSrcInfo.framePowerItem[i]];
                                    // Every i uses the same row, so the hidden test gives the same
                                    // answer for all slot columns of the band.
                                    if (modeCell.EntireRow.Hidden == false)
                                    {
                                        if (modeCell.Value2 > maxpower)
                                        {
                                            maxpower = modeCell.Value2;
                                            maxColumn = i;
                                        }
                                    }
                                }

                                // The winning slot mode's own target entry sets the max record's
                                // tune-up limit, and this targetlimit is reused below for the tune
                                // codes.
                                if (bAS)
                                    targetlimit = cellular.ToDoList[(int)SAR_TYPE.CELLULAR_BODY_GSM_AS].targetPowerSet.Find(x => x.Band == as_gsmMode[band, maxColumn]);
                                else
                                    targetlimit = cellular.ToDoList[(int)SAR_TYPE.CELLULAR].targetPowerSet.Find(x => x.Band == src_gsmMode[band, maxColumn]);
                                maxgsmData.TuneupLimit = (targetlimit == null ? 0 : GetTuneupLimit(targetlimit, sensor, cellular.upperlimit));

                                // GsmSrcInfo.gsmItem maps the winning mode index to the array
                                // column that holds that mode's power in the low, mid and high
                                // rows.
                                object maxLowPower = values[lowRow + band * GsmSrcInfo.gsmBandOffset, GsmSrcInfo.gsmItem[maxColumn]];
                                object maxMidPower = values[midRow + band * GsmSrcInfo.gsmBandOffset, GsmSrcInfo.gsmItem[maxColumn]];
                                object maxHighPower = values[highRow + band * GsmSrcInfo.gsmBandOffset, GsmSrcInfo.gsmItem[maxColumn]];

                                maxgsmData.Mode = gsmMode[maxColumn];
                                // The max record always takes the first entry of
                                // cellular.Grip_Distance.distances as its distance.
                                maxgsmData.Distance = cellular.Grip_Distance.distances[0].distance;
                                // Unlike the plain record, the max record reads channel and
                                // frequency from each of the three rows separately.
                                maxgsmData.Low.Channel = (values[lowRow + band * GsmSrcInfo.gsmBandOffset, 3] != null ? Double.Parse(values[lowRow + band * GsmSrcInfo.gsmBandOffset, 3].ToString()) : 0);
                                maxgsmData.Low.Frequency = (values[lowRow + band * GsmSrcInfo.gsmBandOffset, 4] != null ? Double.Parse(values[lowRow + band * GsmSrcInfo.gsmBandOffset, 4].ToString()) : 0);
                                maxgsmData.Low.MeasuredPower = (maxLowPower != null ? Double.Parse(maxLowPower.ToString()) : 0);
                                maxgsmData.Mid.Channel = (values[midRow + band * GsmSrcInfo.gsmBandOffset, 3] != null ? Double.Parse(values[midRow + band * GsmSrcInfo.gsmBandOffset, 3].ToString()) : 0);
                                maxgsmData.Mid.Frequency = (values[midRow + band * GsmSrcInfo.gsmBandOffset, 4] != null ? Double.Parse(values[midRow + band * GsmSrcInfo.gsmBandOffset, 4].ToString()) : 0);
                                maxgsmData.Mid.MeasuredPower = (maxMidPower != null ? Double.Parse(maxMidPower.ToString()) : 0);
                                maxgsmData.High.Channel = (values[highRow + band * GsmSrcInfo.gsmBandOffset, 3] != null ? Double.Parse(values[highRow + band * GsmSrcInfo.gsmBandOffset, 3].ToString()) : 0);
                                maxgsmData.High.Frequency = (values[highRow + band * GsmSrcInfo.gsmBandOffset, 4] != null ? Double.Parse(values[highRow + band * GsmSrcInfo.gsmBandOffset, 4].ToString()) : 0);
                                maxgsmData.High.MeasuredPower = (maxHighPower != null ? Double.Parse(maxHighPower.ToString()) : 0);
                            

                                // Holds the body start row chosen by the switch below; the
                                // row-hiding step uses it afterwards.
                                int cellularBodyOffset = 0;

                                //Clear Cell 0 and Insert MCC Code
                                if (sensor == SENSOR_TYPE.BASIC)
                                {
                                    // Five label/value pairs are prepared, but the target range
                                    // has two rows when there is no tune-up entry, so only the MCC
                                    // and MNC pairs land in that case.
                                    Microsoft.Office.Interop.Excel.Range mccCell = null;
                                    object[,] mccText = new object[5, 2];
                                    // The block starts in column K at row band *
                                    // GSMWorksheet.bandOffset + 2, so each band's codes sit beside
                                    // its own section.
                                    int addStartCell = band * GSMWorksheet.bandOffset + 2;
                                    mccText[(int)MCC_MNC.MCC_CODE, (int)INFO_ARRAY.INFO_TXT] = "MCC Code";
                                    mccText[(int)MCC_MNC.MNC_CODE, (int)INFO_ARRAY.INFO_TXT] = "MNC Code";
                                    mccText[(int)MCC_MNC.MCC_CODE, (int)INFO_ARRAY.INFO_VALUE] = cellular.MCCCode;
                                    mccText[(int)MCC_MNC.MNC_CODE, (int)INFO_ARRAY.INFO_VALUE] = cellular.MNCCode;
                                    if (targetlimit != null)
                                    {
                                        // Only the first tune-code row gets a label; the three
                                        // TuneCode values fill column L of rows 2 to 4 of the
                                        // block.
                                        mccText[2, (int)INFO_ARRAY.INFO_TXT] = "Tune Code";
                                        mccText[2, (int)INFO_ARRAY.INFO_VALUE] = targetlimit.TuneCode[0];
                                        mccText[3, (int)INFO_ARRAY.INFO_VALUE] = targetlimit.TuneCode[1];
                                        mccText[4, (int)INFO_ARRAY.INFO_VALUE] = targetlimit.TuneCode[2];
                                        mccCell = dst_sheet.get_Range("K" + addStartCell, "L" + (addStartCell + 4));
                                    }
                                    else
                                    {
                                        mccCell = dst_sheet.get_Range("K" + addStartCell, "L" + (addStartCell + 1));
                                    }
                                    // The whole array is written in one call, then an outer thin
                                    // border and inner horizontal and vertical lines, all in the
                                    // Dark1 theme color, frame the block.
                                    mccCell.set_Value(Missing.Value, mccText);
                                    mccCell.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin, XlColorIndex.xlColorIndexAutomatic, Type.Missing, XlThemeColor.xlThemeColorDark1);
                                    mccCell.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle = XlLineStyle.xlContinuous;
                                    mccCell.Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
                                    mccCell.Borders[XlBordersIndex.xlInsideHorizontal].ThemeColor = XlThemeColor.xlThemeColorDark1;
                                    mccCell.Borders[XlBordersIndex.xlInsideVertical].ThemeColor = XlThemeColor.xlThemeColorDark1;
                                }
                                // The same antennaBottom value goes to the writers and decides
                                // which head rows are hidden below.
                                double antennaBottom = cellular.AntennaBottom;
                                // Every case uses the same head row and differs only in the body
                                // row base and in the head flag taken from the sensor's settings;
                                // BASIC and any sensor not listed go to WriteCellularBasic.
                                switch (sensor)
                                {
                                    case SENSOR_TYPE.GRIP_SENSOR:
                                        WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet, GSMWorksheet.Head.headRow + band * GSMWorksheet.bandOffset, GSMWorksheet.Body.GripSensor + band * GSMWorksheet.bandOffset, gsmData, maxgsmData, antennaBottom);
                                        cellularBodyOffset = GSMWorksheet.Body.GripSensor + band * GSMWorksheet.bandOffset;
                                        break;
                                    case SENSOR_TYPE.RCV:
                                        WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet, GSMWorksheet.Head.headRow + band * GSMWorksheet.bandOffset, GSMWorksheet.Body.Rcv + band * GSMWorksheet.bandOffset, gsmData, maxgsmData, antennaBottom);
                                        cellularBodyOffset = GSMWorksheet.Body.Rcv + band * GSMWorksheet.bandOffset;
                                        break;
                                    case SENSOR_TYPE.PROXIMITY_RCV:
                                        WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet, GSMWorksheet.Head.headRow + band * GSMWorksheet.bandOffset, GSMWorksheet.Body.ProximityRcv + band * GSMWorksheet.bandOffset, gsmData, maxgsmData, antennaBottom);
                                        cellularBodyOffset = GSMWorksheet.Body.ProximityRcv + band * GSMWorksheet.bandOffset;
                                        break;
                                    case SENSOR_TYPE.PROXIMITY:
                                        WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet, GSMWorksheet.Head.headRow + band * GSMWorksheet.bandOffset, GSMWorksheet.Body.Proximity + band * GSMWorksheet.bandOffset, gsmData, maxgsmData, antennaBottom);
                                        cellularBodyOffset = GSMWorksheet.Body.Proximity + band * GSMWorksheet.bandOffset;
                                        break;
                                    case SENSOR_TYPE.HOTSPOT:
                                        WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet, GSMWorksheet.Head.headRow + band * GSMWorksheet.bandOffset, GSMWorksheet.Body.Hotspot + band * GSMWorksheet.bandOffset, gsmData, maxgsmData, antennaBottom);
                                        cellularBodyOffset = GSMWorksheet.Body.Hotspot + band * GSMWorksheet.bandOffset;
                                        break;
                                    case SENSOR_TYPE.EARPHONE:
                                        WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet, GSMWorksheet.Head.headRow + band * GSMWorksheet.bandOffset, GSMWorksheet.Body.Earjack + band * GSMWorksheet.bandOffset, gsmData, maxgsmData, antennaBottom);
                                        cellularBodyOffset = GSMWorksheet.Body.Earjack + band * GSMWorksheet.bandOffset;
                                        break;
                                    case SENSOR_TYPE.USB:
                                        WriteCellular(cellular.SensorConf.settings[(int)sensor].bHead, dst_sheet, GSMWorksheet.Head.headRow + band * GSMWorksheet.bandOffset, GSMWorksheet.Body.USB + band * GSMWorksheet.bandOffset, gsmData, maxgsmData, antennaBottom);
                                        cellularBodyOffset = GSMWorksheet.Body.USB + band * GSMWorksheet.bandOffset;
                                        break;
                                    default:
                                        WriteCellularBasic(dst_sheet, cellular, GSMWorksheet.Head.headRow + band * GSMWorksheet.bandOffset, GSMWorksheet.Body.basicRow + band * GSMWorksheet.bandOffset, gsmData, maxgsmData, antennaBottom);
                                        cellularBodyOffset = GSMWorksheet.Body.basicRow + band * GSMWorksheet.bandOffset;
                                        break;
                                }

                                // Head rows for this band, matching the head row passed to the
                                // writers above.
                                int headOffset = GSMWorksheet.Head.headRow + band * GSMWorksheet.bandOffset;

                                // Rows to hide are gathered into one range so they can be hidden
                                // with a single call at the end.
                                Microsoft.Office.Interop.Excel.Range hiddenRange = null;
                                // At 25 or less, four pairs of head rows are hidden: offsets 1-2,
                                // 4-5, 7-8 and 10-11, leaving offsets 3, 6 and 9 visible.
                                if (antennaBottom <= 25)
                                {
                                    for (int i = 0; i < 4; i++)
                                    {
                                        // For i = 1 this covers rows headOffset + 4 to headOffset
                                        // + 5.
                                        String startCell = String.Format("A{0}", headOffset + (i * 3) + 1);
                                        String endCell = String.Format("A{0}", headOffset + (i * 3) + 2);
                                        if (hiddenRange == null)
                                            hiddenRange = dst_sheet.get_Range(startCell, endCell).EntireRow;
                                        else
                                            hiddenRange = xApp.Union(hiddenRange, dst_sheet.get_Range(startCell, endCell).EntireRow,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                    }
                                }
                                else
                                {
                                    // Above 25, two blocks of five head rows are hidden, offsets
                                    // 1-5 and 7-11, leaving offset 6 visible.
                                    for (int i = 0; i < 2; i++)
                                    {
                                        // The first pass sets hiddenRange and later passes join
                                        // onto it with Union, whose unused optional arguments are
                                        // filled with Type.Missing.
                                        String startCell = String.Format("A{0}", headOffset + (i * 6) + 1);
                                        String endCell = String.Format("A{0}", headOffset + (i * 6) + 5);
                                        if (hiddenRange == null)
                                            hiddenRange = dst_sheet.get_Range(startCell, endCell).EntireRow;
                                        else
                                            hiddenRange = xApp.Union(hiddenRange, dst_sheet.get_Range(startCell, endCell).EntireRow,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                    }
                                }

                                // Six pairs of body rows are added: offsets 1-2, 4-5 up to 16-17
                                // from the body base chosen in the switch.
                                for (int i = 0; i < 6; i++)
                                {
                                    String startCell = String.Format("A{0}", cellularBodyOffset + (i * 3) + 1);
                                    String endCell = String.Format("A{0}", cellularBodyOffset + (i * 3) + 2);

                                    // No null check is needed here because both head loops above
                                    // always run at least once, so hiddenRange is already set.
                                    hiddenRange = xApp.Union(hiddenRange, dst_sheet.get_Range(startCell, endCell).EntireRow,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                }

                                // Hiding happens after the writers run, so it acts on the rows
                                // they have just filled.
                                hiddenRange.EntireRow.Hidden = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The message goes to the log and to the status bar, and nothing is rethrown, so
                // the caller is not told that processing stopped.
                BkLogger.Logger.Instance.Error(e.Message);
                mainWindow.DisplayStatus("[Error!] on GSM : " + e.Message);
            }
        }
	}
}
