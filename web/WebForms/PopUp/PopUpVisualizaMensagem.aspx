<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUp.Master" Inherits="Configuracoes.WebForms.PopUp.PopUpVisualizaMensagem" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxHtmlEditor" TagPrefix="dxhe" %>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dxhe:ASPxHtmlEditor ID="heMensagem" runat="server" />
  <dx:ASPxFileManager ID="ASPxFileManager1" runat="server" SettingsUpload-Enabled="false" OnCustomThumbnail="ASPxFileManager1_CustomThumbnail" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnConfirmar" runat="server" Text="Confirmar" OnClick="btnConfirmar_Click" />
  <dx:ASPxButton ID="btnLembrar" runat="server" Text="Lembrar mais tarde" OnClick="btnLembrar_Click" />
</asp:Content>
