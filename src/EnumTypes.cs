namespace IXTEVIO
{
    /// <summary>
    /// Device types collected by ReadApplication, one bit each, combined with OR.
    /// </summary>
    public enum EN_APPLIANCE_TYPE
    {
        None = 0,
        Laptop = 1,
        HandHeld = 2,
        Mobile = 4,
        PC = 8,
        Pad = 16,
        EdgeOrCurvedBezel = 32,
        EdgeOrCurvedBackCover = 64,
        _5G_NR = 128
    }

    /// <summary>
    /// Sensor positions in the order of the application columns 9 + 2i and of the data file
    /// names. ReadNRfromXml uses the member names as XML element names, so each value has one
    /// name only.
    /// </summary>
    public enum SENSOR_TYPE
    {
        BASIC = 0,
        GRIP_SENSOR = 1,
        RCV = 2,
        PROXIMITY_RCV = 3,
        PROXIMITY = 4,
        HOTSPOT = 5,
        EARPHONE = 6,
        USB = 7
    }

    /// <summary>
    /// The bands of GetBandOrder. Names are the band strings of the application sheet, values the
    /// band numbers.
    /// </summary>
    public enum NR_BAND
    {
        n1 = 1, n2 = 2, n3 = 3, n5 = 5, n7 = 7, n8 = 8, n12 = 12, n20 = 20, n25 = 25, n28 = 28,
        n34 = 34, n38 = 38, n39 = 39, n40 = 40, n41 = 41, n50 = 50, n51 = 51, n66 = 66, n70 = 70,
        n71 = 71, n74 = 74, n75 = 75, n76 = 76, n77 = 77, n78 = 78, n79 = 79, n80 = 80, n81 = 81,
        n82 = 82, n83 = 83, n84 = 84, n85 = 85
    }

    public enum WLAN5_MODE
    {
        a = 0,
        n20,
        n40,
        ac20,
        ac40,
        ac80
    }

    /// <summary>
    /// One result sheet per entry of Cellular.ToDoList, in list order. GSM..TABLET and
    /// AS_GSM..AS_TABLET are each contiguous, and every entry other than GSM and WCDMA is an LTE
    /// sheet.
    /// </summary>
    public enum CELLULAR_RESULT_SHEET
    {
        GSM = 0,
        WCDMA = 1,
        LTE_FDD = 2,
        LTE_TDD,
        LTE_TDD_HPUE,
        TABLET,
        AS_GSM,
        AS_WCDMA,
        AS_LTE_FDD,
        AS_LTE_TDD,
        AS_LTE_TDD_HPUE,
        AS_TABLET
    }

    public enum SAR_TYPE
    {
        CELLULAR = 0,
        CELLULAR_BODY_GSM_AS = (int)CELLULAR_RESULT_SHEET.AS_GSM
    }

    public enum CRITERION
    {
        WCDMA_TARGET_POWER = 1,
        ANTENNA_SWITCHING = (int)CELLULAR_RESULT_SHEET.AS_WCDMA
    }

    /// <summary>
    /// Band counts of GetBand's bit field: four GSM bits, then six WCDMA bits.
    /// </summary>
    public enum POWER_UNIT
    {
        GSM_COUNT = 4,
        WCDMA_COUNT = 6
    }

    public enum MCC_MNC
    {
        MCC_CODE = 0,
        MNC_CODE = 1
    }

    public enum INFO_ARRAY
    {
        INFO_TXT = 0,
        INFO_VALUE = 1
    }
}
