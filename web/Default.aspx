<%@ Page Language="C#" AutoEventWireup="true" Inherits="Escolar._Default" %>
<%@ Register Src="~/Library/UserControls/UCMenuDevExpress.ascx" TagPrefix="uc" TagName="Menu" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Escolar</title><link rel="stylesheet" href="Library/Estilos/Escolar.css" /></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<uc:Menu ID="UCMenuDevExpress1" runat="server" />
<div class="inicio">
  <p><asp:Label ID="lblNomeLocal" runat="server" /></p>
  <p><asp:Label ID="lblAnoLetivo" runat="server" /></p>
  <p><asp:Label ID="lblNomeUsuario" runat="server" /></p>
  <asp:ImageButton ID="btnMensagem" runat="server" AlternateText="Mensagens" OnClick="btnMensagem_Click" Visible="false" />
  <asp:ImageButton ID="btnSimpleway" runat="server" AlternateText="Simpleway" OnClientClick="return false;" Visible="false" />
</div>
<asp:Button ID="btnGeraPostBack" runat="server" OnClick="btnGeraPostBack_Click" style="display:none" />
<dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
  <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
</dx:ASPxPopupControl>
</form>
</body>
</html>
