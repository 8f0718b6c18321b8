using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;

namespace IXTEVIO
{
    internal partial class ExcelHandler
    {
        /// <summary>
        /// Hides the blocks of the GSM bands without a target power and, unless bLimb is set, the
        /// limb rows of the others. Band b has the GetBand code 1 &lt;&lt; b.
        /// </summary>
        private void HideGsmBands(Cellular.ToDoConfig confset, _Worksheet dst_sheet, int bandCount, bool bLimb)
        {
            List<int> used = new List<int>();
            for (int band = 0; band < bandCount; band++)
            {
                if (confset.targetPowerSet.Find(tp => tp.BandType == (1 << band)) != null)
                    used.Add(band);
            }
            HideCellularBlocks(dst_sheet, Enumerable.Range(0, bandCount), used, GSMWorksheet.bandOffset, GSMWorksheet.Body.Limb, bLimb);
        }

        /// <summary>
        /// The same for the WCDMA bands, whose codes follow the GSM bits: band b has
        /// 1 &lt;&lt; (b + GSM_COUNT).
        /// </summary>
        private void HideWcdmaBands(Cellular.ToDoConfig confset, _Worksheet dst_sheet, int bandCount, bool bLimb)
        {
            List<int> used = new List<int>();
            for (int band = 0; band < bandCount; band++)
            {
                if (confset.targetPowerSet.Find(tp => tp.BandType == (1 << (band + (int)POWER_UNIT.GSM_COUNT))) != null)
                    used.Add(band);
            }
            HideCellularBlocks(dst_sheet, Enumerable.Range(0, bandCount), used, CellularWorksheet.bandOffset, CellularWorksheet.Body.Limb, bLimb);
        }

        /// <summary>
        /// The same for the LTE blocks of the sheet's band list. Several bands share a block
        /// (GetLteTargetRow), so a block stays visible when any of its bands has a target.
        /// </summary>
        private void HideLteBands(Cellular.ToDoConfig confset, _Worksheet dst_sheet, bool bLimb)
        {
            IEnumerable<int> blocks = confset.lteBandList.Select(band => GetLteTargetRow(band)).Distinct();
            List<int> used = confset.targetPowerSet.Where(tp => confset.lteBandList.Contains(tp.BandType)).Select(tp => GetLteTargetRow(tp.BandType)).ToList();
            HideCellularBlocks(dst_sheet, blocks, used, CellularWorksheet.bandOffset, CellularWorksheet.Body.Limb, bLimb);
        }

        /// <summary>
        /// Hides a block that is not used, and the limb title and row of a used one unless bLimb is
        /// set. All rows are hidden in one call.
        /// </summary>
        private void HideCellularBlocks(_Worksheet dst_sheet, IEnumerable<int> blocks, List<int> used, int bandOffset, int limbRow, bool bLimb)
        {
            Range rows = null;
            foreach (int block in blocks)
            {
                string first, last;
                if (!used.Contains(block))
                {
                    first = "A" + (block * bandOffset + 1);
                    last = "A" + ((block + 1) * bandOffset);
                }
                else if (!bLimb)
                {
                    first = "A" + (block * bandOffset + limbRow - 1);
                    last = "A" + (block * bandOffset + limbRow);
                }
                else
                    continue;

                if (rows == null)
                    rows = dst_sheet.Range[first, last].EntireRow;
                else
                    rows = xApp.Union(rows, dst_sheet.Range[first, last].EntireRow);
            }
            if (rows != null)
                rows.EntireRow.Hidden = true;
        }

        /// <summary>
        /// Hides a sensor's body section (its title row and 18 rows) in block index. sheetKind is 1
        /// for GSM, 2 for WCDMA and 4 for LTE (the ProcessCellular calls).
        /// </summary>
        private void HideSensorRange(int sheetKind, _Worksheet dst_sheet, int index, SENSOR_TYPE sensor)
        {
            bool bGsm = sheetKind == 1;
            int row = index * (bGsm ? GSMWorksheet.bandOffset : CellularWorksheet.bandOffset) + CellularBodyRow(sensor, bGsm);
            dst_sheet.Range["A" + (row - 1), "A" + (row + 17)].EntireRow.Hidden = true;
        }

        /// <summary>
        /// Clears what WriteCellular/WriteCellularBasic write for the sensor in GSM band block band:
        /// B to H of the three body rows and the distances in E. Rows stay, because later blocks sit
        /// at fixed offsets.
        /// </summary>
        private void DeleteGsmSensorRange(_Worksheet dst_sheet, int band, SENSOR_TYPE sensor, int sheetKind)
        {
            ClearCellularBody(dst_sheet, band * GSMWorksheet.bandOffset + CellularBodyRow(sensor, true), "H", "E");
        }

        /// <summary>
        /// The same for block index of a WCDMA sheet (sheetKind 2) or of an LTE sheet (3), where
        /// WriteLte writes B to K and the distances in H.
        /// </summary>
        private void DeleteSensorRange(_Worksheet dst_sheet, int index, SENSOR_TYPE sensor, int sheetKind)
        {
            int row = index * CellularWorksheet.bandOffset + CellularBodyRow(sensor, false);
            if (sheetKind == 2)
                ClearCellularBody(dst_sheet, row, "H", "E");
            else
                ClearCellularBody(dst_sheet, row, "K", "H");
        }

