<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Configuracoes.WebForms.EscLocal.ConsEscLocal" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <asp:Label ID="Label2" runat="server" Text="Código:" /> <asp:TextBox ID="txtCodigoInt" runat="server" MaxLength="20" />
  <asp:Label ID="Label1" runat="server" Text="Razão Social:" /> <asp:TextBox ID="txtRazaoSocial" runat="server" MaxLength="200" />
  <asp:Label ID="Label5" runat="server" Text="Nome Fantasia:" /> <asp:TextBox ID="txtNomeFantasia" runat="server" MaxLength="200" />
  <asp:Label ID="Label4" runat="server" Text="CNPJ:" /> <utils:TextBoxUtils ID="txtCNPJ" runat="server" MaxLength="18" />
  <asp:Label ID="Label3" runat="server" Text="Situação:" />
  <asp:RadioButtonList ID="rbSit" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Text="Ativo" Value="1" Selected="True" /><asp:ListItem Text="Inativo" Value="0" /><asp:ListItem Text="Todos" Value="2" />
  </asp:RadioButtonList>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
  <dx:ASPxButton ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
  <dx:ASPxButton ID="btnAlterar" runat="server" Text="Alterar" OnClick="btnAlterar_Click" />
  <dx:ASPxButton ID="btnExcluir" runat="server" Text="Excluir" OnClick="btnExcluir_Click" />
  <dx:ASPxButton ID="btnVisualizar" runat="server" Text="Visualizar" OnClick="btnVisualizar_Click" />
  <dx:ASPxButton ID="btnRelUsuario" runat="server" Text="Usuários" OnClick="btnRelUsuario_Click" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxGridView ID="grdConsulta" runat="server" KeyFieldName="IDLOCAL">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="IDINTEGRACAO" Caption="Código" />
      <dx:GridViewDataTextColumn FieldName="NOMEPESSOA" Caption="Razão Social" />
      <dx:GridViewDataTextColumn FieldName="NOMEFANTASIA" Caption="Nome Fantasia" />
      <dx:GridViewDataTextColumn FieldName="CNPJ" Caption="CNPJ" />
      <dx:GridViewDataTextColumn FieldName="DESCRICAOESFERA" Caption="Esfera" />
    </Columns>
  </dx:ASPxGridView>
</asp:Content>
