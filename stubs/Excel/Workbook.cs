// Stand-in for Microsoft Excel's object model (Microsoft.Office.Interop.Excel), not Excel itself:
// workbooks and their sheet collection. Loading and saving are done by ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Workbook
    {
        string Name { get; }
        Sheets Sheets { get; }
        Sheets Worksheets { get; }
        void Save();
        void SaveAs([Optional] object Filename, [Optional] object FileFormat, [Optional] object Password,
            [Optional] object WriteResPassword, [Optional] object ReadOnlyRecommended, [Optional] object CreateBackup,
            [Optional, DefaultParameterValue(XlSaveAsAccessMode.xlNoChange)] XlSaveAsAccessMode AccessMode, [Optional] object ConflictResolution,
            [Optional] object AddToMru, [Optional] object TextCodepage, [Optional] object TextVisualLayout, [Optional] object Local);
        void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook);
    }

    public class Workbook : _Workbook
    {
        internal readonly XLWorkbook Xl;
        internal readonly Workbooks Owner;
        internal string FullName;
        readonly byte[] source;   // the file as opened, for the parts ClosedXML does not model (controls)
        readonly Dictionary<IXLWorksheet, Worksheet> sheets = new Dictionary<IXLWorksheet, Worksheet>();

        internal Workbook(Workbooks owner, string path, byte[] bytes)
        {
            Owner = owner;
            FullName = path;
            source = bytes;
            Xl = bytes == null ? new XLWorkbook() : new XLWorkbook(new MemoryStream(bytes));
            if (path != null) Name = Path.GetFileName(path);
        }

        public string Name { get; internal set; }
        public Sheets Sheets => new Sheets(this);
        public Sheets Worksheets => Sheets;

        internal Worksheet Wrap(IXLWorksheet ws)
        {
            if (!sheets.TryGetValue(ws, out Worksheet w)) sheets[ws] = w = new Worksheet(this, ws);
            return w;
        }

        internal void Forget(IXLWorksheet ws) => sheets.Remove(ws);

        public void Save()
        {
            if (FullName == null) throw Com.Error("The workbook has no file name yet; use SaveAs.");
            SaveAs(FullName);
        }

        public void SaveAs([Optional] object Filename, [Optional] object FileFormat, [Optional] object Password,
            [Optional] object WriteResPassword, [Optional] object ReadOnlyRecommended, [Optional] object CreateBackup,
            [Optional, DefaultParameterValue(XlSaveAsAccessMode.xlNoChange)] XlSaveAsAccessMode AccessMode, [Optional] object ConflictResolution,
            [Optional] object AddToMru, [Optional] object TextCodepage, [Optional] object TextVisualLayout, [Optional] object Local)
        {
            string path = Path.GetFullPath(Com.Given(Filename) ? Filename.ToString() : Name);
            // Only Filename is used: FileFormat, Password and the other arguments are ignored
            // here, while Excel writes the chosen format and applies the passwords.
            try { Xl.SaveAs(path); }
            catch (Exception e) when (!(e is COMException)) { throw Com.Error(e.Message); }
            FullName = path;
            Name = Path.GetFileName(path);
        }

        // Only SaveChanges true writes the file (under Filename when one is given).
        public void Close([Optional] object SaveChanges, [Optional] object Filename, [Optional] object RouteWorkbook)
        {
            if (Com.Given(SaveChanges) && Convert.ToBoolean(SaveChanges))
            {
                if (Com.Given(Filename)) SaveAs(Filename); else Save();
            }
            Owner.Items.Remove(this);
            Xl.Dispose();
        }

        // The ActiveX controls the sheet part records: (name, linked cell or null). Excel 2010+
        // writes each one twice inside mc:AlternateContent, with controlPr only in the first form.
        internal List<KeyValuePair<string, string>> Controls(string sheetName)
        {
            var found = new List<KeyValuePair<string, string>>();
            if (source == null) return found;
            using (var doc = SpreadsheetDocument.Open(new MemoryStream(source), false))
            {
                Sheet sheet = doc.WorkbookPart.Workbook.Sheets.Elements<Sheet>()
                    .FirstOrDefault(s => string.Equals(s.Name, sheetName, StringComparison.OrdinalIgnoreCase));
                if (sheet == null) return found;
                XDocument xml;
                using (Stream st = doc.WorkbookPart.GetPartById(sheet.Id).GetStream()) xml = XDocument.Load(st);
                XNamespace m = xml.Root.Name.Namespace;
                foreach (var g in xml.Descendants(m + "control").GroupBy(c => (string)c.Attribute("name")))
                {
                    string linked = g.Select(c => (string)c.Element(m + "controlPr")?.Attribute("linkedCell"))
                        .FirstOrDefault(l => !string.IsNullOrEmpty(l));
                    found.Add(new KeyValuePair<string, string>(g.Key, linked));
                }
            }
            return found;
        }
    }

    public class Sheets : IEnumerable
    {
        readonly Workbook book;
        internal Sheets(Workbook book) { this.book = book; }

        /// <summary>
        /// Counts worksheets only, while Excel's Sheets collection also counts chart sheets.
        /// </summary>
        public int Count => book.Xl.Worksheets.Count;

        // By name (any case) or by 1-based position.
        public dynamic this[object Index]
        {
            get
            {
                IXLWorksheet ws = null;
                if (Index is string name) book.Xl.Worksheets.TryGetWorksheet(name, out ws);
                else
                {
                    int i = Convert.ToInt32(Index);
                    ws = book.Xl.Worksheets.FirstOrDefault(s => s.Position == i);
                }
                if (ws == null) throw Com.BadIndex();
                return book.Wrap(ws);
            }
        }

        public IEnumerator GetEnumerator() =>
            book.Xl.Worksheets.OrderBy(s => s.Position).Select(book.Wrap).ToList().GetEnumerator();
    }
}
