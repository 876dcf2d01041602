<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Configuracoes.WebForms.EscSerieCurso.CadEscSerieCurso" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <asp:Label ID="Label6" runat="server" Text="Código:" /> <utils:TextBoxUtils ID="txtCodigo" runat="server" Campo="IDSERIE" Enabled="false" />
  <asp:Label ID="Label2" runat="server" Text="Descrição:" /> <utils:TextBoxUtils ID="txtDescricao" runat="server" Campo="DESCRICAO" Required="true" Descricao="Descrição" MaxLength="100" />
  <asp:Label ID="Label3" runat="server" Text="Nível de Ensino:" /> <utils:DropDownListUtils ID="ddlNivelEnsino" runat="server" Campo="IDNIVEL" Required="true" Descricao="Nível de Ensino" AutoPostBack="true" OnSelectedIndexChanged="ddlNivelEnsino_SelectedIndexChanged" />
  <ajax:ListSearchExtender ID="ListSearchExtender1" runat="server" TargetControlID="ddlNivelEnsino" />
  <asp:Label ID="Label4" runat="server" Text="Série Antiga:" /> <utils:TextBoxUtils ID="txtSerieAntiga" runat="server" Campo="SERIEANTIGA" Descricao="Série Antiga" MaxLength="50" />
  <asp:Label ID="Label7" runat="server" Text="(Ensino Fundamental)" />
  <asp:Label ID="Label8" runat="server" Text="Tipo de Curso:" /> <utils:DropDownListUtils ID="ddlTipoCurso" runat="server" Campo="TIPOCURSO" Descricao="Tipo de Curso" Enabled="false" AutoPostBack="true" OnSelectedIndexChanged="ddlTipoCurso_SelectedIndexChanged" />
  <ajax:ListSearchExtender ID="ListSearchExtender2" runat="server" TargetControlID="ddlTipoCurso" />
  <asp:Label ID="Label10" runat="server" Text="(Ensino Superior)" />
  <asp:Label ID="Label5" runat="server" Text="Grau Acadêmico:" /> <utils:DropDownListUtils ID="ddlGrauAcademico" runat="server" Campo="GRAUACADEMICO" Descricao="Grau Acadêmico" Enabled="false" />
  <ajax:ListSearchExtender ID="ListSearchExtender3" runat="server" TargetControlID="ddlGrauAcademico" />
  <asp:Label ID="Label9" runat="server" Text="(Graduação)" />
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
