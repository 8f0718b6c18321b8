// Stand-in for Microsoft Excel's object model (Microsoft.Office.Interop.Excel), not Excel itself:
// the enumerations the program uses, with Excel's own numeric values. File work goes to ClosedXML.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlCellType { xlCellTypeLastCell = 11 }

    public enum XlSheetVisibility { xlSheetVisible = -1, xlSheetHidden = 0, xlSheetVeryHidden = 2 }

    public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }

    public enum XlLineStyle { xlContinuous = 1, xlLineStyleNone = -4142 }

    public enum XlBorderWeight { xlHairline = 1, xlThin = 2, xlMedium = -4138, xlThick = 4 }

    public enum XlColorIndex { xlColorIndexAutomatic = -4105 }

    public enum XlThemeColor { xlThemeColorDark1 = 1 }

    public enum XlBordersIndex { xlInsideVertical = 11, xlInsideHorizontal = 12 }
}
