namespace IXTEVIO
{
    /// <summary>
    /// The WLAN and Bluetooth part of the application workbook, filled by FetchWLANData.
    /// </summary>
    public class WLAN_Conf
    {
        public double upperlimit;
        public double distance;
        public double AntennaBottom;
        // WriteBTValue writes the Bluetooth (0x10), Bluetooth revision (0x20) and Ant+ (0x80)
        // sections when their bits are set; ProcessBT hides each one whose BT_PowerLimit is below 13.
        public int appliance = 0x10 | 0x20 | 0x80;
        public bool bDiffByFreq24;
        public bool bDiffByFreq5;
        public double[] GripDistance = new double[6];
        public double[] BT_PowerLimit = new double[12];
        public Sensor[] SensorList = new Sensor[8];

        public WLAN_Conf()
        {
            for (int i = 0; i < SensorList.Length; i++)
            {
                SensorList[i] = new Sensor();
                SensorList[i].iSensor = (SENSOR_TYPE)i;
            }
        }

        public class Sensor
        {
            public SENSOR_TYPE iSensor;
            public bool bActive;
            public bool bHead;
            public string PowerBackoffBands = "";
            public Wlan24_ANT[] Wlan24_ANTs = { new Wlan24_ANT(), new Wlan24_ANT(), new Wlan24_ANT() };
            public Wlan5_ANT[] Wlan5_ANTs = { new Wlan5_ANT(), new Wlan5_ANT(), new Wlan5_ANT() };
        }

        public class Wlan24_ANT
        {
            // Modes b, g, n20, n40, ax20 and ax40.
            public TargetPw[] TargetPwList = new TargetPw[6];
            // One value per tone of GetWlanToneIdx (26T to 2x996T).
            public double[] axPwTones = new double[7];

            public Wlan24_ANT()
            {
                for (int ch = 0; ch < TargetPwList.Length; ch++)
                    TargetPwList[ch] = new TargetPw(0);
            }
        }

        public class Wlan5_ANT
        {
            // [band group, mode] with the eleven modes of GetWlan5Mode.
            public TargetPw[,] TargetPwList = new TargetPw[3, 11];
            // [ax mode, tone]: ax20 to ax160 by the tones of GetWlanToneIdx.
            public double[,] axPwTones5 = new double[4, 7];

            public Wlan5_ANT()
            {
                for (int band = 0; band < 3; band++)
                    for (int ch = 0; ch < 11; ch++)
                        TargetPwList[band, ch] = new TargetPw(0);
            }
        }
    }
}
