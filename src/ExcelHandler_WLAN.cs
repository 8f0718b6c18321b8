using Microsoft.Office.Interop.Excel;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        /// <summary>
        /// Hides the slots of inactive sensors in the three antenna blocks of "WLAN 2.4GHz".
        /// </summary>
        private void HideWLAN24(WLAN_Conf conf, Workbook dstWb, bool bLimb)
        {
            _Worksheet dst_sheet = dstWb.Worksheets["WLAN 2.4GHz"];
            HideWLANSensors(dst_sheet, 3, conf, bLimb);
        }

        /// <summary>
        /// Hides the slots of inactive sensors in the nine blocks of "WLAN 5GHz", three band groups
        /// of three antennas.
        /// </summary>
        private void HideWLAN5(WLAN_Conf conf, Workbook dstWb, bool bLimb)
        {
            _Worksheet dst_sheet = dstWb.Worksheets["WLAN 5GHz"];
            HideWLANSensors(dst_sheet, 9, conf, bLimb);
        }

        /// <summary>
        /// Hides the slots of inactive sensors in the conventional and revision blocks of
        /// "Bluetooth" and the one block of "Ant+".
        /// </summary>
        private void HideBT(WLAN_Conf conf, Workbook dstWb, bool bLimb)
        {
            _Worksheet dst_sheet = dstWb.Worksheets["Bluetooth"];
            HideWLANSensors(dst_sheet, 2, conf, bLimb);
            dst_sheet = dstWb.Worksheets["Ant+"];
            HideWLANSensors(dst_sheet, 1, conf, bLimb);
        }

        /// <summary>
        /// In each of the first blockCount blocks, hides the title row and 18 rows of every
        /// inactive sensor, then the unused rows after the eight sensors the way HideNrBand does.
        /// </summary>
        private void HideWLANSensors(_Worksheet dst_sheet, int blockCount, WLAN_Conf conf, bool bLimb)
        {
            Range unionrow = null;
            string startRC, endRC;
            for (int block = 0; block < blockCount; block++)
            {
                int baseoffset = block * WLANWorksheet.bandOffset;
                for (int s = 0; s < 8; s++)
                {
                    if (conf.SensorList[s].bActive)
                    {
                        continue;
                    }
                    startRC = string.Format("A{0}", baseoffset + WLANWorksheet.Body.Row[s] - 1);
                    endRC = string.Format("A{0}", baseoffset + WLANWorksheet.Body.Row[s] + 17);
                    if (unionrow == null) unionrow = dst_sheet.Range[startRC, endRC].EntireRow;
                    else unionrow = xApp.Union(unionrow, dst_sheet.Range[startRC, endRC].EntireRow);
                }

                // As HideNrBand: the rows strictly between Row[8] and Row[9], keeping the row just
                // before Row[9].
                startRC = string.Format("A{0}", baseoffset + WLANWorksheet.Body.Row[8] + 1);
                endRC = string.Format("A{0}", baseoffset + WLANWorksheet.Body.Row[9] - 2);
                if (unionrow == null) unionrow = dst_sheet.Range[startRC, endRC].EntireRow;
                else unionrow = xApp.Union(unionrow, dst_sheet.Range[startRC, endRC].EntireRow);

                // As HideNrBand: with bLimb the hidden tail starts two rows later, so the rows
                // Row[9] - 1 and Row[9] stay visible. The tail ends one row before the next block.
                startRC = string.Format("A{0}", baseoffset + WLANWorksheet.Body.Row[9] + (bLimb ? 1 : -1));
                endRC = string.Format("A{0}", baseoffset + WLANWorksheet.bandOffset - 1);
                if (unionrow == null) unionrow = dst_sheet.Range[startRC, endRC].EntireRow;
                else unionrow = xApp.Union(unionrow, dst_sheet.Range[startRC, endRC].EntireRow);
            }
            if (unionrow != null)
            {
                unionrow.EntireRow.Hidden = true;
            }
        }
    }
}
