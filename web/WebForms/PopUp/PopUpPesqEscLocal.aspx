<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUp.Master" Inherits="Configuracoes.WebForms.PopUp.PopUpPesqEscLocal" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <asp:Label ID="Label2" runat="server" Text="Código:" /> <asp:TextBox ID="txtCodigoInt" runat="server" MaxLength="10" />
  <asp:Label ID="Label1" runat="server" Text="Razão Social:" /> <asp:TextBox ID="txtRazaoSocial" runat="server" MaxLength="100" />
  <asp:Label ID="Label5" runat="server" Text="Nome Fantasia:" /> <asp:TextBox ID="txtNomeFantasia" runat="server" MaxLength="100" />
  <asp:Label ID="Label4" runat="server" Text="CNPJ:" /> <utils:TextBoxUtils ID="txtCNPJ" runat="server" MaxLength="18" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
  <dx:ASPxButton ID="btnSelecionar" runat="server" Text="Selecionar" OnClick="btnSelecionar_Click" />
  <dx:ASPxButton ID="btnVoltar" runat="server" Text="Voltar" OnClick="btnVoltar_Click" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxGridView ID="grdConsulta" runat="server" KeyFieldName="IDLOCAL">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="IDINTEGRACAO" Caption="Código" />
      <dx:GridViewDataTextColumn FieldName="NOMEPESSOA" Caption="Razão Social" />
      <dx:GridViewDataTextColumn FieldName="NOMEFANTASIA" Caption="Nome Fantasia" />
      <dx:GridViewDataTextColumn FieldName="CNPJ" Caption="CNPJ" />
      <dx:GridViewDataTextColumn FieldName="ANOLETIVOVIGENTE" Caption="Ano Letivo" />
    </Columns>
  </dx:ASPxGridView>
</asp:Content>
