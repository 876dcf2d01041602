// Stand-in for DevExpress XtraReports: a report renders its bound rows as an HTML table (title, parameters, groups, totals); web viewers show it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using DevExpress.Web;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web.ClientControls;

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter
    {
        public Parameter() { Visible = true; }
        public Parameter(string name, string description, object value) : this() { Name = name; Description = description; Value = value; }

        public string Name { get; set; }
        /// <summary>Label shown in the report header ("Usuário").</summary>
        public string Description { get; set; }
        public object Value { get; set; }
        public string FormatString { get; set; }
        public bool Visible { get; set; }
    }

    public class ParameterCollection : Collection<Parameter>
    {
        public Parameter this[string name] { get { return this.FirstOrDefault(p => p.Name == name); } }

        public Parameter Add(string name, string description, object value)
        {
            Parameter p = new Parameter(name, description, value);
            Add(p);
            return p;
        }
    }
}

namespace DevExpress.XtraReports.UI
{
    public enum SummaryFunc { None, Count, Sum, Avg }

    /// <summary>A report column (or group field): field, caption, format and the summary shown in group/report footers.</summary>
    public class XRColumn
    {
        public XRColumn() { }
        public XRColumn(string fieldName, string caption, string formatString = null, SummaryFunc summary = SummaryFunc.None)
        {
            FieldName = fieldName; Caption = caption; FormatString = formatString; Summary = summary;
        }

        public string FieldName { get; set; }
        public string Caption { get; set; }
        /// <summary>.NET format ("dd/MM/yyyy") or composite format ("{0:N2}").</summary>
        public string FormatString { get; set; }
        public SummaryFunc Summary { get; set; }
    }

    /// <summary>
    /// Base of the project's reports. A subclass sets DisplayName (title), Parameters (header lines), GroupFields,
    /// Columns (all data columns when empty) and DataSource/DataMember, and may add Subreports (more tables).
    /// ToHtml/ExportToHtml render the bound rows; WriteHtml can be overridden.
    /// </summary>
    public class XtraReport : Component
    {
        private readonly ParameterCollection parameters = new ParameterCollection();
        private readonly List<XRColumn> columns = new List<XRColumn>();
        private readonly List<XRColumn> groupFields = new List<XRColumn>();
        private readonly List<XtraReport> subreports = new List<XtraReport>();

        public string DisplayName { get; set; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public ParameterCollection Parameters { get { return parameters; } }
        public List<XRColumn> Columns { get { return columns; } }
        public List<XRColumn> GroupFields { get { return groupFields; } }
        public List<XtraReport> Subreports { get { return subreports; } }

        /// <summary>The report as an HTML fragment.</summary>
        public string ToHtml()
        {
            using (StringWriter sw = new StringWriter())
            using (HtmlTextWriter writer = new HtmlTextWriter(sw))
            {
                WriteHtml(writer);
                writer.Flush();
                return sw.ToString();
            }
        }

        /// <summary>Writes the report as a whole HTML document (UTF-8).</summary>
        public void ExportToHtml(Stream stream)
        {
            byte[] bytes = Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>" +
                HttpUtility.HtmlEncode(DisplayName) + "</title></head><body>" + ToHtml() + "</body></html>");
            stream.Write(bytes, 0, bytes.Length);
        }

        public void ExportToHtml(string path)
        {
            using (FileStream fs = File.Create(path)) ExportToHtml(fs);
        }

        /// <summary>The bound rows (deleted rows excluded).</summary>
        protected IList<DataRow> GetRows()
        {
            object ds = DataSource;
            DataSet set = ds as DataSet;
            if (set != null) ds = !string.IsNullOrEmpty(DataMember) ? set.Tables[DataMember] : set.Tables.Count > 0 ? set.Tables[0] : null;
            DataTable table = ds as DataTable;
            if (table != null) ds = table.DefaultView;
            List<DataRow> rows = new List<DataRow>();
            IEnumerable items = ds as IEnumerable;
            if (items != null)
                foreach (object o in items)
                {
                    DataRowView drv = o as DataRowView;
                    DataRow row = drv != null ? drv.Row : o as DataRow;
                    if (row != null) rows.Add(row);
                }
            return rows;
        }

        private static object ValueOf(DataRow row, string field)
        {
            return row.Table.Columns.Contains(field) ? row[field] : DBNull.Value;
        }

