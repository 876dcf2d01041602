// Stand-in for DevExpress ASPxGridView: an HTML table over its bound rows with focused row, selection, paging and inline edit kept across postbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.Data;

namespace DevExpress.Web.Data
{
    public class ASPxDataUpdatingEventArgs : CancelEventArgs
    {
        public ASPxDataUpdatingEventArgs()
        {
            Keys = new OrderedDictionary();
            OldValues = new OrderedDictionary();
            NewValues = new OrderedDictionary();
        }

        public OrderedDictionary Keys { get; private set; }
        public OrderedDictionary OldValues { get; private set; }
        public OrderedDictionary NewValues { get; private set; }
    }

    public delegate void ASPxDataUpdatingEventHandler(object sender, ASPxDataUpdatingEventArgs e);
}

namespace DevExpress.Web
{
    public enum GridViewRowType { Data, Header, InlineEdit, EmptyDataRow }

    public class GridViewPropertiesTextEdit
    {
        /// <summary>.NET format ("dd/MM/yyyy", "N2") or composite format ("{0:d}").</summary>
        public string DisplayFormatString { get; set; }
    }

    [ParseChildren(true), PersistChildren(false)]
    public abstract class GridViewColumn
    {
        private int visibleIndex = int.MinValue;
        private bool visible = true;
        internal GridViewColumnCollection Collection;

        public string Caption { get; set; }
        public string Name { get; set; }
        public Unit Width { get; set; }
        public bool Visible { get { return visible && visibleIndex != -1; } set { visible = value; } }

        /// <summary>Display position; -1 hides the column; unset means the declaration order.</summary>
        public int VisibleIndex
        {
            get { return visibleIndex != int.MinValue ? visibleIndex : Collection != null ? Collection.IndexOf(this) : -1; }
            set { visibleIndex = value; }
        }

        internal virtual string HeaderText { get { return Caption ?? string.Empty; } }
    }

    public class GridViewDataColumn : GridViewColumn
    {
        private readonly GridViewPropertiesTextEdit properties = new GridViewPropertiesTextEdit();

        public GridViewDataColumn() { }
        public GridViewDataColumn(string fieldName) { FieldName = fieldName; }
        public GridViewDataColumn(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }

        public string FieldName { get; set; }
        public bool ReadOnly { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewPropertiesTextEdit PropertiesTextEdit { get { return properties; } }

        internal override string HeaderText { get { return string.IsNullOrEmpty(Caption) ? FieldName ?? string.Empty : Caption; } }

        internal virtual string DefaultFormat { get { return null; } }

        internal string FormatValue(object value)
        {
            return DataHelper.Format(value, string.IsNullOrEmpty(properties.DisplayFormatString) ? DefaultFormat : properties.DisplayFormatString);
        }
    }

    public class GridViewDataTextColumn : GridViewDataColumn
    {
        public GridViewDataTextColumn() { }
        public GridViewDataTextColumn(string fieldName, string caption) : base(fieldName, caption) { }
    }

    /// <summary>Date column: shows the short date unless PropertiesDateEdit.DisplayFormatString says otherwise.</summary>
    public class GridViewDataDateColumn : GridViewDataColumn
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewPropertiesTextEdit PropertiesDateEdit { get { return PropertiesTextEdit; } }

        internal override string DefaultFormat { get { return "d"; } }
    }

    /// <summary>Selection check boxes (ShowSelectCheckbox) and the inline edit commands (ShowEditButton).</summary>
    public class GridViewCommandColumn : GridViewColumn
    {
        public bool ShowSelectCheckbox { get; set; }
        public bool ShowEditButton { get; set; }
    }

    public class GridViewColumnCollection : Collection<GridViewColumn>
    {
        protected override void InsertItem(int index, GridViewColumn item)
        {
            item.Collection = this;
            base.InsertItem(index, item);
        }
    }

    public class ASPxGridViewPagerSettings
    {
        private readonly StateBag state;
        internal ASPxGridViewPagerSettings(StateBag state) { this.state = state; }

        /// <summary>Rows per page (10 by default; 0 shows all rows).</summary>
        public int PageSize { get { return (int?)state["PageSize"] ?? 10; } set { state["PageSize"] = value; } }
    }

    public class ASPxGridViewBehaviorSettings
    {
        private readonly StateBag state;
        internal ASPxGridViewBehaviorSettings(StateBag state) { this.state = state; }

