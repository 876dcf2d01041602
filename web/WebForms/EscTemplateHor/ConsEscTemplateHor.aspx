<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Configuracoes.WebForms.EscTemplateHor.ConsEscTemplateHor" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <asp:Label ID="Label2" runat="server" Text="Código:" /> <asp:TextBox ID="txtCodigo" runat="server" MaxLength="10" />
  <asp:Label ID="Label1" runat="server" Text="Descrição:" /> <asp:TextBox ID="txtDesc" runat="server" MaxLength="100" />
  <asp:Label ID="Label3" runat="server" Text="Situação:" />
  <asp:RadioButtonList ID="rbSit" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="1" Text="Ativo" /><asp:ListItem Value="0" Text="Inativo" /><asp:ListItem Value="2" Text="Todos" Selected="True" />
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
  <dx:ASPxGridView ID="grdConsulta" runat="server">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="IDTEMPLATE" Caption="Código" />
      <dx:GridViewDataTextColumn FieldName="DESCRICAO" Caption="Descrição" />
      <dx:GridViewDataTextColumn FieldName="SITUACAO" Caption="Situação" />
    </Columns>
  </dx:ASPxGridView>
</asp:Content>
