<%@ Page Language="C#" AutoEventWireup="true" Inherits="Escolar.Login.Login" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Escolar - Acesso ao Sistema</title><link rel="stylesheet" href="../Library/Estilos/Escolar.css" /></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<div class="login-box">
  <asp:ImageButton ID="ImageButton3" runat="server" AlternateText="Sistema Escolar" OnClientClick="return false;" />
  <h1><asp:Label ID="lblLogin" runat="server" Text="Acesso ao Sistema" /></h1>
  <p>Usuário: <asp:TextBox ID="txtUsuario" runat="server" MaxLength="30" /><asp:Label ID="lblUsuario" runat="server" />
     <asp:ImageButton ID="LimparCookieLogin" runat="server" AlternateText="Trocar usuário" OnClick="LimparCookieLogin_Click" /></p>
  <p><asp:Label ID="lblSenha" runat="server" Text="Senha:" /> <asp:TextBox ID="txtSenha" runat="server" TextMode="Password" MaxLength="30" /></p>
  <p><asp:ImageButton ID="btnLogar" runat="server" AlternateText="Entrar" OnClick="btnLogar_Click" />
     <asp:ImageButton ID="RecuperarSenha" runat="server" AlternateText="Recuperar Senha" OnClick="RecuperarSenha_Click" /></p>
  <p><asp:LinkButton ID="lbManualOperacional" runat="server" Text="Manual Operacional" OnClick="lbManualOperacional_Click" /></p>
</div>
<asp:HiddenField ID="HiddenIdLocal" runat="server" />
<asp:HiddenField ID="HiddenRazaoSocial" runat="server" />
<asp:HiddenField ID="HiddenAnoLetivo" runat="server" />
<asp:Button ID="btnGeraPostBack" runat="server" OnClick="btnGeraPostBack_Click" style="display:none" />
<dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
  <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
</dx:ASPxPopupControl>
</form>
</body>
</html>
