// Stand-in for AjaxControlToolkit: ListSearchExtender and CalendarExtender as markup-only extenders that render nothing.
using System.Collections.Generic;
using System.Web.UI;

namespace AjaxControlToolkit
{
    /// <summary>Base of the extenders: names its target control and accepts any other markup attribute.</summary>
    public abstract class ExtenderControlBase : Control, IAttributeAccessor
    {
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();

        public string TargetControlID { get; set; }
        public bool Enabled { get; set; } = true;

        public string GetAttribute(string key) { string value; return attributes.TryGetValue(key, out value) ? value : null; }
        public void SetAttribute(string key, string value) { attributes[key] = value; }

        protected override void Render(HtmlTextWriter writer) { }
    }

    public enum ListSearchPromptPosition { Top, Bottom, Left, Right }

    public enum ListSearchQueryPattern { StartsWith, Contains }

    /// <summary>Type-to-search on a list; browsers already search a select by typing, so it adds nothing.</summary>
    public class ListSearchExtender : ExtenderControlBase
    {
        public string PromptText { get; set; }
        public string PromptCssClass { get; set; }
        public ListSearchPromptPosition PromptPosition { get; set; }
        public ListSearchQueryPattern QueryPattern { get; set; }
        public bool IsSorted { get; set; }
    }

    /// <summary>Date picker for a text box; the user types the date (dd/MM/yyyy) instead.</summary>
    public class CalendarExtender : ExtenderControlBase
    {
        public string Format { get; set; }
        public string PopupButtonID { get; set; }
        public string CssClass { get; set; }
    }
}
