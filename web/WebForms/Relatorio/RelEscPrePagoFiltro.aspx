<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Escolar.WebForms.Relatorio.RelEscPrePagoFiltro" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <p><asp:Label ID="Label2" runat="server" Text="Período das utilizações" /></p>
  <p><asp:Label ID="lblAnoLetivo" runat="server" Text="Ano:" />
     <utils:TextBoxUtils ID="txtAnoLetivo" runat="server" MaxLength="4" Formato="Inteiro" Required="true" Descricao="Ano" />
     <asp:Label ID="Label1" runat="server" Text="Mês:" />
     <utils:TextBoxUtils ID="txtMesLetivo" runat="server" MaxLength="2" Formato="Inteiro" Required="true" Descricao="Mês" />
     <asp:Label ID="Label3" runat="server" Text="Dia Inicial:" />
     <utils:TextBoxUtils ID="txtDiaIni" runat="server" MaxLength="2" Formato="Inteiro" Required="true" Descricao="Dia Inicial" />
     <asp:Label ID="Label4" runat="server" Text="Dia Final:" />
     <utils:TextBoxUtils ID="txtDiaFin" runat="server" MaxLength="2" Formato="Inteiro" Required="true" Descricao="Dia Final" /></p>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnGerar" runat="server" Text="Gerar" OnClick="btnGerar_Click" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
</asp:Content>