        /// <summary>When true the first row gets the focus after binding if no row is focused.</summary>
        public bool AllowFocusedRow { get { return (bool?)state["AllowFocusedRow"] ?? false; } set { state["AllowFocusedRow"] = value; } }
    }

    public class ASPxGridViewColumnDisplayTextEventArgs : EventArgs
    {
        public ASPxGridViewColumnDisplayTextEventArgs(GridViewDataColumn column, int visibleIndex, object value, string displayText)
        {
            Column = column; VisibleIndex = visibleIndex; Value = value; DisplayText = displayText;
        }

        public GridViewDataColumn Column { get; private set; }
        public int VisibleIndex { get; private set; }
        /// <summary>The cell value; DBNull.Value for nulls.</summary>
        public object Value { get; private set; }
        public string DisplayText { get; set; }
    }

    public delegate void ASPxGridViewColumnDisplayTextEventHandler(object sender, ASPxGridViewColumnDisplayTextEventArgs e);

    public class ASPxGridViewTableRowEventArgs : EventArgs
    {
        private readonly ASPxGridView grid;

        public ASPxGridViewTableRowEventArgs(ASPxGridView grid, GridViewRowType rowType, int visibleIndex, TableRow row)
        {
            this.grid = grid; RowType = rowType; VisibleIndex = visibleIndex; Row = row;
        }

        public GridViewRowType RowType { get; private set; }
        public int VisibleIndex { get; private set; }
        /// <summary>The rendered row; its style (BackColor, …) is applied.</summary>
        public TableRow Row { get; private set; }
        public object KeyValue { get { return grid.GetRowValues(VisibleIndex, grid.KeyFieldName); } }
        public object GetValue(string fieldName) { return grid.GetRowValues(VisibleIndex, fieldName); }
    }

    public delegate void ASPxGridViewTableRowEventHandler(object sender, ASPxGridViewTableRowEventArgs e);

    /// <summary>Selected rows, kept by key value (KeyFieldName) across postbacks and re-binds.</summary>
    public class GridViewSelection
    {
        private readonly ASPxGridView grid;
        internal GridViewSelection(ASPxGridView grid) { this.grid = grid; }

        public int Count
        {
            get
            {
                if (!grid.EnsureBound()) return grid.SelectedKeys.Count;
                int n = 0;
                for (int i = 0; i < grid.VisibleRowCount; i++) if (IsRowSelected(i)) n++;
                return n;
            }
        }

        public bool IsRowSelected(int visibleIndex)
        {
            string key = grid.KeyOf(visibleIndex);
            return key != null && grid.SelectedKeys.Contains(key);
        }

        public void SelectRow(int visibleIndex) { SetSelection(visibleIndex, true); }
        public void UnselectRow(int visibleIndex) { SetSelection(visibleIndex, false); }

        public void SetSelection(int visibleIndex, bool selected)
        {
            string key = grid.KeyOf(visibleIndex);
            if (key == null) return;
            if (selected) grid.SelectedKeys.Add(key); else grid.SelectedKeys.Remove(key);
        }

        /// <summary>Selects every row on every page.</summary>
        public void SelectAll()
        {
            grid.EnsureBound();
            for (int i = 0; i < grid.VisibleRowCount; i++) SelectRow(i);
        }

        public void UnselectAll() { grid.SelectedKeys.Clear(); }
    }

