namespace IXTEVIO
{
    /// <summary>
    /// Layout of the "WLAN 2.4GHz", "WLAN 5GHz", "Bluetooth" and "Ant+" result sheets. Each sheet
    /// stacks blocks of bandOffset rows; a block holds the head table at headRow and one 19-row
    /// slot per sensor position (a title row, then 18 rows from Body.Row).
    /// </summary>
    public static class WLANWorksheet
    {
        // The second Bluetooth block (the revision section) has its head at row 228 and its body
        // at 249, i.e. 9 + 219 and 30 + 219.
        public const int bandOffset = 219;

        public static class Head
        {
            // The head table's first row in the first block.
            public const int headRow = 9;
            // Tune-up power, the last column of the B:J head write.
            public const string TuneupLimit = "J";
        }

        public static class Body
        {
            // Each sensor position has its own 19-row block, so sensorType 2 starts at row 68;
            // entries 8 and 9 are the two slots after the eight sensors.
            public static readonly int[] Row = { 30, 49, 68, 87, 106, 125, 144, 163, 182, 201 };
            // Tune-up power, the last column of the B:K body write.
            public const string TuneupLimit = "K";
        }
    }
}
