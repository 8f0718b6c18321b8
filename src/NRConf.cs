using System.Collections.Generic;

namespace IXTEVIO
{
    /// <summary>
    /// The 5G NR part of the application workbook, filled by Fetch5GData, or a saved
    /// configuration read by ReadNRfromXml.
    /// </summary>
    public class NRConf
    {
        public List<NRSensor> sensorList = new List<NRSensor>();
        // Front, rear, right, left, top and bottom.
        public double[] GripDistance = new double[6];
        public List<string> antennaSwitchingList = new List<string>();
        public List<string> hpueList = new List<string>();
        public string MCCCode = "";
        public string MNCCode = "";
        public double upperlimit;
        public double distance;
        public double AntennaBottom;

        public NRConf()
        {
            for (int i = 0; i < 8; i++)
            {
                NRSensor sensor = new NRSensor();
                sensor.iSensor = (SENSOR_TYPE)i;
                sensorList.Add(sensor);
            }
        }
    }

    public class NRSensor
    {
        public SENSOR_TYPE iSensor;
        public bool bActive;
        public bool bHead;
        public List<NRBand> bandList = new List<NRBand>();
    }

    public class NRBand
    {
        public string strBand;
        public NR_BAND band;
        public double TargetPw;
        public List<string> scsList = new List<string>();
        public double[] TuneCode = new double[3];
    }
}
