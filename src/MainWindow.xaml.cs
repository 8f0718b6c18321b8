using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Win32;
namespace IXTEVIO
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Set before InitializeComponent so both already exist while the XAML loads.
            StartTime = DateTime.Now;
            LimitDataList = new List<LimitData>();
            InitializeComponent();
        }

        public DateTime StartTime;
        public List<LimitData> LimitDataList;

        /// <summary>
        /// Measurement workbooks of the WLAN job in the working folder, in SENSOR_TYPE order.
        /// </summary>
        public string[] WLAN_DATAFILES = { "Conducted Power_WLAN.xlsx", "WLAN_GripSensor.xlsx", "WLAN_RCVOn.xlsx", "WLAN_ProximitySensorRCVOn.xlsx",
                                           "WLAN_ProximitySensor.xlsx", "WLAN_Hotspot.xlsx", "WLAN_Earphone.xlsx", "WLAN_USB.xlsx" };

        /// <summary>
        /// The saved configuration that a revision run compares with, kept beside the revision
        /// worksheets.
        /// </summary>
        private const string REVISION_CONF = "Configuration.xml";

        /// <summary>
        /// Appends a status line. The jobs run off the UI thread, so the line is handed to the
        /// Dispatcher.
        /// </summary>
        public void DisplayStatus(string msg)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => DisplayStatus(msg));
                return;
            }
            lbxStatus.Items.Add(msg);
        }

        private async void btnRun_Click(object sender, RoutedEventArgs e)
        {
            string appFile = txtApplication.Text;
            string workingDirectory = txtWorkingFolder.Text;

            btnRun.IsEnabled = false;
            await Task.Run(() => Run(appFile, workingDirectory));
            btnRun.IsEnabled = true;
        }

        /// <summary>
        /// Reads the application workbook, then writes the cellular, WLAN/Bluetooth and, when the
        /// application ticks it, 5G NR results into the working folder.
        /// </summary>
        private void Run(string appFile, string workingDirectory)
        {
            ExcelHandler handler = null;
            try
            {
                handler = new ExcelHandler(this);

                GeneralConf general = new GeneralConf();
                handler.ReadApplication(appFile, ref general);

                Cellular cellular = new Cellular();
                WLAN_Conf wlan = new WLAN_Conf();
                NRConf nr = new NRConf();
                handler.FetchData(ref cellular, ref wlan, ref nr);
                cellular.AntennaBottom = general.AntennaDistanceBottom;
                wlan.AntennaBottom = general.AntennaDistanceBottom;
                nr.AntennaBottom = general.AntennaDistanceBottom;
                nr.upperlimit = cellular.upperlimit;
                nr.MCCCode = cellular.MCCCode;
                nr.MNCCode = cellular.MNCCode;

                string revisionConf = general.bRevision ? Path.Combine(general.RevisionWorksheetPath, REVISION_CONF) : "";

                if (handler.CreateResultFile(Path.Combine(workingDirectory, "Worksheet_CELLULAR.xlsm"), general.bRevision,
                                             Path.Combine(general.RevisionWorksheetPath, "Worksheet_CELLULAR.xlsm")))
                {
                    // Nothing was removed from the cellular configuration.
                    handler.ProcessCellular(cellular, new Cellular(), workingDirectory, general.bLimb);
                }

                handler.ProcessWLAN(workingDirectory, general.bRevision ? general.RevisionWorksheetPath : Path.Combine(Environment.CurrentDirectory, @"Template\SAR"),
                                    wlan, revisionConf, general.bLimb);

                if ((general.Appliance & (int)EN_APPLIANCE_TYPE._5G_NR) != 0)
                {
                    handler.Process5GNr(nr, workingDirectory, general.bRevision, general.RevisionWorksheetPath, revisionConf);
                }
            }
            catch (Exception ex)
            {
                BkLogger.Logger.Instance.Error(ex.Message);
                DisplayStatus("[Error!] " + ex.Message);
            }
            finally
            {
                if (handler != null)
                {
                    handler.Close();
                }
            }
        }
    }
}
