<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Configuracoes.WebForms.Mensagem.CadMensagem" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxHtmlEditor" TagPrefix="dxhe" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <asp:Label ID="lblCodigo" runat="server" Text="Código:" /> <utils:TextBoxUtils ID="txtCodigo" runat="server" ReadOnly="true" />
  <asp:Label ID="lblAssunto" runat="server" Text="Título:" /> <utils:TextBoxUtils ID="txtAssunto" runat="server" MaxLength="200" Required="true" Descricao="Título" />
  <asp:Label ID="lblMensagem" runat="server" Text="Mensagem:" /> <dxhe:ASPxHtmlEditor ID="heMensagem" runat="server" />
  <asp:Label ID="lblDataExibicaoIni" runat="server" Text="Exibição Inicial:" /> <utils:TextBoxUtils ID="txtDataexibicaoIni" runat="server" Formato="Data" MaxLength="10" Required="true" Descricao="Exibição Inicial" />
  <ajax:CalendarExtender ID="txtDataUltFat_CalendarExtender" runat="server" TargetControlID="txtDataexibicaoIni" Format="dd/MM/yyyy" />
  <asp:Label ID="lblDataExibicaoFin" runat="server" Text="Exibição Final:" /> <utils:TextBoxUtils ID="txtDataExibicaoFin" runat="server" Formato="Data" MaxLength="10" />
  <ajax:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtDataExibicaoFin" Format="dd/MM/yyyy" />
  <asp:Label ID="lblExibirPopUp" runat="server" Text="Exibir como PopUp:" />
  <utils:RadioButtonListUtils ID="rbExibirPopUp" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="1" Text="Sim" /><asp:ListItem Value="0" Text="Não" />
  </utils:RadioButtonListUtils>
  <asp:Label ID="lblModulo" runat="server" Text="Módulo:" /> <asp:DropDownList ID="ddlModulo" runat="server" />
  <asp:Label ID="lblRecorrente" runat="server" Text="Recorrente:" />
  <utils:RadioButtonListUtils ID="rbRecorrente" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" AutoPostBack="true" OnSelectedIndexChanged="rbRecorrente_SelectedIndexChanged">
    <asp:ListItem Value="1" Text="Sim" /><asp:ListItem Value="0" Text="Não" />
  </utils:RadioButtonListUtils>
  <asp:Label ID="lblRecorrenteDia" runat="server" Text="Dia:" /> <utils:TextBoxUtils ID="txtRecorrenteDia" runat="server" Formato="Inteiro" MaxLength="2" />
  <asp:Label ID="lblSituacao" runat="server" Text="Situação:" />
  <utils:RadioButtonListUtils ID="rbSituacao" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="1" Text="Ativo" /><asp:ListItem Value="0" Text="Inativo" />
  </utils:RadioButtonListUtils>
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvarNovo" runat="server" Text="Salvar e Novo" OnClick="btnSalvarNovo_Click" />
  <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
  <dx:ASPxButton ID="btnHistorico" runat="server" Text="Histórico" OnClick="btnHistorico_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
