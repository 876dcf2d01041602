<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Configuracoes.WebForms.EscLocalSerie.CadEscLocalSerie" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <p><asp:Label ID="Label6" runat="server" Text="Instituição de Ensino:" />
    <utils:TextBoxUtils ID="txtIdIntegracaoInst" runat="server" Required="true" Descricao="Instituição de Ensino" MaxLength="20" AutoPostBack="true" OnTextChanged="txtIdIntegracaoInst_TextChanged" />
    <utils:TextBoxUtils ID="txtRazaoSocialInst" runat="server" ReadOnly="true" />
    <utils:HoverImageButton ID="btnLupa" runat="server" AlternateText="Pesquisar Instituição" OnClick="btnLupa_Click" />
    <asp:HiddenField ID="HiddenIdLocal" runat="server" />
    <utils:TextBoxUtils ID="txtIdLocal" runat="server" Campo="IDLOCAL" style="display:none" /></p>
  <p><asp:Label ID="Label3" runat="server" Text="Nível de Ensino:" />
    <utils:DropDownListUtils ID="ddlNivelEnsino" runat="server" Required="true" Descricao="Nível de Ensino" AutoPostBack="true" OnSelectedIndexChanged="ddlNivelEnsino_SelectedIndexChanged" />
    <ajax:ListSearchExtender ID="ListSearchExtender1" runat="server" TargetControlID="ddlNivelEnsino" /></p>
  <p><asp:Label ID="Label8" runat="server" Text="Modalidade de Ensino:" /> <utils:DropDownListUtils ID="ddlModalidadeEnsino" runat="server" Campo="IDMODALIDADE" Required="true" Descricao="Modalidade de Ensino" />
    <ajax:ListSearchExtender ID="ListSearchExtender2" runat="server" TargetControlID="ddlModalidadeEnsino" /></p>
  <p><asp:Label ID="Label10" runat="server" Text="Série/Curso:" /> <utils:DropDownListUtils ID="ddlSerie" runat="server" Campo="IDSERIE" Required="true" Descricao="Série/Curso" />
    <ajax:ListSearchExtender ID="ListSearchExtender4" runat="server" TargetControlID="ddlSerie" /></p>
  <p><asp:Label ID="Label12" runat="server" Text="Turno:" /> <utils:DropDownListUtils ID="ddlTurno" runat="server" Campo="IDTURNO" Required="true" Descricao="Turno" />
    <ajax:ListSearchExtender ID="ddlTurno_ListSearchExtender" runat="server" TargetControlID="ddlTurno" /></p>
  <p><asp:Label ID="Label2" runat="server" Text="Código do Curso:" /> <utils:TextBoxUtils ID="txtCodCurso" runat="server" Campo="CODCURSO" Enabled="false" MaxLength="20" />
    <asp:Label ID="Label11" runat="server" Text="(Ensino Superior)" /></p>
  <p><asp:Label ID="Label4" runat="server" Text="Nome do Curso:" /> <utils:TextBoxUtils ID="txtNomeCurso" runat="server" Campo="NOMECURSO" Descricao="Nome do Curso" Enabled="false" MaxLength="200" />
    <asp:Label ID="Label7" runat="server" Text="(Ensino Superior)" /></p>
  <p><asp:Label ID="Label5" runat="server" Text="Atividades aos Sábados:" />
    <utils:RadioButtonListUtils ID="rbAtvSab" runat="server" Campo="ATVSAB" RepeatDirection="Horizontal" RepeatLayout="Flow">
      <asp:ListItem Text="Sim" Value="1" /><asp:ListItem Text="Não" Value="0" Selected="True" />
    </utils:RadioButtonListUtils></p>
  <p><asp:Label ID="Label9" runat="server" Text="Atividades aos Domingos:" />
    <utils:RadioButtonListUtils ID="rbAtvDom" runat="server" Campo="ATVDOM" RepeatDirection="Horizontal" RepeatLayout="Flow">
      <asp:ListItem Text="Sim" Value="1" /><asp:ListItem Text="Não" Value="0" Selected="True" />
    </utils:RadioButtonListUtils></p>
  <p><asp:Label ID="Label13" runat="server" Text="Atividades nos Feriados:" />
    <utils:RadioButtonListUtils ID="rbAtvFer" runat="server" Campo="ATVFER" RepeatDirection="Horizontal" RepeatLayout="Flow">
      <asp:ListItem Text="Sim" Value="1" /><asp:ListItem Text="Não" Value="0" Selected="True" />
    </utils:RadioButtonListUtils></p>
  <p><asp:Label ID="Label1" runat="server" Text="Situação:" />
    <utils:RadioButtonListUtils ID="rbSituacao" runat="server" Campo="SITUACAO" RepeatDirection="Horizontal" RepeatLayout="Flow">
      <asp:ListItem Text="Ativo" Value="1" Selected="True" /><asp:ListItem Text="Inativo" Value="0" />
    </utils:RadioButtonListUtils></p>
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true" />
  <asp:Button ID="btnGeraPostBack" runat="server" OnClick="btnGeraPostBack_Click" style="display:none" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvarNovo" runat="server" Text="Salvar e Novo" OnClick="btnSalvarNovo_Click" />
  <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
  <dx:ASPxButton ID="btnHistorico" runat="server" Text="Histórico" OnClick="btnHistorico_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
