<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Escolar.WebForms.Usuario.CadUsuario" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <p><asp:Label ID="Label6" runat="server" Text="Código:" /> <utils:TextBoxUtils ID="txtCodigo" runat="server" Campo="IDUSUARIO" Enabled="false" /></p>
  <p><asp:Label ID="Label8" runat="server" Text="Nome Completo:" /> <utils:TextBoxUtils ID="txtNomeCompleto" runat="server" Campo="NOMECOMPLETO" MaxLength="200" /></p>
  <p><asp:Label ID="Label13" runat="server" Text="CPF:" /> <utils:TextBoxUtils ID="txtCPF" runat="server" Campo="CPF" Formato="CPF" MaxLength="14" /></p>
  <p><asp:Label ID="Label1" runat="server" Text="Email:" /> <utils:TextBoxUtils ID="txtEmail" runat="server" Campo="EMAIL" MaxLength="200" /></p>
  <p><asp:Label ID="lblLogin" runat="server" Text="Login:" /> <utils:TextBoxUtils ID="txtLogin" runat="server" Campo="LOGIN" MaxLength="50" /></p>
  <p><asp:Label ID="Label9" runat="server" Text="Situação:" />
    <utils:RadioButtonListUtils ID="rbSituacao" runat="server" Campo="SITUACAO" RepeatDirection="Horizontal" RepeatLayout="Flow">
      <asp:ListItem Value="1" Text="Ativo" Selected="True" /><asp:ListItem Value="0" Text="Inativo" />
    </utils:RadioButtonListUtils></p>
  <p><asp:Label ID="Label10" runat="server" Text="Alterar Senha no Próximo Login:" />
    <utils:RadioButtonListUtils ID="rbAltSenha" runat="server" Campo="ALTSENHAPRXLOGIN" RepeatDirection="Horizontal" RepeatLayout="Flow">
      <asp:ListItem Value="1" Text="Sim" Selected="True" /><asp:ListItem Value="0" Text="Não" />
    </utils:RadioButtonListUtils></p>
  <utils:TextBoxUtils ID="txtSenha" runat="server" Campo="SENHA" Visible="false" />
  <utils:RadioButtonListUtils ID="rbTipoAcesso" runat="server" Campo="TIPOACESSO" Visible="false">
    <asp:ListItem Value="1" Text="Interno" /><asp:ListItem Value="2" Text="Externo" Selected="True" />
  </utils:RadioButtonListUtils>
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
  <dx:ASPxButton ID="btnHistorico" runat="server" Text="Histórico" OnClick="btnHistorico_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
