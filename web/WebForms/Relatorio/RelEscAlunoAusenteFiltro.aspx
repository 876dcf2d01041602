<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Escolar.WebForms.Relatorio.RelEscAlunoAusenteFiltro" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <p><asp:Label ID="lblAnoLetivo" runat="server" Text="Ano Letivo:" />
     <utils:TextBoxUtils ID="txtAnoLetivo" runat="server" MaxLength="4" Formato="Inteiro" Required="true" Descricao="Ano Letivo" />
     <asp:Label ID="Label9" runat="server" Text="Código da Instituição:" />
     <utils:TextBoxUtils ID="txtCodigoProvider" runat="server" MaxLength="10" Formato="Inteiro" /></p>
  <p><asp:Label ID="lbData" runat="server" Text="Data do Arquivo:" />
     <utils:TextBoxUtils ID="txtDataIni" runat="server" MaxLength="10" Formato="Data" Descricao="Data Inicial" />
     <asp:Label ID="Label7" runat="server" Text="a" />
     <utils:TextBoxUtils ID="txtDataFim" runat="server" MaxLength="10" Formato="Data" Descricao="Data Final" /></p>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnGerar" runat="server" Text="Gerar" OnClick="btnGerar_Click" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
</asp:Content>