    /// <summary>
    /// Grid over a DataTable/DataView/IDataSource. All rows are rendered; paging, focusing a row (click) and the
    /// selection check boxes work in the browser and are posted back in hidden fields/check boxes, so they survive the
    /// re-bind that pages do in Page_Load. Edit/Update/Cancel links (and Enter/Esc in the row editor) post back (RowUpdating).
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxGridView : WebControl, IPostBackDataHandler, IPostBackEventHandler
    {
        private const string FocusColor = "#b5cdea";
        private static readonly object EventDisplayText = new object();
        private static readonly object EventRowPrepared = new object();
        private static readonly object EventRowUpdating = new object();

        private readonly GridViewColumnCollection columns = new GridViewColumnCollection();
        private readonly Dictionary<string, object> jsProperties = new Dictionary<string, object>();
        private readonly List<object> rows = new List<object>();
        private readonly List<string> fieldNames = new List<string>();
        private HashSet<string> selectedKeys = new HashSet<string>();
        private ASPxGridViewPagerSettings pager;
        private ASPxGridViewBehaviorSettings behavior;
        private GridViewSelection selection;
        private bool bound;
        private int focusedIndex = -1;
        private string focusedKey;

        public ASPxGridView() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewColumnCollection Columns { get { return columns; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ASPxGridViewPagerSettings SettingsPager { get { return pager ?? (pager = new ASPxGridViewPagerSettings(ViewState)); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ASPxGridViewBehaviorSettings SettingsBehavior { get { return behavior ?? (behavior = new ASPxGridViewBehaviorSettings(ViewState)); } }

        public GridViewSelection Selection { get { return selection ?? (selection = new GridViewSelection(this)); } }
        public Dictionary<string, object> JSProperties { get { return jsProperties; } }
        public object DataSource { get; set; }
        public string DataSourceID { get { return (string)ViewState["DataSourceID"] ?? string.Empty; } set { ViewState["DataSourceID"] = value; } }
        public string KeyFieldName { get { return (string)ViewState["KeyFieldName"] ?? string.Empty; } set { ViewState["KeyFieldName"] = value; } }
        public string ClientInstanceName { get { return (string)ViewState["ClientInstanceName"] ?? string.Empty; } set { ViewState["ClientInstanceName"] = value; } }

        public int PageIndex { get { return (int?)ViewState["PageIndex"] ?? 0; } set { ViewState["PageIndex"] = value; } }
        public int PageCount { get { int size = SettingsPager.PageSize; return size <= 0 ? 1 : Math.Max(1, (VisibleRowCount + size - 1) / size); } }

        /// <summary>Number of rows on all pages.</summary>
        public int VisibleRowCount { get { EnsureBound(); return rows.Count; } }

        /// <summary>Visible index (across pages) of the focused row; -1 when none.</summary>
        public int FocusedRowIndex
        {
            get { return focusedIndex; }
            set
            {
                focusedIndex = value;
                focusedKey = null;
                if (!EnsureBound()) return;
                if (value < 0 || value >= rows.Count) focusedIndex = -1;
                focusedKey = KeyOf(focusedIndex);
            }
        }

        internal HashSet<string> SelectedKeys { get { return selectedKeys; } }

        private string EditingKey { get { return (string)ViewState["EditingKey"]; } set { ViewState["EditingKey"] = value; } }

        public event ASPxGridViewColumnDisplayTextEventHandler CustomColumnDisplayText
        {
            add { Events.AddHandler(EventDisplayText, value); }
            remove { Events.RemoveHandler(EventDisplayText, value); }
        }

        public event ASPxGridViewTableRowEventHandler HtmlRowPrepared
        {
            add { Events.AddHandler(EventRowPrepared, value); }
            remove { Events.RemoveHandler(EventRowPrepared, value); }
        }

        public event ASPxDataUpdatingEventHandler RowUpdating
        {
            add { Events.AddHandler(EventRowUpdating, value); }
            remove { Events.RemoveHandler(EventRowUpdating, value); }
        }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            rows.Clear();
            fieldNames.Clear();
            IEnumerable data = DataHelper.Resolve(this, DataSource, DataSourceID);
            DataView view = data as DataView;
            if (view != null) foreach (DataColumn c in view.Table.Columns) fieldNames.Add(c.ColumnName);
            if (data != null) foreach (object o in data) rows.Add(o is DataRowView ? ((DataRowView)o).Row : o);
            if (fieldNames.Count == 0 && rows.Count > 0)
            {
                DataRow row = rows[0] as DataRow;
                if (row != null) foreach (DataColumn c in row.Table.Columns) fieldNames.Add(c.ColumnName);
                else foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(rows[0])) fieldNames.Add(pd.Name);
            }
            bound = true;
            RestoreFocus();
        }

        /// <summary>Binds on first use in this request when a data source is known; returns whether rows are available.</summary>
        internal bool EnsureBound()
        {
            if (!bound && (DataSource != null || DataSourceID.Length > 0)) DataBind();
            return bound;
        }

        private void RestoreFocus()
        {
            int i = -1;
            if (rows.Count > 0)
            {
                if (focusedKey != null && KeyFieldName.Length > 0) i = IndexOfKey(focusedKey);
                if (i < 0 && focusedIndex >= 0) i = Math.Min(focusedIndex, rows.Count - 1);
                if (i < 0 && SettingsBehavior.AllowFocusedRow) i = 0;
            }
            focusedIndex = i;
            focusedKey = KeyOf(i);
        }

        internal string KeyOf(int visibleIndex)
        {
            if (visibleIndex < 0 || !EnsureBound() || visibleIndex >= rows.Count) return null;
            if (KeyFieldName.Length == 0) return visibleIndex.ToString();
            return ListEditItemCollection.ValueText(DataHelper.GetValue(rows[visibleIndex], KeyFieldName));
        }

        private int IndexOfKey(string key)
        {
            for (int i = 0; i < rows.Count; i++) if (KeyOf(i) == key) return i;
            return -1;
        }

        public int FindVisibleIndexByKeyValue(object keyValue)
        {
            return EnsureBound() ? IndexOfKey(ListEditItemCollection.ValueText(keyValue)) : -1;
        }

        /// <summary>Focuses the row with that key and shows its page.</summary>
        public void MakeRowVisible(object keyValue)
        {
            int i = FindVisibleIndexByKeyValue(keyValue);
            if (i < 0) return;
            FocusedRowIndex = i;
            int size = SettingsPager.PageSize;
            PageIndex = size > 0 ? i / size : 0;
        }

        /// <summary>The bound DataRow itself (null when the index is out of range or the item is not a row).</summary>
        public DataRow GetDataRow(int visibleIndex)
        {
            if (visibleIndex < 0 || !EnsureBound() || visibleIndex >= rows.Count) return null;
            return rows[visibleIndex] as DataRow;
        }

        /// <summary>One field: its value; several fields: object[].</summary>
        public object GetRowValues(int visibleIndex, params string[] fieldNames)
        {
            if (visibleIndex < 0 || !EnsureBound() || visibleIndex >= rows.Count || fieldNames == null) return null;
            if (fieldNames.Length == 1) return DataHelper.GetValue(rows[visibleIndex], fieldNames[0]);
            return fieldNames.Select(f => DataHelper.GetValue(rows[visibleIndex], f)).ToArray();
        }

        public List<object> GetSelectedFieldValues(params string[] fieldNames)
        {
            List<object> result = new List<object>();
            for (int i = 0; i < VisibleRowCount; i++)
                if (Selection.IsRowSelected(i)) result.Add(GetRowValues(i, fieldNames));
            return result;
        }

        public void StartEdit(int visibleIndex)
        {
            EditingKey = KeyOf(visibleIndex);
            if (EditingKey != null) FocusedRowIndex = visibleIndex;
        }
        public void CancelEdit() { EditingKey = null; }

        protected override void LoadViewState(object savedState)
        {
            base.LoadViewState(savedState);
            focusedIndex = (int?)ViewState["FocusedIndex"] ?? -1;
            focusedKey = (string)ViewState["FocusedKey"];
            string[] keys = (string[])ViewState["Selected"];
            selectedKeys = keys == null ? new HashSet<string>() : new HashSet<string>(keys);
        }

        protected override object SaveViewState()
        {
            ViewState["FocusedIndex"] = focusedIndex;
            ViewState["FocusedKey"] = focusedKey;
            ViewState["Selected"] = selectedKeys.ToArray();
            return base.SaveViewState();
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int page;
            if (int.TryParse(postCollection[postDataKey], out page)) PageIndex = page;
            string focus = postCollection[postDataKey + "$F"];
            if (!string.IsNullOrEmpty(focus))
            {
                int colon = focus.IndexOf(':');
                int index;
                if (colon > 0 && int.TryParse(focus.Substring(0, colon), out index)) { focusedIndex = index; focusedKey = focus.Substring(colon + 1); }
            }
            if ((bool?)ViewState["PostsSelection"] == true)
                selectedKeys = new HashSet<string>(postCollection.GetValues(postDataKey + "$S") ?? new string[0]);
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        /// <summary>
        /// Edit, cancel and update arrive here as full page postbacks through __doPostBack, whereas
        /// by default the real grid handles these commands through its own callbacks.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            if (!IsEnabled || string.IsNullOrEmpty(eventArgument)) return;
            int index;
            if (eventArgument[0] == 'E' && int.TryParse(eventArgument.Substring(1), out index)) StartEdit(index);
            else if (eventArgument == "C") CancelEdit();
            else if (eventArgument == "U") UpdateEdit();
        }

        private void UpdateEdit()
        {
            int index = EditingKey == null || !EnsureBound() ? -1 : IndexOfKey(EditingKey);
            if (index < 0) { CancelEdit(); return; }
            ASPxDataUpdatingEventArgs e = new ASPxDataUpdatingEventArgs();
            if (KeyFieldName.Length > 0) e.Keys[KeyFieldName] = DataHelper.GetValue(rows[index], KeyFieldName);
            List<GridViewColumn> visible = VisibleColumns();
            for (int c = 0; c < visible.Count; c++)
            {
                GridViewDataColumn column = visible[c] as GridViewDataColumn;
                if (!IsEditable(column)) continue;
                e.OldValues[column.FieldName] = DataHelper.GetValue(rows[index], column.FieldName);
                // Each new value is the raw posted text, a string whatever the field's type, or
                // null when the input was not posted; DevExpress editors supply typed values
                // instead, such as a DateTime from a date editor.
                e.NewValues[column.FieldName] = Page.Request.Form[UniqueID + "$E" + c];
            }
            ASPxDataUpdatingEventHandler handler = (ASPxDataUpdatingEventHandler)Events[EventRowUpdating];
            if (handler != null) handler(this, e);
            // The stub never writes NewValues back to the bound data: if the handler leaves Cancel
            // false, the editor simply closes, and if it sets Cancel the row stays in edit mode.
            // The real grid instead passes uncancelled values on to its data source's update.
            if (!e.Cancel) CancelEdit();
        }

        private bool IsEditable(GridViewDataColumn column)
        {
            return column != null && !column.ReadOnly && !string.IsNullOrEmpty(column.FieldName) &&
                   !string.Equals(column.FieldName, KeyFieldName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Declared visible columns in display order; the data's columns when none is declared.</summary>
        private List<GridViewColumn> VisibleColumns()
        {
            List<GridViewColumn> list = columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            if (!columns.Any(c => c is GridViewDataColumn))
                list.AddRange(fieldNames.Select(f => (GridViewColumn)new GridViewDataTextColumn(f, f)));
            return list;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!bound) DataBind();
            int size = SettingsPager.PageSize;
            if (focusedIndex >= 0 && size > 0) PageIndex = focusedIndex / size;
            if (PageIndex >= PageCount || PageIndex < 0) PageIndex = 0;
            ViewState["PostsSelection"] = IsEnabled && columns.OfType<GridViewCommandColumn>().Any(c => c.Visible && c.ShowSelectCheckbox);
            Js.Register(this, Js.Instance(ClientInstanceName.Length > 0 ? ClientInstanceName : ClientID, Js.Encode(jsProperties)));
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute("data-ps", SettingsPager.PageSize > 0 ? SettingsPager.PageSize.ToString() : int.MaxValue.ToString());
            if (!IsEnabled) writer.AddAttribute("data-dis", "1");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            string id = ClientID;
            List<GridViewColumn> visible = VisibleColumns();
            int size = SettingsPager.PageSize;
            writer.Write("<input type=\"hidden\" id=\"" + id + "_P\" name=\"" + UniqueID + "\" value=\"" + PageIndex + "\" />");
            writer.Write("<input type=\"hidden\" id=\"" + id + "_F\" name=\"" + UniqueID + "$F\" value=\"" +
                HttpUtility.HtmlAttributeEncode(focusedIndex >= 0 ? focusedIndex + ":" + focusedKey : string.Empty) + "\" />");
            writer.Write("<table id=\"" + id + "_T\" cellspacing=\"0\" cellpadding=\"3\" style=\"border-collapse:collapse;width:100%\">");

            writer.Write("<tr style=\"background-color:#e4e4e4\">");
            foreach (GridViewColumn column in visible)
            {
                writer.Write("<th style=\"border:1px solid #bbb;text-align:left;" + (column.Width.IsEmpty ? "" : "width:" + column.Width) + "\">");
                writer.Write(HttpUtility.HtmlEncode(column.HeaderText));
                writer.Write("</th>");
            }
            writer.Write("</tr>");

            if (rows.Count == 0)
                writer.Write("<tr><td colspan=\"" + Math.Max(1, visible.Count) + "\" style=\"border:1px solid #bbb\">Nenhum dado para exibir</td></tr>");

            string editingKey = EditingKey;
            for (int i = 0; i < rows.Count; i++)
            {
                string key = KeyOf(i);
                bool editing = editingKey != null && key == editingKey;
                TableRow tr = new TableRow();
                for (int c = 0; c < visible.Count; c++)
                {
                    TableCell cell = new TableCell { Text = CellHtml(visible[c], i, c, key, editing) };
                    cell.Style["border"] = "1px solid #bbb";
                    tr.Cells.Add(cell);
                }
                ASPxGridViewTableRowEventHandler handler = (ASPxGridViewTableRowEventHandler)Events[EventRowPrepared];
                if (handler != null) handler(this, new ASPxGridViewTableRowEventArgs(this, editing ? GridViewRowType.InlineEdit : GridViewRowType.Data, i, tr));
                tr.Attributes["data-i"] = i.ToString();
                tr.Attributes["data-k"] = key;
                tr.Attributes["onclick"] = "dxs.gFocus('" + id + "', this)";
                if (!tr.BackColor.IsEmpty) tr.Attributes["data-bg"] = ColorTranslator.ToHtml(tr.BackColor);
                if (i == focusedIndex) { tr.Attributes["data-f"] = "1"; tr.BackColor = ColorTranslator.FromHtml(FocusColor); }
                // Rows that are not on the current page are still written to the page and only
                // hidden, whereas DevExpress sends only the rows of the current page.
                if (size > 0 && i / size != PageIndex) tr.Style["display"] = "none";
                tr.RenderControl(writer);
            }
            writer.Write("</table>");

            writer.Write("<div id=\"" + id + "_G\" style=\"padding:3px\">");
            if (PageCount > 1)
                for (int p = 0; p < PageCount; p++)
                    writer.Write("<a href=\"#\" style=\"margin-right:6px;font-weight:" + (p == PageIndex ? "bold" : "normal") +
                        "\" onclick=\"return dxs.gPage('" + id + "', " + p + ")\">" + (p + 1) + "</a>");
            writer.Write("</div>");
        }

        private string CellHtml(GridViewColumn column, int index, int position, string key, bool editing)
        {
            GridViewCommandColumn command = column as GridViewCommandColumn;
            if (command != null)
            {
                StringBuilder sb = new StringBuilder();
                if (command.ShowSelectCheckbox)
                    sb.Append("<input type=\"checkbox\" name=\"" + UniqueID + "$S\" value=\"" + HttpUtility.HtmlAttributeEncode(key) + "\"" +
                        (selectedKeys.Contains(key) ? " checked=\"checked\"" : "") + (IsEnabled ? "" : " disabled=\"disabled\"") + " /> ");
                if (command.ShowEditButton && IsEnabled)
                {
                    if (editing) sb.Append(Link("U", "Atualizar") + " " + Link("C", "Cancelar"));
                    else sb.Append(Link("E" + index, "Editar"));
                }
                return sb.ToString();
            }
            GridViewDataColumn data = (GridViewDataColumn)column;
            object value = DataHelper.GetValue(rows[index], data.FieldName);
            if (editing && IsEditable(data))
                return "<input type=\"text\" name=\"" + UniqueID + "$E" + position + "\" value=\"" +
                    HttpUtility.HtmlAttributeEncode(ListEditItemCollection.ValueText(value)) + "\" style=\"width:95%\" onkeydown=\"" +
                    HttpUtility.HtmlAttributeEncode(EditorKeys) + "\" />";
            ASPxGridViewColumnDisplayTextEventArgs e = new ASPxGridViewColumnDisplayTextEventArgs(data, index, value ?? DBNull.Value, data.FormatValue(value));
            ASPxGridViewColumnDisplayTextEventHandler handler = (ASPxGridViewColumnDisplayTextEventHandler)Events[EventDisplayText];
            if (handler != null) handler(this, e);
            return HttpUtility.HtmlEncode(e.DisplayText ?? string.Empty);
        }

        // In the row editor Enter updates and Esc cancels the edit, as in DevExpress (not the form's first button).
        private string EditorKeys
        {
            get
            {
                return "var k=event.which||event.keyCode;if(k==13||k==27){__doPostBack('" + HttpUtility.JavaScriptStringEncode(UniqueID) +
                    "',k==13?'U':'C');return false;}";
            }
        }

        private string Link(string argument, string text)
        {
            return "<a href=\"javascript:__doPostBack('" + HttpUtility.JavaScriptStringEncode(UniqueID) + "','" + argument + "')\">" + text + "</a>";
        }
    }
}
