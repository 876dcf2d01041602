// Page helpers: alerts, redirect URLs, session/view state, form fill and validation through the Utils.Controls controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Utils.Controls;

namespace Utils.Classes
{
    public static partial class Utilitarios
    {
        #region Mensagens

        // Shows a JavaScript alert after the response and puts the focus on the control. Messages may hold "\\n" line breaks.
        public static void Alerta(Control controle, string mensagem)
        {
            // Doubles each backslash that is not followed by n, so that JavaScript shows it
            // literally, while "\n" sequences stay line breaks. For example, "C:\temp" becomes
            // "C:\\temp" in the script.
            string texto = Regex.Replace(mensagem ?? string.Empty, @"\\(?!n)", @"\\");
            // Real line feeds become \n escapes, and quotes are escaped so they cannot close the
            // alert string. '<' becomes \x3C so that a "</script>" in the text cannot end the
            // script block.
            texto = texto.Replace("\r", "").Replace("\n", "\\n").Replace("'", "\\'").Replace("<", "\\x3C");
            string script = "alert('" + texto + "');";
            Page pagina = controle as Page ?? controle.Page;
            // The focus script runs only for a real control, after the blocking alert is closed.
            if (!(controle is Page))
                script += "var c=document.getElementById('" + controle.ClientID + "');if(c&&c.focus){c.focus();}";
            // A fresh key on every call keeps several alerts in one response apart; a repeated key
            // would be registered only once by ScriptManager.
            ScriptManager.RegisterStartupScript(pagina, typeof(Utilitarios), "Alerta" + Guid.NewGuid().ToString("N"), script, true);
        }

        // The exception's text in the form Alerta takes (line breaks as \n).
        public static string MensagemErro(Exception ex)
        {
            // The backslash-n left here passes Alerta's regex untouched, so each line of the
            // message becomes a line in the alert.
            return (ex.Message ?? string.Empty).Replace("\r", "").Replace("\n", "\\n");
        }

        // Enter in the text box clicks the button.
        public static void AddEnterActionTextBox(TextBox texto, Control botao)
        {
            // Key 13 is Enter. Returning false cancels the browser's own form submit, so only the
            // button's click posts back.
            texto.Attributes["onkeydown"] = "if((event.which||event.keyCode)==13){var b=document.getElementById('" + botao.ClientID +
                "');if(b){b.click();}return false;}";
        }

        #endregion

        #region Navegação

        public static AcoesPagina GetAcao()
        {
            int acao;
            // An absent or non-numeric acao gives Nenhum. Any other integer is cast as is, so
            // acao=9 yields (AcoesPagina)9, which names no member.
            return int.TryParse(HttpContext.Current.Request.QueryString["acao"], out acao) ? (AcoesPagina)acao : AcoesPagina.Nenhum;
        }

        public static string Redirecionar(string pagina, AcoesPagina acao)
        {
            return Redirecionar(pagina, acao, (Hashtable)null);
        }

        public static string Redirecionar(string pagina, AcoesPagina acao, string chave1, string valor1)
        {
            return Redirecionar(pagina, acao, new Hashtable { { chave1, valor1 } });
        }

        public static string Redirecionar(string pagina, AcoesPagina acao, string chave1, string valor1, string chave2, string valor2)
        {
            // Pairs go into a Hashtable, so their order in the URL is not the argument order, and
            // a repeated key throws ArgumentException.
            return Redirecionar(pagina, acao, new Hashtable { { chave1, valor1 }, { chave2, valor2 } });
        }

        public static string Redirecionar(string pagina, AcoesPagina acao, string chave1, string valor1, string chave2, string valor2, string chave3, string valor3)
        {
            return Redirecionar(pagina, acao, new Hashtable { { chave1, valor1 }, { chave2, valor2 }, { chave3, valor3 } });
        }

