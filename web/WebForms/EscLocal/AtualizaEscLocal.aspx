<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUpCadastro.Master" Inherits="Escolar.WebForms.EscLocal.AtualizaEscLocal" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <p><asp:Label ID="lbNomeRSocial" runat="server" Text="Razão Social:" /> <utils:TextBoxUtils ID="txtNomeRSocial" runat="server" Required="true" Descricao="Razão Social" MaxLength="200" /></p>
  <p><asp:Label ID="Label19" runat="server" Text="Nome Fantasia:" /> <utils:TextBoxUtils ID="txtNomeFantasia" runat="server" Required="true" Descricao="Nome Fantasia" MaxLength="200" /></p>
  <p><asp:Label ID="Label21" runat="server" Text="CNPJ:" /> <utils:TextBoxUtils ID="txtCNPJ" runat="server" MaxLength="18" /></p>
  <p><asp:Label ID="Label1" runat="server" Text="Código INEP:" /> <utils:TextBoxUtils ID="TxtCodINEP" runat="server" MaxLength="20" /></p>
  <p><asp:Label ID="Label4" runat="server" Text="Município:" /> <utils:DropDownListUtils ID="ddlMunicipio" runat="server" Required="true" Descricao="Município" /></p>
  <p><asp:Label ID="Label12" runat="server" Text="Logradouro:" /> <utils:TextBoxUtils ID="txtLogradouro" runat="server" Required="true" Descricao="Logradouro" MaxLength="200" /></p>
  <p><asp:Label ID="Label18" runat="server" Text="Número:" /> <utils:TextBoxUtils ID="txtNumero" runat="server" MaxLength="20" /></p>
  <p><asp:Label ID="Label20" runat="server" Text="Bairro:" /> <utils:TextBoxUtils ID="txtBairro" runat="server" MaxLength="100" /></p>
  <p><asp:Label ID="Label22" runat="server" Text="Complemento:" /> <utils:TextBoxUtils ID="txtComplemento" runat="server" MaxLength="100" /></p>
  <p><asp:Label ID="Label23" runat="server" Text="CEP:" /> <utils:TextBoxUtils ID="txtCEP" runat="server" Formato="CEP" MaxLength="9" /></p>
  <p><asp:Label ID="Label3" runat="server" Text="Nome do Contato:" /> <utils:TextBoxUtils ID="txtNomeContato" runat="server" MaxLength="100" /></p>
  <p><asp:Label ID="Label5" runat="server" Text="Departamento do Contato:" /> <utils:TextBoxUtils ID="txtDepartamentoContato" runat="server" MaxLength="100" /></p>
  <p><asp:Label ID="Label8" runat="server" Text="Celular do Contato:" /> <utils:TextBoxUtils ID="txtFoneCelularContato" runat="server" Formato="Inteiro" MaxLength="20" /></p>
  <p><asp:Label ID="Label6" runat="server" Text="Telefone Comercial:" /> <utils:TextBoxUtils ID="txtFoneComercial" runat="server" Formato="Inteiro" MaxLength="20" /></p>
  <p><asp:Label ID="Label9" runat="server" Text="E-mail Principal:" /> <utils:TextBoxUtils ID="txtEmailPrincipal" runat="server" MaxLength="200" /></p>
  <p><asp:Label ID="Label10" runat="server" Text="E-mail Alternativo:" /> <utils:TextBoxUtils ID="txtEmailAlternativo" runat="server" MaxLength="200" /></p>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvar" runat="server" Text="Salvar" OnClick="btnSalvar_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
