/*
 * Fills the "WLAN 2.4GHz" sheet of the destination workbook from a source workbook. The source
 * holds one legacy-mode sheet and three 802.11ax sheets, one for each antenna configuration (Ant1,
 * Ant2, Ant1+2). For each configuration, ProcessWLAN24G takes the row GetMaxPowerRow picks in the
 * legacy block and in the matching ax sheet. It keeps whichever source has the higher power and
 * hands the extracted values to WriteWLAN24 through a shared array of three WLANData objects.
 * Small lookup helpers turn 2.4 GHz mode, 5 GHz mode and tone labels into indices.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

using System.Windows;
using ListBox = System.Windows.Controls.ListBox;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using TextBox = System.Windows.Controls.TextBox;
using MessageBox = System.Windows.MessageBox;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using System.Security.RightsManagement;

namespace IXTEVIO
{
    internal partial class ExcelHandler
    {

        private void ProcessWLAN24G(WLAN_Conf wlanConf, Excel.Workbook srcWb, Excel.Workbook dstWb, SENSOR_TYPE sensorType)
        {
            // Each configuration's legacy block spans 17 rows, and the search skips its first
            // rows: for i=2 it covers rows 39 to 50.
            int rowsPerAntenna = 17;

            // Need to get data from raw data of three sheets
            // 1. WLAN 2.4 GHz 802.11ax Ant1
            // 2. WLAN 2.4 GHz 802.11ax Ant2
            // 3. WLAN 2.4 GHz 802.11ax Ant1+2

            Excel._Worksheet dstWs = dstWb.Worksheets["WLAN 2.4GHz"];
            dstWs.Activate();

            Excel._Worksheet summarySheet = srcWb.Worksheets["WLAN 2.4 GHz Legacy"];
            Excel._Worksheet[] sheets = new Excel._Worksheet[3];
            sheets[0] = srcWb.Worksheets["WLAN 2.4 GHz 802.11ax Ant1"];
            sheets[1] = srcWb.Worksheets["WLAN 2.4 GHz 802.11ax Ant2"];
            sheets[2] = srcWb.Worksheets["WLAN 2.4 GHz 802.11ax Ant1+2"];

            // Bounding the read by the last used cell brings everything from A1 back as one
            // 1-based object[,] array for the row search.
            Excel.Range range = summarySheet.UsedRange.SpecialCells(Excel.XlCellType.xlCellTypeLastCell);
            Excel.Range cellRange = summarySheet.Range[summarySheet.Range["A1"], range];
            object[,] summaryVal = cellRange.Value;

            Excel.Range range2;
            Excel.Range cellRange2;

            // There is one WLANData per configuration, all carrying the configured distance.
            WLANData[] data = new WLANData[3];
            for (int i = 0; i < 3; i++)
            {
                data[i] = new WLANData();
                data[i].Distance = wlanConf.distance;
            }


            int maxRow = -1;
            int maxAxRow = -1;

            // These are the power columns for each configuration: Ant1 and Ant2 share a column,
            // while Ant1+2 reads a later one.
            int[] legacyPowerCol = { 7, 7, 11 };
            int[] axPowerCol = { 9, 9, 13 };

            for (int i = 0; i < 3; i++)
            {
                maxRow = GetMaxPowerRow(summaryVal, legacyPowerCol[i], (i * rowsPerAntenna) + 5, (i * rowsPerAntenna) + rowsPerAntenna - 1);

                // An empty power cell counts as 0, so that source can only win the comparison
                // below if the other is also 0 or less.
                double legacyPower = summarySheet.Cells[maxRow, legacyPowerCol[i]].Value != null ? summarySheet.Cells[maxRow, legacyPowerCol[i]].Value2 : 0;

                range2 = sheets[i].UsedRange.SpecialCells(Excel.XlCellType.xlCellTypeLastCell);
                cellRange2 = sheets[i].Range[sheets[i].Range["A1"], range2];

                object[,] sheetVal = cellRange2.Value;

                // The ax sheets are searched over fixed rows 5 to 37, whatever the configuration.
                maxAxRow = GetMaxPowerRow(sheetVal, axPowerCol[i], 5, 37);

                double axPower = sheets[i].Cells[maxAxRow, axPowerCol[i]].Value != null ? sheets[i].Cells[maxAxRow, axPowerCol[i]].Value2 : 0;
                // All three entries are cleared on every pass, so values from the previous
                // configuration never reach WriteWLAN24.
                for (int j = 0; j < 3; j++)
                    data[j].Reset();

                // Legacy is chosen only when its power is strictly higher; equal powers select the
                // ax row.
                if (legacyPower > axPower) // pick up legacy modes
                {
                    GetWLAN24legacyData(summaryVal, maxRow, i, ref data);
                }
                else
                {
                    GetWLAN24axData(sheetVal, maxAxRow, i, ref data);
                }

                WriteWLAN24(wlanConf, dstWs, i, data, sensorType);
            }
        }


        /// <summary>
        /// This is an exact, case-sensitive match that includes the embedded line break, e.g.
        /// "802.11n\nHT40" gives 3 and any other text gives -1.
        /// </summary>
        private int GetWlan24Mode(string mode)
        {
            string[] modeArr = { "802.11b", "802.11g", "802.11n\nHT20", "802.11n\nHT40", "802.11ax\nHE20", "802.11ax\nHE40" };
            for (int i = 0; i < 6; i++)
            {
                if (mode == modeArr[i])
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// This is the same lookup for 5 GHz labels: "802.11ac\nVHT80" gives 5 and unknown text
        /// gives -1.
        /// </summary>
        private int GetWlan5Mode(string mode)
        {
            string[] modeArr = { "802.11a", "802.11n\nHT20", "802.11n\nHT40", "802.11ac\nVHT20", "802.11ac\nVHT40", "802.11ac\nVHT80", "802.11ac\nVHT160", "802.11ax\nHE20", "802.11ax\nHE40", "802.11ax\nHE80", "802.11ax\nHE160" };
            for (int i = 0; i < 11; i++)
            {
                if (modeArr[i] == mode)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// This follows the same pattern for tone labels: "2x996T" gives 6 and unknown text gives
        /// -1.
        /// </summary>
        private int GetWlanToneIdx(string tone)
        {
            string[] toneArr = { "26T", "52T", "106T", "242T", "484T", "996T", "2x996T" };
            for (int i = 0; i < 7; i++)
            {
                if (toneArr[i] == tone)
                    return i;
            }
            return -1;
        }
    }

}
