// Stand-in for DevExpress ASPxPopupControl, ASPxPageControl (tabs) and ASPxMenu, with their content controls and items.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    /// <summary>Holder of a popup's or tab's child controls (declared inside ContentCollection).</summary>
    public class ContentControl : Control { }

    public class PopupControlContentControl : ContentControl { }

    /// <summary>Content controls of a popup or tab; they join the owner control's Controls.</summary>
    public class ContentControlCollection : Collection<ContentControl>
    {
        private Control owner;

        internal void SetOwner(Control control)
        {
            owner = control;
            foreach (ContentControl c in this) if (c.Parent != owner) owner.Controls.Add(c);
        }

        protected override void InsertItem(int index, ContentControl item)
        {
            base.InsertItem(index, item);
            if (owner != null) owner.Controls.Add(item);
        }
    }

    public enum PopupVerticalAlign { NotSet, Above, TopSides, Middle, BottomSides, Below, WindowCenter }

    public enum PopupHorizontalAlign { NotSet, OutsideLeft, LeftSides, Center, RightSides, OutsideRight, WindowCenter }

    public enum CloseAction { Default, None, CloseButton, OuterMouseClick, MouseOut }

    /// <summary>
    /// Hidden (modal) box with a header and an iframe loading ContentUrl (or its ContentCollection). It creates the
    /// page-level JavaScript object named ClientInstanceName ("popUp" by default) with Show, Hide, SetContentUrl and
    /// SetHeaderText. ShowOnPageLoad shows it after the response (full or async postback); a client-side Hide is
    /// posted back, so the popup stays closed afterwards.
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxPopupControl : WebControl, IPostBackDataHandler
    {
        private readonly ContentControlCollection content = new ContentControlCollection();
        private bool shownBefore;
        private string urlBefore;

        public ASPxPopupControl() : base(HtmlTextWriterTag.Div) { content.SetOwner(this); }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ContentControlCollection ContentCollection { get { return content; } }

        /// <summary>
        /// ClientInstanceName defaults to "popUp" in this stub, unlike DevExpress, whose default is
        /// an empty string; here a name set to empty falls back to ClientID when the client object
        /// is registered.
        /// </summary>
        public string ClientInstanceName { get { return (string)ViewState["ClientInstanceName"] ?? "popUp"; } set { ViewState["ClientInstanceName"] = value; } }
        public string HeaderText { get { return (string)ViewState["HeaderText"] ?? string.Empty; } set { ViewState["HeaderText"] = value; } }
        public string ContentUrl { get { return (string)ViewState["ContentUrl"] ?? string.Empty; } set { ViewState["ContentUrl"] = value; } }
        public bool ShowOnPageLoad { get { return (bool?)ViewState["ShowOnPageLoad"] ?? false; } set { ViewState["ShowOnPageLoad"] = value; } }
        public bool Modal { get { return (bool?)ViewState["Modal"] ?? false; } set { ViewState["Modal"] = value; } }
        public bool ShowHeader { get { return (bool?)ViewState["ShowHeader"] ?? true; } set { ViewState["ShowHeader"] = value; } }
        public bool ShowCloseButton { get { return (bool?)ViewState["ShowCloseButton"] ?? true; } set { ViewState["ShowCloseButton"] = value; } }
        public bool AllowDragging { get { return (bool?)ViewState["AllowDragging"] ?? false; } set { ViewState["AllowDragging"] = value; } }
        public CloseAction CloseAction { get { return (CloseAction?)ViewState["CloseAction"] ?? CloseAction.Default; } set { ViewState["CloseAction"] = value; } }
        public PopupVerticalAlign PopupVerticalAlign { get { return (PopupVerticalAlign?)ViewState["PopupVerticalAlign"] ?? PopupVerticalAlign.NotSet; } set { ViewState["PopupVerticalAlign"] = value; } }
        public PopupHorizontalAlign PopupHorizontalAlign { get { return (PopupHorizontalAlign?)ViewState["PopupHorizontalAlign"] ?? PopupHorizontalAlign.NotSet; } set { ViewState["PopupHorizontalAlign"] = value; } }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string shown = postCollection[postDataKey];
            if (shown == null) return false;
            ShowOnPageLoad = shownBefore = shown == "1";
            urlBefore = ContentUrl;
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        private string Url { get { return ContentUrl.StartsWith("~") ? ResolveClientUrl(ContentUrl) : ContentUrl; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            bool reload = ShowOnPageLoad && (!shownBefore || ContentUrl != urlBefore);
            string name = Js.Encode(ClientInstanceName.Length > 0 ? ClientInstanceName : ClientID);
            Js.Register(this, "window[" + name + "] = dxs.pop(" + Js.Encode(ClientID) + "); window[" + name + "].Init(" +
                Js.Encode(new { h = HeaderText, u = Url, show = ShowOnPageLoad, reload = reload }) + ");");
        }

        private static string Offset(Unit size, string fallback)
        {
            return size.IsEmpty || size.Type != UnitType.Pixel ? fallback : "max(0px, calc(50% - " + (int)(size.Value / 2) + "px))";
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string id = ClientID;
            string hide = "dxs.pop('" + id + "').Hide(); return false;";
            writer.Write("<div id=\"" + id + "\" data-url=\"" + HttpUtility.HtmlAttributeEncode(Url) + "\" style=\"display:" + (ShowOnPageLoad ? "block" : "none") + "\">");
            writer.Write("<input type=\"hidden\" id=\"" + id + "_S\" name=\"" + UniqueID + "\" value=\"" + (ShowOnPageLoad ? "1" : "0") + "\" />");
            // OuterMouseClick closes the popup only through this modal overlay, so a non-modal
            // popup in this stub ignores clicks outside it, unlike DevExpress, where an outside
            // click closes it either way; CloseAction.MouseOut is not handled anywhere here.
            if (Modal)
                writer.Write("<div style=\"position:fixed;left:0;top:0;right:0;bottom:0;z-index:10000;background:rgba(0,0,0,0.35)\"" +
                    (CloseAction == CloseAction.OuterMouseClick ? " onclick=\"" + hide + "\"" : "") + "></div>");

            string left, top;
            // OutsideLeft/OutsideRight and Above/Below are placed against the window edge just
            // like the Sides values; DevExpress aligns these relative to the PopupElementID
            // element, which this stub does not have.
            switch (PopupHorizontalAlign)
            {
                case PopupHorizontalAlign.LeftSides: case PopupHorizontalAlign.OutsideLeft: left = "left:10px"; break;
                case PopupHorizontalAlign.RightSides: case PopupHorizontalAlign.OutsideRight: left = "right:10px"; break;
                default: left = "left:" + Offset(Width, "20%"); break;
            }
            switch (PopupVerticalAlign)
            {
                case PopupVerticalAlign.TopSides: case PopupVerticalAlign.Above: top = "top:10px"; break;
                case PopupVerticalAlign.BottomSides: case PopupVerticalAlign.Below: top = "bottom:10px"; break;
                default: top = "top:" + Offset(Height, "10%"); break;
            }
            writer.Write("<div id=\"" + id + "_B\" style=\"position:fixed;z-index:10001;" + left + ";" + top + ";" +
                (Width.IsEmpty ? "" : "width:" + Width + ";") + (Height.IsEmpty ? "" : "height:" + Height + ";") +
                "background:#fff;border:1px solid #8a8a8a;box-shadow:0 4px 16px rgba(0,0,0,0.4);display:flex;flex-direction:column\">");
            if (ShowHeader)
            {
                writer.Write("<div style=\"background:#dde4ec;padding:5px 8px;font-weight:bold;display:flex;" + (AllowDragging ? "cursor:move" : "") + "\"" +
                    (AllowDragging ? " onmousedown=\"return dxs.drag(event, '" + id + "')\"" : "") + ">");
                writer.Write("<span id=\"" + id + "_H\" style=\"flex:1\">" + HttpUtility.HtmlEncode(HeaderText) + "</span>");
                if (ShowCloseButton && CloseAction != CloseAction.None)
                    writer.Write("<a href=\"#\" title=\"Fechar\" style=\"text-decoration:none;color:#333\" onmousedown=\"event.stopPropagation()\" onclick=\"" + hide + "\">&#x2715;</a>");
                writer.Write("</div>");
            }
            writer.Write("<div id=\"" + id + "_C\" style=\"flex:1;overflow:auto;" + (ContentUrl.Length > 0 ? "display:none" : "") + "\">");
            RenderChildren(writer);
            writer.Write("</div>");
            writer.Write("<iframe id=\"" + id + "_I\" name=\"" + id + "_I\" frameborder=\"0\" style=\"flex:1;width:100%;border:0;" +
                (ContentUrl.Length > 0 ? "" : "display:none") + "\"></iframe>");
            writer.Write("</div></div>");
        }
    }

    /// <summary>A tab of ASPxPageControl; its ContentCollection holds the tab's controls.</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class TabPage
    {
        private readonly ContentControlCollection content = new ContentControlCollection();

        public TabPage() { Visible = true; }
        public TabPage(string text) : this() { Text = text; }
        public TabPage(string text, string name) : this(text) { Name = name; }

        public string Text { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public int Index { get { return Owner == null ? -1 : Owner.TabPages.IndexOf(this); } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ContentControlCollection ContentCollection { get { return content; } }

        internal ASPxPageControl Owner { get; set; }
    }

    public class TabPageCollection : Collection<TabPage>
    {
        private readonly ASPxPageControl owner;
        internal TabPageCollection(ASPxPageControl owner) { this.owner = owner; }

        public TabPage Add(string text)
        {
            TabPage page = new TabPage(text);
            Add(page);
            return page;
        }

        protected override void InsertItem(int index, TabPage item)
        {
            base.InsertItem(index, item);
            item.Owner = owner;
            item.ContentCollection.SetOwner(owner);
        }
    }

    /// <summary>Tabs switched in the browser; the active tab is posted back (ActiveTabIndex).</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxPageControl : WebControl, IPostBackDataHandler
    {
        private readonly TabPageCollection tabs;

        public ASPxPageControl() : base(HtmlTextWriterTag.Div) { tabs = new TabPageCollection(this); }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TabPageCollection TabPages { get { return tabs; } }

        public int ActiveTabIndex { get { return (int?)ViewState["ActiveTabIndex"] ?? 0; } set { ViewState["ActiveTabIndex"] = value; } }

        public TabPage ActiveTabPage
        {
            get { int i = ActiveTabIndex; return i >= 0 && i < tabs.Count ? tabs[i] : null; }
            set { ActiveTabIndex = tabs.IndexOf(value); }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int index;
            if (int.TryParse(postCollection[postDataKey], out index)) ActiveTabIndex = index;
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
            writer.AddAttribute("data-n", tabs.Count.ToString());
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            string id = ClientID;
            int active = ActiveTabIndex;
            writer.Write("<input type=\"hidden\" id=\"" + id + "_A\" name=\"" + UniqueID + "\" value=\"" + active + "\" />");
            writer.Write("<div style=\"border-bottom:1px solid #999\">");
            for (int i = 0; i < tabs.Count; i++)
            {
                if (!tabs[i].Visible) continue;
                writer.Write("<a href=\"#\" id=\"" + id + "_T" + i + "\" onclick=\"return dxs.tab('" + id + "', " + i + ")\" style=\"display:inline-block;" +
                    "padding:4px 12px;margin:0 2px -1px 0;border:1px solid #999;text-decoration:none;color:#000;background:" +
                    (i == active ? "#fff;border-bottom-color:#fff" : "#e4e4e4") + "\">" + HttpUtility.HtmlEncode(tabs[i].Text ?? tabs[i].Name) + "</a>");
            }
            writer.Write("</div>");
            for (int i = 0; i < tabs.Count; i++)
            {
                if (!tabs[i].Visible) continue;
                writer.Write("<div id=\"" + id + "_C" + i + "\" style=\"padding:6px;" + (i == active ? "" : "display:none") + "\">");
                foreach (ContentControl c in tabs[i].ContentCollection) c.RenderControl(writer);
                writer.Write("</div>");
            }
        }
    }

    public class ItemImageProperties
    {
        public string Url { get; set; }
    }

    public class MenuItem
    {
        private readonly MenuItemCollection items;
        private readonly ItemImageProperties image = new ItemImageProperties();

        public MenuItem() { items = new MenuItemCollection(this); Visible = true; }
        public MenuItem(string text) : this() { Text = text; }
        public MenuItem(string text, string name) : this(text) { Name = name; }
        public MenuItem(string text, string name, string imageUrl) : this(text, name) { image.Url = imageUrl; }
        public MenuItem(string text, string name, string imageUrl, string navigateUrl) : this(text, name, imageUrl) { NavigateUrl = navigateUrl; }
        public MenuItem(string text, string name, string imageUrl, string navigateUrl, string target) : this(text, name, imageUrl, navigateUrl) { Target = target; }

        public string Text { get; set; }
        public string Name { get; set; }
        public string NavigateUrl { get; set; }
        public string Target { get; set; }
        public string ToolTip { get; set; }
        public bool Visible { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ItemImageProperties Image { get { return image; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public MenuItemCollection Items { get { return items; } }

        public MenuItem Parent { get; internal set; }
    }

    public class MenuItemCollection : Collection<MenuItem>
    {
        private readonly MenuItem owner;

        public MenuItemCollection() { }
        internal MenuItemCollection(MenuItem owner) { this.owner = owner; }

        public MenuItem Add(string text, string name = null, string imageUrl = null, string navigateUrl = null)
        {
            MenuItem item = new MenuItem(text, name, imageUrl, navigateUrl);
            Add(item);
            return item;
        }

        public MenuItem FindByName(string name)
        {
            foreach (MenuItem item in this)
            {
                if (item.Name == name) return item;
                MenuItem found = item.Items.FindByName(name);
                if (found != null) return found;
            }
            return null;
        }

        protected override void InsertItem(int index, MenuItem item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        internal object[] Save()
        {
            object[] state = new object[Count];
            for (int i = 0; i < Count; i++)
            {
                MenuItem m = this[i];
                state[i] = new object[] { m.Text, m.Name, m.NavigateUrl, m.Target, m.ToolTip, m.Visible, m.Image.Url, m.Items.Save() };
            }
            return state;
        }

        internal void Load(object[] state)
        {
            Clear();
            foreach (object[] s in state)
            {
                MenuItem m = new MenuItem((string)s[0], (string)s[1], (string)s[6], (string)s[2], (string)s[3]) { ToolTip = (string)s[4], Visible = (bool)s[5] };
                Add(m);
                m.Items.Load((object[])s[7]);
            }
        }
    }

    public class MenuItemEventArgs : EventArgs
    {
        public MenuItemEventArgs(MenuItem item) { Item = item; }
        public MenuItem Item { get; private set; }
    }

    public delegate void MenuItemEventHandler(object source, MenuItemEventArgs e);

    /// <summary>Menu bar of nested lists with hover drop-downs; items kept in ViewState; items without NavigateUrl post back (ItemClick).</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ASPxMenu : WebControl, IPostBackEventHandler
    {
        private static readonly object EventItemClick = new object();
        private readonly MenuItemCollection items = new MenuItemCollection();

        public ASPxMenu() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public MenuItemCollection Items { get { return items; } }

        public event MenuItemEventHandler ItemClick { add { Events.AddHandler(EventItemClick, value); } remove { Events.RemoveHandler(EventItemClick, value); } }

        protected override object SaveViewState() { return new Pair(base.SaveViewState(), items.Save()); }

        protected override void LoadViewState(object savedState)
        {
            Pair p = savedState as Pair;
            if (p == null) { base.LoadViewState(savedState); return; }
            base.LoadViewState(p.First);
            items.Load((object[])p.Second);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            MenuItem item = null;
            MenuItemCollection level = items;
            foreach (string part in (eventArgument ?? string.Empty).Split('_'))
            {
                int i;
                if (!int.TryParse(part, out i) || i < 0 || i >= level.Count) return;
                item = level[i];
                level = item.Items;
            }
            MenuItemEventHandler handler = (MenuItemEventHandler)Events[EventItemClick];
            if (item != null && handler != null) handler(this, new MenuItemEventArgs(item));
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Js.Register(this, null);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxm" + (CssClass.Length > 0 ? " " + CssClass : ""));
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<style>.dxm ul{list-style:none;margin:0;padding:0}.dxm>ul>li{display:inline-block;position:relative}" +
                ".dxm li ul{display:none;position:absolute;left:0;top:100%;min-width:200px;background:#fff;border:1px solid #999;z-index:9000}" +
                ".dxm li li{position:relative}.dxm li li ul{left:100%;top:0}.dxm li:hover>ul{display:block}" +
                ".dxm a{display:block;padding:5px 10px;color:#000;text-decoration:none;white-space:nowrap;cursor:pointer}.dxm a:hover{background:#dde4ec}</style>");
            RenderItems(writer, items, string.Empty);
        }

        private string Resolve(string url) { return url.StartsWith("~") ? ResolveUrl(url) : url; }

        private void RenderItems(HtmlTextWriter writer, MenuItemCollection level, string path)
        {
            writer.Write("<ul>");
            for (int i = 0; i < level.Count; i++)
            {
                MenuItem item = level[i];
                if (!item.Visible) continue;
                string itemPath = path + i;
                string href = !string.IsNullOrEmpty(item.NavigateUrl) ? Resolve(item.NavigateUrl)
                    : item.Items.Count == 0 ? "javascript:__doPostBack('" + HttpUtility.JavaScriptStringEncode(UniqueID) + "','" + itemPath + "')" : null;
                writer.Write("<li><a" + (href != null ? " href=\"" + HttpUtility.HtmlAttributeEncode(href) + "\"" : "") +
                    (string.IsNullOrEmpty(item.Target) ? "" : " target=\"" + HttpUtility.HtmlAttributeEncode(item.Target) + "\"") +
                    (string.IsNullOrEmpty(item.ToolTip) ? "" : " title=\"" + HttpUtility.HtmlAttributeEncode(item.ToolTip) + "\"") + ">");
                if (!string.IsNullOrEmpty(item.Image.Url))
                    writer.Write("<img src=\"" + HttpUtility.HtmlAttributeEncode(Resolve(item.Image.Url)) + "\" alt=\"\" style=\"border:0;vertical-align:middle;margin-right:4px\" />");
                writer.Write(HttpUtility.HtmlEncode(item.Text) + "</a>");
                if (item.Items.Count > 0) RenderItems(writer, item.Items, itemPath + "_");
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}
