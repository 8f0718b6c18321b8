/*
 * Opens an Excel application workbook read-only through Office Interop and copies its checkbox
 * states, applicant and model text, and device-type flags into the caller's GeneralConf and into
 * fields of this partial class. Five named sheets are fetched in a fixed order. Each sheet's block
 * from A1 to its last used cell is read into an object array, so later lookups use sheet row and
 * column numbers directly. ActiveX control values come from the OLEObjects of two sheets. Every
 * exit path releases the sheets and the workbook, and closes the workbook without saving.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Reflection;
using System.Security.Cryptography;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        #region READ_APP
        /// <summary>
        /// Returns true once all values are copied and throws an Exception when a sheet is missing
        /// or a required cell is empty. A bool.Parse or double.Parse call that meets text it cannot
        /// parse also throws, and the workbook is not closed on that path.
        /// </summary>
        public bool ReadApplication(string appFileName, ref GeneralConf general)
        {
            Workbook workbook = null;
            _Worksheet sheet1 = null, sheet2 = null, sheet3 = null, sheet4 = null, sheet5 = null;

            BkLogger.Logger.Instance.Info("read application ... ");
            // The third argument opens the workbook read-only, and the remaining optional
            // arguments are left at their defaults.
            workbook = xApp.Workbooks.Open(appFileName, Type.Missing, true
                , Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value
                , Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value
                , Missing.Value, Missing.Value);
            try
            {
                // A name that is not in Sheets makes the indexer throw. The catch closes the
                // workbook unsaved, releases it, and rethrows with a message naming the missing
                // tab.
                sheet1 = workbook.Sheets["1. Application_SAR(1)"];
            }
            catch (Exception ex)
            {
                workbook.Close(false, Missing.Value, Missing.Value);
                ReleaseExcelObject(workbook);
                throw new Exception("1. Application_SAR(1) 탭이 존재하지 않습니다!");
            }
            try
            {
                sheet2 = workbook.Sheets["checkbox"];
            }
            catch (Exception ex)
            {
                // Each later catch first releases the sheets already obtained, then closes and
                // releases the workbook.
                ReleaseExcelObject(sheet1);
                workbook.Close(false, Missing.Value, Missing.Value);
                ReleaseExcelObject(workbook);
                throw new Exception("checkbox 탭이 존재하지 않습니다!");
            }
            try
            {
                sheet3 = workbook.Sheets["2. Application_SAR(2)_5G NR"];
            }
            catch (Exception ex)
            {
                ReleaseExcelObject(sheet1);
                ReleaseExcelObject(sheet2);
                ReleaseExcelObject(sheet3);
                workbook.Close(false, Missing.Value, Missing.Value);
                ReleaseExcelObject(workbook);
                throw new Exception("2. Application_SAR(2)_5G NR 탭이 존재하지 않습니다!");
            }
            try
            {
                sheet4 = workbook.Sheets["3. WLAN Target Power"];
            }
            catch (Exception ex)
            {
                ReleaseExcelObject(sheet1);
                ReleaseExcelObject(sheet2);
                ReleaseExcelObject(sheet3);
                workbook.Close(false, Missing.Value, Missing.Value);
                ReleaseExcelObject(workbook);
                throw new Exception("3. WLAN Target Power 탭이 존재하지 않습니다!");
            }
            try
            {
                sheet5 = workbook.Sheets["4. WLAN Target Power (2)"];
            }
            catch (Exception ex)
            {
                ReleaseExcelObject(sheet1);
                ReleaseExcelObject(sheet2);
                ReleaseExcelObject(sheet3);
                ReleaseExcelObject(sheet4);
                workbook.Close(false, Missing.Value, Missing.Value);
                ReleaseExcelObject(workbook);
                throw new Exception("4. WLAN Target Power (2) 탭이 존재하지 않습니다!");
            }

            // The range starts at A1 instead of using UsedRange directly. This keeps array indices
            // equal to sheet coordinates even when the used area begins below or to the right of
            // A1.
            Range entry1_cell = sheet1.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell);
            Range entry1_range = sheet1.Range[sheet1.Range["A1"], entry1_cell];

            Range entry2_cell = sheet2.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell);
            Range entry2_range = sheet2.Range[sheet2.Range["A1"], entry2_cell];

            Range entry3_cell = sheet3.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell);
            Range entry3_range = sheet3.Range[sheet3.Range["A1"], entry3_cell];

            Range entry4_cell = sheet4.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell);
            Range entry4_range = sheet4.Range[sheet4.Range["A1"], entry4_cell];

            Range entry5_cell = sheet5.UsedRange.SpecialCells(XlCellType.xlCellTypeLastCell);
            Range entry5_range = sheet5.Range[sheet5.Range["A1"], entry5_cell];

            // For a multi-cell range, Value returns a 1-based object[row, column] array, and empty
            // cells come back as null.
            sheet1_Value = entry1_range.Value;      
            cbxSheet_Value = entry2_range.Value;
            sheet2_Value = entry3_range.Value;
            sheet3_Value = entry4_range.Value;
            sheet4_Value = entry5_range.Value;

            // Sensor and option checkboxes live as ActiveX controls on the first sheet, and the 5G
            // NR controls live on the third.
            OLEObjects objs = sheet1.OLEObjects();
            OLEObjects nr_objs = sheet3.OLEObjects();


            // fill data
            for (int i = 1; i < 8; i++)
            {
                // Controls with suffixes 1 through 7 are read into the same index of each array. A
                // control whose Object is null leaves that array slot unchanged.
                if (objs.Item(string.Format("cbxSensor{0}", i)).Object != null)
                {
                    wlan_sensor[i] = objs.Item(string.Format("cbxSensor{0}", i)).Object.Value;
                }

                if (objs.Item(string.Format("bSensor{0}_Head", i)).Object != null)
                {
                    wlan_sensor_bHead[i] = objs.Item(string.Format("bSensor{0}_Head", i)).Object.Value;
                }

                if (nr_objs.Item(string.Format("cbxNrSensor{0}", i)).Object != null)
                {
                    nr_sensor[i] = nr_objs.Item(string.Format("cbxNrSensor{0}", i)).Object.Value;
                }

                // The NR head flag comes from a cell on the checkbox tab rather than a control: i
                // = 1 reads row 20, column F, and i = 7 reads row 26. An empty cell gives false.
                nr_sensor_bHead[i] = cbxSheet_Value[19 + i, 6] != null ? bool.Parse(cbxSheet_Value[19 + i, 6].ToString()) : false;

            }

            // These two controls are read without a null check.
            wlan_bDiffByFreq24 = objs.Item("cbxTargetPower24G").Object.Value;
            wlan_bDiffByFreq5 = objs.Item("cbxTargetPower5G").Object.Value;

            // Applicant text is in row 3, column K. An empty cell aborts the read after full
            // cleanup.
            if (sheet1_Value[3, 11] == null)
            {
                ReleaseExcelObject(sheet1);
                ReleaseExcelObject(sheet2);
                ReleaseExcelObject(sheet3);
                ReleaseExcelObject(sheet4);
                ReleaseExcelObject(sheet5);
                workbook.Close(false, Missing.Value, Missing.Value);
                ReleaseExcelObject(workbook);
                throw new Exception("Applicant must not be null!");
            }
            general.Company = sheet1_Value[3, 11].ToString();

            if(sheet1_Value[4, 11] == null)
            {
                ReleaseExcelObject(sheet1);
                ReleaseExcelObject(sheet2);
                ReleaseExcelObject(sheet3);
                ReleaseExcelObject(sheet4);
                ReleaseExcelObject(sheet5);
                workbook.Close(false, Missing.Value, Missing.Value);
                ReleaseExcelObject(workbook);
                throw new Exception("Model must not be null!");
            }
            // Model text comes from row 4, column K, with the same cleanup and throw when it is
            // empty.
            general.Model = sheet1_Value[4, 11].ToString();

            general.bRevision = objs.Item("OptionButtonRevision").Object.Value;

            if(general.bRevision)
            {
                // The revision worksheet path is in row 14, column Q. It is read only when the
                // revision option is selected, and an empty cell gives an empty string.
                general.RevisionWorksheetPath = sheet1_Value[14, 17] != null ? sheet1_Value[14, 17].ToString() : "";
            }

            // Appliance is rebuilt from None as a bit set. Each true cell in column A, rows 7 to
            // 12, ORs in one flag. For example, true in rows 7 and 9 yields Laptop | Mobile.
            general.Appliance = (int)EN_APPLIANCE_TYPE.None;
            if (cbxSheet_Value[7, 1] != null ? bool.Parse(cbxSheet_Value[7, 1].ToString()) : false) 
                general.Appliance |= (int)EN_APPLIANCE_TYPE.Laptop;
            if (cbxSheet_Value[8, 1] != null ? bool.Parse(cbxSheet_Value[8, 1].ToString()) : false) 
                general.Appliance |= (int)EN_APPLIANCE_TYPE.HandHeld;
            if (cbxSheet_Value[9, 1] != null ? bool.Parse(cbxSheet_Value[9, 1].ToString()) : false)
                general.Appliance |= (int)EN_APPLIANCE_TYPE.Mobile;
            if (cbxSheet_Value[10, 1] != null ? bool.Parse(cbxSheet_Value[10, 1].ToString()) : false) 
                general.Appliance |= (int)EN_APPLIANCE_TYPE.PC;
            if (cbxSheet_Value[11, 1] != null ? bool.Parse(cbxSheet_Value[11, 1].ToString()) : false) 
                general.Appliance |= (int)EN_APPLIANCE_TYPE.Pad;
            if (cbxSheet_Value[12, 1] != null ? bool.Parse(cbxSheet_Value[12, 1].ToString()) : false) 
                general.Appliance |= (int)EN_APPLIANCE_TYPE.EdgeOrCurvedBezel;
            // Unlike rows 7 to 12, this flag is taken from column B of row 13.
            if (cbxSheet_Value[13, 2] != null ? bool.Parse(cbxSheet_Value[13, 2].ToString()) : false) 
                general.Appliance |= (int)EN_APPLIANCE_TYPE.EdgeOrCurvedBackCover;

            // The limb flag is cell A1 of the checkbox tab.
            general.bLimb = cbxSheet_Value[1, 1] != null ? bool.Parse(cbxSheet_Value[1, 1].ToString()) : false;

            if (nr_objs.Item("cbx5GNR").Object.Value)
                general.Appliance |= (int)EN_APPLIANCE_TYPE._5G_NR;
            general.AntennaDistanceBottom = sheet1_Value[994, 9] != null ? double.Parse(sheet1_Value[994, 9].ToString()) : 0.0;
                        

            // Each sheet is released before the workbook is closed and released, the same order
            // used on every error path.
            ReleaseExcelObject(sheet1);
            ReleaseExcelObject(sheet2);
            ReleaseExcelObject(sheet3);
            ReleaseExcelObject(sheet4);
            ReleaseExcelObject(sheet5);
            workbook.Close(false, Missing.Value, Missing.Value);
            ReleaseExcelObject(workbook);

            return true;
        }

        #endregion
    }
}
