namespace IXTEVIO
{
    /// <summary>
    /// The general part of the application workbook, filled by ReadApplication.
    /// </summary>
    public class GeneralConf
    {
        public string Company = "";
        public string Model = "";
        public bool bRevision;
        public string RevisionWorksheetPath = "";
        public int Appliance;
        public bool bLimb;
        public double AntennaDistanceBottom;
    }

    public class LimitData
    {
    }
}
