namespace IXTEVIO
{
    /// <summary>
    /// Layout of the GSM tab of the cellular measurement workbook. Band b adds b * gsmBandOffset
    /// to every row; its Low, Mid and High rows are 17, 18 and 19 (ProcessGsmValue), with channel,
    /// frequency and measured power in C, D and E.
    /// </summary>
    public static class GsmSrcInfo
    {
        // Blocks of 50 rows with a label row 11 and a target row 14, as on the WCDMA tab.
        public const int gsmBandOffset = 50;
        /// <summary>
        /// Its column B row is hidden when the band is not measured.
        /// </summary>
        public const int maxLimRow = 11;
        /// <summary>
        /// Target row: E band-wide, F-I GPRS 1-4 Tx, J-M EGPRS 1-4 Tx.
        /// </summary>
        public const int normalRow = 14;
        // The strongest mode is searched on the normal row, in the columns the mode targets are
        // written to: mode i (GPRS) in column 6 + i (F-I), mode i + 4 (EGPRS) in 10 + i (J-M).
        public static readonly string[] framePowerItem = { "F", "G", "H", "I", "J", "K", "L", "M" };
        /// <summary>
        /// Measured power of mode i in the Low/Mid/High rows: the same columns F-M.
        /// </summary>
        public static readonly int[] gsmItem = { 6, 7, 8, 9, 10, 11, 12, 13 };
    }

    /// <summary>
    /// Layout of the WCDMA and LTE result sheets of Worksheet_CELLULAR.xlsm. Block b (WCDMA band
    /// index, LTE GetLteTargetRow) covers rows b * bandOffset + 1 to (b + 1) * bandOffset: title in
    /// row 1, MCC table in rows 2-6, head rows headRow to headRow + 11, then one 18-row body section
    /// per sensor under its title row, and the limb section last.
    /// </summary>
    public static class CellularWorksheet
    {
        public const int bandOffset = 178;

        public static class Head
        {
            // The writers' worked examples use head row 10.
            public const int headRow = 10;
        }

        public static class Body
        {
            public const int basicRow = 24;
            public const int GripSensor = 43;
            public const int Rcv = 62;
            public const int ProximityRcv = 81;
            public const int Proximity = 100;
            public const int Hotspot = 119;
            public const int Earjack = 138;
            public const int USB = 157;
            /// <summary>
            /// Limb SAR row, under its title row; both are hidden unless bLimb is set.
            /// </summary>
            public const int Limb = 177;
        }
    }

    /// <summary>
    /// Layout of the GSM result sheets: the same blocks as CellularWorksheet, since the same
    /// writers fill both.
    /// </summary>
    public static class GSMWorksheet
    {
        public const int bandOffset = CellularWorksheet.bandOffset;

        public static class Head
        {
            public const int headRow = CellularWorksheet.Head.headRow;
        }

        public static class Body
        {
            public const int basicRow = CellularWorksheet.Body.basicRow;
            public const int GripSensor = CellularWorksheet.Body.GripSensor;
            public const int Rcv = CellularWorksheet.Body.Rcv;
            public const int ProximityRcv = CellularWorksheet.Body.ProximityRcv;
            public const int Proximity = CellularWorksheet.Body.Proximity;
            public const int Hotspot = CellularWorksheet.Body.Hotspot;
            public const int Earjack = CellularWorksheet.Body.Earjack;
            public const int USB = CellularWorksheet.Body.USB;
            public const int Limb = CellularWorksheet.Body.Limb;
        }
    }

    public static class cellularDef
    {
        public const int CHANNEL_SEL_LOW = 0;
        public const int CHANNEL_SEL_MID = 1;
        public const int CHANNEL_SEL_HIGH = 2;

        /// <summary>
        /// Index into Cellular.Sensor.settings.
        /// </summary>
        public enum MeasureCatagory
        {
            GripDistance = 1
        }
    }
}
