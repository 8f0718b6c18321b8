/*
 * Copies values from the sheet value grids (sheet1_Value to sheet4_Value and cbxSheet_Value, read
 * as [row, column]) into the cellular, WLAN and 5G NR configuration objects handed to FetchData.
 * FetchData calls FetchCellularData, FetchWLANData and Fetch5GData in that order, and each reads
 * fixed cell positions. The WLAN and NR reads also take per-sensor flags from class fields
 * (wlan_sensor, nr_sensor and their bHead arrays, plus the wlan_bDiffByFreq flags), so those must
 * be set before FetchData runs. Null cells usually become 0 (6 for grip distances), and the band
 * tables stop at the first null band name. GetBandOrder turns an NR band number into a position
 * that locates that band's rows for scsList.
 */
using BkLogger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        /// <summary>
        /// Each radio is filled only when its config is non-null, so passing null skips that radio.
        /// The refs are never reassigned; only the objects they point to are filled. A WLAN read
        /// that fails throws here, as the cellular and 5G NR reads do, so no job runs on a partly
        /// filled configuration.
        /// </summary>
        public void FetchData(ref Cellular cellularConf, ref WLAN_Conf wlanConf, ref NRConf nrConf)
        {
            if (cellularConf != null)
            {
                FetchCellularData(cellularConf);
            }

            if (wlanConf != null)
            {
                // FetchWLANData catches its own exceptions, logs the message and returns false.
                // This throw replaces that message with a fixed one, and the WLAN fields set
                // before the failure stay set.
                if (!FetchWLANData(wlanConf))
                    throw new Exception("WLAN Target Power could not be read!");
            }

            if (nrConf != null)
            {
                Fetch5GData(nrConf);
            }
        }

        private void FetchCellularData(Cellular cellularConf)
        {
            // Rows 30 to 300 inclusive, at most 271 rows, the same span as the target power loop
            // in Fetch5GData.
            int startRow = 30; // Table TargetPower 
            int endRow = 300;

            // A null cell gives 0. Text that is not a number makes double.Parse throw, and
            // FetchData does not catch it.
            cellularConf.upperlimit = sheet1_Value[25, 11] != null ? double.Parse(sheet1_Value[25, 11].ToString()) : 0;
            cellularConf.lowerlimit = sheet1_Value[25, 22] != null ? double.Parse(sheet1_Value[25, 22].ToString()) : 0;

            cellularConf.MCCCode = sheet1_Value[329, 10] != null ? sheet1_Value[329, 10].ToString() : "";
            cellularConf.MNCCode = sheet1_Value[329, 20] != null ? sheet1_Value[329, 20].ToString() : "";

            // The first box found true, checked from the highest column down, sets the code, and
            // no box gives 1. For example, with columns 2 and 3 both true the column 3 check wins
            // and GsmMode is 7.
            if (bool.Parse(cbxSheet_Value[43, 3].ToString()))
                cellularConf.GsmMode = 7;
            else if (bool.Parse(cbxSheet_Value[43, 2].ToString()))
                cellularConf.GsmMode = 3;
            else
                cellularConf.GsmMode = 1;

            // Same scheme over row 44, columns 5 down to 2. Column 4 true with column 5 false
            // gives 15.
            if (bool.Parse(cbxSheet_Value[44, 5].ToString()))
                cellularConf.WCDMAMode = 31;
            else if (bool.Parse(cbxSheet_Value[44, 4].ToString()))
                cellularConf.WCDMAMode = 15;
            else if (bool.Parse(cbxSheet_Value[44, 3].ToString()))
                cellularConf.WCDMAMode = 7;
            else if (bool.Parse(cbxSheet_Value[44, 2].ToString()))
                cellularConf.WCDMAMode = 3;
            else
                cellularConf.WCDMAMode = 1;

            // Same scheme over row 45, columns 4 down to 2.
            if (bool.Parse(cbxSheet_Value[45, 4].ToString()))
                cellularConf.LTEMode = 15;
            else if (bool.Parse(cbxSheet_Value[45, 3].ToString()))
                cellularConf.LTEMode = 7;
            else if (bool.Parse(cbxSheet_Value[45, 2].ToString()))
                cellularConf.LTEMode = 3;
            else
                cellularConf.LTEMode = 1;


            cellularConf.antennaSwitching = sheet1_Value[764, 15] != null ? sheet1_Value[764, 15].ToString() : "";

            string[] strPos = { "Bottom", "Top", "Rear", "Front", "Left", "Right" };

            // Clearing first means each call leaves exactly six entries. Entry i pairs strPos[i]
            // with checkbox row 35+i and distance row 316+i, so "Top" (i = 1) reads checkbox row
            // 36 and distance row 317.
            cellularConf.Grip_Distance.distances.Clear();

            for (int i = 0; i < 6; i++)
            {
                Cellular.GripDistance.Distance tmp = new Cellular.GripDistance.Distance();

                tmp.position = strPos[i];
                tmp.bCheck = cbxSheet_Value[35 + i, 1] != null ? bool.Parse(cbxSheet_Value[35 + i, 1].ToString()) : false;
                tmp.distance = sheet1_Value[316 + i, 12] != null ? double.Parse(sheet1_Value[316 + i, 12].ToString()) : 0;

                cellularConf.Grip_Distance.distances.Add(tmp);
            }


            // Sensor Setting

            cellularConf.SensorConf.settings[0].SensorType = SENSOR_TYPE.BASIC;
            // Sensor 0 is always active and head, as in FetchWLANData and Fetch5GData. Only
            // settings 1–7 come from the sheet.
            cellularConf.SensorConf.settings[0].bActive = true;
            cellularConf.SensorConf.settings[0].bHead = true;

            // Sensor i reads checkbox row 19+i, so sensor 1 reads row 20 and sensor 7 reads row
            // 26. Columns 1, 2 and 3 feed bActive, bHead and bBody, and null gives false.
            for (int i = 1; i < 8; i++)
            {
                cellularConf.SensorConf.settings[i].bActive = (cbxSheet_Value[19 + i, 1] != null) ? bool.Parse(cbxSheet_Value[19 + i, 1].ToString()) : false;
                cellularConf.SensorConf.settings[i].bHead = (cbxSheet_Value[19 + i, 2] != null) ? bool.Parse(cbxSheet_Value[19 + i, 2].ToString()) : false;
                cellularConf.SensorConf.settings[i].bBody = (cbxSheet_Value[19 + i, 3] != null) ? bool.Parse(cbxSheet_Value[19 + i, 3].ToString()) : false;

            }

            // Target Power

            for (int j = startRow; j <= endRow; j++)
            {
                // The first null band cell ends the table, so rows after a gap are never read.
                if (sheet1_Value[j, 6] == null) break;
                string band = sheet1_Value[j, 6].ToString();
                // An "AS_" row goes to the antenna switching list of its kind (AS_GSM..AS_TABLET).
                int asOffset = band.StartsWith("AS_") ? (int)CELLULAR_RESULT_SHEET.AS_GSM : 0;

                // The test order matters: a name containing "GSM" or "GPRS" goes to a GSM list even if
                // it also contains "WCDMA" or "LTE". Names matching none of the three are skipped.
                if (band.IndexOf("GSM") >= 0 || band.IndexOf("GPRS") >= 0)
                {
                    // All three branches fill the same fields from the odd columns 9 to 25 and
                    // differ only in the target list. An "AS_" WCDMA row goes to index AS_GSM +
                    // WCDMA.
                    Cellular.TargetPowers tp = new Cellular.TargetPowers();
                    tp.Band = band;
                    tp.BandType = GetBand(band);

                    tp.TargetPower = sheet1_Value[j, 9] != null ? double.Parse(sheet1_Value[j, 9].ToString()) : 0;
                    tp.GripSensor = sheet1_Value[j, 11] != null ? double.Parse(sheet1_Value[j, 11].ToString()) : 0;
                    tp.Rcv = sheet1_Value[j, 13] != null ? double.Parse(sheet1_Value[j, 13].ToString()) : 0;
                    tp.ProximityRcv = sheet1_Value[j, 15] != null ? double.Parse(sheet1_Value[j, 15].ToString()) : 0;
                    tp.Proximity = sheet1_Value[j, 17] != null ? double.Parse(sheet1_Value[j, 17].ToString()) : 0;
                    tp.Hotspot = sheet1_Value[j, 19] != null ? double.Parse(sheet1_Value[j, 19].ToString()) : 0;
                    tp.Earphone = sheet1_Value[j, 21] != null ? double.Parse(sheet1_Value[j, 21].ToString()) : 0;
                    tp.Usb = sheet1_Value[j, 23] != null ? double.Parse(sheet1_Value[j, 23].ToString()) : 0;
                    tp.MccBackoff = sheet1_Value[j, 25] != null ? double.Parse(sheet1_Value[j, 25].ToString()) : 0;

                    cellularConf.ToDoList[asOffset + (int)CELLULAR_RESULT_SHEET.GSM].targetPowerSet.Add(tp);
                }
                else if (band.IndexOf("WCDMA") > -1)
                {
                    Cellular.TargetPowers tp = new Cellular.TargetPowers();
                    tp.Band = band;
                    tp.BandType = GetBand(band);

                    tp.TargetPower = sheet1_Value[j, 9] != null ? double.Parse(sheet1_Value[j, 9].ToString()) : 0;
                    tp.GripSensor = sheet1_Value[j, 11] != null ? double.Parse(sheet1_Value[j, 11].ToString()) : 0;
                    tp.Rcv = sheet1_Value[j, 13] != null ? double.Parse(sheet1_Value[j, 13].ToString()) : 0;
                    tp.ProximityRcv = sheet1_Value[j, 15] != null ? double.Parse(sheet1_Value[j, 15].ToString()) : 0;
                    tp.Proximity = sheet1_Value[j, 17] != null ? double.Parse(sheet1_Value[j, 17].ToString()) : 0;
                    tp.Hotspot = sheet1_Value[j, 19] != null ? double.Parse(sheet1_Value[j, 19].ToString()) : 0;
                    tp.Earphone = sheet1_Value[j, 21] != null ? double.Parse(sheet1_Value[j, 21].ToString()) : 0;
                    tp.Usb = sheet1_Value[j, 23] != null ? double.Parse(sheet1_Value[j, 23].ToString()) : 0;
                    tp.MccBackoff = sheet1_Value[j, 25] != null ? double.Parse(sheet1_Value[j, 25].ToString()) : 0;

                    cellularConf.ToDoList[asOffset + (int)CELLULAR_RESULT_SHEET.WCDMA].targetPowerSet.Add(tp);
                }
                else if (band.IndexOf("LTE") > -1)
                {
                    Cellular.TargetPowers tp = new Cellular.TargetPowers();
                    tp.Band = band;
                    tp.BandType = GetBand(band);

                    tp.TargetPower = sheet1_Value[j, 9] != null ? double.Parse(sheet1_Value[j, 9].ToString()) : 0;
                    tp.GripSensor = sheet1_Value[j, 11] != null ? double.Parse(sheet1_Value[j, 11].ToString()) : 0;
                    tp.Rcv = sheet1_Value[j, 13] != null ? double.Parse(sheet1_Value[j, 13].ToString()) : 0;
                    tp.ProximityRcv = sheet1_Value[j, 15] != null ? double.Parse(sheet1_Value[j, 15].ToString()) : 0;
                    tp.Proximity = sheet1_Value[j, 17] != null ? double.Parse(sheet1_Value[j, 17].ToString()) : 0;
                    tp.Hotspot = sheet1_Value[j, 19] != null ? double.Parse(sheet1_Value[j, 19].ToString()) : 0;
                    tp.Earphone = sheet1_Value[j, 21] != null ? double.Parse(sheet1_Value[j, 21].ToString()) : 0;
                    tp.Usb = sheet1_Value[j, 23] != null ? double.Parse(sheet1_Value[j, 23].ToString()) : 0;
                    tp.MccBackoff = sheet1_Value[j, 25] != null ? double.Parse(sheet1_Value[j, 25].ToString()) : 0;

                    // GetBand numbers the TDD bands from 1060, as ProcessLteValue's TDD case does.
                    cellularConf.ToDoList[asOffset + (int)(tp.BandType >= 1060 ? CELLULAR_RESULT_SHEET.LTE_TDD : CELLULAR_RESULT_SHEET.LTE_FDD)].targetPowerSet.Add(tp);
                }

            }



            // TUNECODE
            Logger.Instance.Debug("read Tune Code ...");
            // Tune codes come in three-row blocks starting at row 334. Block i covers rows 334+3i
            // to 336+3i, so i = 1 gives rows 337–339. The band name is in column 10 of the block's
            // first row, and the first blank name ends the loop. The AS_ and TDD targets sit in
            // lists of their own, so every list is searched.
            List<Cellular.TargetPowers> targets = cellularConf.ToDoList.SelectMany(c => c.targetPowerSet).ToList();
            // The loop allows up to 427 blocks, the last one starting at row 1612, but it normally
            // ends at the first null name.
            for (int i = 0; i <= 426; i++)
            {
                if (sheet1_Value[i * 3 + 334, 10] == null) break;
                string strBand = sheet1_Value[i * 3 + 334, 10].ToString();

                if (strBand.IndexOf("GSM") >= 0 || strBand.IndexOf("GPRS") >= 0)
                {
                    // A GSM/GPRS block also writes to the entries containing "GPRS" of its own
                    // frequency (the same GetBand code, e.g. "GPRS 850 1TX" for "GSM 850").
                    List<Cellular.TargetPowers> tps = targets.FindAll(tp => tp.Band.Contains(strBand) || (tp.Band.Contains("GPRS") && tp.BandType == GetBand(strBand)));
                    // Matching is by substring, so a block name also reaches every entry whose
                    // name merely contains it. When several blocks match one entry, the values
                    // from the later block remain.
                    foreach (Cellular.TargetPowers tp in tps)
                    {
                        tp.TuneCode[0] = sheet1_Value[i * 3 + 334, 15] != null ? double.Parse(sheet1_Value[i * 3 + 334, 15].ToString()) : 0;
                        tp.TuneCode[1] = sheet1_Value[i * 3 + 335, 15] != null ? double.Parse(sheet1_Value[i * 3 + 335, 15].ToString()) : 0;
                        tp.TuneCode[2] = sheet1_Value[i * 3 + 336, 15] != null ? double.Parse(sheet1_Value[i * 3 + 336, 15].ToString()) : 0;
                    }
                }
                else if (strBand.IndexOf("WCDMA") > -1)
                {
                    // WCDMA and LTE blocks match by substring only, with no GetBand comparison as
                    // in the GSM case.
                    List<Cellular.TargetPowers> tps = targets.FindAll(tp => tp.Band.Contains(strBand));
                    foreach (Cellular.TargetPowers tp in tps)
                    {
                        tp.TuneCode[0] = sheet1_Value[i * 3 + 334, 15] != null ? double.Parse(sheet1_Value[i * 3 + 334, 15].ToString()) : 0;
                        tp.TuneCode[1] = sheet1_Value[i * 3 + 335, 15] != null ? double.Parse(sheet1_Value[i * 3 + 335, 15].ToString()) : 0;
                        tp.TuneCode[2] = sheet1_Value[i * 3 + 336, 15] != null ? double.Parse(sheet1_Value[i * 3 + 336, 15].ToString()) : 0;
                    }
                }
                else if (strBand.IndexOf("LTE") > -1)
                {
                    List<Cellular.TargetPowers> tps = targets.FindAll(tp => tp.Band.Contains(strBand));
                    foreach (Cellular.TargetPowers tp in tps)
                    {
                        tp.TuneCode[0] = sheet1_Value[i * 3 + 334, 15] != null ? double.Parse(sheet1_Value[i * 3 + 334, 15].ToString()) : 0;
                        tp.TuneCode[1] = sheet1_Value[i * 3 + 335, 15] != null ? double.Parse(sheet1_Value[i * 3 + 335, 15].ToString()) : 0;
                        tp.TuneCode[2] = sheet1_Value[i * 3 + 336, 15] != null ? double.Parse(sheet1_Value[i * 3 + 336, 15].ToString()) : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the zero-based position of band in the fixed list of 32 numbers by linear
        /// search, or -1 when the number is absent. For example, 41 gives 14 and 78 gives 24.
        /// Fetch5GData turns this into row 304 + 3 × position, so n78 reads from row 376 and n1
        /// from row 304. An absent number gives -1, which starts the read at row 301.
        /// </summary>
        int GetBandOrder(int band)
        {
            int[] arr = { 1, 2, 3, 5, 7, 8, 12, 20, 25, 28, 34, 38, 39, 40, 41, 50, 51, 66, 70, 71, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84, 85 };

            for (int i = 0; i < arr.Count(); i++)
            {
                if (band == arr[i])
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Builds sensor 0's band list from the sheet2 target power table. Only bands with at least
        /// one scsList row marked "v" are kept, and tune codes are then written into those bands.
        /// Sensors 1 to 7 then take the bands named in their own row, keeping only those already in
        /// sensor 0's list. These sensor bands share sensor 0's scsList but get no tune codes here.
        /// The antenna switching, HPUE and band lists are appended to, never cleared. Parse
        /// failures propagate to the caller.
        /// </summary>
        private void Fetch5GData(NRConf nrConf)
        {
            // sensor settings
            nrConf.sensorList[0].iSensor = SENSOR_TYPE.BASIC;
            nrConf.sensorList[0].bActive = true;
            nrConf.sensorList[0].bHead = true;

            // grip distance
            // distance reads the first grip distance cell too, as in FetchWLANData, 0 when blank.
            nrConf.distance = (sheet2_Value[417, 12] != null) ? double.Parse(sheet2_Value[417, 12].ToString()) : 0;
            // Each grip distance falls back to 6 when its cell is null, while distance above falls
            // back to 0.
            nrConf.GripDistance[0] = (sheet2_Value[417, 12] != null) ? double.Parse(sheet2_Value[417, 12].ToString()) : 6;
            nrConf.GripDistance[1] = (sheet2_Value[418, 12] != null) ? double.Parse(sheet2_Value[418, 12].ToString()) : 6;
            nrConf.GripDistance[2] = (sheet2_Value[419, 12] != null) ? double.Parse(sheet2_Value[419, 12].ToString()) : 6;
            nrConf.GripDistance[3] = (sheet2_Value[420, 12] != null) ? double.Parse(sheet2_Value[420, 12].ToString()) : 6;
            nrConf.GripDistance[4] = (sheet2_Value[421, 12] != null) ? double.Parse(sheet2_Value[421, 12].ToString()) : 6;
            nrConf.GripDistance[5] = (sheet2_Value[422, 12] != null) ? double.Parse(sheet2_Value[422, 12].ToString()) : 6;


            // antenna switch
            string strAntSwitch = (sheet2_Value[865, 15] != null) ? sheet2_Value[865, 15].ToString() : "";
            // The cell is split on '/' and each piece trimmed, so "n41 / n78" adds "n41" and
            // "n78". An empty cell adds nothing.
            if (strAntSwitch != "")
            {
                string[] items = strAntSwitch.Split('/');
                foreach (var item in items)
                {
                    nrConf.antennaSwitchingList.Add(item.Trim());
                }
            }

            // HPUE
            string strHPUE = (sheet2_Value[867, 15] != null) ? sheet2_Value[867, 15].ToString() : "";
            // HPUE entries are split and trimmed in the same way as the antenna switching list.
            if (strHPUE != "")
            {
                string[] items = strHPUE.Split('/');
                foreach (var item in items)
                {
                    nrConf.hpueList.Add(item.Trim());
                }
            }

            // Target Power
            for (int row = 0; row < 271; row++)
            {
                if (sheet2_Value[30 + row, 6] == null)
                    break;

                // Drops the first six characters, then keeps the text up to the next space. A cell
                // whose text from the seventh character on is "n78 ..." gives "n78". Text of six
                // characters or fewer, or with no space after the band, makes Substring throw.
                string strband = sheet2_Value[30 + row, 6].ToString().Substring(6);
                strband = strband.Substring(0, strband.IndexOf(' '));

                // Only the first row for a band is kept.
                if (nrConf.sensorList[0].bandList.Find(x => x.strBand == strband) == null)
                {
                    NRBand nr = new NRBand();
                    nr.strBand = strband;
                    // Enum.Parse throws when the name is not an NR_BAND member, and nothing here
                    // catches it.
                    nr.band = (NR_BAND)Enum.Parse(typeof(NR_BAND), nr.strBand);
                    nr.TargetPw = (sheet2_Value[30 + row, 9] != null) ? double.Parse(sheet2_Value[30 + row, 9].ToString()) : 0;

                    // "n78" trims to "78", which GetBandOrder places at 24, giving row 304 + 72 =
                    // 376.
                    int bandNo = int.Parse(nr.strBand.TrimStart('n'));
                    int targetPw_row = 304 + 3 * GetBandOrder(bandNo);

                    // Each of the three rows whose column 11 is exactly "v" adds its column 12
                    // text, so scsList keeps the row order.
                    if (sheet2_Value[targetPw_row, 11] != null && sheet2_Value[targetPw_row, 11].ToString() == "v")
                    {
                        nr.scsList.Add(sheet2_Value[targetPw_row, 12].ToString());
                    }
                    if (sheet2_Value[targetPw_row + 1, 11] != null && sheet2_Value[targetPw_row + 1, 11].ToString() == "v")
                    {
                        nr.scsList.Add(sheet2_Value[targetPw_row + 1, 12].ToString());
                    }
                    if (sheet2_Value[targetPw_row + 2, 11] != null && sheet2_Value[targetPw_row + 2, 11].ToString() == "v")
                    {
                        nr.scsList.Add(sheet2_Value[targetPw_row + 2, 12].ToString());
                    }

                    // A band with no "v" row is not stored, so a later table row with the same
                    // band name is tried again.
                    if (nr.scsList.Count() > 0)
                    {
                        nrConf.sensorList[0].bandList.Add(nr);
                    }
                }
            }

            // TuneCode
            for (int row = 435; row < 863; row += 3)      // 435 ~ 861
            {
                // Blocks are three rows each from row 435, and the last block read starts at 861.
                // A tune-code name must equal a stored band name to apply.
                if (sheet2_Value[row, 10] == null) break;
                string strband = sheet2_Value[row, 10].ToString();

                // Only sensor 0's bands are searched, and names with no stored band are skipped.
                NRBand nrBand = nrConf.sensorList[0].bandList.Find(x => x.strBand == strband);
                if (nrBand != null)
                {
                    nrBand.TuneCode[0] = sheet2_Value[row, 15] != null ? double.Parse(sheet2_Value[row, 15].ToString()) : 0;
                    nrBand.TuneCode[1] = sheet2_Value[row + 1, 15] != null ? double.Parse(sheet2_Value[row + 1, 15].ToString()) : 0;
                    nrBand.TuneCode[2] = sheet2_Value[row + 2, 15] != null ? double.Parse(sheet2_Value[row + 2, 15].ToString()) : 0;
                }
            }

            // Target Power for (sensor 1 ~ 7)
            for (int i = 1; i < 1 + 7; i++)
            {
                // The sensor type comes from casting the index, so sensor i follows the
                // SENSOR_TYPE numbering.
                nrConf.sensorList[i].iSensor = (SENSOR_TYPE)(i);
                nrConf.sensorList[i].bActive = nr_sensor[i];
                nrConf.sensorList[i].bHead = nr_sensor_bHead[i];

                if (nrConf.sensorList[i].bActive)
                {
                    // Sensor i's band list is at row 401+i, column 15 (sensor 1 reads row 402).
                    // Entries are separated by '/'. Leading spaces are removed and the name ends
                    // at the first space, so " n78 x" gives "n78". An entry with no space after
                    // the name makes Substring throw.
                    string[] items = sheet2_Value[401 + i, 15].ToString().Split('/');
                    foreach (var strBand in items)
                    {
                        string band = strBand.TrimStart(' ');
                        band = band.Substring(0, band.IndexOf(' '));

                        if (nrConf.sensorList[i].bandList.Find(x => x.strBand == band) == null)
                        {
                            NRBand band_scs = new NRBand();
                            band_scs.strBand = band;
                            band_scs.band = (NR_BAND)Enum.Parse(typeof(NR_BAND), band_scs.strBand);

                            // find row to find target power
                            int row = 30;
                            // Scans rows 94 down to 30, so the highest matching row wins. The band,
                            // followed by the space that ends it in the table, must appear after
                            // the first character of the cell, so n7 does not match n77. If nothing
                            // matches, row 30 is used.
                            for (int r = 30 + 64; r >= 30; r--)
                            {
                                string item = (sheet2_Value[r, 6] != null) ? sheet2_Value[r, 6].ToString() : "";
                                if (item.IndexOf(band + " ") > 0)
                                {
                                    row = r;
                                    break;
                                }
                            }

                            // Sensor i reads column 9 + 2i, so sensor 1 reads column 11 and sensor
                            // 7 reads column 23.
                            band_scs.TargetPw = (sheet2_Value[row, 9 + i * 2] != null) ? double.Parse(sheet2_Value[row, 9 + i * 2].ToString()) : 0;     // 11, 13, 15, ...

                            NRBand found = nrConf.sensorList[0].bandList.Find(x => x.strBand == band_scs.strBand);
                            if (found != null)
                            {
                                // The assignment shares sensor 0's list object rather than copying
                                // it, so a change made through either band shows in both. A band
                                // not in sensor 0's list is dropped.
                                band_scs.scsList = found.scsList;
                                nrConf.sensorList[i].bandList.Add(band_scs);
                            }
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Reads limits and grip distances from sheet1, sensor flags from the class fields, WLAN
        /// target powers from sheet3 and tone values from sheet4. Only active sensors get their
        /// tables read. Any exception is logged and turned into a false return, and fields set
        /// before the failure keep their new values.
        /// </summary>
        private bool FetchWLANData(WLAN_Conf wlanConf)
        {
            Logger.Instance.Info(" FetchWLANData ... ");
            try
            {
                // Like the other numeric cells, a null upper limit becomes 0.
                wlanConf.upperlimit = (sheet1_Value[836, 11] != null) ? double.Parse(sheet1_Value[836, 11].ToString()) : 0;

                wlanConf.distance = (sheet1_Value[803, 12] != null) ? double.Parse(sheet1_Value[803, 12].ToString()) : 0;
                wlanConf.GripDistance[0] = (sheet1_Value[803, 12] != null) ? double.Parse(sheet1_Value[803, 12].ToString()) : 6;
                wlanConf.GripDistance[1] = (sheet1_Value[804, 12] != null) ? double.Parse(sheet1_Value[804, 12].ToString()) : 6;
                wlanConf.GripDistance[2] = (sheet1_Value[805, 12] != null) ? double.Parse(sheet1_Value[805, 12].ToString()) : 6;
                wlanConf.GripDistance[3] = (sheet1_Value[806, 12] != null) ? double.Parse(sheet1_Value[806, 12].ToString()) : 6;
                wlanConf.GripDistance[4] = (sheet1_Value[807, 12] != null) ? double.Parse(sheet1_Value[807, 12].ToString()) : 6;
                wlanConf.GripDistance[5] = (sheet1_Value[808, 12] != null) ? double.Parse(sheet1_Value[808, 12].ToString()) : 6;

                wlanConf.SensorList[0].iSensor = SENSOR_TYPE.BASIC;
                wlanConf.SensorList[0].bActive = true;
                wlanConf.SensorList[0].bHead = true;

                // Sensor i takes its backoff band text from row 787+i, column 15 (sensor 1 reads
                // row 788), or "" when null.
                for (int i = 1; i < 8; i++)
                {
                    wlanConf.SensorList[i].bHead = wlan_sensor_bHead[i];
                    wlanConf.SensorList[i].bActive = wlan_sensor[i];
                    wlanConf.SensorList[i].PowerBackoffBands = (sheet1_Value[787 + i, 15] != null) ? sheet1_Value[787 + i, 15].ToString() : "";
                }

                // These two flags decide below whether each channel's low, mid and high come from
                // three separate rows or all from one row.
                wlanConf.bDiffByFreq24 = wlan_bDiffByFreq24;
                wlanConf.bDiffByFreq5 = wlan_bDiffByFreq5;

                // Twelve values from rows 967 to 978 in column 19, with 0 for null.
                for (int j = 0; j < 12; j++)
                {
                    wlanConf.BT_PowerLimit[j] = (sheet1_Value[967 + j, 19] != null) ? double.Parse(sheet1_Value[967 + j, 19].ToString()) : 0;
                }

                Logger.Instance.Info(" read  [WLAN Target Power] ... ");

                // Each sensor's block on sheet3 is 76 rows tall, and offset is the sensor's block
                // start plus a row within the block.
                int init_row = 76, offset = 0;


                for (int i = 0; i < 8; i++)
                {
                    // nch[ch] gives the row within the block and col[ant, ch] the column. For
                    // sensor 2, channel entry 3 and antenna 1: offset = 152 + 9 = 161 and the
                    // column is 13. With bDiffByFreq24 set, rows 162 to 164 give low, mid and
                    // high; without it, row 161 fills all three.
                    int[,] col = { { 5, 6, 7, 7, 9, 9 }, { 11, 12, 13, 13, 15, 15 }, { 16, 17, 18, 18, 20, 20 } };     // 2.4GHz
                    int[] nch = { 5, 5, 5, 9, 5, 9 };

                    // Inactive sensors are skipped and keep their previous values. Sensor 0 was
                    // set active above, so its tables are always read.
                    if (wlanConf.SensorList[i].bActive)
                    {
                        Logger.Instance.Debug("--- " + ((SENSOR_TYPE)(i)).ToString());

                        for (int ant = 0; ant < 3; ant++)
                        {
                            for (int ch = 0; ch < 6; ch++)
                            {
                                offset = i * init_row + nch[ch];
                                if (wlanConf.bDiffByFreq24)
                                {
                                    wlanConf.SensorList[i].Wlan24_ANTs[ant].TargetPwList[ch].low = (sheet3_Value[offset + 1, col[ant, ch]] != null) ? double.Parse(sheet3_Value[offset + 1, col[ant, ch]].ToString()) : 0;
                                    wlanConf.SensorList[i].Wlan24_ANTs[ant].TargetPwList[ch].mid = (sheet3_Value[offset + 2, col[ant, ch]] != null) ? double.Parse(sheet3_Value[offset + 2, col[ant, ch]].ToString()) : 0;
                                    wlanConf.SensorList[i].Wlan24_ANTs[ant].TargetPwList[ch].high = (sheet3_Value[offset + 3, col[ant, ch]] != null) ? double.Parse(sheet3_Value[offset + 3, col[ant, ch]].ToString()) : 0;
                                }
                                else
                                {
                                    wlanConf.SensorList[i].Wlan24_ANTs[ant].TargetPwList[ch].low = (sheet3_Value[offset, col[ant, ch]] != null) ? double.Parse(sheet3_Value[offset, col[ant, ch]].ToString()) : 0;
                                    wlanConf.SensorList[i].Wlan24_ANTs[ant].TargetPwList[ch].mid = (sheet3_Value[offset, col[ant, ch]] != null) ? double.Parse(sheet3_Value[offset, col[ant, ch]].ToString()) : 0;
                                    wlanConf.SensorList[i].Wlan24_ANTs[ant].TargetPwList[ch].high = (sheet3_Value[offset, col[ant, ch]] != null) ? double.Parse(sheet3_Value[offset, col[ant, ch]].ToString()) : 0;
                                }
                            }

                            // offset_5g[ant, group, ch] gives the row within the sensor block, and
                            // col_5g[ant, ch] the column. The three antenna slices of offset_5g
                            // are identical. For sensor 1, antenna 0, group 1 and entry 5: offset
                            // = 76 + 53 = 129, read from column 8.
                            int[,] col_5g = { { 4, 7, 7, 8, 8, 8, 8, 9, 9, 9, 9 }, { 10, 13, 13, 14, 14, 14, 14, 15, 15, 15, 15 }, { 16, 18, 18, 19, 19, 19, 19, 20, 20, 20, 20 } };
                            int[,,] offset_5g = { { { 13, 13, 29, 13, 29, 45, 61, 13, 29, 45, 61 }, { 21, 21, 37, 21, 37, 53, 69, 21, 37, 53, 69 }, { 25, 25, 41, 25, 41, 57, 73, 25, 41, 57, 73 } },
                                          { { 13, 13, 29, 13, 29, 45, 61, 13, 29, 45, 61 }, { 21, 21, 37, 21, 37, 53, 69, 21, 37, 53, 69 }, { 25, 25, 41, 25, 41, 57, 73, 25, 41, 57, 73 } },
                                          { { 13, 13, 29, 13, 29, 45, 61, 13, 29, 45, 61 }, { 21, 21, 37, 21, 37, 53, 69, 21, 37, 53, 69 }, { 25, 25, 41, 25, 41, 57, 73, 25, 41, 57, 73 } } };

                            for (int band_5g_Group = 0; band_5g_Group < 3; band_5g_Group++)
                            {
                                for (int ch = 0; ch < 11; ch++)
                                {
                                    offset = i * init_row + offset_5g[ant, band_5g_Group, ch];
                                    // Same choice as for 2.4 GHz: three rows after offset when
                                    // bDiffByFreq5 is set, otherwise the row at offset fills all
                                    // three values.
                                    if (wlanConf.bDiffByFreq5)
                                    {
                                        wlanConf.SensorList[i].Wlan5_ANTs[ant].TargetPwList[band_5g_Group, ch].low = (sheet3_Value[offset + 1, col_5g[ant, ch]] != null) ? double.Parse(sheet3_Value[offset + 1, col_5g[ant, ch]].ToString()) : 0;
                                        wlanConf.SensorList[i].Wlan5_ANTs[ant].TargetPwList[band_5g_Group, ch].mid = (sheet3_Value[offset + 2, col_5g[ant, ch]] != null) ? double.Parse(sheet3_Value[offset + 2, col_5g[ant, ch]].ToString()) : 0;
                                        wlanConf.SensorList[i].Wlan5_ANTs[ant].TargetPwList[band_5g_Group, ch].high = (sheet3_Value[offset + 3, col_5g[ant, ch]] != null) ? double.Parse(sheet3_Value[offset + 3, col_5g[ant, ch]].ToString()) : 0;
                                    }
                                    else
                                    {
                                        wlanConf.SensorList[i].Wlan5_ANTs[ant].TargetPwList[band_5g_Group, ch].low = (sheet3_Value[offset, col_5g[ant, ch]] != null) ? double.Parse(sheet3_Value[offset, col_5g[ant, ch]].ToString()) : 0;
                                        wlanConf.SensorList[i].Wlan5_ANTs[ant].TargetPwList[band_5g_Group, ch].mid = (sheet3_Value[offset, col_5g[ant, ch]] != null) ? double.Parse(sheet3_Value[offset, col_5g[ant, ch]].ToString()) : 0;
                                        wlanConf.SensorList[i].Wlan5_ANTs[ant].TargetPwList[band_5g_Group, ch].high = (sheet3_Value[offset, col_5g[ant, ch]] != null) ? double.Parse(sheet3_Value[offset, col_5g[ant, ch]].ToString()) : 0;
                                    }
                                }
                            }
                        }
                    }
                }


                Logger.Instance.Info(" read  [WLAN Target Power (2)] ... ");

                // On sheet4 each sensor has a 12-row block starting at row 6, so sensor 3 starts
                // at row 42. col2[ant, 0] holds the 2.4 GHz column and col2[ant, 1..4] the four 5
                // GHz groups. Those groups read 4, 5, 6 and 7 rows, so antenna 2, group 3 reads
                // column 16, rows 42 to 48.
                int[,] col2 = { { 2, 3, 4, 5, 6 }, { 7, 8, 9, 10, 11 }, { 12, 13, 14, 15, 16 } };
                int init_row2 = 12;
                for (int sensor = 0; sensor < 8; sensor++)
                {
                    if (wlanConf.SensorList[sensor].bActive)
                    {
                        Logger.Instance.Debug("--- " + ((SENSOR_TYPE)(sensor)).ToString());

                        for (int ant = 0; ant < 3; ant++)
                        {
                            // The starting row depends only on the sensor, and antennas differ
                            // only by column.
                            int row = init_row2 * sensor + 6;
                            int length = 4;
                            for (int x = 0; x < length; x++)
                            {
                                wlanConf.SensorList[sensor].Wlan24_ANTs[ant].axPwTones[x] = (sheet4_Value[row + x, col2[ant, 0]] != null) ? double.Parse(sheet4_Value[row + x, col2[ant, 0]].ToString()) : 0;
                            }

                            length = 4;
                            for (int x = 0; x < length; x++)
                            {
                                wlanConf.SensorList[sensor].Wlan5_ANTs[ant].axPwTones5[0, x] = (sheet4_Value[row + x, col2[ant, 1]] != null) ? double.Parse(sheet4_Value[row + x, col2[ant, 1]].ToString()) : 0;
                            }

                            length = 5;
                            for (int x = 0; x < length; x++)
                            {
                                wlanConf.SensorList[sensor].Wlan5_ANTs[ant].axPwTones5[1, x] = (sheet4_Value[row + x, col2[ant, 2]] != null) ? double.Parse(sheet4_Value[row + x, col2[ant, 2]].ToString()) : 0;
                            }

                            length = 6;
                            for (int x = 0; x < length; x++)
                            {
                                wlanConf.SensorList[sensor].Wlan5_ANTs[ant].axPwTones5[2, x] = (sheet4_Value[row + x, col2[ant, 3]] != null) ? double.Parse(sheet4_Value[row + x, col2[ant, 3]].ToString()) : 0;
                            }

                            length = 7;
                            for (int x = 0; x < length; x++)
                            {
                                wlanConf.SensorList[sensor].Wlan5_ANTs[ant].axPwTones5[3, x] = (sheet4_Value[row + x, col2[ant, 4]] != null) ? double.Parse(sheet4_Value[row + x, col2[ant, 4]].ToString()) : 0;
                            }

                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Only the message is logged, and the false return makes FetchData throw its own
                // exception.
                Logger.Instance.Error(e.Message);
                return false;
            }
            return true;
        }
    }
}
