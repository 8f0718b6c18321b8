namespace IXTEVIO
{
    /// <summary>
    /// One GSM or WCDMA result: the mode and the Low, Mid and High channel rows.
    /// </summary>
    public class GsmData
    {
        public string Mode;
        public double TuneupLimit;
        public double Distance;
        public Data Low = new Data();
        public Data Mid = new Data();
        public Data High = new Data();

        public class Data
        {
            public double Channel;
            public double Frequency;
            public double MeasuredPower;
        }
    }

    /// <summary>
    /// One LTE result. LowMidHigh is indexed by cellularDef.CHANNEL_SEL_LOW/MID/HIGH.
    /// </summary>
    public class LteData
    {
        public double TuneupLimit;
        public double Distance;
        public Data[] LowMidHigh = new Data[3];

        public class Data
        {
            public double Channel;
            public double Frequency;
            public string Bandwidth;
            public string Modulation;
            public double RbSize;
            public double RbOffset;
            public double MeasuredPower;
        }
    }
}
