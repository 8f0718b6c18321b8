using System;
using System.Collections.Generic;
using System.Linq;

namespace IXTEVIO
{
    /// <summary>
    /// The cellular part of the application workbook, filled by FetchCellularData.
    /// </summary>
    public class Cellular
    {
        public double upperlimit;
        public double lowerlimit;
        public string MCCCode = "";
        public string MNCCode = "";
        public int GsmMode;
        public int WCDMAMode;
        public int LTEMode;
        public string antennaSwitching = "";
        public double AntennaBottom;
        public GripDistance Grip_Distance = new GripDistance();
        public Sensor SensorConf = new Sensor();
        public List<ToDoConfig> ToDoList = new List<ToDoConfig>();

        public Cellular()
        {
            string[] tabNames = { "GSM", "WCDMA", "LTE FDD", "LTE TDD", "LTE TDD HPUE", "TABLET" };
            // LTE codes of GetBand: FDD bands give 1025-1059 and TDD bands 1060-1075. TABLET is
            // numbered from 1025 by ProcessLteValue, like the FDD sheet.
            List<int> fdd = Enumerable.Range(1025, 35).ToList();
            List<int> tdd = Enumerable.Range(1060, 16).ToList();
            List<int>[] lteBands = { new List<int>(), new List<int>(), fdd, tdd, tdd, fdd };

            for (int i = 0; i <= (int)CELLULAR_RESULT_SHEET.AS_TABLET; i++)
            {
                int kind = i % tabNames.Length;
                ToDoConfig conf = new ToDoConfig();
                conf.resultSheet = (CELLULAR_RESULT_SHEET)i;
                // The antenna switching data file holds the same tabs as the plain one.
                conf.sourceTabName = tabNames[kind];
                conf.resultTabName = (i < tabNames.Length ? "" : "AS_") + tabNames[kind];
                conf.lteBandList = lteBands[kind];
                ToDoList.Add(conf);
            }
        }

        /// <summary>
        /// GetBand gives GSM and WCDMA bands the bits 1 to 512 (LTE codes start at 1025), the
        /// bits the GSM and WCDMA writers test, so every band with a target is selected.
        /// </summary>
        public int selectedBand
        {
            get
            {
                return ToDoList.SelectMany(x => x.targetPowerSet).Where(tp => tp.BandType < 1024).Aggregate(0, (bits, tp) => bits | tp.BandType);
            }
        }

        public class GripDistance
        {
            public static string[] positions = { "Bottom", "Top", "Rear", "Front", "Left", "Right" };
            public List<Distance> distances = new List<Distance>();

            public class Distance
            {
                public string position;
                public bool bCheck;
                public double distance;
            }
        }

        public class Sensor
        {
            // Bands are hidden only during the EX3DV4 pass, which must run once: sensor 0 is
            // always active.
            public const SENSOR_TYPE EX3DV4 = SENSOR_TYPE.BASIC;

            public Setting[] settings = new Setting[8];

            public Sensor()
            {
                string[] dataFiles = { "Conducted Power_Cellular.xlsx", "Cellular_GripSensor.xlsx", "Cellular_RCVOn.xlsx", "Cellular_ProximitySensorRCVOn.xlsx",
                                       "Cellular_ProximitySensor.xlsx", "Cellular_Hotspot.xlsx", "Cellular_Earphone.xlsx", "Cellular_USB.xlsx" };
                for (int i = 0; i < settings.Length; i++)
                {
                    settings[i] = new Setting();
                    settings[i].SensorType = (SENSOR_TYPE)i;
                    settings[i].DataFile = dataFiles[i];
                    settings[i].AsDataFile = "AS_" + dataFiles[i];
                }
            }

            public class Setting
            {
                public SENSOR_TYPE SensorType;
                public bool bActive;
                public bool bHead;
                public bool bBody;
                public string DataFile;
                public string AsDataFile;
            }
        }

        public class ToDoConfig
        {
            public CELLULAR_RESULT_SHEET resultSheet;
            public string sourceTabName;
            public string resultTabName;
            public List<int> lteBandList;
            public List<TargetPowers> targetPowerSet = new List<TargetPowers>();
        }

        public class TargetPowers
        {
            public string Band;
            public int BandType;
            public double TargetPower;
            public double GripSensor;
            public double Rcv;
            public double ProximityRcv;
            public double Proximity;
            public double Hotspot;
            public double Earphone;
            public double Usb;
            public double MccBackoff;
            public double[] TuneCode = new double[3];

            /// <summary>
            /// The key ProcessWcdmaValue looks targets up by: band index i (WCDMA 1, 2, 4, 5, 6, 8)
            /// for the band's own row, and i + 21, 27, 33 or 39 for its RMC, HSDPA, HSUPA and
            /// DC-HSDPA rows, the modes of its wcdmaMode table. Anything else gives -1.
            /// </summary>
            public int bandName
            {
                get
                {
                    int i = Array.IndexOf(new[] { 16, 32, 64, 128, 256, 512 }, BandType);
                    if (i < 0)
                        return -1;
                    // "DC-HSDPA" also contains "HSDPA", so the last match wins.
                    int mode = Array.FindLastIndex(new[] { "RMC", "HSDPA", "HSUPA", "DC-HSDPA" }, m => Band.Contains(m));
                    return mode < 0 ? i : i + 21 + 6 * mode;
                }
            }
        }
    }
}
