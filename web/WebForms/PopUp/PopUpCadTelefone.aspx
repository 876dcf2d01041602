<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUpCadastro.Master" Inherits="Configuracoes.WebForms.PopUp.PopUpCadTelefone" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <p><asp:Label ID="Label4" runat="server" Text="Tipo:" /> <utils:RadioButtonListUtils ID="rbTipo" runat="server" Required="true" Descricao="Tipo" RepeatDirection="Horizontal" RepeatLayout="Flow" /></p>
  <p><asp:Label ID="Label7" runat="server" Text="Formato:" />
    <utils:RadioButtonListUtils ID="rbMascara" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" AutoPostBack="true" OnSelectedIndexChanged="rbMascara_SelectedIndexChanged">
      <asp:ListItem Text="(DD) NNNN-NNNN" Value="1" /><asp:ListItem Text="Somente números" Value="0" Selected="True" />
    </utils:RadioButtonListUtils></p>
  <p><asp:Label ID="Label5" runat="server" Text="Telefone:" /> <utils:TextBoxUtils ID="txtTelefone" runat="server" Required="true" Descricao="Telefone" Formato="Inteiro" MaxLength="20" /></p>
  <p><asp:Label ID="Label6" runat="server" Text="Endereço:" /> <utils:DropDownListUtils ID="ddlEnderecoRel" runat="server" />
    <ajax:ListSearchExtender ID="ListSearchExtender4" runat="server" TargetControlID="ddlEnderecoRel" /></p>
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
