<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUpCadastro.Master" Inherits="Configuracoes.WebForms.Mensagem.CadMensagemDestinatario" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <asp:Label ID="lblTipo" runat="server" Text="Tipo:" />
  <utils:DropDownListUtils ID="ddlTipoDestinatario" runat="server">
    <asp:ListItem Value="" Text="" /><asp:ListItem Value="G" Text="Grupo" /><asp:ListItem Value="D" Text="Departamento" />
    <asp:ListItem Value="E" Text="Escola" /><asp:ListItem Value="U" Text="Usuário" />
  </utils:DropDownListUtils>
  <asp:Label ID="lblnome" runat="server" Text="Nome:" /> <asp:TextBox ID="txtNome" runat="server" MaxLength="100" />
  <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
  <dx:ASPxGridView ID="grdConsulta" runat="server" KeyFieldName="CHAVE">
    <Columns>
      <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
      <dx:GridViewDataTextColumn FieldName="TIPONOME" Caption="Tipo" />
      <dx:GridViewDataTextColumn FieldName="NOME" Caption="Nome" />
    </Columns>
  </dx:ASPxGridView>
  <dx:ASPxButton ID="btnMarcar" runat="server" Text="Marcar Todos" OnClick="btnMarcar_Click" />
  <dx:ASPxButton ID="btnDesmarcar" runat="server" Text="Desmarcar Todos" OnClick="btnDesmarcar_Click" />
  <dx:ASPxButton ID="btnAdicionar" runat="server" Text="Adicionar" OnClick="btnAdicionar_Click" />
  <dx:ASPxGridView ID="grdDestinatario" runat="server" KeyFieldName="CHAVE">
    <Columns>
      <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
      <dx:GridViewDataTextColumn FieldName="TIPONOME" Caption="Tipo" />
      <dx:GridViewDataTextColumn FieldName="NOME" Caption="Destinatário" />
    </Columns>
  </dx:ASPxGridView>
  <dx:ASPxButton ID="btnRemover" runat="server" Text="Remover" OnClick="btnRemover_Click" />
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
  <dx:ASPxButton ID="btnHistorico" runat="server" Text="Histórico" OnClick="btnHistorico_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
