<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Escolar.WebForms.Usuario.ConsUsuario" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <asp:Label ID="Label1" runat="server" Text="Nome:" /> <asp:TextBox ID="txtDesc" runat="server" MaxLength="200" />
  <asp:Label ID="Label2" runat="server" Text="Login:" /> <asp:TextBox ID="txtLogin" runat="server" MaxLength="50" />
  <asp:Label ID="Label5" runat="server" Text="Situação:" />
  <asp:RadioButtonList ID="rbSit" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="1" Text="Ativo" Selected="True" /><asp:ListItem Value="0" Text="Inativo" /><asp:ListItem Value="2" Text="Todos" />
  </asp:RadioButtonList>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
  <dx:ASPxButton ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
  <dx:ASPxButton ID="btnAlterar" runat="server" Text="Alterar" OnClick="btnAlterar_Click" />
  <dx:ASPxButton ID="btnVisualizar" runat="server" Text="Visualizar" OnClick="btnVisualizar_Click" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxGridView ID="grdConsulta" runat="server" KeyFieldName="IDUSUARIO">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="IDUSUARIO" Caption="Código" />
      <dx:GridViewDataTextColumn FieldName="NOMECOMPLETO" Caption="Nome" />
      <dx:GridViewDataTextColumn FieldName="LOGIN" Caption="Login" />
      <dx:GridViewDataTextColumn FieldName="CPF" Caption="CPF" />
      <dx:GridViewDataTextColumn FieldName="EMAIL" Caption="Email" />
    </Columns>
  </dx:ASPxGridView>
</asp:Content>
