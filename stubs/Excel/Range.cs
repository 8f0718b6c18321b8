// Stand-in for Microsoft Excel's object model (Microsoft.Office.Interop.Excel), not Excel itself:
// ranges, fonts and borders. Cells, rows and styles are read and changed through ClosedXML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    internal struct Area
    {
        public const int MaxRow = 1048576, MaxColumn = 16384;
        public readonly int R1, C1, R2, C2;
        public Area(int r1, int c1, int r2, int c2) { R1 = r1; C1 = c1; R2 = r2; C2 = c2; }
        public bool WholeRows => C1 == 1 && C2 == MaxColumn;
        public static Area Of(IXLRangeAddress a) =>
            new Area(a.FirstAddress.RowNumber, a.FirstAddress.ColumnNumber, a.LastAddress.RowNumber, a.LastAddress.ColumnNumber);
    }

    public class Range
    {
        internal readonly Worksheet Sheet;
        internal readonly List<Area> Areas;
        readonly bool columns;   // a Columns collection: one index picks a column, not a cell

        internal Range(Worksheet sheet, Area area, bool columns = false) : this(sheet, new[] { area }) { this.columns = columns; }
        internal Range(Worksheet sheet, IEnumerable<Area> areas) { Sheet = sheet; Areas = areas.ToList(); }

        IXLWorksheet Xl => Sheet.Xl;
        Area First => Areas[0];
        IXLRange XlRange(Area a) => Xl.Range(a.R1, a.C1, a.R2, a.C2);
        IEnumerable<IXLRange> XlRanges => Areas.Select(XlRange);
        Range Cell(int row, int column) => new Range(Sheet, new Area(row, column, row, column));

        // Cells[row, column] from the top-left corner: row a number or numeric string, column a
        // number or letters. With one index, the n-th cell row by row (the n-th column of Columns).
        public dynamic this[object RowIndex, [Optional] object ColumnIndex]
        {
            get => At(RowIndex, ColumnIndex);
            set => At(RowIndex, ColumnIndex).Write((object)value);
        }

        Range At(object row, object column)
        {
            Area a = First;
            if (Com.Given(column))
                return Cell(a.R1 + Convert.ToInt32(row, CultureInfo.InvariantCulture) - 1, a.C1 + ColumnNumber(column) - 1);
            int n = Convert.ToInt32(row, CultureInfo.InvariantCulture) - 1, width = a.C2 - a.C1 + 1;
            return columns ? new Range(Sheet, new Area(a.R1, a.C1 + n, a.R2, a.C1 + n)) : Cell(a.R1 + n / width, a.C1 + n % width);
        }

        static int ColumnNumber(object column) =>
            column is string s && !int.TryParse(s, out _) ? XLHelper.GetColumnNumberFromLetter(s) : Convert.ToInt32(column, CultureInfo.InvariantCulture);

        public Range Cells => this;
        public int Row => First.R1;
        public int Column => First.C1;
        public Range EntireRow => new Range(Sheet, Areas.Select(a => new Area(a.R1, 1, a.R2, Area.MaxColumn)));

        // A single cell gives its value (double, string, bool, DateTime, or null when empty); a larger
        // range a 1-based object[rows, columns] of its first area.
        public dynamic Value { get => Read(false); set => Write((object)value); }
        public dynamic Value2 { get => Read(true); set => Write((object)value); }
        public dynamic get_Value([Optional] object RangeValueDataType) => Read(false);
        public void set_Value([Optional] object RangeValueDataType, [Optional] object value) => Write(value);

        // A single cell's formula ("=..."), or its constant as text ("" when empty), which assigning
        // it back takes as typed.
        public dynamic Formula
        {
            get
            {
                IXLCell cell = Xl.Cell(First.R1, First.C1);
                return cell.HasFormula ? "=" + cell.FormulaA1 : Convert.ToString(Get(cell, true), CultureInfo.InvariantCulture);
            }
        }

        object Read(bool value2)
        {
            Area a = First;
            if (a.R1 == a.R2 && a.C1 == a.C2) return Get(Xl.Cell(a.R1, a.C1), value2);
            var result = Array.CreateInstance(typeof(object), new[] { a.R2 - a.R1 + 1, a.C2 - a.C1 + 1 }, new[] { 1, 1 });
            for (int r = a.R1; r <= a.R2; r++)
                for (int c = a.C1; c <= a.C2; c++)
                    result.SetValue(Get(Xl.Cell(r, c), value2), r - a.R1 + 1, c - a.C1 + 1);
            return result;
        }

        static object Get(IXLCell cell, bool value2)
        {
            XLCellValue v;
            // A formula ClosedXML cannot evaluate keeps the result Excel last saved.
            try { v = cell.Value; } catch (Exception) { v = cell.CachedValue; }
            switch (v.Type)
            {
                case XLDataType.Blank: return null;
                case XLDataType.Boolean: return v.GetBoolean();
                case XLDataType.Number: return v.GetNumber();
                case XLDataType.Text: return v.GetText();
                case XLDataType.DateTime: return value2 ? (object)v.GetDateTime().ToOADate() : v.GetDateTime();
                case XLDataType.TimeSpan: return v.GetTimeSpan().TotalDays;
                default: return ErrorCodes.TryGetValue(v.GetError(), out int code) ? unchecked((int)0x800A0000) + code : (object)null;
            }
        }

        // Excel hands cell errors to automation as 0x800A0000 + its xlErr code.
        static readonly Dictionary<XLError, int> ErrorCodes = new Dictionary<XLError, int>
        {
            { XLError.NullValue, 2000 }, { XLError.DivisionByZero, 2007 }, { XLError.IncompatibleValue, 2015 },
            { XLError.CellReference, 2023 }, { XLError.NameNotRecognized, 2029 }, { XLError.NumberInvalid, 2036 },
            { XLError.NoValueAvailable, 2042 },
        };

        // Excel's rule for assigning a value: a scalar fills the range; an array is laid from the
        // top-left, cut to the range, a single row or column repeated, and #N/A where it runs out.
        void Write(object value)
        {
            if (value is Range other) value = other.Value;
            var arr = value as Array;
            int rows = arr == null || arr.Rank == 1 ? 1 : arr.GetLength(0);
            int cols = arr == null ? 1 : arr.Rank == 1 ? arr.Length : arr.GetLength(1);
            foreach (Area a in Areas)
                for (int i = 0; i <= a.R2 - a.R1; i++)
                    for (int j = 0; j <= a.C2 - a.C1; j++)
                    {
                        object x = value;
                        if (arr != null)
                        {
                            int ai = rows == 1 ? 0 : i, aj = cols == 1 ? 0 : j;
                            x = ai >= rows || aj >= cols ? XLError.NoValueAvailable
                                : arr.Rank == 1 ? arr.GetValue(arr.GetLowerBound(0) + aj)
                                : arr.GetValue(arr.GetLowerBound(0) + ai, arr.GetLowerBound(1) + aj);
                        }
                        Put(Xl.Cell(a.R1 + i, a.C1 + j), x);
                    }
        }

        // Text is taken as if typed: "=..." is a formula, a number or TRUE/FALSE becomes one, and a
        // leading apostrophe keeps the rest as text.
        static void Put(IXLCell cell, object x)
        {
            if (x is string s && s.Length > 1 && s[0] == '=') { cell.FormulaA1 = s.Substring(1); return; }
            switch (x)
            {
                case null: case Missing _: case DBNull _: cell.Value = Blank.Value; break;
                case XLError e: cell.Value = e; break;
                case bool b: cell.Value = b; break;
                case DateTime t: cell.Value = t; break;
                case TimeSpan t: cell.Value = t; break;
                case string text:
                    if (text.Length == 0) cell.Value = Blank.Value;
                    else if (text[0] == '\'') cell.Value = text.Substring(1);
                    else if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) cell.Value = d;
                    else if (bool.TryParse(text, out bool flag)) cell.Value = flag;
                    else cell.Value = text;
                    break;
                case char c: cell.Value = c.ToString(); break;
                default: cell.Value = Convert.ToDouble(x, CultureInfo.InvariantCulture); break;
            }
        }

        // Hidden of whole rows (EntireRow); reading gives null when they differ.
        public dynamic Hidden
        {
            get
            {
                if (!Areas.All(a => a.WholeRows)) throw Com.Error("Unable to get the Hidden property of the Range class.");
                var states = new HashSet<bool>(Areas.SelectMany(a => Enumerable.Range(a.R1, a.R2 - a.R1 + 1)).Select(r => Xl.Row(r).IsHidden));
                return states.Count == 1 ? (object)states.First() : null;
            }
            set
            {
                if (!Areas.All(a => a.WholeRows)) throw Com.Error("Unable to set the Hidden property of the Range class.");
                bool hide = Convert.ToBoolean((object)value);
                foreach (Area a in Areas)
                    if (hide) Xl.Rows(a.R1, a.R2).Hide(); else Xl.Rows(a.R1, a.R2).Unhide();
            }
        }

        // xlCellTypeLastCell: the bottom-right cell of the sheet's used range.
        public Range SpecialCells(XlCellType Type, [Optional] object Value)
        {
            Area used = Sheet.UsedRange.First;
            return Cell(used.R2, used.C2);
        }

        public Range MergeArea
        {
            get
            {
                IXLRange merged = Xl.Cell(First.R1, First.C1).MergedRange();
                return merged == null ? Cell(First.R1, First.C1) : new Range(Sheet, Area.Of(merged.RangeAddress));
            }
        }

        public dynamic ColumnWidth
        {
            get
            {
                double width = Xl.Column(First.C1).Width;
                for (int c = First.C1 + 1; c <= First.C2; c++)
                    if (Xl.Column(c).Width != width) return null;
                return width;
            }
            set { foreach (Area a in Areas) Xl.Columns(a.C1, a.C2).Width = Convert.ToDouble((object)value); }
        }

        public Font Font => new Font(this);
        public Borders Borders => new Borders(this);

        public object BorderAround2([Optional] object LineStyle, [Optional, DefaultParameterValue(XlBorderWeight.xlThin)] XlBorderWeight Weight,
            [Optional, DefaultParameterValue(XlColorIndex.xlColorIndexAutomatic)] XlColorIndex ColorIndex, [Optional] object Color, [Optional] object ThemeColor)
        {
            XLBorderStyleValues style = Line(Com.Given(LineStyle) ? LineStyle : XlLineStyle.xlContinuous, Weight);
            XLColor color = Com.Given(Color) ? Ole(Color) : Com.Given(ThemeColor) ? Theme(ThemeColor) : null;
            foreach (IXLRange r in XlRanges)
            {
                r.Style.Border.OutsideBorder = style;
                if (color != null) r.Style.Border.OutsideBorderColor = color;
            }
            return true;
        }

        // Without a destination the range goes to the clipboard, for Worksheet.Paste.
        public object Copy([Optional] object Destination)
        {
            if (!Com.Given(Destination)) { Application.Clipboard = this; return true; }
            var to = (Range)Destination;
            XlRange(First).CopyTo(to.Xl.Cell(to.Row, to.Column));
            return true;
        }

        // Whole rows are removed and the rows below shift up; other cells shift up.
        public object Delete([Optional] object Shift)
        {
            foreach (Area a in Areas.OrderByDescending(a => a.R1))
                if (a.WholeRows) Xl.Rows(a.R1, a.R2).Delete();
                else XlRange(a).Delete(XLShiftDeletedCells.ShiftCellsUp);
            return true;
        }

        // Whole rows (the only form src/ inserts) go in above the range, as many as it has, and the
        // rows from there shift down.
        public object Insert([Optional] object Shift, [Optional] object CopyOrigin)
        {
            foreach (Area a in Areas.OrderByDescending(a => a.R1)) Xl.Row(a.R1).InsertRowsAbove(a.R2 - a.R1 + 1);
            return true;
        }

        public object ClearContents()
        {
            foreach (IXLRange r in XlRanges) r.Clear(XLClearOptions.Contents);
            return true;
        }

        public object Select()
        {
            Sheet.Selection = this;
            Sheet.Activate();
            return true;
        }

        internal void Style(Action<IXLStyle> change)
        {
            foreach (IXLRange r in XlRanges) change(r.Style);
        }

        // An OLE colour is 0x00BBGGRR.
        internal static XLColor Ole(object color)
        {
            int bgr = Convert.ToInt32(color);
            return XLColor.FromArgb(bgr & 0xFF, (bgr >> 8) & 0xFF, (bgr >> 16) & 0xFF);
        }

        // Excel numbers theme colours Dark1, Light1, Dark2, Light2, Accent1...; the file uses
        // Light1, Dark1, Light2, Dark2, Accent1... from 0.
        internal static XLColor Theme(object theme)
        {
            int index = Convert.ToInt32(theme) - 1;
            return XLColor.FromTheme((XLThemeColor)(index < 4 ? index ^ 1 : index));
        }

        internal static XLBorderStyleValues Line(object lineStyle, XlBorderWeight weight)
        {
            if (Convert.ToInt32(lineStyle) == (int)XlLineStyle.xlLineStyleNone) return XLBorderStyleValues.None;
            return weight == XlBorderWeight.xlHairline ? XLBorderStyleValues.Hair : weight == XlBorderWeight.xlMedium
                ? XLBorderStyleValues.Medium : weight == XlBorderWeight.xlThick ? XLBorderStyleValues.Thick : XLBorderStyleValues.Thin;
        }
    }

    public class Font
    {
        readonly Range range;
        internal Font(Range range) { this.range = range; }

        // An OLE colour (0x00BBGGRR), as ColorTranslator.ToOle gives.
        public dynamic Color
        {
            set { XLColor c = Range.Ole((object)value); range.Style(s => s.Font.FontColor = c); }
        }
    }

    public class Borders
    {
        readonly Range range;
        internal Borders(Range range) { this.range = range; }

        public Border this[XlBordersIndex Index] => new Border(range, Index);
    }

    // The lines between a range's rows (xlInsideHorizontal) or columns (xlInsideVertical).
    public class Border
    {
        readonly Range range;
        readonly bool horizontal;
        internal Border(Range range, XlBordersIndex index) { this.range = range; horizontal = index == XlBordersIndex.xlInsideHorizontal; }

        public dynamic LineStyle { set { XLBorderStyleValues s = Range.Line((object)value, XlBorderWeight.xlThin); Inner(b => { if (horizontal) b.BottomBorder = s; else b.RightBorder = s; }); } }

        public dynamic ThemeColor { set { XLColor c = Range.Theme((object)value); Inner(b => { if (horizontal) b.BottomBorderColor = c; else b.RightBorderColor = c; }); } }

        void Inner(Action<IXLBorder> change)
        {
            foreach (Area a in range.Areas)
                if (horizontal) for (int r = a.R1; r < a.R2; r++) change(range.Sheet.Xl.Range(r, a.C1, r, a.C2).Style.Border);
                else for (int c = a.C1; c < a.C2; c++) change(range.Sheet.Xl.Range(a.R1, c, a.R2, c).Style.Border);
        }
    }
}