        // "/WebForms/X.aspx" -> "<application root>/WebForms/X.aspx?acao=N&k=v"; a path that already holds the root is kept.
        public static string Redirecionar(string pagina, AcoesPagina acao, Hashtable parametros)
        {
            // "~/..." is resolved by VirtualPathUtility, "/..." gets the application root, and any
            // other path is used unchanged; a null path throws.
            string url = pagina;
            if (url.StartsWith("~"))
                url = VirtualPathUtility.ToAbsolute(url);
            else if (url.StartsWith("/"))
            {
                string raiz = HttpRuntime.AppDomainAppVirtualPath ?? "/";
                // With the root "/Escolar", "/WebForms/X.aspx" becomes "/Escolar/WebForms/X.aspx",
                // while "/escolar/WebForms/X.aspx" is kept because the test ignores case. A root
                // of "/" adds nothing.
                if (raiz != "/" && !url.StartsWith(raiz + "/", StringComparison.OrdinalIgnoreCase))
                    url = raiz + url;
            }
            return MontaUrl(url, acao, parametros);
        }

        // Pages of the other modules (/ControleAcesso/..., /Configuracoes/...) are served by this same application under that path
        // (below the application root, as Redirecionar puts it).
        public static string RedirecionarOutroModulo(string pagina, AcoesPagina acao, Hashtable parametros)
        {
            return Redirecionar(pagina, acao, parametros);
        }

        private static string MontaUrl(string url, AcoesPagina acao, Hashtable parametros)
        {
            StringBuilder sb = new StringBuilder(url);
            // Appends with '&' when the path already has a query, so "X.aspx?id=1" plus Alterar
            // gives "X.aspx?id=1&acao=3".
            sb.Append(url.Contains("?") ? "&" : "?").Append("acao=").Append((int)acao);
            if (parametros != null)
                foreach (DictionaryEntry p in parametros)
                    sb.Append("&").Append(HttpUtility.UrlEncode(Convert.ToString(p.Key)))
                      .Append("=").Append(HttpUtility.UrlEncode(Convert.ToString(p.Value)));
            return sb.ToString();
        }

        // A query-string value converted to the given type; default(T) when absent.
        public static T GetParametro<T>(string nome, TypeCode tipo)
        {
            string valor = HttpContext.Current.Request.QueryString[nome];
            if (valor == null) return default(T);
            // Present values go through ChangeType in the current culture: an empty string for a
            // numeric type throws FormatException, and tipo must match T or the cast throws.
            return (T)Convert.ChangeType(valor, tipo, CultureInfo.CurrentCulture);
        }

        #endregion

        #region Session e ViewState

        public static T GetSession<T>(Page pagina, string chave, bool obrigatorio = false)
        {
            object valor = pagina.Session[chave];
            if (valor == null)
            {
                // A missing key either throws, to report an expired session, or yields default(T).
                if (obrigatorio) throw new Exception("Sessão expirada: '" + chave + "' não encontrado.");
                return default(T);
            }
            if (valor is T) return (T)valor;
            // For a Nullable T the underlying type is the target, so a stored "5" read as int?
            // converts to int and then to int?.
            Type tipo = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(valor, tipo, CultureInfo.CurrentCulture);
        }

        public static void AddSession<T>(Page pagina, string chave, T valor)
        {
            // The cast to object picks the non-generic overload; without it this call would
            // resolve to itself.
            AddSession(pagina, chave, (object)valor);
        }

        public static void AddSession(Page pagina, string chave, object valor)
        {
            // Null removes the key instead of storing null, and GetSession reads both as absent.
            if (valor == null) pagina.Session.Remove(chave);
            else pagina.Session[chave] = valor;
        }

        public static object GetViewState(StateBag viewState, string chave, bool obrigatorio = false, object padrao = null)
        {
            object valor = viewState[chave];
            if (valor == null && obrigatorio) throw new Exception("Valor '" + chave + "' não encontrado.");
            // padrao replaces only a missing value, and a missing required value throws before
            // that.
            return valor ?? padrao;
        }

