namespace IXTEVIO
{
    /// <summary>
    /// One channel of a WLAN measurement as the readers take it from a data workbook and
    /// WriteWLAN24/WriteWLAN5 write it.
    /// </summary>
    public class WLANData
    {
        public string Mode;
        public string Tone;
        public string RU;
        public string DataRate;
        public double Frequency;
        public double Channel;
        public double avePower;
        public double tuneupPower;
        // The separation distance of the configuration; Reset keeps it.
        public double Distance;
        public WLAN5_MODE ModeIndex;

        public WLANData()
        {
            Reset();
        }

        /// <summary>
        /// Clears the measured values. Mode becomes "", which WriteWLAN5 reads as an unused channel.
        /// </summary>
        public void Reset()
        {
            Mode = "";
            Tone = "";
            RU = "";
            DataRate = "";
            Frequency = 0;
            Channel = 0;
            avePower = 0;
            tuneupPower = 0;
            ModeIndex = WLAN5_MODE.a;
        }
    }
}
