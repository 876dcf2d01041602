// Stand-in for DevExpress editors: ASPxButton, ASPxComboBox, ASPxCallbackPanel, ASPxUploadControl, ASPxFormLayout, ASPxHtmlEditor.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    /// <summary>Submit button: posts back under its UniqueID and raises Click.</summary>
    [DefaultEvent("Click"), ParseChildren(true), PersistChildren(false)]
    public class ASPxButton : WebControl, IPostBackEventHandler
    {
        private static readonly object EventClick = new object();

        public ASPxButton() : base(HtmlTextWriterTag.Input) { }

        public string Text { get { return (string)ViewState["Text"] ?? string.Empty; } set { ViewState["Text"] = value; } }
        public bool AutoPostBack { get { return (bool?)ViewState["AutoPostBack"] ?? true; } set { ViewState["AutoPostBack"] = value; } }
        public bool CausesValidation { get { return (bool?)ViewState["CausesValidation"] ?? true; } set { ViewState["CausesValidation"] = value; } }
        public string ValidationGroup { get { return (string)ViewState["ValidationGroup"] ?? string.Empty; } set { ViewState["ValidationGroup"] = value; } }

        public event EventHandler Click { add { Events.AddHandler(EventClick, value); } remove { Events.RemoveHandler(EventClick, value); } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, AutoPostBack ? "submit" : "button");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer) { }

        public void RaisePostBackEvent(string eventArgument)
        {
            if (!IsEnabled) return;
            if (CausesValidation) Page.Validate(ValidationGroup);
            EventHandler handler = (EventHandler)Events[EventClick];
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    public class ListEditItem
    {
        public ListEditItem() { }
        public ListEditItem(string text, object value) { Text = text; Value = value; }
        public string Text { get; set; }
        public object Value { get; set; }
    }

    public class ListEditItemCollection : Collection<ListEditItem>
    {
        public ListEditItem Add(string text, object value)
        {
            ListEditItem item = new ListEditItem(text, value);
            Add(item);
            return item;
        }

        public int IndexOfValue(object value)
        {
            string s = ValueText(value);
            for (int i = 0; i < Count; i++)
                if (ValueText(this[i].Value) == s) return i;
            return -1;
        }

        internal static string ValueText(object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Drop-down list: items from Items or from DataSource/DataSourceID (TextField/ValueField); PerformCallback posts back and raises Callback.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxComboBox : WebControl, IPostBackDataHandler, IPostBackEventHandler
    {
        private static readonly object EventCallback = new object();
        private readonly ListEditItemCollection items = new ListEditItemCollection();

        /// <summary>
        /// Renders a native select, so there is no typed text entry or filtering while typing,
        /// unlike the DevExpress combo box, which draws its own text input and drop-down list.
        /// </summary>
        public ASPxComboBox() : base(HtmlTextWriterTag.Select) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ListEditItemCollection Items { get { return items; } }
        public object DataSource { get; set; }
        public string DataSourceID { get { return (string)ViewState["DataSourceID"] ?? string.Empty; } set { ViewState["DataSourceID"] = value; } }
        public string TextField { get { return (string)ViewState["TextField"] ?? string.Empty; } set { ViewState["TextField"] = value; } }
        public string ValueField { get { return (string)ViewState["ValueField"] ?? string.Empty; } set { ViewState["ValueField"] = value; } }
        public string ClientInstanceName { get { return (string)ViewState["ClientInstanceName"] ?? string.Empty; } set { ViewState["ClientInstanceName"] = value; } }

        /// <summary>The selected item's value (the raw value when no item matches yet).</summary>
        public object Value
        {
            get { int i = SelectedIndex; return i >= 0 ? items[i].Value : ViewState["Value"]; }
            set { ViewState["Value"] = value; }
        }

        public int SelectedIndex
        {
            get { return ViewState["Value"] == null ? -1 : items.IndexOfValue(ViewState["Value"]); }
            set { ViewState["Value"] = value >= 0 && value < items.Count ? items[value].Value : null; }
        }

        public ListEditItem SelectedItem { get { int i = SelectedIndex; return i >= 0 ? items[i] : null; } }

        public string Text
        {
            get { ListEditItem item = SelectedItem; return item != null ? item.Text : ListEditItemCollection.ValueText(ViewState["Value"]); }
        }

        public event CallbackEventHandlerBase Callback { add { Events.AddHandler(EventCallback, value); } remove { Events.RemoveHandler(EventCallback, value); } }

        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            IEnumerable data = DataHelper.Resolve(this, DataSource, DataSourceID);
            if (data == null) return;
            items.Clear();
            foreach (object o in data)
            {
                object value = DataHelper.GetValue(o, ValueField);
                object text = string.IsNullOrEmpty(TextField) ? value : DataHelper.GetValue(o, TextField);
                items.Add(new ListEditItem(ListEditItemCollection.ValueText(text), value));
            }
        }

        protected override object SaveViewState()
        {
            object[] list = new object[items.Count * 2];
            for (int i = 0; i < items.Count; i++) { list[2 * i] = items[i].Text; list[2 * i + 1] = items[i].Value; }
            return new Pair(base.SaveViewState(), list);
        }

        protected override void LoadViewState(object savedState)
        {
            Pair p = savedState as Pair;
            if (p == null) { base.LoadViewState(savedState); return; }
            base.LoadViewState(p.First);
            object[] list = (object[])p.Second;
            items.Clear();
            for (int i = 0; i + 1 < list.Length; i += 2) items.Add(new ListEditItem((string)list[i], list[i + 1]));
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null || !IsEnabled) return false;
            int i = posted.Length == 0 ? -1 : items.IndexOfValue(posted);
            ViewState["Value"] = i >= 0 ? items[i].Value : null;
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        /// <summary>
        /// Callback runs here inside a full postback, so the whole page lifecycle runs and the page
        /// is re-rendered; DevExpress sends PerformCallback as a callback that refreshes only the
        /// editor.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            CallbackEventHandlerBase handler = (CallbackEventHandlerBase)Events[EventCallback];
            if (handler != null) handler(this, new CallbackEventArgsBase(eventArgument));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Js.Register(this, Js.Instance(ClientInstanceName.Length > 0 ? ClientInstanceName : ClientID,
                "dxs.combo(" + Js.Encode(ClientID) + ", " + Js.Encode(UniqueID) + ")"));
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int selected = SelectedIndex;
            writer.Write("<option value=\"\"></option>");
            for (int i = 0; i < items.Count; i++)
            {
                writer.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(ListEditItemCollection.ValueText(items[i].Value)) + "\"" +
                    (i == selected ? " selected=\"selected\"" : "") + ">" + HttpUtility.HtmlEncode(items[i].Text) + "</option>");
            }
        }
    }

    /// <summary>Container whose PerformCallback(parameter) posts back and raises Callback.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxCallbackPanel : WebControl, IPostBackEventHandler
    {
        private static readonly object EventCallback = new object();

        public ASPxCallbackPanel() : base(HtmlTextWriterTag.Div) { }

        public string ClientInstanceName { get { return (string)ViewState["ClientInstanceName"] ?? string.Empty; } set { ViewState["ClientInstanceName"] = value; } }

        public event CallbackEventHandlerBase Callback { add { Events.AddHandler(EventCallback, value); } remove { Events.RemoveHandler(EventCallback, value); } }

        /// <summary>
        /// Callback runs here inside a full postback that re-renders the whole page, unlike
        /// DevExpress, where PerformCallback sends a callback that updates only the panel's
        /// content.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            CallbackEventHandlerBase handler = (CallbackEventHandlerBase)Events[EventCallback];
            if (handler != null) handler(this, new CallbackEventArgsBase(eventArgument));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Js.Register(this, Js.Instance(ClientInstanceName.Length > 0 ? ClientInstanceName : ClientID, "dxs.panel(" + Js.Encode(UniqueID) + ")"));
        }
    }

    /// <summary>File input; the page needs a full postback (RegisterPostBackControl) to receive the file.</summary>
    public class ASPxUploadControl : WebControl
    {
        public ASPxUploadControl() : base(HtmlTextWriterTag.Input) { }

        public HttpPostedFile PostedFile { get { return Page == null ? null : Page.Request.Files[UniqueID]; } }
        public bool HasFile { get { HttpPostedFile f = PostedFile; return f != null && f.ContentLength > 0; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null && Page.Form != null) Page.Form.Enctype = "multipart/form-data";
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "file");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer) { }
    }

    /// <summary>Layout container: renders its child controls in a div.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxFormLayout : WebControl
    {
        public ASPxFormLayout() : base(HtmlTextWriterTag.Div) { }
    }

    /// <summary>Data source resolution shared by the grid and the combo box.</summary>
    internal static class DataHelper
    {
        public static IEnumerable Resolve(Control owner, object dataSource, string dataSourceID)
        {
            object ds = dataSource;
            if (ds == null && !string.IsNullOrEmpty(dataSourceID))
            {
                for (Control c = owner.NamingContainer; c != null && ds == null; c = c.NamingContainer)
                    ds = c.FindControl(dataSourceID);
                if (ds == null) throw new HttpException("DataSourceID '" + dataSourceID + "' not found for '" + owner.ID + "'.");
            }
            IDataSource source = ds as IDataSource;
            if (source != null)
            {
                IEnumerable result = null;
                source.GetView(string.Empty).Select(DataSourceSelectArguments.Empty, data => result = data);
                return result;
            }
            IListSource list = ds as IListSource;
            if (list != null) return list.GetList();
            return ds as IEnumerable;
        }

        /// <summary>Display text of a value: .NET format ("dd/MM/yyyy") or composite format ("{0:d}"); empty for nulls.</summary>
        public static string Format(object value, string format)
        {
            if (value == null || value == DBNull.Value) return string.Empty;
            if (string.IsNullOrEmpty(format)) return value.ToString();
            if (format.Contains("{0")) return string.Format(format, value);
            IFormattable f = value as IFormattable;
            return f != null ? f.ToString(format, null) : value.ToString();
        }

        /// <summary>Value of a field of a bound item; DBNull.Value when the item has no such field.</summary>
        public static object GetValue(object item, string field)
        {
            if (string.IsNullOrEmpty(field)) return item;
            DataRowView drv = item as DataRowView;
            DataRow row = drv != null ? drv.Row : item as DataRow;
            if (row != null)
            {
                if (!row.Table.Columns.Contains(field)) return DBNull.Value;
                return row.RowState == DataRowState.Deleted ? row[field, DataRowVersion.Original] : row[field];
            }
            PropertyDescriptor pd = TypeDescriptor.GetProperties(item).Find(field, true);
            return pd == null ? DBNull.Value : pd.GetValue(item) ?? DBNull.Value;
        }
    }
}

