<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Escolar.WebForms.Relatorio.RelEscAlunoFiltro" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <p><asp:Label ID="Label9" runat="server" Text="Situação:" />
     <utils:DropDownListUtils ID="ddlSituacao" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSituacao_SelectedIndexChanged">
       <asp:ListItem Value="1" Text="ATIVOS" /><asp:ListItem Value="0" Text="INATIVOS" />
     </utils:DropDownListUtils>
     <asp:Label ID="lblAnoLetivo" runat="server" Text="Ano Letivo:" />
     <utils:TextBoxUtils ID="txtAnoLetivo" runat="server" MaxLength="4" Formato="Inteiro" Required="true" Descricao="Ano Letivo" /></p>
  <p><asp:Label ID="lblNivelEnsino" runat="server" Text="Nível de Ensino:" />
     <utils:DropDownListUtils ID="ddlNivelEnsino" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlNivelEnsino_SelectedIndexChanged" />
     <asp:Label ID="lblSerie" runat="server" Text="Série/Curso:" />
     <utils:DropDownListUtils ID="ddlSerie" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSerie_SelectedIndexChanged" />
     <asp:Label ID="lblTurma" runat="server" Text="Turma:" />
     <utils:DropDownListUtils ID="ddlTurma" runat="server" /></p>
  <p><asp:Label ID="lbData" runat="server" Text="Data da Matrícula:" />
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
