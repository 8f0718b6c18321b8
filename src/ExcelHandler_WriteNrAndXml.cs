/*
 * Writes NR measurement rows into an Excel worksheet, reads NR settings from an XML file into an
 * NRConf, finds the largest positive value in one column of a cell array, and copies a block of
 * cells into a new workbook. ReadNRfromXml fills the NRConf fields that WriteNr later reads: the
 * MCC and MNC codes, the six grip distances, the per-sensor head flag and each sensor's band list
 * with its tune codes. WriteNr works on a sheet from the xApp Excel instance and uses that
 * instance to union the rows it hides. CopyCells starts its own two Excel instances and uses the
 * clipboard between them.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using BkLogger;
using Microsoft.Office.Interop.Excel;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace IXTEVIO
{
    internal partial class ExcelHandler
    {
        /// <summary>
        /// Fills one band and SCS block of the sheet. It writes the head rows, the body rows and
        /// column J distances, and for BASIC also the code table. It then hides all but the first
        /// row of each block. Rows are written with the middle entry of lowMidHigh first, then the
        /// entries below it, then those above it.
        /// </summary>
        private void WriteNr(NRConf nrConf, string band, _Worksheet dst_sheet, int scsIdx, NRData[] lowMidHigh, SENSOR_TYPE sensorType, double AntennaBottom)
        {
            Microsoft.Office.Interop.Excel.Range rng = null;

            object[,] headData = new object[lowMidHigh.Count(), 11];
            int head_startRow = 0;
            int body_startRow = 0;
            // n77 uses index 1 and n78 index 2 of bandOffset and the first dimension of Body.Row.
            // Any other band string uses index 0. Multiplying by scsIdx moves each SCS to its own
            // block of rows below the first.
            switch (band)
            {
                case "n77":
                    head_startRow = scsIdx * NRWorksheet.bandOffset[1] + NRWorksheet.Head.headRow;
                    body_startRow = scsIdx * NRWorksheet.bandOffset[1] + NRWorksheet.Body.Row[1, (int)sensorType];
                    break;
                case "n78":
                    head_startRow = scsIdx * NRWorksheet.bandOffset[2] + NRWorksheet.Head.headRow;
                    body_startRow = scsIdx * NRWorksheet.bandOffset[2] + NRWorksheet.Body.Row[2, (int)sensorType];
                    break;
                default:
                    head_startRow = scsIdx * NRWorksheet.bandOffset[0] + NRWorksheet.Head.headRow;
                    body_startRow = scsIdx * NRWorksheet.bandOffset[0] + NRWorksheet.Body.Row[0, (int)sensorType];
                    break;
            }
            if (nrConf.sensorList[(int)sensorType].bHead)
            {
                // With three entries the head rows are element 1, then element 0, then element 2.
                // The first loop fills rows 1 to Count/2 from elements 0 to Count/2-1. The second
                // loop fills the rest at their own index.
                CopyNrHeadToObject(lowMidHigh.Count() / 2, lowMidHigh, 0, ref headData);
                headData[0, 9] = dst_sheet.Cells[head_startRow, NRWorksheet.Head.MeasuredSAR].Formula;
                for (int i = 0; i < (lowMidHigh.Count() / 2); i++)
                {
                    CopyNrHeadToObject(i, lowMidHigh, i + 1, ref headData);
                    headData[i + 1, 9] = dst_sheet.Cells[head_startRow + i + 1, NRWorksheet.Head.MeasuredSAR].Formula;
                }
                for (int i = (lowMidHigh.Count() / 2) + 1; i < lowMidHigh.Count(); i++)
                {
                    CopyNrHeadToObject(i, lowMidHigh, i, ref headData);
                    headData[i, 9] = dst_sheet.Cells[head_startRow + i, NRWorksheet.Head.MeasuredSAR].Formula;
                }
                // B to L is 11 columns, the width of headData, over three rows. Assigning the
                // whole block rewrites column index 9, so that column was filled from the sheet's
                // current values first.
                rng = dst_sheet.Range["B" + head_startRow.ToString(), "L" + (head_startRow + 2).ToString()];
                rng.Value = headData;
            }

            // Body rows use the same middle-first order as the head, with 12 columns instead of
            // 11.
            object[,] bodyData = new object[lowMidHigh.Count(), 12];
            CopyNrBodyToObject(lowMidHigh.Count() / 2, lowMidHigh, 0, ref bodyData);
            bodyData[0, 10] = dst_sheet.Cells[body_startRow, NRWorksheet.Body.MeasuredSAR].Formula;
            for (int i = 0; i < (lowMidHigh.Count() / 2); i++)
            {
                CopyNrBodyToObject(i, lowMidHigh, i + 1, ref bodyData);
                bodyData[i + 1, 10] = dst_sheet.Cells[body_startRow + i + 1, NRWorksheet.Body.MeasuredSAR].Formula;
            }
            for (int i = (lowMidHigh.Count() / 2) + 1; i < lowMidHigh.Count(); i++)
            {
                CopyNrBodyToObject(i, lowMidHigh, i, ref bodyData);
                bodyData[i, 10] = dst_sheet.Cells[body_startRow + i, NRWorksheet.Body.MeasuredSAR].Formula;
            }
            // B to M is 12 columns, the width of bodyData. Its column index 10 was read back from
            // the sheet for the same reason.
            rng = dst_sheet.Range["B" + body_startRow.ToString(), "M" + (body_startRow + 2).ToString()];
            rng.Value = bodyData;

            if (sensorType == SENSOR_TYPE.BASIC)
            {
                // With the grip sensor active, six stacked blocks of Count rows in column J get
                // one grip distance each, in the XML order front, rear, right, left, top, bottom.
                // With Count 3 and body_startRow 20, front fills J20 to J22 and bottom fills J35
                // to J37.
                if (nrConf.sensorList[(int)SENSOR_TYPE.GRIP_SENSOR].bActive)
                {
                    object[,] distanceData = new object[lowMidHigh.Count(), 1];
                    for (int i = 0; i < 6; i++)
                    {
                        for (int j = 0; j < lowMidHigh.Count(); j++)
                        {
                            // The value written is one less than the configured grip distance.
                            distanceData[j, 0] = nrConf.GripDistance[i] - 1;
                        }
                        rng = dst_sheet.Range["J" + (body_startRow + (i * lowMidHigh.Count())).ToString(),
                                       "J" + (body_startRow + ((i + 1) * lowMidHigh.Count() - 1)).ToString()];
                        rng.Value = distanceData;
                        Logger.Instance.Debug("J" + (body_startRow + (i * lowMidHigh.Count())).ToString() + " - J" +
                                              (body_startRow + ((i + 1) * lowMidHigh.Count() - 1)).ToString());
                    }
                }
                else
                {
                    // Without the grip sensor only the first block gets a distance,
                    // nrConf.distance, on every row.
                    object[,] distanceData = new object[lowMidHigh.Count(), 1];
                    for (int i = 0; i < lowMidHigh.Count(); i++) distanceData[i, 0] = nrConf.distance;
                    rng = dst_sheet.Range["J" + body_startRow.ToString(),
                                    "J" + (body_startRow + lowMidHigh.Count() - 1).ToString()];
                    rng.Value = distanceData;
                }
            }
            else
            {
                // Sensor types other than BASIC always get the single nrConf.distance block,
                // whatever the grip setting.
                object[,] distanceData = new object[lowMidHigh.Count(), 1];
                for (int i = 0; i < lowMidHigh.Count(); i++) distanceData[i, 0] = nrConf.distance;
                rng = dst_sheet.Range["J" + body_startRow.ToString(), "J" + (body_startRow + lowMidHigh.Count() - 1).ToString()];
                rng.Value = distanceData;
            }

            if (sensorType == SENSOR_TYPE.BASIC)
            {
                rng = null;
                object[,] codeData = new object[5, 2];
                codeData[(int)MCC_MNC.MCC_CODE, (int)INFO_ARRAY.INFO_TXT] = "MCC Code";
                codeData[(int)MCC_MNC.MNC_CODE, (int)INFO_ARRAY.INFO_TXT] = "MNC Code";
                codeData[2, (int)INFO_ARRAY.INFO_TXT] = "Tune Code";
                codeData[(int)MCC_MNC.MCC_CODE, (int)INFO_ARRAY.INFO_VALUE] = nrConf.MCCCode;
                codeData[(int)MCC_MNC.MNC_CODE, (int)INFO_ARRAY.INFO_VALUE] = nrConf.MNCCode;
                // The band is looked up only in the list of sensor 0, and Find returns its first
                // entry whose name matches. It is null when no entry with that name was read from
                // the XML.
                NRBand nrBand = nrConf.sensorList[0].bandList.Find(x => x.strBand == band);
                if (nrBand != null)
                {
                    codeData[2, (int)INFO_ARRAY.INFO_VALUE] = nrBand.TuneCode[0];
                    codeData[3, (int)INFO_ARRAY.INFO_VALUE] = nrBand.TuneCode[1];
                    codeData[4, (int)INFO_ARRAY.INFO_VALUE] = nrBand.TuneCode[2];
                    // This is five rows, P to Q, matching codeData. The Tune Code label sits only
                    // on the first of its three rows.
                    rng = dst_sheet.Range["P" + (head_startRow - 7).ToString(), "Q" + (head_startRow - 3).ToString()];
                }
                else
                {
                    // Without a band entry the range is only two rows, so only the MCC and MNC
                    // rows of codeData are written.
                    rng = dst_sheet.Range["P" + (head_startRow - 7).ToString(), "Q" + (head_startRow - 6).ToString()];
                }

                rng.Value = codeData;
                // Draws a thin outline and thin inner lines in the Dark1 theme color over
                // whichever range was chosen above.
                rng.BorderAround2(XlLineStyle.xlContinuous, XlBorderWeight.xlThin,
                                   XlColorIndex.xlColorIndexAutomatic, Type.Missing,
                                   XlThemeColor.xlThemeColorDark1);
                rng.Borders[XlBordersIndex.xlInsideHorizontal].LineStyle =
                    XlLineStyle.xlContinuous;
                rng.Borders[XlBordersIndex.xlInsideVertical].LineStyle =
                    XlLineStyle.xlContinuous;
                rng.Borders[XlBordersIndex.xlInsideHorizontal].ThemeColor =
                    XlThemeColor.xlThemeColorDark1;
                rng.Borders[XlBordersIndex.xlInsideVertical].ThemeColor =
                    XlThemeColor.xlThemeColorDark1;
            }

            Microsoft.Office.Interop.Excel.Range hide_range = null;
            // For a bottom value up to 25, the head area is split into four blocks of Count rows.
            // The first row of each block stays visible. With Count 3 and head_startRow 10, rows
            // 11–12, 14–15, 17–18 and 20–21 are hidden.
            if (AntennaBottom <= 25)
            {
                for (int i = 0; i < 4; i++)
                {
                    string hideFirst = string.Format("A{0}", (head_startRow + (i * lowMidHigh.Count()) + 1));
                    string hideLast = string.Format("A{0}", (head_startRow + ((i + 1) * lowMidHigh.Count()) - 1));
                    if (hide_range == null)
                        hide_range = dst_sheet.Range[hideFirst, hideLast].EntireRow;
                    else
                        hide_range = xApp.Union(hide_range, dst_sheet.Range[hideFirst, hideLast].EntireRow);
                }
            }
            else
            {
                // Otherwise the head area forms two blocks of 2×Count rows. With Count 3 and
                // head_startRow 10, rows 11–15 and 17–21 are hidden.
                for (int i = 0; i < 2; i++)
                {
                    string hideFirst = string.Format("A{0}", (head_startRow + (i * (lowMidHigh.Count() * 2)) + 1));
                    string hideLast = string.Format("A{0}",
                                                    (head_startRow + (i * (lowMidHigh.Count() * 2)) +
                                                     lowMidHigh.Count() * 2 - 1));
                    if (hide_range == null)
                        hide_range = dst_sheet.Range[hideFirst, hideLast].EntireRow;
                    else
                        hide_range = xApp.Union(hide_range, dst_sheet.Range[hideFirst, hideLast].EntireRow);
                }
            }
            // The six body blocks of Count rows each keep only their first row visible. hide_range
            // is already set here, because the head loops above always run at least once.
            for (int i = 0; i < 6; i++)
            {
                string hideFirst = string.Format("A{0}", (body_startRow + (i * lowMidHigh.Count()) + 1));
                string hideLast = string.Format("A{0}", (body_startRow + (i * lowMidHigh.Count()) + lowMidHigh.Count() - 1));
                hide_range = xApp.Union(hide_range, dst_sheet.Range[hideFirst, hideLast].EntireRow);
            }
            hide_range.EntireRow.Hidden = true;
        }

        /// <summary>
        /// Returns the index of the row in col with the largest value above zero, or -1 when no row
        /// qualifies. Values of zero or below are never chosen. Null cells and text that is not a
        /// number count as 0.
        /// </summary>
        private int Get5GNrMaxRow(object[,] data, int col)
        {
            double maxPower = 0;
            int row = -1;
            try
            {
                for (int i = 9; i <= 927; i++)
                {
                    // Rows 9 to 77 are always checked. Above 77, rows with a remainder of 4 to 8
                    // when divided by 77 are skipped. So 81 to 85 are skipped and 86 is checked.
                    if (i <= 77 || (i % 77 != 4 && i % 77 != 5 && i % 77 != 6 && i % 77 != 7 && i % 77 != 8))
                    {
                        // Non-numeric text counts as 0, as a blank cell does.
                        double power = 0.0;
                        if (data[i, col] != null)
                            double.TryParse(data[i, col].ToString(), out power);
                        // The comparison is strict, so on a tie the earlier row is kept.
                        if (power > maxPower) 
                        {
                            maxPower = power;
                            row = i;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception, such as an index outside data, ends the scan. The row found so
                // far is still returned.
                Logger.Instance.Warn("Get5GNrMaxRow : " + ex.Message);
            }
            return row;
        }
        /// <summary>
        /// Fills nrConf from the XML file. Every section is optional, but inside a section that is
        /// present, the parsed values must be valid or the exception passes to the caller. The
        /// lists are only appended to, so loading twice into the same NRConf repeats their entries.
        /// </summary>
        public void ReadNRfromXml(string ConfFile, NRConf nrConf)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(ConfFile);

            XmlNode node = doc.SelectSingleNode("Root/NR");
            if(node != null)
            {                
                nrConf.MCCCode = (node["MCCCode"] != null) ? node["MCCCode"].InnerText : "";
                nrConf.MNCCode = (node["MNCCode"] != null) ? node["MNCCode"].InnerText : "";
                // double.Parse uses the current culture, so the decimal separator in the file must
                // match it.
                nrConf.upperlimit = (node["upperlimit"] != null) ? double.Parse(node["upperlimit"].InnerText) : 0.0;
            }

            node = doc.SelectSingleNode("Root/NR/GripDistance");
            if(node != null)
            {
                // Once GripDistance exists, all six children must be present and numeric. A
                // missing one causes a NullReferenceException, and bad text causes a
                // FormatException.
                nrConf.GripDistance[0] = double.Parse(node["front"].InnerText);
                nrConf.GripDistance[1] = double.Parse(node["rear"].InnerText);
                nrConf.GripDistance[2] = double.Parse(node["right"].InnerText);
                nrConf.GripDistance[3] = double.Parse(node["left"].InnerText);
                nrConf.GripDistance[4] = double.Parse(node["top"].InnerText);
                nrConf.GripDistance[5] = double.Parse(node["bottom"].InnerText);
            }

            node = doc.SelectSingleNode("Root/NR/AntennaSwitching");
            if( node != null)
            {
                XmlNodeList band_list = node.SelectNodes("Band");
                foreach (XmlNode band in band_list)
                {
                    // Empty Band entries are skipped here. The HPUE list below keeps them.
                    if(band.InnerText != null && band.InnerText != "")
                    {
                        nrConf.antennaSwitchingList.Add(band.InnerText);
                    }
                }
            }

            node = doc.SelectSingleNode("Root/NR/HPUE");
            if (node != null)
            {
                XmlNodeList band_list = node.SelectNodes("Band");
                foreach (XmlNode band in band_list)
                {
                    if (band.InnerText != null)
                    {
                        nrConf.hpueList.Add(band.InnerText);
                    }
                }
            }

            for (int i = 0; i < 8; i++)
            {
                // Each sensor's element name is the name of SENSOR_TYPE value i, so the eight
                // indices 0 to 7 map to the eight element names.
                node = doc.SelectSingleNode("Root/NR/Sensor/" + ((SENSOR_TYPE)i).ToString());
                if(node != null)
                {
                    // bActive is cleared first and set again only after at least one Band has been
                    // read. A sensor element with no Band children therefore ends up inactive.
                    nrConf.sensorList[i].bActive = false;
                    nrConf.sensorList[i].bHead = (node["bHead"] != null) ? bool.Parse(node["bHead"].InnerText) : false;
                    XmlNodeList bandlist = node.SelectNodes("Band");
                    foreach(XmlNode band in bandlist)
                    {
                        NRBand nrBand = new NRBand();
                        nrBand.strBand = band["Name"].InnerText;
                        // Name must exactly match an NR_BAND member name, or Enum.Parse throws.
                        nrBand.band = (NR_BAND)Enum.Parse(typeof(NR_BAND), nrBand.strBand);
                        nrBand.TargetPw = (band["TargetPower"] != null) ? double.Parse(band["TargetPower"].InnerText) : 0.0;
                        // TuneCode must carry low, mid and high attributes. They fill the three
                        // tune rows that WriteNr writes in order.
                        nrBand.TuneCode[0] = double.Parse(band["TuneCode"].Attributes["low"].InnerText);
                        nrBand.TuneCode[1] = double.Parse(band["TuneCode"].Attributes["mid"].InnerText);
                        nrBand.TuneCode[2] = double.Parse(band["TuneCode"].Attributes["high"].InnerText);
                        // Every attribute of SCS is added in document order. Only the values are
                        // kept, not the attribute names.
                        for (int j = 0; j < band["SCS"].Attributes.Count; j++)
                        {
                            nrBand.scsList.Add(band["SCS"].Attributes[j].Value);
                        }
                        nrConf.sensorList[i].bandList.Add(nrBand);
                        nrConf.sensorList[i].bActive = true;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the file in a new Excel instance, copies A1:F9 of its General Information sheet,
        /// and pastes it into Sheet1 of a new workbook in a second, visible instance. Errors are
        /// only logged.
        /// </summary>
        private void CopyCells(string filename)
        {
            try
            {
                Microsoft.Office.Interop.Excel.Application srcapp = new Microsoft.Office.Interop.Excel.Application();
                Workbook srcwb = srcapp.Workbooks.Open(filename, Type.Missing, false);
                Worksheet srcsheet = srcwb.Sheets["General Information"];
                Range srcrange = srcsheet.Range["A1:F9"];
                srcrange.Select();
                // Copy puts the range on the clipboard, and it stays there until the paste into
                // the second instance.
                srcrange.Copy();

                // destination Workbook 생성
                Microsoft.Office.Interop.Excel.Application dstapp = new Microsoft.Office.Interop.Excel.Application();
                dstapp.Visible = true;
                // User input is blocked while the paste and column widths are applied. It is
                // turned back on before the source closes.
                dstapp.Interactive = false;
                Workbook dstwb = dstapp.Workbooks.Add(Type.Missing);
                Worksheet dstsheet1 = dstwb.Sheets["Sheet1"];
                // Paste with no destination puts the data at the active cell of the new sheet.
                dstsheet1.Paste();
                Range dstrange = dstsheet1.Range["A1:F9"];

                // Copies the widths of nine columns, A to I, which is wider than the A to F block
                // that was pasted.
                for (int i = 0; i < 9; i++)
                {
                    dstsheet1.Columns[i + 1].ColumnWidth = srcsheet.Columns[i + 1].ColumnWidth;
                }

                dstapp.Interactive = true;
                // The source workbook is closed without saving and its instance quits. The
                // destination instance stays open for the user.
                srcwb.Close(false);
                srcapp.Quit();
            }
            catch(Exception ex)
            {
                // Any failure goes to both the console and the logger. The Excel instances started
                // before the failure are not closed here.
                Console.WriteLine(ex.Message);
                Logger.Instance.Error(ex.Message);
            }
        }

        private void CountProc()
        {
        }
    }
}
