/*
 * Reorders a workbook's worksheet tabs in three passes: sheets with no underscore in the name,
 * then sheets containing "AS_", then sheets containing "HPUE_". Each group is ordered by the
 * integer that follows a fixed-length prefix. Each pass compares sheet j with every later sheet of
 * the same kind and moves any sheet with a smaller number in front of j, so the smallest ends up
 * at j. Sheets of other kinds keep their order and shift only as matching sheets move past them.
 * The last two sheets are never compared or moved.
 */
using System;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using Marshal = System.Runtime.InteropServices.Marshal;
using System.Windows;

namespace IXTEVIO
{
    partial class ExcelHandler
    {
        /// <summary>
        /// Works on the live workbook through Excel interop, where Sheets is 1-based; every name is
        /// read again by index after each Move because moves shift positions.
        /// </summary>
        private void SortSheets(Excel.Workbook workbook)
        {
            // With a Count of 10, start and j run from 1 to 7 and i runs up to 8, so sheets 9 and
            // 10 are never examined.
            for (int start = 1; start < workbook.Sheets.Count - 2; start++)
            {
                for (int j = start; j < workbook.Sheets.Count - 2; j++)
                {

                    // Band sheets (n1, n77, ...) are sorted by band number.
                    string sheetName = workbook.Sheets[j].Name;
                    // Only underscore-free names match here, so AS_ and HPUE_ sheets are left to
                    // the later passes.
                    if (sheetName.IndexOf("_") < 0)
                    {
                        for (int i = j + 1; i < workbook.Sheets.Count - 1; i++)
                        {
                            if (workbook.Sheets[i].Name.IndexOf("_") < 0)
                            {
                                string num1 = workbook.Sheets[j].Name.Substring(1);
                                string num2 = workbook.Sheets[i].Name.Substring(1);


                                // Band numbers compare as integers, so "n9" goes before "n10",
                                // where a string compare would put "n10" first. int.Parse throws unless
                                // everything after the first character is an integer, so every
                                // such sheet in range needs that form.
                                if (int.Parse(num1) > int.Parse(num2))
                                {
                                    // Move(before) places sheet i directly in front of sheet j, so
                                    // the smaller band now sits at index j and the former j sheet
                                    // shifts to j+1; later i values are compared against the new
                                    // sheet at j, e.g. with n77 at j and n1 at i, n1 takes
                                    // position j.
                                    workbook.Sheets[i].Move(workbook.Sheets[j]);
                                }
                            }
                        }
                    }
                }
            }

            for (int start = 1; start < workbook.Sheets.Count - 2; start++)
            {
                for (int j = start; j < workbook.Sheets.Count - 2; j++)
                {

                    // AS_ band sheets are sorted by band number.
                    string sheetName = workbook.Sheets[j].Name;
                    if (sheetName.IndexOf("AS_") >= 0)
                    {
                        for (int i = j + 1; i < workbook.Sheets.Count - 1; i++)
                        {
                            if (workbook.Sheets[i].Name.IndexOf("AS_") >= 0)
                            {
                                // The match accepts "AS_" anywhere, but the number is read from
                                // index 4, i.e. "AS_" plus one more character, so "AS_n77" yields
                                // "77"; any non-integer remainder makes int.Parse throw.
                                string num1 = workbook.Sheets[j].Name.Substring(4);
                                string num2 = workbook.Sheets[i].Name.Substring(4);
                                if (int.Parse(num1) > int.Parse(num2))
                                {
                                    workbook.Sheets[i].Move(workbook.Sheets[j]);
                                }
                            }
                        }
                    }
                }
            }

            for (int start = 1; start < workbook.Sheets.Count - 2; start++)
            {
                for (int j = start; j < workbook.Sheets.Count - 2; j++)
                {

                    // HPUE_ band sheets are sorted by band number.
                    string sheetName = workbook.Sheets[j].Name;

                    if (sheetName.IndexOf("HPUE_") >= 0)
                    {
                        for (int i = j + 1; i < workbook.Sheets.Count - 1; i++)
                        {
                            if (workbook.Sheets[i].Name.IndexOf("HPUE_") >= 0)
                            {
                                // The number is read from index 6, i.e. "HPUE_" plus one more
                                // character, so "HPUE_n77" yields "77".
                                string num1 = workbook.Sheets[j].Name.Substring(6);
                                string num2 = workbook.Sheets[i].Name.Substring(6);
                                if (int.Parse(num1) > int.Parse(num2))
                                {
                                    workbook.Sheets[i].Move(workbook.Sheets[j]);
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
