<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Configuracoes.WebForms.MensagemGrupo.ConsMensagemGrupo" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  Código: <asp:TextBox ID="txtCodigo" runat="server" MaxLength="10" />
  Descrição: <utils:TextBoxUtils ID="txtDescricao" runat="server" MaxLength="100" />
  Situação:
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
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxGridView ID="grdConsulta" runat="server" KeyFieldName="IDGRUPO">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="IDGRUPO" Caption="Código" />
      <dx:GridViewDataTextColumn FieldName="DESCRICAO" Caption="Descrição" />
      <dx:GridViewDataTextColumn FieldName="SITUACAO" Caption="Situação" />
    </Columns>
  </dx:ASPxGridView>
</asp:Content>