        /// <summary>
        /// In this stub, the layout is built from Columns, GroupFields and Subreports as one HTML
        /// table per report, with group header rows and total rows. DevExpress lays out an
        /// XtraReport from its bands and the controls placed in them.
        /// </summary>
        protected virtual void WriteHtml(HtmlTextWriter writer)
        {
            IList<DataRow> rows = GetRows();
            List<XRColumn> cols = columns.Count > 0 ? columns : new List<XRColumn>();
            if (cols.Count == 0 && rows.Count > 0)
                foreach (DataColumn c in rows[0].Table.Columns) cols.Add(new XRColumn(c.ColumnName, c.ColumnName));
            bool summaries = cols.Any(c => c.Summary != SummaryFunc.None);

            writer.Write("<div style=\"font-family:Arial,sans-serif;font-size:12px;margin-bottom:16px\">");
            if (!string.IsNullOrEmpty(DisplayName)) writer.Write("<h3 style=\"margin:4px 0\">" + HttpUtility.HtmlEncode(DisplayName) + "</h3>");
            foreach (Parameter p in parameters.Where(p => p.Visible))
                writer.Write("<div><b>" + HttpUtility.HtmlEncode(p.Description ?? p.Name) + ":</b> " + HttpUtility.HtmlEncode(DataHelper.Format(p.Value, p.FormatString)) + "</div>");

            writer.Write("<table cellspacing=\"0\" cellpadding=\"3\" style=\"border-collapse:collapse;width:100%;margin-top:6px\"><tr>");
            foreach (XRColumn c in cols)
                writer.Write("<th style=\"border:1px solid #999;background:#e4e4e4;text-align:left\">" + HttpUtility.HtmlEncode(c.Caption ?? c.FieldName) + "</th>");
            writer.Write("</tr>");

            int levels = groupFields.Count;
            List<DataRow>[] open = new List<DataRow>[levels + 1];
            open[0] = new List<DataRow>();
            string[] current = new string[levels];
            foreach (DataRow row in rows)
            {
                string[] keys = groupFields.Select(g => DataHelper.Format(ValueOf(row, g.FieldName), g.FormatString)).ToArray();
                int changed = 0;
                if (open[levels] != null) while (changed < levels && keys[changed] == current[changed]) changed++;
                if (open[levels] == null || changed < levels)
                {
                    for (int l = levels - 1; l >= changed; l--)
                        if (open[l + 1] != null && summaries) WriteTotals(writer, cols, open[l + 1], "Total " + current[l]);
                    for (int l = changed; l < levels; l++)
                    {
                        current[l] = keys[l];
                        open[l + 1] = new List<DataRow>();
                        writer.Write("<tr><td colspan=\"" + cols.Count + "\" style=\"border:1px solid #999;background:#eef2f7;font-weight:bold;padding-left:" + (4 + 14 * l) + "px\">" +
                            HttpUtility.HtmlEncode((groupFields[l].Caption ?? groupFields[l].FieldName) + ": " + keys[l]) + "</td></tr>");
                    }
                }
                for (int l = 0; l <= levels; l++) open[l].Add(row);
                writer.Write("<tr>");
                foreach (XRColumn c in cols)
                    writer.Write("<td style=\"border:1px solid #bbb\">" + HttpUtility.HtmlEncode(DataHelper.Format(ValueOf(row, c.FieldName), c.FormatString)) + "</td>");
                writer.Write("</tr>");
            }
            if (summaries)
            {
                for (int l = levels - 1; l >= 0; l--)
                    if (open[l + 1] != null) WriteTotals(writer, cols, open[l + 1], "Total " + current[l]);
                WriteTotals(writer, cols, open[0], "Total geral");
            }
            if (rows.Count == 0)
                writer.Write("<tr><td colspan=\"" + Math.Max(1, cols.Count) + "\" style=\"border:1px solid #bbb\">Nenhum registro.</td></tr>");
            writer.Write("</table></div>");

            foreach (XtraReport sub in subreports) sub.WriteHtml(writer);
        }

        private static void WriteTotals(HtmlTextWriter writer, List<XRColumn> cols, List<DataRow> rows, string label)
        {
            writer.Write("<tr style=\"font-weight:bold\">");
            for (int i = 0; i < cols.Count; i++)
            {
                XRColumn c = cols[i];
                object[] values = rows.Select(r => ValueOf(r, c.FieldName)).Where(v => v != DBNull.Value && v != null).ToArray();
                string text;
                switch (c.Summary)
                {
                    case SummaryFunc.Count: text = rows.Count.ToString(); break;
                    case SummaryFunc.Sum: text = DataHelper.Format(values.Sum(v => Convert.ToDecimal(v)), c.FormatString); break;
                    case SummaryFunc.Avg: text = values.Length == 0 ? "" : DataHelper.Format(values.Average(v => Convert.ToDecimal(v)), c.FormatString); break;
                    default: text = i == 0 ? label : ""; break;
                }
                if (i == 0 && c.Summary != SummaryFunc.None) text = label + ": " + text;
                writer.Write("<td style=\"border:1px solid #bbb;background:#f6f6f6\">" + HttpUtility.HtmlEncode(text) + "</td>");
            }
            writer.Write("</tr>");
        }
    }
}

namespace DevExpress.XtraReports.Web.ClientControls
{
    public static class LoggerService
    {
        private static Action<Exception, string> logger;

        public static void Initialize(Action<Exception, string> logger) { LoggerService.logger = logger; }

        internal static void Log(Exception ex, string message)
        {
            if (logger != null) logger(ex, message);
        }
    }
}

namespace DevExpress.XtraReports.Web
{
    using System.Web.UI.WebControls;

