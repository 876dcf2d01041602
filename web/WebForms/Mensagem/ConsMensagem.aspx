<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Configuracoes.WebForms.Mensagem.ConsMensagem" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <asp:Label ID="lblCodigo" runat="server" Text="Código:" /> <asp:TextBox ID="txtCodigo" runat="server" MaxLength="10" />
  <asp:Label ID="lblTitulo" runat="server" Text="Título:" /> <utils:TextBoxUtils ID="txtTitulo" runat="server" MaxLength="200" />
  <asp:Label ID="lblDataExibcaoIni" runat="server" Text="Exibição de:" /> <utils:TextBoxUtils ID="txtDataExibicaoIni" runat="server" Formato="Data" MaxLength="10" />
  <ajax:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtDataExibicaoIni" Format="dd/MM/yyyy" />
  <asp:Label ID="lblDataExibicaoFin" runat="server" Text="até:" /> <utils:TextBoxUtils ID="txtDataExibicaoFin" runat="server" Formato="Data" MaxLength="10" />
  <ajax:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtDataExibicaoFin" Format="dd/MM/yyyy" />
  <asp:Label ID="lblModulo" runat="server" Text="Módulo:" /> <asp:DropDownList ID="ddlModulo" runat="server" />
  <asp:Label ID="lblExibirPopup" runat="server" Text="Exibir como PopUp:" />
  <asp:RadioButtonList ID="rbExibirPopUp" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="" Text="Todos" Selected="True" /><asp:ListItem Value="1" Text="Sim" /><asp:ListItem Value="0" Text="Não" />
  </asp:RadioButtonList>
  <asp:Label ID="lblRecorrente" runat="server" Text="Recorrente:" />
  <asp:RadioButtonList ID="rbRecorrente" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="" Text="Todos" Selected="True" /><asp:ListItem Value="1" Text="Sim" /><asp:ListItem Value="0" Text="Não" />
  </asp:RadioButtonList>
  <asp:Label ID="lblSituacao" runat="server" Text="Situação:" />
  <asp:RadioButtonList ID="rbSituacao" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="" Text="Todos" Selected="True" /><asp:ListItem Value="1" Text="Ativo" /><asp:ListItem Value="0" Text="Inativo" />
  </asp:RadioButtonList>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
  <dx:ASPxButton ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
  <dx:ASPxButton ID="btnAlterar" runat="server" Text="Alterar" OnClick="btnAlterar_Click" />
  <dx:ASPxButton ID="btnExcluir" runat="server" Text="Excluir" OnClick="btnExcluir_Click" />
  <dx:ASPxButton ID="btnVisualizar" runat="server" Text="Visualizar" OnClick="btnVisualizar_Click" />
  <dx:ASPxButton ID="btnDestinatario" runat="server" Text="Destinatários" OnClick="btnDestinatario_Click" />
  <dx:ASPxButton ID="btnAnexo" runat="server" Text="Anexos" OnClick="btnAnexo_Click" />
  <asp:Button ID="btnGeraPostBack" runat="server" style="display:none" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxGridView ID="grdConsulta" runat="server" KeyFieldName="IDMENSAGEM">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="IDMENSAGEM" Caption="Código" />
      <dx:GridViewDataTextColumn FieldName="TITULO" Caption="Título" />
      <dx:GridViewDataDateColumn FieldName="DATAEXIBICAOINI" Caption="Exibição Inicial" />
      <dx:GridViewDataDateColumn FieldName="DATAEXIBICAOFIN" Caption="Exibição Final" />
      <dx:GridViewDataTextColumn FieldName="EXIBIRPOPUP" Caption="PopUp" />
      <dx:GridViewDataTextColumn FieldName="RECORRENTE" Caption="Recorrente" />
      <dx:GridViewDataTextColumn FieldName="SITUACAO" Caption="Situação" />
    </Columns>
  </dx:ASPxGridView>
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
</asp:Content>
