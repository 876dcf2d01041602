<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Configuracoes.WebForms.EscTurma.CadEscTurma" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <dx:ASPxPageControl ID="ASPxPageControl1" runat="server">
    <TabPages>
      <dx:TabPage Text="Turma"><ContentCollection><dx:ContentControl ID="ContentControl1" runat="server">
  <asp:Label ID="Label6" runat="server" Text="Instituição de Ensino:" />
  <utils:TextBoxUtils ID="txtIdIntegracaoInst" runat="server" Enabled="false" /> <utils:TextBoxUtils ID="txtRazaoSocialInst" runat="server" Enabled="false" />
  <asp:Label ID="Label3" runat="server" Text="Nível de Ensino:" />
  <utils:DropDownListUtils ID="ddlNivelEnsino" runat="server" Required="true" Descricao="Nível de Ensino" AutoPostBack="true" OnSelectedIndexChanged="ddlNivelEnsino_SelectedIndexChanged" />
  <ajax:ListSearchExtender ID="ListSearchExtender1" runat="server" TargetControlID="ddlNivelEnsino" />
  <asp:Label ID="Label10" runat="server" Text="Série/Curso:" />
  <utils:DropDownListUtils ID="ddlSerie" runat="server" Required="true" Descricao="Série/Curso" AutoPostBack="true" OnSelectedIndexChanged="ddlSerie_SelectedIndexChanged" />
  <ajax:ListSearchExtender ID="ListSearchExtender4" runat="server" TargetControlID="ddlSerie" />
  <asp:Label ID="Label5" runat="server" Text="Turma:" /> <utils:TextBoxUtils ID="txtCodTurma" runat="server" Required="true" Descricao="Turma" MaxLength="20" />
  <asp:Label ID="Label9" runat="server" Text="Observação:" /> <utils:TextBoxUtils ID="txtObservacao" runat="server" MaxLength="500" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="Quadro de Horários"><ContentCollection><dx:ContentControl ID="ContentControl2" runat="server">
  <asp:Label ID="lblTemplate" runat="server" Text="Template:" /> <asp:DropDownList ID="ddlTemplate" runat="server" />
  <ajax:ListSearchExtender ID="ListSearchExtender2" runat="server" TargetControlID="ddlTemplate" />
  <dx:ASPxButton ID="btnAplicar" runat="server" Text="Aplicar" OnClick="btnAplicar_Click" />
  <dx:ASPxButton ID="btnLimpar" runat="server" Text="Limpar" OnClick="btnLimpar_Click" />
  <asp:Label ID="Label7" runat="server" Text="Horários:" />
  <table>
    <tr><th></th><th>Seg</th><th>Ter</th><th>Qua</th><th>Qui</th><th>Sex</th><th>Sáb</th><th>Dom</th></tr>
    <tr><td>Matutino</td><td><utils:CheckBoxUtils ID="chkSEG_MAT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkTER_MAT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkQUA_MAT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkQUI_MAT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkSEX_MAT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkSAB_MAT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkDOM_MAT" runat="server" /></td></tr>
    <tr><td>Vespertino</td><td><utils:CheckBoxUtils ID="chkSEG_VES" runat="server" /></td><td><utils:CheckBoxUtils ID="chkTER_VES" runat="server" /></td><td><utils:CheckBoxUtils ID="chkQUA_VES" runat="server" /></td><td><utils:CheckBoxUtils ID="chkQUI_VES" runat="server" /></td><td><utils:CheckBoxUtils ID="chkSEX_VES" runat="server" /></td><td><utils:CheckBoxUtils ID="chkSAB_VES" runat="server" /></td><td><utils:CheckBoxUtils ID="chkDOM_VES" runat="server" /></td></tr>
    <tr><td>Noturno</td><td><utils:CheckBoxUtils ID="chkSEG_NOT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkTER_NOT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkQUA_NOT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkQUI_NOT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkSEX_NOT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkSAB_NOT" runat="server" /></td><td><utils:CheckBoxUtils ID="chkDOM_NOT" runat="server" /></td></tr>
  </table>
      </dx:ContentControl></ContentCollection></dx:TabPage>
    </TabPages>
  </dx:ASPxPageControl>
  <asp:Button ID="btnGeraPostBack" runat="server" OnClick="btnGeraPostBack_Click" style="display:none" />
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
