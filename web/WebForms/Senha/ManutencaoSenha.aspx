<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Escolar.WebForms.Senha.ManutencaoSenha" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <p>Usuário: <utils:TextBoxUtils ID="txtDesc" runat="server" Campo="NOMECOMPLETO" Enabled="false" /></p>
  <p>Login: <utils:TextBoxUtils ID="txtLogin" runat="server" Campo="LOGIN" Enabled="false" /></p>
  <p>Nova Senha: <asp:TextBox ID="txtNovaSenha" runat="server" TextMode="Password" MaxLength="30" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtNovaSenha" ErrorMessage="Informe a Nova Senha!" Text="*" /></p>
  <p>Confirma Nova Senha: <asp:TextBox ID="txtConfere" runat="server" TextMode="Password" MaxLength="30" />
    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtConfere" ErrorMessage="Confirme a Nova Senha!" Text="*" />
    <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="txtConfere" ControlToCompare="txtNovaSenha" ErrorMessage="Confirmação da Senha não Confere com a Senha Digitada!" Text="*" /></p>
  <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" CausesValidation="false" />
</asp:Content>
