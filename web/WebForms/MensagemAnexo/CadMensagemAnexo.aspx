<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUpCadastro.Master" Inherits="Configuracoes.WebForms.MensagemAnexo.CadMensagemAnexo" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <dx:ASPxFileManager ID="ASPxFileManager1" runat="server" OnCustomThumbnail="ASPxFileManager1_CustomThumbnail" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnVoltar" runat="server" Text="Voltar" OnClick="btnVoltar_Click" />
</asp:Content>
