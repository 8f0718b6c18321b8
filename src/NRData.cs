namespace IXTEVIO
{
    /// <summary>
    /// One channel of a 5G NR measurement as GetNrData takes it from a data workbook and WriteNr
    /// writes it.
    /// </summary>
    public class NRData
    {
        public string Waveform;
        public double Channel;
        public string BandWidth;
        public double Frequency;
        public double MeasuredPower;
        public string Modulation;
        public int RB_Offset;
        public int RB_Size;
        public string SCS;
        public double TuneUp_Limit;
    }
}
