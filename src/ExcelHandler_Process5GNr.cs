/*
 * Builds the 5G NR FR1 result workbook in Excel. It copies either a previous revision's worksheet
 * or the blank template to result.xlsm in the working directory and opens it. In revision mode it
 * adds or removes the normal, antenna-switching and HPUE band sheets and sorts the sheets;
 * otherwise it inserts one template sheet per configured band, plus antenna-switching and HPUE
 * copies. Three passes then open a source workbook per active sensor and move its data into the
 * result, after which ranges are hidden and the workbook is saved as Worksheet_5G NR FR1.xlsm.
 */
using System;
using System.Diagnostics;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        /// <summary>
        /// Reports problems through the status line and the logger instead of returning a value.
        /// Needs a live xApp and an nrConf whose sensorList has at least eight entries, with
        /// sensorList[0].bandList holding the bands to lay out.
        /// </summary>
        public void Process5GNr(NRConf nrConf, string workingDirectory, bool bRevision, string revisionSheetPath, string revisionConf)
        {
            // Stays null until the open succeeds; every exit after that point closes and releases
            // it.
            Excel.Workbook xWorkbook = null;

            mainWindow.DisplayStatus("Process 5G ... ");

            string worksheet_path;
            // The blank template is found relative to Environment.CurrentDirectory, so it depends
            // on the process's current directory rather than on workingDirectory.
            if (bRevision == true)
            {
                worksheet_path = revisionSheetPath + @"\Worksheet_5G NR FR1.xlsm";
            }
            else
            {
                worksheet_path = Environment.CurrentDirectory + @"\Template\SAR\Worksheet_5G NR FR1_Blank.xlsm";
            }

            // result.xlsm is only an intermediate copy; the finished workbook is saved under a
            // different name near the end, so this copy remains in the working directory.
            string str_filename = System.IO.Path.Combine(workingDirectory, @"result.xlsm");
            // Nothing is open in Excel yet, so returning here needs no cleanup.
            if (false == CopyWorksheetFile(worksheet_path, str_filename))
            {
                BkLogger.Logger.Instance.Error("Failed to copy 5G Nr worksheet.");
                mainWindow.DisplayStatus("[Error!] Failed to copy 5G Nr worksheet.");
                return;
            }

            mainWindow.DisplayStatus("[5G NR] copied 5G Nr Worksheet.");

            try
            {
                // Type.Missing fills every optional Open parameter so Excel applies its defaults.
                xWorkbook = xApp.Workbooks.Open(str_filename, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                           Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            catch (Exception ee)
            {
                BkLogger.Logger.Instance.Error("failed to open " + str_filename + " : " + ee.Message);
                mainWindow.DisplayStatus("[Error!] failed to open " + str_filename + " : " + ee.Message);
                return;
            }

            if (bRevision == true)
            {
                mainWindow.DisplayStatus("[5G NR] Revision File : " + revisionSheetPath);

                // The three NrAddRemoved calls share revisionConf and edit the same open workbook;
                // sorting comes after them so newly added sheets are ordered too.
                NrAddRemoved(nrConf, xWorkbook, revisionConf);
                NrAddRemovedAS(nrConf, xWorkbook, revisionConf);
                NrAddRemovedHPUE(nrConf, xWorkbook, revisionConf);

                SortSheets(xWorkbook);
            }
            else
            {
                mainWindow.DisplayStatus("[5G NR] Copy 5G Nr template sheets ... ");
                // Only the first sensor entry's band list decides which template sheets are
                // created. A failed copy aborts the whole run and discards the unsaved workbook.
                foreach (NRBand aband in nrConf.sensorList[0].bandList)
                {
                    if (false == NrCopyTemplate(aband, xWorkbook, false, false))
                    {
                        mainWindow.DisplayStatus("[Error!] failed to copy 5G template " + aband.strBand + ": " + xWorkbook.Name);
                        xWorkbook.Close(false);
                        ReleaseExcelObject(xWorkbook);
                        return;
                    }
                }

                // Flag pairs passed to NrCopyTemplate: (false, false) for plain bands, (true,
                // false) for antenna-switching bands and (false, true) for HPUE bands.
                foreach (var asband in nrConf.antennaSwitchingList)
                {
                    // Find returns null when no band in sensorList[0] has this name, and that null
                    // is passed on as it is.
                    var nr_band = nrConf.sensorList[0].bandList.Find(x => x.strBand == asband);
                    NrCopyTemplate(nr_band, xWorkbook, true, false);
                }

                foreach (var hpue in nrConf.hpueList)
                {
                    var nr_band = nrConf.sensorList[0].bandList.Find(x => x.strBand == hpue);
                    NrCopyTemplate(nr_band, xWorkbook, false, true);
                }
            }

            // Each array is indexed by the same nIndex that is cast to SENSOR_TYPE, so element
            // order must match the enum; for example, nIndex 1 opens 5GNr_GripSensor.xlsx and
            // passes (SENSOR_TYPE)1.
            string[] worksheet_name = { "Conducted Power_5G NR.xlsx", "5GNr_GripSensor.xlsx", "5GNr_RCVOn.xlsx", "5GNr_ProximitySensorRCVOn.xlsx", "5GNr_ProximitySensor.xlsx",
                                                                        "5GNr_Hotspot.xlsx", "5GNr_Earphone.xlsx", "5GNr_USB.xlsx", "5GNr_MCCPowerBackOff.xlsx"};

            string[] as_worksheet_name = { "AS_Conducted Power_5G NR.xlsx", "AS_5GNr_GripSensor.xlsx", "AS_5GNr_RCVOn.xlsx", "AS_5GNr_ProximitySensorRCVOn.xlsx", "AS_5GNr_ProximitySensor.xlsx",
                                                                        "AS_5GNr_Hotspot.xlsx", "AS_5GNr_Earphone.xlsx", "AS_5GNr_USB.xlsx", "AS_5GNr_MCCPowerBackOff.xlsx"};

            string[] hpue_worksheet_name = { "HPUE_Conducted Power_5G NR.xlsx", "HPUE_5GNr_GripSensor.xlsx", "HPUE_5GNr_RCVOn.xlsx", "HPUE_5GNr_ProximitySensorRCVOn.xlsx", "HPUE_5GNr_ProximitySensor.xlsx",
                                                                        "HPUE_5GNr_Hotspot.xlsx", "HPUE_5GNr_Earphone.xlsx", "HPUE_5GNr_USB.xlsx", "HPUE_5GNr_MCCPowerBackOff.xlsx"};

            // Only sensor indices 0 to 7 are visited.
            for (int nIndex = 0; nIndex < 8; nIndex++)
            {
                // An inactive sensor's source workbook is never opened, so it need not exist in
                // the working directory.
                if (nrConf.sensorList[nIndex].bActive == false)
                    continue;

                var workbook = xApp.Workbooks.Open(System.IO.Path.Combine(workingDirectory, worksheet_name[nIndex]), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // On failure the method stops at once and no result file is written; both
                // workbooks are closed unsaved.
                if (false == ProcessNrBands(nrConf, nrConf.sensorList[nIndex], workbook, xWorkbook, (SENSOR_TYPE)nIndex, nrConf.AntennaBottom))
                {
                    workbook.Close(false);
                    ReleaseExcelObject(workbook);
                    xWorkbook.Close(false);
                    ReleaseExcelObject(xWorkbook);
                    return;
                }
                // Source workbooks are closed without saving, so only the result workbook keeps
                // the transferred data.
                workbook.Close(false);
                ReleaseExcelObject(workbook);
            }

            // Antenna-switching pass, covering the same active sensors with the AS_ file names.
            for (int nIndex = 0; nIndex < 8; nIndex++)
            {
                if (nrConf.sensorList[nIndex].bActive == false)
                    continue;

                var workbook = xApp.Workbooks.Open(System.IO.Path.Combine(workingDirectory, as_worksheet_name[nIndex]), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                if (false == ProcessNrBandsAS(nrConf, nrConf.sensorList[nIndex], workbook, xWorkbook, (SENSOR_TYPE)nIndex, nrConf.AntennaBottom))
                {
                    workbook.Close(false);
                    ReleaseExcelObject(workbook);
                    xWorkbook.Close(false);
                    ReleaseExcelObject(xWorkbook);
                    return;
                }
                workbook.Close(false);
                ReleaseExcelObject(workbook);
            }

            // HPUE pass, following the same pattern with the HPUE_ file names.
            for (int nIndex = 0; nIndex < 8; nIndex++)
            {
                if (nrConf.sensorList[nIndex].bActive == false)
                    continue;

                var workbook = xApp.Workbooks.Open(System.IO.Path.Combine(workingDirectory, hpue_worksheet_name[nIndex]), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                            Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                if (false == ProcessNrBandsHPUE(nrConf, nrConf.sensorList[nIndex], workbook, xWorkbook, (SENSOR_TYPE)nIndex, nrConf.AntennaBottom))
                {
                    workbook.Close(false);
                    ReleaseExcelObject(workbook);
                    xWorkbook.Close(false);
                    ReleaseExcelObject(xWorkbook);
                    return;
                }
                workbook.Close(false);
                ReleaseExcelObject(workbook);
            }

            mainWindow.DisplayStatus("[5G NR] Hide range");
            // Runs after all three passes so that hiding applies to fully filled sheets.
            Hide5GNr(nrConf, xWorkbook, false);

            mainWindow.DisplayStatus("[5G NR] Save result file.");
            // The final name differs from result.xlsm, so SaveAs writes a new file and leaves the
            // intermediate one in place.
            string save_filename = System.IO.Path.Combine(workingDirectory, @"Worksheet_5G NR FR1.xlsm");
            try
            {
                mainWindow.DisplayStatus("5G processing is done. ");
                // xlNoChange keeps the workbook's current access mode.
                xWorkbook.SaveAs(save_filename, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange);
            }
            catch (Exception ee)
            {
                // This HResult gets its own status message, any other failure its error message;
                // every failure is logged.
                if (ee.HResult == -2146827284)
                {
                    mainWindow.DisplayStatus("파일이 저장되지 않았습니다.");
                }
                else
                {
                    mainWindow.DisplayStatus("[Error!] " + ee.Message);
                }
                BkLogger.Logger.Instance.Warn(ee.HResult.ToString());
            }
            finally
            {
                // Runs after both success and failure of SaveAs: the workbook is closed with
                // SaveChanges set to true and its COM reference is then released.
                xWorkbook.Close(true);
                ReleaseExcelObject(xWorkbook);
            }
        }
    }
}
