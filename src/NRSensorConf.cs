/*
 * Plain data holders for NR band settings: target powers per band and mode, a 3-by-10 grid of
 * values per band, and three tune codes per band.
 */
using System.Collections.Generic;

namespace IXTEVIO
{
    public class NRSensorConf
    {
        public List<NRTargetPower> TargetPowerList = new List<NRTargetPower>();
    }

    public class NRTargetPower
    {
        NR_BAND BandType;
        NR_MODE Mode;
        double targetPower;
    }

    public class NRBandSCS
    {
        NR_BAND bandType;

        double[,] SCS = new double[3, 10];

    }

    public class NRTuneCode
    {
        public NR_BAND bandType;
        public double[] tuneCode = new double[3];
    }

    public enum NR_MODE
    {
        DFT = 0,
        CP = 1
    }

}
