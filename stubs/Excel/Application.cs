// Stand-in for Microsoft Excel's object model (Microsoft.Office.Interop.Excel), not Excel itself:
// the application and its workbook list. Workbook files are read and written by ClosedXML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        // What Range.Copy() without a destination put on the clipboard; shared by all instances,
        // like the system clipboard.
        internal static Range Clipboard;

        public Application() { Workbooks = new Workbooks(); }

        public Workbooks Workbooks { get; }
        public bool Visible { get; set; }
        public bool Interactive { get; set; } = true;

        // Excel would ask about unsaved changes; with nobody to ask, they are dropped.
        public void Quit()
        {
            foreach (Workbook wb in Workbooks.Items.ToList()) wb.Close(false);
        }

        public Range Union(Range Arg1, Range Arg2,
            [Optional] object Arg3, [Optional] object Arg4, [Optional] object Arg5, [Optional] object Arg6,
            [Optional] object Arg7, [Optional] object Arg8, [Optional] object Arg9, [Optional] object Arg10,
            [Optional] object Arg11, [Optional] object Arg12, [Optional] object Arg13, [Optional] object Arg14,
            [Optional] object Arg15, [Optional] object Arg16, [Optional] object Arg17, [Optional] object Arg18,
            [Optional] object Arg19, [Optional] object Arg20, [Optional] object Arg21, [Optional] object Arg22,
            [Optional] object Arg23, [Optional] object Arg24, [Optional] object Arg25, [Optional] object Arg26,
            [Optional] object Arg27, [Optional] object Arg28, [Optional] object Arg29, [Optional] object Arg30)
        {
            var all = new[] { Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, Arg8, Arg9, Arg10, Arg11, Arg12, Arg13, Arg14,
                Arg15, Arg16, Arg17, Arg18, Arg19, Arg20, Arg21, Arg22, Arg23, Arg24, Arg25, Arg26, Arg27, Arg28, Arg29, Arg30 };
            var areas = new List<Area>();
            foreach (Range r in all.OfType<Range>())
            {
                if (r.Sheet != Arg1.Sheet) throw Com.Error("Union needs ranges on one sheet.");
                areas.AddRange(r.Areas);
            }
            return new Range(Arg1.Sheet, areas);
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> Items = new List<Workbook>();
        int added;

        // A path that is already open gives the open workbook, as in Excel.
        public Workbook Open(string Filename, [Optional] object UpdateLinks, [Optional] object ReadOnly,
            [Optional] object Format, [Optional] object Password, [Optional] object WriteResPassword,
            [Optional] object IgnoreReadOnlyRecommended, [Optional] object Origin, [Optional] object Delimiter,
            [Optional] object Editable, [Optional] object Notify, [Optional] object Converter,
            [Optional] object AddToMru, [Optional] object Local, [Optional] object CorruptLoad)
        {
            string path = Path.GetFullPath(Filename);
            Workbook wb = Items.Find(w => string.Equals(w.FullName, path, StringComparison.OrdinalIgnoreCase));
            if (wb != null) return wb;
            if (!File.Exists(path)) throw Com.Error("'" + Filename + "' could not be found.");
            wb = new Workbook(this, path, File.ReadAllBytes(path));
            Items.Add(wb);
            return wb;
        }

        public Workbook Add([Optional] object Template)
        {
            var wb = new Workbook(this, null, null) { Name = "Book" + ++added };
            wb.Xl.AddWorksheet("Sheet1");
            Items.Add(wb);
            return wb;
        }
    }

    internal static class Com
    {
        public static bool Given(object o) => o != null && !(o is Missing);

        // 0x800A03EC, Excel's error for a failed call.
        public static COMException Error(string message) => new COMException(message, -2146827284);

        // DISP_E_BADINDEX, what Excel's collections throw for an unknown name or position.
        public static COMException BadIndex() => new COMException("Invalid index.", -2147352565);
    }
}
