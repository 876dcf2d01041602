// Form controls that name the column they bind (Campo, set in markup), so Utilitarios can fill, validate and save them.
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Utils.Controls
{
    // What Utilitarios.Prepara*/ValidaPreenchimento/Gravar read from a bound control.
    internal interface ICampoUtils
    {
        /// <summary>
        /// The control's ID, the name used to refer to the control.
        /// </summary>
        string ID { get; }
        /// <summary>
        /// The bound column. An empty value means the control is not bound.
        /// </summary>
        string Campo { get; }
        bool Required { get; }
        string Descricao { get; }
        /// <summary>
        /// Settable so callers can lock or unlock a bound control.
        /// </summary>
        bool Enabled { get; set; }
        bool Visible { get; }
        /// <summary>
        /// Null means no value. The setter takes a raw column value, such as DBNull, a date or a
        /// number.
        /// </summary>
        object Valor { get; set; }
    }

    internal static class CampoUtils
    {
        /// <summary>
        /// Null and DBNull become "". A date at midnight shows only the day, and one at 14:30 adds
        /// the time.
        /// </summary>
        public static string Texto(object valor)
        {
            if (valor == null || valor == DBNull.Value) return string.Empty;
            if (valor is DateTime)
            {
                DateTime data = (DateTime)valor;
                return data.ToString(data.TimeOfDay == TimeSpan.Zero ? "dd/MM/yyyy" : "dd/MM/yyyy HH:mm:ss");
            }
            return Convert.ToString(valor, CultureInfo.CurrentCulture);
        }

        public static void Selecionar(ListControl lista, object valor)
        {
            // The value is matched through its Texto form. If no item matches, the current
            // selection is kept.
            ListItem item = lista.Items.FindByValue(Texto(valor));
            if (item == null) return;
            // Clears first so that only one item ends up selected.
            lista.ClearSelection();
            item.Selected = true;
        }

        /// <summary>
        /// A key never set reads as "".
        /// </summary>
        public static string Get(StateBag vs, string chave) { return (string)vs[chave] ?? string.Empty; }
        /// <summary>
        /// A key never set reads as false.
        /// </summary>
        public static bool GetBool(StateBag vs, string chave) { return vs[chave] is bool && (bool)vs[chave]; }
    }

    public class TextBoxUtils : TextBox, ICampoUtils
    {
        // Input masks applied by Library/Javascripts/MaskManagement.js through the data-mask attribute.
        public enum Formatacao { Nenhum, Inteiro, Telefone, CEP, CEPExterior, Data, CPF }

        /// <summary>
        /// These settings live in ViewState, so values set in markup or code survive postbacks.
        /// </summary>
        public string Campo { get { return CampoUtils.Get(ViewState, "Campo"); } set { ViewState["Campo"] = value; } }
        public bool Required { get { return CampoUtils.GetBool(ViewState, "Required"); } set { ViewState["Required"] = value; } }
        public string Descricao { get { return CampoUtils.Get(ViewState, "Descricao"); } set { ViewState["Descricao"] = value; } }
        /// <summary>
        /// Defaults to Nenhum, which renders no mask.
        /// </summary>
        public Formatacao Formato { get { return (Formatacao?)ViewState["Formato"] ?? Formatacao.Nenhum; } set { ViewState["Formato"] = value; } }

        object ICampoUtils.Valor
        {
            // Whitespace-only text counts as no value. Any other text is returned trimmed.
            get { return Text.Trim() == string.Empty ? null : Text.Trim(); }
            set { Text = CampoUtils.Texto(value); }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The attribute is the lower-case member name, e.g. CEPExterior gives "cepexterior".
            if (Formato != Formatacao.Nenhum)
                writer.AddAttribute("data-mask", Formato.ToString().ToLowerInvariant());
            base.AddAttributesToRender(writer);
        }
    }

    public class DropDownListUtils : DropDownList, ICampoUtils
    {
        public string Campo { get { return CampoUtils.Get(ViewState, "Campo"); } set { ViewState["Campo"] = value; } }
        public bool Required { get { return CampoUtils.GetBool(ViewState, "Required"); } set { ViewState["Required"] = value; } }
        public string Descricao { get { return CampoUtils.Get(ViewState, "Descricao"); } set { ViewState["Descricao"] = value; } }

        object ICampoUtils.Valor
        {
            // An item whose value is "" counts as no choice.
            get { return SelectedValue == string.Empty ? null : SelectedValue; }
            set { CampoUtils.Selecionar(this, value); }
        }

        // Mono marks a disabled list only with the class aspNetDisabled: the browser must find it locked, as on .NET.
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // IsEnabled is false also when a parent container is disabled, so a list disabled that
            // way is locked too.
            if (!IsEnabled)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            base.AddAttributesToRender(writer);
        }
    }

    public class RadioButtonListUtils : RadioButtonList, ICampoUtils
    {
        public string Campo { get { return CampoUtils.Get(ViewState, "Campo"); } set { ViewState["Campo"] = value; } }
        public bool Required { get { return CampoUtils.GetBool(ViewState, "Required"); } set { ViewState["Required"] = value; } }
        public string Descricao { get { return CampoUtils.Get(ViewState, "Descricao"); } set { ViewState["Descricao"] = value; } }

        object ICampoUtils.Valor
        {
            // An item whose value is "" counts as no choice.
            get { return SelectedValue == string.Empty ? null : SelectedValue; }
            set { CampoUtils.Selecionar(this, value); }
        }
    }

    // The bound column stores 1 (checked) or 0.
    public class CheckBoxUtils : CheckBox, ICampoUtils
    {
        public string Campo { get { return CampoUtils.Get(ViewState, "Campo"); } set { ViewState["Campo"] = value; } }
        public bool Required { get { return CampoUtils.GetBool(ViewState, "Required"); } set { ViewState["Required"] = value; } }
        public string Descricao { get { return CampoUtils.Get(ViewState, "Descricao"); } set { ViewState["Descricao"] = value; } }

        object ICampoUtils.Valor
        {
            // Never null: unchecked reads as 0.
            get { return Checked ? 1 : 0; }
            set
            {
                // Matching is case-insensitive, e.g. "s", "1" or true (whose text is "True") check
                // the box. "N", 0 or null leave it unchecked.
                string texto = CampoUtils.Texto(value).ToUpperInvariant();
                Checked = texto == "1" || texto == "S" || texto == "TRUE";
            }
        }
    }

    // Image button that shows HoverImageUrl while the mouse is over it; holds no value.
    public class HoverImageButton : ImageButton
    {
        /// <summary>
        /// This button doesn't implement ICampoUtils, so these values are only kept in ViewState.
        /// </summary>
        public string Campo { get { return CampoUtils.Get(ViewState, "Campo"); } set { ViewState["Campo"] = value; } }
        public bool Required { get { return CampoUtils.GetBool(ViewState, "Required"); } set { ViewState["Required"] = value; } }
        public string HoverImageUrl { get { return CampoUtils.Get(ViewState, "HoverImageUrl"); } set { ViewState["HoverImageUrl"] = value; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The hover swap is added only when a hover image is set and the button is enabled.
            if (HoverImageUrl != string.Empty && Enabled)
            {
                // ResolveClientUrl turns "~/..." into a path the browser can load. On mouse out
                // the normal ImageUrl is shown again.
                writer.AddAttribute("onmouseover", "this.src='" + ResolveClientUrl(HoverImageUrl) + "'");
                writer.AddAttribute("onmouseout", "this.src='" + ResolveClientUrl(ImageUrl) + "'");
            }
            base.AddAttributesToRender(writer);
        }
    }
}
