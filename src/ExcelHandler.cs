/*
 * Runs one Excel automation session on behalf of a main window. The constructor starts a visible
 * Excel instance and keeps the window. Close quits that instance and drops its COM reference, so
 * it belongs after all other use of the handler.
 */
using System.Runtime.InteropServices;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;

namespace IXTEVIO
{
    internal partial class ExcelHandler
    {
        private MainWindow mainWindow;
        private Excel.Application xApp;
        private Excel.Workbook xWbResult;
        private object[,] sheet1_Value;
        private object[,] cbxSheet_Value;
        private object[,] sheet2_Value;
        private object[,] sheet3_Value;
        private object[,] sheet4_Value;
        private bool wlan_bDiffByFreq24;
        private bool wlan_bDiffByFreq5;
        private bool[] wlan_sensor = new bool[8];
        private bool[] wlan_sensor_bHead = new bool[8];
        private bool[] nr_sensor = new bool[8];
        private bool[] nr_sensor_bHead = new bool[8];

        public ExcelHandler(MainWindow mainWnd)
        {
            xApp = new Excel.Application();
            xApp.Visible = true;
            mainWindow = mainWnd;
        }

        public void Close()
        {
            // Quit comes first because releasing the COM wrapper alone does not end the Excel
            // process; once both steps run, xApp must not be used again.
            xApp.Quit();
            ReleaseExcelObject(xApp);
        }

        /// <summary>
        /// Releases the COM reference to an Excel object. Null, or an object that is no COM
        /// wrapper, is left alone.
        /// </summary>
        private void ReleaseExcelObject(object obj)
        {
            if (obj != null && Marshal.IsComObject(obj))
            {
                Marshal.ReleaseComObject(obj);
            }
        }
    }
}
