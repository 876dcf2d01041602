<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUp.Master" Inherits="Escolar.WebForms.Senha.RecuperacaoSenha" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  Login: <utils:TextBoxUtils ID="txtLogin" runat="server" MaxLength="50" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnEnviar" runat="server" Text="Enviar" OnClick="btnEnviar_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