    public class CacheReportDocumentEventArgs : EventArgs
    {
        private readonly string html;
        internal CacheReportDocumentEventArgs(string html) { this.html = html; }

        public string Key { get; set; }

        /// <summary>
        /// In this stub, the stream holds the rendered HTML encoded as UTF-8, whereas DevExpress
        /// saves the report document itself for later restoring.
        /// </summary>
        public Stream SaveDocumentToMemoryStream() { return new MemoryStream(Encoding.UTF8.GetBytes(html)); }
    }

    public delegate void CacheReportDocumentEventHandler(object sender, CacheReportDocumentEventArgs e);

    public class RestoreReportDocumentFromCacheEventArgs : EventArgs
    {
        internal RestoreReportDocumentFromCacheEventArgs(string key) { Key = key; }

        public string Key { get; private set; }
        internal string Html { get; private set; }

        public void RestoreDocumentFromStream(Stream stream)
        {
            stream.Position = 0;
            Html = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
        }
    }

    public delegate void RestoreReportDocumentFromCacheEventHandler(object sender, RestoreReportDocumentFromCacheEventArgs e);

    internal static class ReportHtml
    {
        public static string Of(XtraReport report)
        {
            try { return report.ToHtml(); }
            catch (Exception ex)
            {
                LoggerService.Log(ex, "Report " + report.GetType().Name);
                return "<div style=\"color:#b00\">" + HttpUtility.HtmlEncode(ex.Message) + "</div>";
            }
        }

        public const string PrintButton = "<div style=\"padding:4px\"><input type=\"button\" value=\"Imprimir\" onclick=\"window.print()\" /></div>";
    }

    /// <summary>Shows Report as HTML; raises CacheReportDocument when it renders one and RestoreReportDocumentFromCache on later postbacks without a Report.</summary>
    public class ReportViewer : WebControl
    {
        private static readonly object EventCache = new object();
        private static readonly object EventRestore = new object();
        private string html;

        public ReportViewer() : base(HtmlTextWriterTag.Div) { }

        public XtraReport Report { get; set; }

        public event CacheReportDocumentEventHandler CacheReportDocument { add { Events.AddHandler(EventCache, value); } remove { Events.RemoveHandler(EventCache, value); } }
        public event RestoreReportDocumentFromCacheEventHandler RestoreReportDocumentFromCache { add { Events.AddHandler(EventRestore, value); } remove { Events.RemoveHandler(EventRestore, value); } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Report != null)
            {
                html = ReportHtml.Of(Report);
                CacheReportDocumentEventArgs args = new CacheReportDocumentEventArgs(html);
                CacheReportDocumentEventHandler handler = (CacheReportDocumentEventHandler)Events[EventCache];
                if (handler != null) handler(this, args);
                ViewState["Key"] = args.Key;
            }
            else if (ViewState["Key"] != null)
            {
                RestoreReportDocumentFromCacheEventArgs args = new RestoreReportDocumentFromCacheEventArgs((string)ViewState["Key"]);
                RestoreReportDocumentFromCacheEventHandler handler = (RestoreReportDocumentFromCacheEventHandler)Events[EventRestore];
                if (handler != null) handler(this, args);
                html = args.Html;
            }
        }

        protected override void RenderContents(HtmlTextWriter writer) { writer.Write(html); }
    }

    /// <summary>Print button for a ReportViewer.</summary>
    public class ReportToolbar : WebControl
    {
        public ReportToolbar() : base(HtmlTextWriterTag.Div) { }

        /// <summary>
        /// This stub stores the value but never reads it, so the toolbar is tied to no viewer. In
        /// DevExpress it names the ReportViewer whose pages the toolbar drives.
        /// </summary>
        public string ReportViewerID { get; set; }

        /// <summary>
        /// This stub writes only a print button, unlike the DevExpress toolbar, which also offers
        /// page navigation and export commands.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer) { writer.Write(ReportHtml.PrintButton); }
    }

    /// <summary>Document viewer: shows the report given to OpenReport with a print button.</summary>
    public class ASPxWebDocumentViewer : WebControl
    {
        private XtraReport report;

        public ASPxWebDocumentViewer() : base(HtmlTextWriterTag.Div) { }

        /// <summary>
        /// The body is empty in this stub. In DevExpress this call registers the server-side
        /// handlers the document viewer needs.
        /// </summary>
        public static void StaticInitialize() { }

        public void OpenReport(XtraReport report) { this.report = report; }

        /// <summary>
        /// This stub renders the report on the server as static HTML, while the DevExpress document
        /// viewer builds and shows the document in the browser through client-side scripts.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (report == null) return;
            writer.Write(ReportHtml.PrintButton);
            writer.Write(ReportHtml.Of(report));
        }
    }

    public class ASPxReportDesigner : WebControl
    {
        /// <summary>
        /// The body is empty in this stub. In DevExpress this call registers the server-side
        /// handlers the report designer needs.
        /// </summary>
        public static void StaticInitialize() { }
    }
}