namespace DevExpress.Web.ASPxHtmlEditor
{
    /// <summary>Editable HTML area; the markup is posted back URL-encoded (so request validation accepts it).</summary>
    [ValidationProperty("Html")]
    public class ASPxHtmlEditor : WebControl, IPostBackDataHandler
    {
        /// <summary>
        /// Only an editable div with no toolbar and no HTML or preview view, unlike the DevExpress
        /// HTML editor, which provides these.
        /// </summary>
        public ASPxHtmlEditor() : base(HtmlTextWriterTag.Div) { }

        public string Html { get { return (string)ViewState["Html"] ?? string.Empty; } set { ViewState["Html"] = value; } }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null || !IsEnabled) return false;
            Html = HttpUtility.UrlDecode(posted);
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Js.Register(this, null);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddStyleAttribute("border", "1px solid #a0a0a0");
            if (Height.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "300px");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            string id = ClientID;
            writer.Write("<div id=\"" + id + "_E\" contenteditable=\"" + (IsEnabled ? "true" : "false") +
                "\" style=\"height:100%;overflow:auto;padding:4px;box-sizing:border-box\" oninput=\"dxs.he('" + id + "')\" onblur=\"dxs.he('" + id + "')\">");
            writer.Write(Html);
            writer.Write("</div><input type=\"hidden\" id=\"" + id + "_H\" name=\"" + UniqueID + "\" value=\"" +
                HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(Html)) + "\" />");
        }
    }
}
