/*
 * Fills the cellular result sheets of the class's result workbook from each sensor's data
 * workbook, and strips inactive sensors' ranges from those sheets. For each active sensor setting,
 * its data file is opened and each to-do entry from GSM to TABLET that has target powers goes to
 * the GSM, WCDMA or LTE value routine; EX3DV4 sheets then get band hiding, and entries without
 * target powers have their sheet hidden. A second pass does the same for AS_GSM to AS_TABLET from
 * the sensor's AS data file, or hides those sheets when antenna switching is empty. Removed
 * entries, the common workbook and the result file are handled last.
 */
#define _LOG
#define _NOR
#define USE_NORMALIZED_DATA

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.IO;

using BkLogger;

using Microsoft.Office.Interop.Excel;
using System.Windows.Controls.Primitives;
using System.Security.Cryptography;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        /// <summary>
        /// cellular supplies both the sensor settings and the to-do list indexed by result sheet;
        /// removed is only passed on when its to-do list has entries; bLimb only reaches the
        /// Hide*Bands calls, which run only for EX3DV4 sensors.
        /// </summary>
        public void ProcessCellular(Cellular cellular,  Cellular removed, string dataFileFolder, bool bLimb)
        {
            mainWindow.DisplayStatus("Process Cellular ... ");


            // Gain information workbook (common), kept open while the probe workbooks are read
            // and closed without saving at the end.
            var xWbCommon = xApp.Workbooks.Open(Path.Combine(dataFileFolder, "NormalCondition.xlsx"));
            Workbook xWbSource;


            // Sensor process starts
            foreach (Cellular.Sensor.Setting setting in cellular.SensorConf.settings)
            {
                // Inactive settings open no data file at all; the else branch below only removes
                // that sensor's ranges from the result sheets.
                if (setting.bActive == true)
                {
                    mainWindow.DisplayStatus("[Cellular] " + setting.SensorType + " >>> ");

                    // Only one source workbook is open at a time: this one is saved and closed
                    // before the antenna-switching file for the same setting is opened.
                    xWbSource = xApp.Workbooks.Open(Path.Combine(dataFileFolder, setting.DataFile));
                    Logger.Instance.Debug(setting.DataFile);

                    for (int i = (int)CELLULAR_RESULT_SHEET.GSM;
                         i <= (int)CELLULAR_RESULT_SHEET.TABLET; i++)
                    {
                        Cellular.ToDoConfig confset = cellular.ToDoList[i];

                        // An entry with no target powers produces no data, so its result sheet is
                        // hidden in the else branch rather than left empty.
                        if (confset.targetPowerSet.Count > 0)
                        {
                            Microsoft.Office.Interop.Excel._Worksheet xWsSource = xWbSource.Sheets[confset.sourceTabName];
                            Microsoft.Office.Interop.Excel._Worksheet xWsResult = xWbResult.Sheets[confset.resultTabName];

                            // The result sheet is activated before any of the value routines write
                            // to it.
                            xWsResult.Activate();

                            mainWindow.DisplayStatus("[Cellular] " + setting.SensorType + "\t" + confset.sourceTabName);

                            // The branch is chosen by the entry's resultSheet, not by i; every
                            // entry in this range that is neither GSM nor WCDMA goes to the LTE
                            // routine.
                            if (confset.resultSheet == CELLULAR_RESULT_SHEET.GSM)
                            {
                                ProcessGsmValue(cellular,
                                                xWsSource, xWsResult, setting.SensorType);

                                if (setting.SensorType == Cellular.Sensor.EX3DV4)
                                    HideGsmBands(confset, xWsResult, (int)POWER_UNIT.GSM_COUNT, bLimb);
                            }
                            else if (confset.resultSheet == CELLULAR_RESULT_SHEET.WCDMA)
                            {
                                ProcessWcdmaValue(cellular,
                                                  xWsSource, xWsResult, setting.SensorType);

                                if (setting.SensorType == Cellular.Sensor.EX3DV4)
                                    HideWcdmaBands(confset, xWsResult, (int)POWER_UNIT.WCDMA_COUNT, bLimb);
                            }
                            else
                            {
                                // The LTE routine receives i cast back to the sheet enum, plus the
                                // entry's own target power set.
                                ProcessLteValue((CELLULAR_RESULT_SHEET)i, cellular, confset.targetPowerSet,
                                                xWsSource,
                                                xWsResult, setting.SensorType);

                                if (setting.SensorType == Cellular.Sensor.EX3DV4)
                                    HideLteBands(confset, xWsResult, bLimb);
                            }
                        }
                        else
                            xWbResult.Sheets[confset.resultTabName].Visible = XlSheetVisibility.xlSheetHidden;
                    }
                    // The source workbook is saved before closing, then its COM reference is
                    // released so Excel can free it.
                    xWbSource.Save();
                    xWbSource.Close();
                    ReleaseExcelObject(xWbSource);


                    // Antenna Switching Configuration
                    if (cellular.antennaSwitching != "")
                    {
                        xWbSource = xApp.Workbooks.Open(Path.Combine(dataFileFolder, setting.AsDataFile));
                        Console.WriteLine("  " + setting.AsDataFile);
                        Logger.Instance.Debug(setting.AsDataFile);

                        for (int i = (int)CELLULAR_RESULT_SHEET.AS_GSM;
                             i <= (int)CELLULAR_RESULT_SHEET.AS_TABLET; i++)
                        {
                            Cellular.ToDoConfig confset = cellular.ToDoList[i];

                            if (confset.targetPowerSet.Count > 0)
                            {
                                Microsoft.Office.Interop.Excel._Worksheet xWsSource = xWbSource.Sheets[confset.sourceTabName];
                                Microsoft.Office.Interop.Excel._Worksheet xWsResult = xWbResult.Sheets[confset.resultTabName];

                                xWsResult.Activate();

                                if (confset.resultSheet == CELLULAR_RESULT_SHEET.AS_GSM)
                                {
                                    // The trailing true marks this call as the antenna-switching
                                    // pass; otherwise it mirrors the GSM call above.
                                    ProcessGsmValue(cellular,
                                                    xWsSource, xWsResult, setting.SensorType,
                                                    true);

                                    if (setting.SensorType == Cellular.Sensor.EX3DV4)
                                        HideGsmBands(confset, xWsResult, (int)POWER_UNIT.GSM_COUNT, bLimb);
                                }
                                else if (confset.resultSheet == CELLULAR_RESULT_SHEET.AS_WCDMA)
                                {
                                    ProcessWcdmaValue(cellular,
                                                    xWsSource, xWsResult, setting.SensorType,
                                                    true);

                                    if (setting.SensorType == Cellular.Sensor.EX3DV4)
                                        HideWcdmaBands(confset, xWsResult, (int)POWER_UNIT.WCDMA_COUNT, bLimb);
                                }
                                else
                                {
                                    ProcessLteValue((CELLULAR_RESULT_SHEET)i, cellular, confset.targetPowerSet,
                                                    xWsSource,
                                                    xWsResult, setting.SensorType,
                                                    true);

                                    if (setting.SensorType == Cellular.Sensor.EX3DV4)
                                        HideLteBands(confset, xWsResult, bLimb);
                                }
                            }
                            else
                                xWbResult.Sheets[confset.resultTabName].Visible = XlSheetVisibility.xlSheetHidden;
                        }
                        xWbSource.Save();
                        xWbSource.Close();
                        ReleaseExcelObject(xWbSource);
                    }
                    else
                    {
                        // With no antenna switching, all AS sheets are hidden, whether or not
                        // their entries have target powers.
                        for (int i = (int)CELLULAR_RESULT_SHEET.AS_GSM;
                             i <= (int)CELLULAR_RESULT_SHEET.AS_TABLET; i++)
                        {
                            Cellular.ToDoConfig confset = cellular.ToDoList[i];
                            xWbResult.Sheets[confset.resultTabName].Visible = XlSheetVisibility.xlSheetHidden;
                        }
                    }
                }
                else // (setting.bActive == false)
                {
                    // Every entry is visited here, AS ones included, and sheets stay visible; only
                    // this sensor's ranges are hidden and then deleted for bands that appear in
                    // the target powers.
                    foreach (Cellular.ToDoConfig confset in cellular.ToDoList)
                    {
                        Microsoft.Office.Interop.Excel._Worksheet xWsResult = xWbResult.Sheets[confset.resultTabName];

                        mainWindow.DisplayStatus("[Cellular] Hiding " + setting.SensorType + " " + confset.resultTabName);

                        if (confset.resultSheet == CELLULAR_RESULT_SHEET.GSM || confset.resultSheet == CELLULAR_RESULT_SHEET.AS_GSM)
                        {
                            for (int bandtype = 0; bandtype < (int)POWER_UNIT.GSM_COUNT; bandtype++)
                            {
                                // GSM band index b matches the target power whose BandType is the
                                // single bit 1 << b; for example bandtype 2 matches BandType 4.
                                if (confset.targetPowerSet.Find(tp => tp.BandType == (1 << bandtype)) != null)
                                {
                                    HideSensorRange(1, xWsResult, bandtype, setting.SensorType);

                                    DeleteGsmSensorRange(xWsResult, bandtype, setting.SensorType, 1);
                                }
                            }
                        }
                        else if (confset.resultSheet == CELLULAR_RESULT_SHEET.WCDMA || confset.resultSheet == CELLULAR_RESULT_SHEET.AS_WCDMA)
                        {
                            for (int bandtype = 0; bandtype < (int)POWER_UNIT.WCDMA_COUNT; bandtype++)
                            {
                                // WCDMA bits sit directly above the GSM bits, so WCDMA index 0
                                // matches BandType 1 << GSM_COUNT, index 1 the next bit, and so
                                // on.
                                if (confset.targetPowerSet.Find(tp => tp.BandType == (1 << (bandtype + (int)POWER_UNIT.GSM_COUNT))) != null)
                                {
                                    HideSensorRange(2, xWsResult, bandtype, setting.SensorType);

                                    DeleteSensorRange(xWsResult, bandtype, setting.SensorType, 2);
                                }
                            }
                        }
                        else
                        {
                            // LTE entries carry their own band list; each band value is compared
                            // directly with BandType, and its sheet row comes from GetLteTargetRow
                            // rather than from the loop index.
                            for (int band = 0; band < confset.lteBandList.Count(); band++)
                            {
                                if (confset.targetPowerSet.Find(tp => tp.BandType == confset.lteBandList[band]) != null)
                                {
                                    int row = GetLteTargetRow(confset.lteBandList[band]);
                                    HideSensorRange(4, xWsResult, row, setting.SensorType);

                                    DeleteSensorRange(xWsResult, row, setting.SensorType, 3);
                                }
                            }
                        }
                    }
                }
            }

            // Removed entries are processed while the result workbook is still open, before it is
            // closed below.
            if (removed.ToDoList.Count > 0)
                ProcessCellularRemoved(removed, cellular);

            // Close(false) discards any changes made to the common workbook.
            xWbCommon.Close(false);
            ReleaseExcelObject(xWbCommon);

            // The result file is closed only after every setting and the removed entries are done,
            // so nothing may write to the result workbook after this call.
            CloseResultFile();
            Logger.Instance.Info("Cellular processing is done. ");
        }
    }
}
