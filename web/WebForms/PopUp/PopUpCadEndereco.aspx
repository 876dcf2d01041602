<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUpCadastro.Master" Inherits="Configuracoes.WebForms.PopUp.PopUpCadEndereco" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <p><asp:Label ID="Label3" runat="server" Text="Tipo:" /> <utils:DropDownListUtils ID="ddlTipoEndereco" runat="server" Required="true" Descricao="Tipo" />
    <ajax:ListSearchExtender ID="ListSearchExtender4" runat="server" TargetControlID="ddlTipoEndereco" /></p>
  <p><asp:Label ID="Label4" runat="server" Text="País:" /> <utils:DropDownListUtils ID="ddlPais" runat="server" Required="true" Descricao="País" AutoPostBack="true" OnSelectedIndexChanged="ddlPais_SelectedIndexChanged" />
    <ajax:ListSearchExtender ID="ListSearchExtender1" runat="server" TargetControlID="ddlPais" /></p>
  <p><asp:Label ID="Label5" runat="server" Text="UF:" /> <utils:DropDownListUtils ID="ddlUF" runat="server" Required="true" Descricao="UF" AutoPostBack="true" OnSelectedIndexChanged="ddlUF_SelectedIndexChanged" />
    <ajax:ListSearchExtender ID="ListSearchExtender2" runat="server" TargetControlID="ddlUF" /></p>
  <p><asp:Label ID="Label6" runat="server" Text="Município:" /> <utils:DropDownListUtils ID="ddlMunicipio" runat="server" Required="true" Descricao="Município" />
    <ajax:ListSearchExtender ID="ListSearchExtender3" runat="server" TargetControlID="ddlMunicipio" /></p>
  <p><asp:Label ID="Label12" runat="server" Text="Logradouro:" /> <utils:TextBoxUtils ID="txtLogradouro" runat="server" Required="true" Descricao="Logradouro" MaxLength="200" /></p>
  <p><asp:Label ID="Label18" runat="server" Text="Número:" /> <utils:TextBoxUtils ID="txtNumero" runat="server" MaxLength="20" /></p>
  <p><asp:Label ID="Label20" runat="server" Text="Bairro:" /> <utils:TextBoxUtils ID="txtBairro" runat="server" MaxLength="100" /></p>
  <p><asp:Label ID="Label22" runat="server" Text="Complemento:" /> <utils:TextBoxUtils ID="txtComplemento" runat="server" MaxLength="100" /></p>
  <p><asp:Label ID="Label23" runat="server" Text="CEP:" /> <utils:TextBoxUtils ID="txtCEP" runat="server" Formato="CEP" MaxLength="9" /></p>
  <p><asp:Label ID="Label1" runat="server" Text="Principal:" />
    <utils:RadioButtonListUtils ID="rbPrincipal" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
      <asp:ListItem Text="Sim" Value="1" /><asp:ListItem Text="Não" Value="0" Selected="True" />
    </utils:RadioButtonListUtils></p>
  <p><asp:Label ID="Label2" runat="server" Text="Situação:" />
    <utils:RadioButtonListUtils ID="rbSituacao" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
      <asp:ListItem Text="Ativo" Value="1" Selected="True" /><asp:ListItem Text="Inativo" Value="0" />
    </utils:RadioButtonListUtils></p>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvarNovo" runat="server" Text="Salvar e Novo" OnClick="btnSalvarNovo_Click" />
  <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
