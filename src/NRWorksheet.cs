namespace IXTEVIO
{
    /// <summary>
    /// Layout of the 5G NR band sheets, copied from the n1, n77 and n78 sheets of the template.
    /// Arrays indexed by band type: 0 = n1 and every other band (3 channels), 1 = n77 (7),
    /// 2 = n78 (5). A sheet stacks one block per subcarrier spacing, bandOffset rows apart; block k
    /// holds template row r at k * bandOffset + r (row 1 is not repeated).
    /// </summary>
    public static class NRWorksheet
    {
        // The template's last used row minus one: NrCopyTemplate appends template rows 2.. after
        // the last used row, and WriteNr expects block k at idx * bandOffset.
        public static readonly int[] bandOffset = { 219, 470, 342 };

        public static class Head
        {
            // First head data row; the head table takes 4 x Count rows (WriteNr's hidden blocks),
            // and the MCC block P(headRow - 7):Q(headRow - 3) must stay below the block's row 1.
            public const int headRow = 9;
            // Column K: index 9 of WriteNr's B:L head write, read back before the write.
            public const int MeasuredSAR = 11;
        }

        public static class Body
        {
            // First data row of each sensor section (SENSOR_TYPE 0..7), then 8 = MCC power
            // back-off and 9 = limb. A section is a title row plus 6 x Count rows (WriteNr hides six
            // blocks of Count rows).
            public static readonly int[,] Row =
            {
                { 30, 49, 68, 87, 106, 125, 144, 163, 182, 201 },
                { 41, 84, 127, 170, 213, 256, 299, 342, 385, 428 },
                { 33, 64, 95, 126, 157, 188, 219, 250, 281, 312 }
            };
            // HideNrBand hides Row - 1 to Row + sensor_lineCount: the title and 6 x Count rows.
            public static readonly int[] sensor_lineCount = { 17, 41, 29 };
            // Rows from the head title (template row 2) to the body title.
            public static readonly int[] BodyTitle = { 25, 36, 28 };
            // Column L: index 10 of WriteNr's B:M body write, read back before the write.
            public const int MeasuredSAR = 12;
        }
    }
}