        public static void AddViewState(StateBag viewState, string chave, object valor)
        {
            viewState[chave] = valor;
        }

        #endregion

        #region Formulário (controles Utils.Controls)

        // Every Utils.Controls control under the given control (the page, with its master), in page order.
        internal static List<ICampoUtils> Campos(Control raiz)
        {
            List<ICampoUtils> lista = new List<ICampoUtils>();
            foreach (Control c in raiz.Controls)
            {
                // Pre-order: a control comes before its children, and recursion also enters the
                // children of an ICampoUtils control. Invisible controls are included.
                if (c is ICampoUtils) lista.Add((ICampoUtils)c);
                if (c.HasControls()) lista.AddRange(Campos(c));
            }
            return lista;
        }

        public static void PreparaInclusao(Page pagina)
        {
            // Only TextBoxUtils controls are cleared; other fields keep their values.
            foreach (ICampoUtils c in Campos(pagina))
                if (c is TextBoxUtils) c.Valor = null;
        }

        public static void PreparaAlteracao(Page pagina, DataRow linha)
        {
            // Fields with no Campo, or with a column the row lacks, are left as they are; a DBNull
            // cell is handed to Valor as is.
            foreach (ICampoUtils c in Campos(pagina))
                if (c.Campo != string.Empty && linha.Table.Columns.Contains(c.Campo))
                    c.Valor = linha[c.Campo];
        }

        public static void PreparaVisualizacao(Page pagina, DataRow linha)
        {
            PreparaAlteracao(pagina, linha);
            // Runs after the fill and disables every field and HoverImageButton in the whole tree.
            // Each ICampoUtils must be a WebControl, or the cast throws.
            foreach (Control c in Todos(pagina))
                if (c is ICampoUtils || c is HoverImageButton) ((WebControl)c).Enabled = false;
        }

        private static IEnumerable<Control> Todos(Control raiz)
        {
            foreach (Control c in raiz.Controls)
            {
                yield return c;
                // Lazy pre-order walk over every descendant, not only fields.
                foreach (Control f in Todos(c)) yield return f;
            }
        }

        public static string ValidaPreenchimento(Page pagina)
        {
            // Without a row only the required-field check runs.
            return ValidaPreenchimento(pagina, null);
        }

        // "" when valid, else " - ..." lines joined by "\\n": required controls left empty and, with a row, values that
        // don't fit the bound column (type or length).
        public static string ValidaPreenchimento(Page pagina, DataRow linha)
        {
            List<string> erros = new List<string>();
            foreach (ICampoUtils c in Campos(pagina))
            {
                string nome = c.Descricao != string.Empty ? c.Descricao : c.ID;
                object valor = c.Valor;
                if (valor == null)
                {
                    // An empty field counts only when it is required, enabled and visible, and
                    // empty fields skip the type and length checks.
                    if (c.Required && c.Enabled && c.Visible) erros.Add(" - O campo " + nome + " deve ser preenchido!");
                    continue;
                }
                // Type and length are checked only against a row that has the field's bound
                // column.
                if (linha == null || c.Campo == string.Empty || !linha.Table.Columns.Contains(c.Campo)) continue;
                DataColumn coluna = linha.Table.Columns[c.Campo];
                try
                {
                    object convertido = Converter(valor, coluna.DataType);
                    // MaxLength is -1 for unlimited columns, hence the > 0 test. For example, a
                    // 15-character name in a column of MaxLength 10 is reported, while
                    // whitespace-only input converts to DBNull and is not measured.
                    if (coluna.MaxLength > 0 && convertido is string && ((string)convertido).Length > coluna.MaxLength)
                        erros.Add(" - O campo " + nome + " deve ter no máximo " + coluna.MaxLength + " caracteres!");
                }
                catch (FormatException)
                {
                    // "abc" for an Int32 column lands here.
                    erros.Add(" - O campo " + nome + " está com valor inválido!");
                }
                catch (OverflowException)
                {
                    // "99999999999" for an Int32 column overflows and lands here.
                    erros.Add(" - O campo " + nome + " está com valor inválido!");
                }
            }
            // Joined with a literal backslash-n so that Alerta shows one error per line; no errors
            // gives "".
            return string.Join("\\n", erros.ToArray());
        }

