<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Configuracoes.WebForms.EscTemplateHor.CadEscTemplateHor" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <asp:Label ID="Label6" runat="server" Text="Código:" /> <utils:TextBoxUtils ID="txtCodigo" runat="server" Campo="IDTEMPLATE" Enabled="false" />
  <asp:Label ID="Label2" runat="server" Text="Descrição:" /> <utils:TextBoxUtils ID="txtDescricao" runat="server" Campo="DESCRICAO" Required="true" Descricao="Descrição" MaxLength="100" />
  <asp:Label ID="Label7" runat="server" Text="Horários:" />
  <table>
    <tr><th></th><th>Seg</th><th>Ter</th><th>Qua</th><th>Qui</th><th>Sex</th><th>Sáb</th><th>Dom</th></tr>
    <tr><td>Matutino</td><td><utils:CheckBoxUtils ID="chkSEG_MAT" runat="server" Campo="SEG_MAT" /></td><td><utils:CheckBoxUtils ID="chkTER_MAT" runat="server" Campo="TER_MAT" /></td><td><utils:CheckBoxUtils ID="chkQUA_MAT" runat="server" Campo="QUA_MAT" /></td><td><utils:CheckBoxUtils ID="chkQUI_MAT" runat="server" Campo="QUI_MAT" /></td><td><utils:CheckBoxUtils ID="chkSEX_MAT" runat="server" Campo="SEX_MAT" /></td><td><utils:CheckBoxUtils ID="chkSAB_MAT" runat="server" Campo="SAB_MAT" /></td><td><utils:CheckBoxUtils ID="chkDOM_MAT" runat="server" Campo="DOM_MAT" /></td></tr>
    <tr><td>Vespertino</td><td><utils:CheckBoxUtils ID="chkSEG_VES" runat="server" Campo="SEG_VES" /></td><td><utils:CheckBoxUtils ID="chkTER_VES" runat="server" Campo="TER_VES" /></td><td><utils:CheckBoxUtils ID="chkQUA_VES" runat="server" Campo="QUA_VES" /></td><td><utils:CheckBoxUtils ID="chkQUI_VES" runat="server" Campo="QUI_VES" /></td><td><utils:CheckBoxUtils ID="chkSEX_VES" runat="server" Campo="SEX_VES" /></td><td><utils:CheckBoxUtils ID="chkSAB_VES" runat="server" Campo="SAB_VES" /></td><td><utils:CheckBoxUtils ID="chkDOM_VES" runat="server" Campo="DOM_VES" /></td></tr>
    <tr><td>Noturno</td><td><utils:CheckBoxUtils ID="chkSEG_NOT" runat="server" Campo="SEG_NOT" /></td><td><utils:CheckBoxUtils ID="chkTER_NOT" runat="server" Campo="TER_NOT" /></td><td><utils:CheckBoxUtils ID="chkQUA_NOT" runat="server" Campo="QUA_NOT" /></td><td><utils:CheckBoxUtils ID="chkQUI_NOT" runat="server" Campo="QUI_NOT" /></td><td><utils:CheckBoxUtils ID="chkSEX_NOT" runat="server" Campo="SEX_NOT" /></td><td><utils:CheckBoxUtils ID="chkSAB_NOT" runat="server" Campo="SAB_NOT" /></td><td><utils:CheckBoxUtils ID="chkDOM_NOT" runat="server" Campo="DOM_NOT" /></td></tr>
  </table>
  <asp:Label ID="Label1" runat="server" Text="Situação:" />
  <utils:RadioButtonListUtils ID="rbSituacao" runat="server" Campo="SITUACAO" Required="true" Descricao="Situação" RepeatDirection="Horizontal" RepeatLayout="Flow">
    <asp:ListItem Value="1" Text="Ativo" Selected="True" /><asp:ListItem Value="0" Text="Inativo" />
  </utils:RadioButtonListUtils>
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" ClientIDMode="Static" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvarNovo" runat="server" Text="Salvar e Novo" OnClick="btnSalvarNovo_Click" />
  <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
  <dx:ASPxButton ID="btnHistorico" runat="server" Text="Histórico" OnClick="btnHistorico_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
