using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace Escolar.Tests
{
    /// <summary>A page as the browser got it.</summary>
    public class Pagina
    {
        public Uri Url; public string Html;
        /// <summary>
        /// Scripts are removed first so alert texts don't land in the page text; each tag becomes a
        /// space so adjacent cells stay apart.
        /// </summary>
        public string Texto => WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(Html, "<script[\\s\\S]*?</script>", ""), "<[^>]+>", " "));
        /// <summary>Texts of the alert() calls the page makes.</summary>
        public List<string> Alertas => Regex.Matches(Html, @"alert\('((?:[^'\\]|\\.)*)'\)").Cast<Match>().Select(m => Regex.Unescape(m.Groups[1].Value)).ToList();
        /// <summary>The URL the page's popup loads, if it opened one.</summary>
        public string Popup => WebUtility.HtmlDecode(Regex.Match(Html, "id=\"(?:[^\"]*_)?popUp\" data-url=\"([^\"]*)\"").Groups[1].Value);
        /// <summary>The form name of the field (or control) whose name or id ends with the suffix.</summary>
        public string Id(string sufixo)
        {
            // The first matching tag in document order wins.
            foreach (Match m in Regex.Matches(Html, "<(?:input|select|textarea|a|div|table)\\b[^>]*>"))
            {
                string nome = Regex.Match(m.Value, "\\sname=\"([^\"]*)\"").Groups[1].Value, id = Regex.Match(m.Value, "\\sid=\"([^\"]*)\"").Groups[1].Value;
                // ASP.NET joins a name's parts with "$" and an id's with "_", so the suffix is
                // checked after the matching separator.
                if ((nome != "" && (nome.EndsWith("$" + sufixo) || nome == sufixo)) || (id != "" && (id.EndsWith("_" + sufixo) || id == sufixo)))
                    return nome != "" ? nome : id.Replace('_', '$');
            }
            return "";
        }
    }

    /// <summary>Drives the running site as a browser does: cookies, redirects, form fields and postbacks.</summary>
    public class Site
    {
        /// <summary>
        /// ESCOLAR_URL points the tests at another running site.
        /// </summary>
        public static readonly string Raiz = Environment.GetEnvironmentVariable("ESCOLAR_URL") ?? "http://127.0.0.1:8080";
        readonly HttpClient http;
        /// <summary>
        /// The cookie container keeps the login session, so one Site is one logged-in browser.
        /// </summary>
        public Site() { http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true }); }

        public Pagina Get(string url)
        {
            // Absolute URLs, such as popup URLs, are used as they are; relative ones go under
            // Raiz.
            var r = http.GetAsync(url.StartsWith("http") ? url : Raiz + url).Result;
            // Url is the address after redirects; Postar resolves the form's action against it.
            return new Pagina { Url = r.RequestMessage.RequestUri, Html = r.Content.ReadAsStringAsync().Result };
        }

        /// <summary>Posts the page's form with its current fields, the given changes and the control that submits (a button's name suffix).</summary>
        public Pagina Postar(Pagina p, string botao, params string[] campos)
        {
            var dados = Campos(p.Html);
            // campos are name/value pairs, and an odd last entry is ignored; a suffix with no
            // matching control is posted under the name as given, such as "grdAlunoOutraTurma$S".
            for (int i = 0; i + 1 < campos.Length; i += 2) dados[p.Id(campos[i]) == "" ? campos[i] : p.Id(campos[i])] = campos[i + 1];
            // With a null button only the fields are posted.
            if (botao != null)
            {
                string nome = p.Id(botao);
                // An image button posts its click coordinates, a submit button its own name, and
                // any other control is raised as a postback through __EVENTTARGET.
                if (Regex.IsMatch(p.Html, "<input[^>]*type=\"image\"[^>]*name=\"" + Regex.Escape(nome) + "\"")) { dados[nome + ".x"] = "1"; dados[nome + ".y"] = "1"; }
                else if (Regex.IsMatch(p.Html, "<(input|button)[^>]*name=\"" + Regex.Escape(nome) + "\"[^>]*type=\"submit\"|type=\"submit\"[^>]*name=\"" + Regex.Escape(nome) + "\"")) dados[nome] = "x";
                else dados["__EVENTTARGET"] = nome;
            }
            string acao = WebUtility.HtmlDecode(Regex.Match(p.Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            // Resolving against the page URL makes a relative action such as "./Page.aspx?x" work.
            var r = http.PostAsync(new Uri(p.Url, acao), new FormUrlEncodedContent(dados)).Result;
            return new Pagina { Url = r.RequestMessage.RequestUri, Html = r.Content.ReadAsStringAsync().Result };
        }

        /// <summary>Posts the page's form as multipart with a file in the file field (suffix), as a browser's upload does
        /// (an empty name and content: no file chosen), clicking the button (name suffix).</summary>
        public Pagina Enviar(Pagina p, string botao, string campoArquivo, string nomeArquivo, byte[] conteudo)
        {
            var dados = Campos(p.Html);
            string arquivo = p.Id(campoArquivo);
            // The file field's text value is dropped so only the file part carries its name.
            dados.Remove(arquivo);
            dados[p.Id(botao)] = "x";
            var form = new MultipartFormDataContent();
            foreach (var d in dados) form.Add(new StringContent(d.Value), "\"" + d.Key + "\"");
            var parte = new ByteArrayContent(conteudo);
            parte.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data") { Name = "\"" + arquivo + "\"", FileName = "\"" + nomeArquivo + "\"" };
            parte.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/plain");
            form.Add(parte);
            string acao = WebUtility.HtmlDecode(Regex.Match(p.Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            var r = http.PostAsync(new Uri(p.Url, acao), form).Result;
            return new Pagina { Url = r.RequestMessage.RequestUri, Html = r.Content.ReadAsStringAsync().Result };
        }

        /// <summary>
        /// Collects what a browser would post: no buttons, no unchecked boxes, a checkbox without a
        /// value as "on", and a list's selected option or else its first.
        /// </summary>
        static Dictionary<string, string> Campos(string html)
        {
            var d = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input[^>]*>"))
            {
                string tag = m.Value, tipo = Attr(tag, "type") ?? "text", nome = Attr(tag, "name");
                if (nome == null || tipo == "submit" || tipo == "image" || tipo == "button") continue;
                if ((tipo == "checkbox" || tipo == "radio") && !tag.Contains("checked")) continue;
                d[nome] = Attr(tag, "value") ?? (tipo == "checkbox" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>([\\s\\S]*?)</textarea>"))
                d[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            foreach (Match m in Regex.Matches(html, "<select[^>]*name=\"([^\"]+)\"[^>]*>([\\s\\S]*?)</select>"))
            {
                if (m.Value.StartsWith("<select disabled")) continue;   // a browser posts no locked list
                // Matches either attribute order; only one of the two groups is filled, so joining
                // them gives the value.
                var sel = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected");
                var prim = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                d[m.Groups[1].Value] = WebUtility.HtmlDecode(sel.Success ? sel.Groups[1].Value + sel.Groups[2].Value : prim.Groups[1].Value);
            }
            return d;
        }

        static string Attr(string tag, string a)
        {
            // The leading whitespace keeps "name" from matching inside an attribute such as
            // "data-name".
            var m = Regex.Match(tag, "\\s" + a + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>Logs in through the login page and returns the page the browser lands on.</summary>
        public Pagina Logar(string login, string senha)
        {
            var p = Get("/Login/Login.aspx");
            return Postar(p, "btnLogar", "txtUsuario", login, "txtSenha", senha);
        }

        /// <summary>Posts the page's form as multipart/form-data with a file in the given field, plus the given changes (an upload posted by a control's __doPostBack, given in the changes).</summary>
        public Pagina EnviarArquivo(Pagina p, string campoArquivo, string nomeArquivo, byte[] conteudo, params string[] campos)
        {
            var dados = Campos(p.Html);
            for (int i = 0; i + 1 < campos.Length; i += 2) dados[p.Id(campos[i]) == "" ? campos[i] : p.Id(campos[i])] = campos[i + 1];
            var form = new MultipartFormDataContent();
            foreach (var d in dados) form.Add(new StringContent(d.Value), "\"" + d.Key + "\"");
            // The file part is named by campoArquivo as given, not looked up with Id.
            form.Add(new ByteArrayContent(conteudo), "\"" + campoArquivo + "\"", "\"" + nomeArquivo + "\"");
            string acao = WebUtility.HtmlDecode(Regex.Match(p.Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
            var r = http.PostAsync(new Uri(p.Url, acao), form).Result;
            return new Pagina { Url = r.RequestMessage.RequestUri, Html = r.Content.ReadAsStringAsync().Result };
        }
    }

    /// <summary>Reads the program's database directly.</summary>
    public static class Banco
    {
        public static readonly string Conexao = System.Configuration.ConfigurationManager.ConnectionStrings["ConnectionStringOracleProvider"].ConnectionString;
        public static DataTable Consultar(string sql)
        {
            using (var c = new OracleConnection(Conexao))
            {
                c.Open();
                var cmd = c.CreateCommand(); cmd.CommandText = sql;
                var dt = new DataTable(); dt.Load(cmd.ExecuteReader()); return dt;
            }
        }
        /// <summary>
        /// First cell of the first row, or null when there are no rows; a SQL NULL comes back as
        /// DBNull.Value.
        /// </summary>
        public static object Valor(string sql) { var dt = Consultar(sql); return dt.Rows.Count > 0 ? dt.Rows[0][0] : null; }
    }
}