        // A control's value as the column's type (dates and numbers in the current culture); DBNull when empty.
        internal static object Converter(object valor, Type tipo)
        {
            // Whitespace-only text counts as empty.
            if (valor == null || valor == DBNull.Value || (valor is string && ((string)valor).Trim() == string.Empty))
                return DBNull.Value;
            if (tipo == typeof(string)) return Convert.ToString(valor, CultureInfo.CurrentCulture);
            if (valor is string)
            {
                string texto = ((string)valor).Trim();
                if (tipo == typeof(DateTime)) return DateTime.Parse(texto, CultureInfo.CurrentCulture);
                // "1" or "true" in any case give true, and any other text gives false without
                // throwing.
                if (tipo == typeof(bool)) return texto == "1" || texto.Equals("true", StringComparison.OrdinalIgnoreCase);
                // Numbers parse in the current culture, so "1,5" is one and a half under a
                // comma-decimal culture.
                return Convert.ChangeType(texto, tipo, CultureInfo.CurrentCulture);
            }
            return Convert.ChangeType(valor, tipo, CultureInfo.CurrentCulture);
        }

        // A blank first item (no choice: the filters and cascades test for an empty SelectedValue), then one per row.
        public static ListItem[] MontaListaDropDown(DataTable tabela, string campoValor, string campoTexto)
        {
            List<ListItem> itens = new List<ListItem> { new ListItem("", "") };
            foreach (DataRow r in tabela.Rows)
                if (r.RowState != DataRowState.Deleted)
                    itens.Add(new ListItem(Convert.ToString(r[campoTexto]), Convert.ToString(r[campoValor])));
            return itens.ToArray();
        }

        #endregion

        #region Texto

        // Trims and collapses inner runs of blanks to one space.
        public static string TextoJusto(string texto)
        {
            // "  a \t b " becomes "a b"; line breaks count as blanks too.
            return texto == null ? null : Regex.Replace(texto.Trim(), @"\s+", " ");
        }

        public static string RemoveMask(string texto)
        {
            // Keeps only ASCII letters and digits, so "123.456.789-01" gives "12345678901" and
            // accented letters are dropped as well.
            return texto == null ? null : Regex.Replace(texto, @"[^0-9A-Za-z]", "");
        }

        private static string Digitos(string texto)
        {
            return Regex.Replace(texto ?? string.Empty, @"\D", "");
        }

        // 12345678901 -> 123.456.789-01
        public static string FormataCPF(string cpf)
        {
            string d = Digitos(cpf);
            // Only exactly 11 digits are formatted, and anything else returns the input unchanged,
            // null included. The format pads zeros back, so "01234567890" gives "012.345.678-90".
            return d.Length == 11 ? Convert.ToUInt64(d).ToString(@"000\.000\.000\-00") : cpf;
        }

        // 1632345678 -> (16) 3234-5678
        public static string FormataTelefoneConDDD(string fone)
        {
            string d = Digitos(fone);
            // Ten digits split 2+4+4; any other count returns the input unchanged.
            return d.Length == 10 ? "(" + d.Substring(0, 2) + ") " + d.Substring(2, 4) + "-" + d.Substring(6) : fone;
        }

        // 16991234567 -> (16) 99123-4567 (10 digits: the fixed-line form)
        public static string FormataTelefoneCelularConDDD(string fone)
        {
            string d = Digitos(fone);
            // Eleven digits split 2+5+4. Any other count falls back to the fixed-line form, which
            // formats only ten digits.
            return d.Length == 11 ? "(" + d.Substring(0, 2) + ") " + d.Substring(2, 5) + "-" + d.Substring(7) : FormataTelefoneConDDD(fone);
        }

        #endregion
    }
}
