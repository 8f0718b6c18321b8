/*
 * Builds the sheet for one 5G NR band in the destination workbook from a SAR template workbook. It
 * picks a template sheet and body row offset by band, and copies that sheet in once, before "Plot
 * Count", if no sheet for the band exists. It then appends one more head/body block for each SCS
 * entry after the first and retitles each block. The template workbook is opened at the start and
 * closed unsaved at the end.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Excel = Microsoft.Office.Interop.Excel;
using System.Linq;

using BkLogger;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
		private bool NrCopyTemplate(NRBand nrBand, Excel.Workbook dstWb, bool bAS, bool bHPUE)
        {
            string templateName = "Worksheet_5G NR FR1.xlsm";
            // The template is found relative to the process's current directory, so the result
            // depends on where the program is started.
            string templatePath = Path.Combine(Environment.CurrentDirectory + "\\Template\\SAR", templateName);

            Logger.Instance.Debug("templatePath = " + templatePath);

            Excel.Workbook xWbSrc = xApp.Workbooks.Open(templatePath);
            if (xWbSrc == null)
            {
                mainWindow.DisplayStatus("[Error!] failed to open template : " + templatePath);

                Logger.Instance.Error("failed to open template : " + templatePath);

                return false;
            }

            // template File configuration
            string strSrcSheetName = "n1";

            // Bands other than n77 and n78 use the "n1" sheet and the first body-title offset.
            int iBodyStartIdx = NRWorksheet.Body.BodyTitle[0];
            switch (nrBand.strBand)
            {
                case "n77":
                    strSrcSheetName = "n77";
                    iBodyStartIdx = NRWorksheet.Body.BodyTitle[1];
                    break;
                case "n78":
                    strSrcSheetName = "n78";
                    iBodyStartIdx = NRWorksheet.Body.BodyTitle[2];
                    break;
                default:
                    strSrcSheetName = "n1";
                    iBodyStartIdx = NRWorksheet.Body.BodyTitle[0];
                    break;
            }

            // check if there are worksheets for the current Band and do copy if there are no worksheets
            string strFindBandName = nrBand.strBand;
            if (bAS)
                strFindBandName = "AS_" + nrBand.strBand;
            // HPUE is applied after AS, so when both flags are set the name is "HPUE_" plus the
            // band.
            if (bHPUE)
                strFindBandName = "HPUE_" + nrBand.strBand;

            if (!FindWorkSheet(dstWb, strFindBandName))
            {
                Excel.Worksheet tmpWorksheet = xWbSrc.Sheets[strSrcSheetName];

                tmpWorksheet.Copy(dstWb.Sheets["Plot Count"]);

                // Sheets are 1-based, so this picks the new copy only when "Plot Count" is the
                // second-to-last sheet.
                var dstWorksheet = dstWb.Sheets[dstWb.Sheets.Count - 2];
                dstWorksheet.Name = strFindBandName;
                dstWorksheet.Cells[2, 1] = string.Format("5G NR {0} Head SAR", nrBand.strBand);
                // The body title sits iBodyStartIdx rows below the head title at row 2, and the
                // loop keeps this spacing.
                dstWorksheet.Cells[iBodyStartIdx + 2, 1] = string.Format("5G NR {0} Body SAR", nrBand.strBand);
            }

            // The first block comes from the copied sheet. For example, 3 SCS entries append 2
            // more blocks, and 0 or 1 entries append none.
            for (int idx = 0; idx < nrBand.scsList.Count() - 1; idx++)
            {
                // select worksheet to copy
                Excel.Worksheet srcWorksheet = xWbSrc.Sheets[strSrcSheetName];
                
                // calculate range to copy
                Excel.Range rangeSrc = srcWorksheet.UsedRange.SpecialCells(Excel.XlCellType.xlCellTypeLastCell);
                // Row 1 of the template is skipped, so only the head and body sections are
                // repeated.
                Excel.Range rangeToCopy = srcWorksheet.Range[srcWorksheet.Cells[2, 1], srcWorksheet.Cells[rangeSrc.Row, rangeSrc.Column]];
                
                // insert copied range to new Excel file
                var lastUsedRow = dstWb.Sheets[strFindBandName].UsedRange.SpecialCells(Excel.XlCellType.xlCellTypeLastCell).Row;
                // Each block goes directly below the current last used row.
                int insertRow = lastUsedRow + 1;
                Excel.Range rangeDst = dstWb.Sheets[strFindBandName].Cells[insertRow, 1];
                rangeToCopy.Copy(rangeDst);

                // write SAR data title
                dstWb.Sheets[strFindBandName].Cells[insertRow, 1] = string.Format("5G NR {0} Head SAR", nrBand.strBand);
                dstWb.Sheets[strFindBandName].Cells[insertRow + iBodyStartIdx, 1] = string.Format("5G NR {0} Body SAR", nrBand.strBand);
            }
            // The template is closed without saving.
            xWbSrc.Close(false);

            return true;
        }
    }
}
