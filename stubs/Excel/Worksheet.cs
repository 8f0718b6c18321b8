// Stand-in for Microsoft Excel's object model (Microsoft.Office.Interop.Excel), not Excel itself:
// worksheets and their ActiveX controls. The sheets themselves are ClosedXML worksheets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Worksheet
    {
        string Name { get; set; }
        XlSheetVisibility Visible { get; set; }
        Range Cells { get; }
        Range Columns { get; }
        Range UsedRange { get; }
        RangeIndexer Range { get; }
        Range get_Range(object Cell1, [Optional] object Cell2);
        void Activate();
        void Copy([Optional] object Before, [Optional] object After);
        void Move([Optional] object Before, [Optional] object After);
        void Delete();
        void Paste([Optional] object Destination, [Optional] object Link);
        dynamic OLEObjects([Optional] object Index);
    }

    public class Worksheet : _Worksheet
    {
        internal readonly Workbook Parent;
        internal readonly IXLWorksheet Xl;
        internal Range Selection;

        internal Worksheet(Workbook parent, IXLWorksheet xl)
        {
            Parent = parent;
            Xl = xl;
            Selection = new Range(this, new Area(1, 1, 1, 1));
        }

        public string Name { get => Xl.Name; set => Xl.Name = value; }

        public XlSheetVisibility Visible
        {
            get => Xl.Visibility == XLWorksheetVisibility.Visible ? XlSheetVisibility.xlSheetVisible
                : Xl.Visibility == XLWorksheetVisibility.Hidden ? XlSheetVisibility.xlSheetHidden : XlSheetVisibility.xlSheetVeryHidden;
            set
            {
                // Hiding the last visible sheet goes through here, whereas Excel raises an error
                // for it.
                Xl.Visibility = value == XlSheetVisibility.xlSheetVisible ? XLWorksheetVisibility.Visible
                    : value == XlSheetVisibility.xlSheetHidden ? XLWorksheetVisibility.Hidden : XLWorksheetVisibility.VeryHidden;
                if (value == XlSheetVisibility.xlSheetVisible || !Xl.TabActive) return;
                // Hiding the active sheet makes another visible sheet (here the first) active, as in Excel.
                Xl.TabActive = Xl.TabSelected = false;
                IXLWorksheet next = Parent.Xl.Worksheets.OrderBy(s => s.Position).FirstOrDefault(s => s.Visibility == XLWorksheetVisibility.Visible);
                if (next != null) next.SetTabActive().SetTabSelected();
            }
        }

        public Range Cells => new Range(this, new Area(1, 1, Area.MaxRow, Area.MaxColumn));
        public Range Columns => new Range(this, new Area(1, 1, Area.MaxRow, Area.MaxColumn), true);

        // Excel's used range: cells with contents or formatting; A1 on an empty sheet.
        public Range UsedRange
        {
            get
            {
                IXLRange used = Xl.RangeUsed(XLCellsUsedOptions.Contents | XLCellsUsedOptions.NormalFormats | XLCellsUsedOptions.MergedRanges);
                return new Range(this, used == null ? new Area(1, 1, 1, 1) : Area.Of(used.RangeAddress));
            }
        }

        // ws.Range[Cell1, Cell2]: C# has no named indexed properties outside COM, so this returns an indexer.
        public RangeIndexer Range => new RangeIndexer(this);

        // An address ("A1", "B2:D9", "H:H") or a Range; with Cell2, the rectangle spanning both in any order.
        public Range get_Range(object Cell1, [Optional] object Cell2)
        {
            Range first = Cell1 as Range ?? new Range(this, Xl.Ranges(Cell1.ToString()).Select(r => Area.Of(r.RangeAddress)));
            if (!Com.Given(Cell2)) return first;
            Area a = first.Areas[0], b = get_Range(Cell2).Areas[0];
            return new Range(this, new Area(Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2)));
        }

        public void Activate()
        {
            if (Xl.Visibility != XLWorksheetVisibility.Visible) throw Com.Error("Activate method of Worksheet class failed.");
            foreach (IXLWorksheet ws in Parent.Xl.Worksheets) ws.TabSelected = false;
            Xl.SetTabActive().SetTabSelected();
        }

        // Copies the sheet directly before Before or after After, in that sheet's workbook. An
        // existing name gets " (2)", " (3)", ... as in Excel.
        public void Copy([Optional] object Before, [Optional] object After)
        {
            // With neither Before nor After, anchor is null and this throws, whereas Excel copies
            // the sheet into a new workbook.
            var anchor = (Worksheet)(Com.Given(Before) ? Before : After);
            int position = anchor.Xl.Position + (Com.Given(Before) ? 0 : 1);
            IXLWorksheet copy = Xl.CopyTo(anchor.Parent.Xl, FreeName(anchor.Parent.Xl, Xl.Name), position);
            copy.TabSelected = copy.TabActive = false;
        }

        // Within the sheet's workbook.
        public void Move([Optional] object Before, [Optional] object After)
        {
            // With neither argument this throws, whereas Excel moves the sheet into a new
            // workbook.
            var anchor = (Worksheet)(Com.Given(Before) ? Before : After);
            int to = anchor.Xl.Position + (Com.Given(Before) ? 0 : 1);
            Xl.Position = Xl.Position < to ? to - 1 : to;
        }

        public void Delete()
        {
            // Nothing stops deleting the last visible sheet, which Excel refuses, and no
            // confirmation appears as it does in Excel while DisplayAlerts is on.
            Parent.Forget(Xl);
            Xl.Delete();
        }

        // Writes what Range.Copy() last put on the clipboard at Destination, or at the selection.
        public void Paste([Optional] object Destination, [Optional] object Link)
        {
            if (Application.Clipboard == null) throw Com.Error("Nothing to paste.");
            // Link is ignored here, whereas in Excel a true Link pastes a link to the copied
            // cells.
            Application.Clipboard.Copy(Com.Given(Destination) ? Destination : Selection);
        }

        public dynamic OLEObjects([Optional] object Index)
        {
            // Only ActiveX controls read from the file as opened are listed, whereas Excel's
            // OLEObjects also holds embedded OLE objects.
            var all = new OLEObjects(Parent.Controls(Xl.Name).Select(c => new OLEObject(this, c.Key, c.Value)).ToList());
            return Com.Given(Index) ? (object)all.Item(Index) : all;
        }

        static string FreeName(XLWorkbook wb, string name)
        {
            string candidate = name;
            for (int n = 2; wb.Worksheets.Contains(candidate); n++)
                candidate = name + " (" + n + ")";
            return candidate;
        }
    }

    public class RangeIndexer
    {
        readonly Worksheet sheet;
        internal RangeIndexer(Worksheet sheet) { this.sheet = sheet; }

        public Range this[object Cell1, [Optional] object Cell2] => sheet.get_Range(Cell1, Cell2);
    }

    public class OLEObjects
    {
        readonly List<OLEObject> items;
        internal OLEObjects(List<OLEObject> items) { this.items = items; }

        public int Count => items.Count;

        public OLEObject Item(object Index)
        {
            OLEObject found = Index is string name
                ? items.Find(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase))
                : items.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
            return found ?? throw Com.Error("Unable to get the Item property of the OLEObjects class.");
        }
    }

    public class OLEObject
    {
        internal OLEObject(Worksheet sheet, string name, string linkedCell)
        {
            Name = name;
            if (linkedCell != null) Object = new LinkedControl(sheet, linkedCell);
        }

        public string Name { get; }

        // The control's value, read from its linked cell; null for a control without one.
        public dynamic Object { get; }
    }

    public class LinkedControl
    {
        readonly Worksheet sheet;
        readonly string cell;
        internal LinkedControl(Worksheet sheet, string cell) { this.sheet = sheet; this.cell = cell; }

        public bool Value
        {
            get
            {
                int bang = cell.LastIndexOf('!');
                Worksheet ws = bang < 0 ? sheet : (Worksheet)(object)sheet.Parent.Sheets[cell.Substring(0, bang).Trim('\'').Replace("''", "'")];
                object v = ws.get_Range(cell.Substring(bang + 1)).Value;
                if (v is double d) return d != 0;
                return v is bool b ? b : bool.TryParse(v as string, out b) && b;
            }
        }
    }
}