        private void ClearCellularBody(_Worksheet dst_sheet, int bodyRow, string lastColumn, string distanceColumn)
        {
            Range body = dst_sheet.Range["B" + bodyRow, lastColumn + (bodyRow + 2)];
            xApp.Union(body, dst_sheet.Range[distanceColumn + bodyRow, distanceColumn + (bodyRow + 17)]).ClearContents();
        }

        /// <summary>
        /// The body row of the sensor in block 0, as the writers' sensor switches choose it.
        /// </summary>
        private int CellularBodyRow(SENSOR_TYPE sensor, bool bGsm)
        {
            switch (sensor)
            {
                case SENSOR_TYPE.GRIP_SENSOR:
                    return bGsm ? GSMWorksheet.Body.GripSensor : CellularWorksheet.Body.GripSensor;
                case SENSOR_TYPE.RCV:
                    return bGsm ? GSMWorksheet.Body.Rcv : CellularWorksheet.Body.Rcv;
                case SENSOR_TYPE.PROXIMITY_RCV:
                    return bGsm ? GSMWorksheet.Body.ProximityRcv : CellularWorksheet.Body.ProximityRcv;
                case SENSOR_TYPE.PROXIMITY:
                    return bGsm ? GSMWorksheet.Body.Proximity : CellularWorksheet.Body.Proximity;
                case SENSOR_TYPE.HOTSPOT:
                    return bGsm ? GSMWorksheet.Body.Hotspot : CellularWorksheet.Body.Hotspot;
                case SENSOR_TYPE.EARPHONE:
                    return bGsm ? GSMWorksheet.Body.Earjack : CellularWorksheet.Body.Earjack;
                case SENSOR_TYPE.USB:
                    return bGsm ? GSMWorksheet.Body.USB : CellularWorksheet.Body.USB;
                default:
                    return bGsm ? GSMWorksheet.Body.basicRow : CellularWorksheet.Body.basicRow;
            }
        }

        /// <summary>
        /// Clears and hides, on the result sheets, the blocks of bands that removed (the previous
        /// revision's items) has and current no longer has. Sensors that became inactive are
        /// already cleared by ProcessCellular. An empty removed set changes nothing.
        /// </summary>
        private void ProcessCellularRemoved(Cellular removed, Cellular current)
        {
            for (int i = 0; i < removed.ToDoList.Count; i++)
            {
                Cellular.ToDoConfig gone = removed.ToDoList[i];
                Cellular.ToDoConfig now = current.ToDoList[i];
                bool bGsm = now.resultSheet == CELLULAR_RESULT_SHEET.GSM || now.resultSheet == CELLULAR_RESULT_SHEET.AS_GSM;
                bool bWcdma = now.resultSheet == CELLULAR_RESULT_SHEET.WCDMA || now.resultSheet == CELLULAR_RESULT_SHEET.AS_WCDMA;

                // Block indexes as ProcessCellular finds them: the band index of a GSM or WCDMA
                // code, GetLteTargetRow of an LTE code.
                List<int> blocks = new List<int>();
                if (bGsm || bWcdma)
                {
                    int shift = bGsm ? 0 : (int)POWER_UNIT.GSM_COUNT;
                    int count = bGsm ? (int)POWER_UNIT.GSM_COUNT : (int)POWER_UNIT.WCDMA_COUNT;
                    for (int band = 0; band < count; band++)
                    {
                        if (gone.targetPowerSet.Exists(tp => tp.BandType == (1 << (band + shift))) && !now.targetPowerSet.Exists(tp => tp.BandType == (1 << (band + shift))))
                            blocks.Add(band);
                    }
                }
                else
                {
                    foreach (int code in now.lteBandList)
                    {
                        int row = GetLteTargetRow(code);
                        if (gone.targetPowerSet.Exists(tp => tp.BandType == code) && !now.targetPowerSet.Exists(tp => GetLteTargetRow(tp.BandType) == row) && !blocks.Contains(row))
                            blocks.Add(row);
                    }
                }
                if (blocks.Count == 0)
                    continue;

                _Worksheet dst_sheet = xWbResult.Sheets[now.resultTabName];
                foreach (int block in blocks)
                {
                    for (int s = 0; s < current.SensorConf.settings.Length; s++)
                    {
                        if (bGsm)
                            DeleteGsmSensorRange(dst_sheet, block, (SENSOR_TYPE)s, 1);
                        else
                            DeleteSensorRange(dst_sheet, block, (SENSOR_TYPE)s, bWcdma ? 2 : 3);
                    }
                }
                HideCellularBlocks(dst_sheet, blocks, new List<int>(), bGsm ? GSMWorksheet.bandOffset : CellularWorksheet.bandOffset, CellularWorksheet.Body.Limb, true);
            }
        }
    }
}
