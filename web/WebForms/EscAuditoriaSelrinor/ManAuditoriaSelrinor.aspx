<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Escolar.WebForms.EscAuditoriaSelrinor.ManAuditoriaSelrinor" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <asp:Label ID="Label2" runat="server" Text="Arquivo:" /> <dx:ASPxUploadControl ID="uplcArquivo" runat="server" />
  <asp:Label ID="lblMsg" runat="server" Text="Processando o arquivo..." Visible="false" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnIniciar" runat="server" Text="Iniciar" OnClick="btnIniciar_Click" />
  <dx:ASPxButton ID="btnVoltar" runat="server" Text="Voltar" OnClick="btnVoltar_Click" />
</asp:Content>
