/*
 * Turns band names into numeric band codes, prepares the result workbook, opens the source
 * workbook's GSM, WCDMA and LTE FDD sheets, and works out tune-up power limits per sensor. GetBand
 * checks its substrings in a fixed order, and that order decides which code wins. CreateResultFile
 * opens the result into the shared xWbResult field through the class's xApp, so xApp must exist
 * before it is called. ReadSourceWriteToWorksheet starts its own Excel instance and shuts it down
 * before returning. GetTuneupLimit adds a margin to one TargetPowers field chosen by the sensor.
 */
using System;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;

namespace IXTEVIO
{
    internal partial class ExcelHandler
    {
        #region Read Source
        /// <summary>
        /// Maps a band label to an int code by substring search, so extra text around the label
        /// such as a channel or suffix is allowed. The first branch that matches wins. A label that
        /// matches nothing returns 0, and a null label throws. Only the GSM/GPRS checks ignore
        /// case; the WCDMA and LTE checks use plain IndexOf, which is case-sensitive, so "lte
        /// band3" gives 0.
        /// </summary>
        private int GetBand(string strBand)
        {
            // Stays 0 when no branch below matches, and callers get that as the "unknown band"
            // value.
            int band = 0;

            // Each GSM family accepts the plain "GSM nnn" label or a GPRS label with 1 to 4 TX
            // slots, and all of them give the same code.
            if (strBand.IndexOf("GSM 850", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 850 1TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 850 2TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 850 3TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 850 4TX", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // The 2G and WCDMA codes are distinct powers of two: 1, 2, 4 and 8 for GSM, then
                // 16 through 512 for WCDMA.
                band = 1;
            }
            else if (strBand.IndexOf("GSM 900", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 900 1TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 900 2TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 900 3TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 900 4TX", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                band = 2;
            }
            else if (strBand.IndexOf("GSM 1800", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 1800 1TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 1800 2TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 1800 3TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 1800 4TX", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                band = 4;
            }
            else if (strBand.IndexOf("GSM 1900", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 1900 1TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 1900 2TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 1900 3TX", StringComparison.OrdinalIgnoreCase) >= 0 ||
                strBand.IndexOf("GPRS 1900 4TX", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                band = 8;
            }
            else if (strBand.IndexOf("WCDMA 1") >= 0)
            {
                band = 16;
            }
            else if (strBand.IndexOf("WCDMA 2") >= 0)
            {
                band = 32;
            }
            else if (strBand.IndexOf("WCDMA 4") >= 0)
            {
                band = 64;
            }
            else if (strBand.IndexOf("WCDMA 5") >= 0)
            {
                band = 128;
            }
            else if (strBand.IndexOf("WCDMA 6") >= 0)
            {
                band = 256;
            }
            else if (strBand.IndexOf("WCDMA 8") >= 0)
            {
                band = 512;
            }
            else if (strBand.IndexOf("LTE BAND10") >= 0)
            {
                // The two-digit LTE bands must be tested before the one-digit block at the end,
                // because "LTE BAND1" is a substring of "LTE BAND12". Traced: "LTE BAND12" reaches
                // this chain first and returns 1036; with BAND1 tested first it would return 1025.
                band = 1034;
            }
            else if (strBand.IndexOf("LTE BAND11") >= 0)
            {
                band = 1035;
            }
            else if (strBand.IndexOf("LTE BAND12") >= 0)
            {
                band = 1036;
            }
            else if (strBand.IndexOf("LTE BAND13") >= 0)
            {
                band = 1037;
            }
            else if (strBand.IndexOf("LTE BAND14") >= 0)
            {
                band = 1038;
            }
            else if (strBand.IndexOf("LTE BAND17") >= 0)
            {
                band = 1039;
            }
            else if (strBand.IndexOf("LTE BAND18") >= 0)
            {
                band = 1040;
            }
            else if (strBand.IndexOf("LTE BAND19") >= 0)
            {
                band = 1041;
            }
            else if (strBand.IndexOf("LTE BAND20") >= 0)
            {
                band = 1042;
            }
            else if (strBand.IndexOf("LTE BAND21") >= 0)
            {
                band = 1043;
            }
            else if (strBand.IndexOf("LTE BAND22") >= 0)
            {
                band = 1044;
            }
            else if (strBand.IndexOf("LTE BAND23") >= 0)
            {
                band = 1045;
            }
            else if (strBand.IndexOf("LTE BAND24") >= 0)
            {
                band = 1046;
            }
            else if (strBand.IndexOf("LTE BAND25") >= 0)
            {
                band = 1047;
            }
            else if (strBand.IndexOf("LTE BAND26") >= 0)
            {
                band = 1048;
            }
            else if (strBand.IndexOf("LTE BAND27") >= 0)
            {
                band = 1049;
            }
            else if (strBand.IndexOf("LTE BAND28") >= 0)
            {
                band = 1050;
            }
            else if (strBand.IndexOf("LTE BAND30") >= 0)
            {
                band = 1051;
            }
            else if (strBand.IndexOf("LTE BAND31") >= 0)
            {
                band = 1052;
            }
            else if (strBand.IndexOf("LTE BAND33") >= 0)
            {
                // The LTE codes are not contiguous by band number. Bands 33 to 48 take 1060 to
                // 1075, and bands 65 to 74 take 1053 to 1059, so a new band needs its own unused
                // value.
                band = 1060;
            }
            else if (strBand.IndexOf("LTE BAND34") >= 0)
            {
                band = 1061;
            }
            else if (strBand.IndexOf("LTE BAND35") >= 0)
            {
                band = 1062;
            }
            else if (strBand.IndexOf("LTE BAND36") >= 0)
            {
                band = 1063;
            }
            else if (strBand.IndexOf("LTE BAND37") >= 0)
            {
                band = 1064;
            }
            else if (strBand.IndexOf("LTE BAND38") >= 0)
            {
                band = 1065;
            }
            else if (strBand.IndexOf("LTE BAND39") >= 0)
            {
                band = 1066;
            }
            else if (strBand.IndexOf("LTE BAND40") >= 0)
            {
                band = 1067;
            }
            else if (strBand.IndexOf("LTE BAND41") >= 0)
            {
                band = 1068;
            }
            else if (strBand.IndexOf("LTE BAND42") >= 0)
            {
                band = 1069;
            }
            else if (strBand.IndexOf("LTE BAND43") >= 0)
            {
                band = 1070;
            }
            else if (strBand.IndexOf("LTE BAND44") >= 0)
            {
                band = 1071;
            }
            else if (strBand.IndexOf("LTE BAND45") >= 0)
            {
                band = 1072;
            }
            else if (strBand.IndexOf("LTE BAND46") >= 0)
            {
                band = 1073;
            }
            else if (strBand.IndexOf("LTE BAND47") >= 0)
            {
                band = 1074;
            }
            else if (strBand.IndexOf("LTE BAND48") >= 0)
            {
                band = 1075;
            }
            else if (strBand.IndexOf("LTE BAND65") >= 0)
            {
                // These must also come before the one-digit checks, because "LTE BAND6" and "LTE
                // BAND7" are substrings of "LTE BAND65" and "LTE BAND70".
                band = 1053;
            }
            else if (strBand.IndexOf("LTE BAND66") >= 0)
            {
                band = 1054;
            }
            else if (strBand.IndexOf("LTE BAND68") >= 0)
            {
                band = 1055;
            }
            else if (strBand.IndexOf("LTE BAND70") >= 0)
            {
                band = 1056;
            }
            else if (strBand.IndexOf("LTE BAND71") >= 0)
            {
                band = 1057;
            }
            else if (strBand.IndexOf("LTE BAND72") >= 0)
            {
                band = 1058;
            }
            else if (strBand.IndexOf("LTE BAND74") >= 0)
            {
                band = 1059;
            }

            else if (strBand.IndexOf("LTE BAND1") >= 0)
            {
                // This is the fallback for one-digit LTE bands, reached only after every longer
                // label has failed. Codes are 1024 plus the band number, so "LTE BAND3" gives
                // 1027.
                band = 1025;
            }
            else if (strBand.IndexOf("LTE BAND2") >= 0)
            {
                band = 1026;
            }
            else if (strBand.IndexOf("LTE BAND3") >= 0)
            {
                band = 1027;
            }
            else if (strBand.IndexOf("LTE BAND4") >= 0)
            {
                band = 1028;
            }
            else if (strBand.IndexOf("LTE BAND5") >= 0)
            {
                band = 1029;
            }
            else if (strBand.IndexOf("LTE BAND6") >= 0)
            {
                band = 1030;
            }
            else if (strBand.IndexOf("LTE BAND7") >= 0)
            {
                band = 1031;
            }
            else if (strBand.IndexOf("LTE BAND8") >= 0)
            {
                band = 1032;
            }
            else if (strBand.IndexOf("LTE BAND9") >= 0)
            {
                band = 1033;
            }
            return band;
        }

        #endregion

        #region Write Tx Results

        /// <summary>
        /// Copies either the fixed template or the given revision file over resultFile, then opens
        /// the copy into xWbResult. It returns true on success. On any failure it returns false
        /// after logging, showing the message in the main window and releasing xWbResult. With
        /// bRevision true and revisionFile left at its empty default, the copy throws and the
        /// method returns false.
        /// </summary>
        public bool CreateResultFile(string resultFile, bool bRevision, string revisionFile = "")
        {
            try
            {
                string sSource = "";

                if (bRevision == false)
                {
                    // The template path is relative, so it resolves against the process's current
                    // directory.
                    sSource = Path.Combine("Template\\SAR", "Worksheet_CELLULAR.xlsm");
                }
                else
                {
                    sSource = revisionFile;
                }
                // The overwrite flag replaces an existing resultFile, so a rerun to the same path
                // discards the earlier result.
                File.Copy(sSource, resultFile, true);

                xWbResult = xApp.Workbooks.Open(resultFile);

                // The earlier result keeps what its run hid. Everything is shown first, as the
                // 5G NR job does (NrDeleteTable), so that this run's hides alone decide.
                if (bRevision)
                {
                    foreach (Excel._Worksheet sheet in xWbResult.Sheets)
                    {
                        // The sheet is made visible before its rows are unhidden, so every row of
                        // every sheet ends up visible.
                        sheet.Visible = Excel.XlSheetVisibility.xlSheetVisible;
                        sheet.UsedRange.EntireRow.Hidden = false;
                    }
                }
            }
            catch (Exception ee)
            {
                BkLogger.Logger.Instance.Error(ee.Message);
                // The error goes to both the log and the window status line, so a failed copy or
                // open is visible to the user as well as in the log.
                mainWindow.DisplayStatus(ee.Message);

                ReleaseExcelObject(xWbResult);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the source workbook in a separate, locally created Excel application, which
        /// shadows the class's xApp field. It looks up its three sheets by exact names, and a
        /// missing sheet makes the lookup throw. The method has no catch, so an exception from the
        /// open or a lookup reaches the caller only after the finally block has shut Excel down.
        /// </summary>
        public void ReadSourceWriteToWorksheet(string sourceFile)
        {
            var xApp = new Excel.Application();
            // The references start as null so the finally block can tell which objects were
            // actually obtained before a failure.
            Excel.Workbook xWbSource = null;
            Excel.Worksheet xWsSourceGSM = null, xWsSourceWCDMA = null, xWsSourceLTE = null;
            try
            {
                xWbSource = xApp.Workbooks.Open(sourceFile);

                xWsSourceGSM = xWbSource.Sheets["GSM"];
                xWsSourceWCDMA = xWbSource.Sheets["WCDMA"];
                xWsSourceLTE = xWbSource.Sheets["LTE FDD"];
            }
            finally
            {
                // Also when the open or a sheet lookup throws: the worksheets are released before
                // the workbook is closed, and the workbook is closed before Quit. This keeps COM
                // references from holding the Excel process open.
                if (xWsSourceGSM != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(xWsSourceGSM);
                }
                if (xWsSourceWCDMA != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(xWsSourceWCDMA);
                }
                if (xWsSourceLTE != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(xWsSourceLTE);

                }

                if (xWbSource != null)
                    xWbSource.Close(false);
                xWbSource = null;
                xApp.Quit();
                // Clearing the local reference lets the collection below finalize the
                // application's wrapper, so the Excel process can exit.
                xApp = null;
            }

            // These run only when the try block succeeds, because an exception leaves the method
            // straight after finally. WaitForPendingFinalizers lets the COM wrappers' finalizers
            // complete before the method returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();

        }

        /// <summary>
        /// Returns the sensor's target power from targetPower plus upperlimit. For example, HOTSPOT
        /// with Hotspot 20.5 and upperlimit 1.0 gives 21.5. A sensor value without a case returns
        /// 0, not upperlimit, so callers cannot tell that result from a real limit of zero.
        /// </summary>
        private double GetTuneupLimit(Cellular.TargetPowers targetPower, SENSOR_TYPE sensor, double upperlimit)
        {
            double TargetLimit = 0;

            switch (sensor)
            {
                case SENSOR_TYPE.GRIP_SENSOR:
                    TargetLimit = targetPower.GripSensor + upperlimit;
                    break;
                case SENSOR_TYPE.RCV:
                    TargetLimit = targetPower.Rcv + upperlimit;
                    break;
                case SENSOR_TYPE.PROXIMITY_RCV:
                    TargetLimit = targetPower.ProximityRcv + upperlimit;
                    break;
                case SENSOR_TYPE.PROXIMITY:
                    TargetLimit = targetPower.Proximity + upperlimit;
                    break;
                case SENSOR_TYPE.HOTSPOT:
                    TargetLimit = targetPower.Hotspot + upperlimit;
                    break;
                case SENSOR_TYPE.EARPHONE:
                    TargetLimit = targetPower.Earphone + upperlimit;
                    break;
                case SENSOR_TYPE.USB:
                    TargetLimit = targetPower.Usb + upperlimit;
                    break;
                // BASIC uses the general TargetPower field rather than a sensor-specific one.
                case SENSOR_TYPE.BASIC:
                    TargetLimit = targetPower.TargetPower + upperlimit;
                    break;
            }
            return TargetLimit;
        }
        #endregion
    }
}
