// Stand-in for DevExpress (DevExpress.Web and friends): shared client script, callback args and the namespaces the code imports.
using System;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace DevExpress.Web
{
    public class CallbackEventArgsBase : EventArgs
    {
        public CallbackEventArgsBase(string parameter) { Parameter = parameter; }
        public string Parameter { get; private set; }
    }

    public delegate void CallbackEventHandlerBase(object sender, CallbackEventArgsBase e);

    /// <summary>Client script shared by the controls (one global object "dxs"), registered for full and async postbacks.</summary>
    internal static class Js
    {
        /// <summary>
        /// The popup object here offers only Show, Hide, IsVisible, SetContentUrl, SetHeaderText
        /// and Init, and the combo object only GetValue, GetText, SetValue and PerformCallback.
        /// That is a small part of the client-side API that DevExpress gives these controls.
        /// </summary>
        private const string Lib = @"window.dxs = window.dxs || {
el: function (id) { return document.getElementById(id); },
post: function (uid, arg) { __doPostBack(uid, arg == null ? '' : '' + arg); },
gFocus: function (id, tr) {
  var g = dxs.el(id); if (!g || g.getAttribute('data-dis')) return;
  var rows = dxs.el(id + '_T').rows;
  for (var i = 0; i < rows.length; i++) { var r = rows[i]; if (r.getAttribute('data-f')) { r.removeAttribute('data-f'); r.style.backgroundColor = r.getAttribute('data-bg') || ''; } }
  tr.setAttribute('data-f', '1'); tr.style.backgroundColor = '#b5cdea';
  dxs.el(id + '_F').value = tr.getAttribute('data-i') + ':' + tr.getAttribute('data-k');
},
gPage: function (id, p) {
  var g = dxs.el(id), ps = +g.getAttribute('data-ps'), rows = dxs.el(id + '_T').rows, first = null, foc = false;
  for (var i = 0; i < rows.length; i++) {
    var r = rows[i], ix = r.getAttribute('data-i'); if (ix === null) continue;
    var on = Math.floor(+ix / ps) == p; r.style.display = on ? '' : 'none';
    if (on && !first) first = r; if (r.getAttribute('data-f')) foc = true;
  }
  dxs.el(id + '_P').value = p;
  var links = dxs.el(id + '_G').getElementsByTagName('a');
  for (var j = 0; j < links.length; j++) links[j].style.fontWeight = j == p ? 'bold' : 'normal';
  if (foc && first) dxs.gFocus(id, first);
  return false;
},
pop: function (id) {
  return {
    Show: function () {
      var d = dxs.el(id); if (!d) return; d.style.display = 'block'; dxs.el(id + '_S').value = '1';
      var f = dxs.el(id + '_I'), u = d.getAttribute('data-url') || '';
      dxs.el(id + '_C').style.display = u ? 'none' : ''; f.style.display = u ? 'block' : 'none';
      if (u && (f.getAttribute('data-src') != u || this.reload)) { f.setAttribute('data-src', u); f.src = u; }
      this.reload = false;
    },
    Hide: function () { var d = dxs.el(id); if (!d) return; d.style.display = 'none'; dxs.el(id + '_S').value = '0'; },
    IsVisible: function () { var d = dxs.el(id); return !!d && d.style.display == 'block'; },
    SetContentUrl: function (u) { var d = dxs.el(id); d.setAttribute('data-url', u || ''); this.reload = true; if (this.IsVisible()) this.Show(); },
    SetHeaderText: function (t) { var h = dxs.el(id + '_H'); if (!h) return; h.innerHTML = ''; h.appendChild(document.createTextNode(t || '')); },
    Init: function (o) {
      var d = dxs.el(id); if (!d) return;
      this.SetHeaderText(o.h); d.setAttribute('data-url', o.u || ''); this.reload = o.reload;
      if (o.show) this.Show(); else this.Hide();
    }
  };
},
drag: function (e, id) {
  var b = dxs.el(id + '_B'), sx = e.clientX - b.offsetLeft, sy = e.clientY - b.offsetTop;
  document.onmousemove = function (m) { b.style.margin = '0'; b.style.left = (m.clientX - sx) + 'px'; b.style.top = (m.clientY - sy) + 'px'; return false; };
  document.onmouseup = function () { document.onmousemove = document.onmouseup = null; };
  return false;
},
tab: function (id, i) {
  var n = +dxs.el(id).getAttribute('data-n');
  for (var k = 0; k < n; k++) {
    var c = dxs.el(id + '_C' + k), t = dxs.el(id + '_T' + k); if (!c) continue;
    c.style.display = k == i ? '' : 'none';
    t.style.background = k == i ? '#fff' : '#e4e4e4'; t.style.borderBottomColor = k == i ? '#fff' : '#999';
  }
  dxs.el(id + '_A').value = i; return false;
},
combo: function (id, uid) {
  return {
    GetValue: function () { var s = dxs.el(id); return s.value === '' ? null : s.value; },
    GetText: function () { var s = dxs.el(id); return s.selectedIndex < 0 ? '' : s.options[s.selectedIndex].text; },
    SetValue: function (v) { dxs.el(id).value = v == null ? '' : '' + v; },
    PerformCallback: function (p) { dxs.post(uid, p); }
  };
},
panel: function (uid) { return { PerformCallback: function (p) { dxs.post(uid, p); } }; },
he: function (id) { dxs.el(id + '_H').value = encodeURIComponent(dxs.el(id + '_E').innerHTML); }
};";

        private static readonly JavaScriptSerializer serializer = new JavaScriptSerializer();

        public static string Encode(object value) { return serializer.Serialize(value); }

        /// <summary>Registers the library and, when given, a startup script; both run after full and async postbacks.</summary>
        public static void Register(Control c, string startup)
        {
            Page page = c.Page;
            if (page == null) return;
            page.ClientScript.GetPostBackEventReference(c, string.Empty); // makes sure __doPostBack exists
            bool ajax = ScriptManager.GetCurrent(page) != null;
            if (ajax) ScriptManager.RegisterClientScriptBlock(page, typeof(Js), "dxs", Lib, true);
            else page.ClientScript.RegisterClientScriptBlock(typeof(Js), "dxs", Lib, true);
            if (string.IsNullOrEmpty(startup)) return;
            if (ajax) ScriptManager.RegisterStartupScript(page, typeof(Js), "dxs_" + c.ClientID, startup, true);
            else page.ClientScript.RegisterStartupScript(typeof(Js), "dxs_" + c.ClientID, startup, true);
        }

        /// <summary>Statement that creates the page-level client object.</summary>
        public static string Instance(string name, string expression)
        {
            return "window[" + Encode(name) + "] = " + expression + ";";
        }
    }
}

// Namespaces the code imports without using any of their types.
namespace DevExpress.Data { internal static class NamespacePlaceholder { } }
namespace DevExpress.Data.Filtering { internal static class NamespacePlaceholder { } }
namespace DevExpress.Data.Linq { internal static class NamespacePlaceholder { } }
namespace DevExpress.Data.Linq.Helpers { internal static class NamespacePlaceholder { } }
namespace DevExpress.Utils { internal static class NamespacePlaceholder { } }
namespace DevExpress.XtraPrinting { internal static class NamespacePlaceholder { } }
namespace DevExpress.XtraReports { internal static class NamespacePlaceholder { } }
namespace DevExpress.XtraReports.Extensions { internal static class NamespacePlaceholder { } }
