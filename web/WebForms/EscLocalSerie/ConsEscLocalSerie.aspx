<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Configuracoes.WebForms.EscLocalSerie.ConsEscLocalSerie" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <p><asp:Label ID="Label2" runat="server" Text="Instituição de Ensino:" />
    <utils:TextBoxUtils ID="txtIdIntegracaoInst" runat="server" MaxLength="20" AutoPostBack="true" OnTextChanged="txtIdIntegracaoInst_TextChanged" />
    <asp:TextBox ID="txtRazaoSocialInst" runat="server" ReadOnly="true" />
    <utils:HoverImageButton ID="btnLupa" runat="server" AlternateText="Pesquisar Instituição" OnClick="btnLupa_Click" /></p>
  <p><asp:Label ID="Label1" runat="server" Text="Nível de Ensino:" />
    <utils:DropDownListUtils ID="ddlNivelEnsino" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlNivelEnsino_SelectedIndexChanged" />
    <ajax:ListSearchExtender ID="ListSearchExtender2" runat="server" TargetControlID="ddlNivelEnsino" /></p>
  <p><asp:Label ID="Label5" runat="server" Text="Modalidade de Ensino:" /> <utils:DropDownListUtils ID="ddlModalidadeEnsino" runat="server" />
    <ajax:ListSearchExtender ID="ListSearchExtender1" runat="server" TargetControlID="ddlModalidadeEnsino" /></p>
  <p><asp:Label ID="Label4" runat="server" Text="Série/Curso:" /> <utils:DropDownListUtils ID="ddlSerie" runat="server" />
    <ajax:ListSearchExtender ID="ListSearchExtender3" runat="server" TargetControlID="ddlSerie" /></p>
  <p><asp:Label ID="Label3" runat="server" Text="Situação:" />
    <asp:RadioButtonList ID="rbSit" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
      <asp:ListItem Text="Ativo" Value="1" Selected="True" /><asp:ListItem Text="Inativo" Value="0" /><asp:ListItem Text="Todos" Value="2" />
    </asp:RadioButtonList></p>
  <asp:Button ID="btnGeraPostBack" runat="server" OnClick="btnGeraPostBack_Click" style="display:none" />
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
  <dx:ASPxButton ID="btnIncluir" runat="server" Text="Incluir" OnClick="btnIncluir_Click" />
  <dx:ASPxButton ID="btnAlterar" runat="server" Text="Alterar" OnClick="btnAlterar_Click" />
  <dx:ASPxButton ID="btnExcluir" runat="server" Text="Excluir" OnClick="btnExcluir_Click" />
  <dx:ASPxButton ID="btnVisualizar" runat="server" Text="Visualizar" OnClick="btnVisualizar_Click" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxGridView ID="grdConsulta" runat="server" KeyFieldName="KEYFIELD">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="DESCRICAONIVEL" Caption="Nível de Ensino" />
      <dx:GridViewDataTextColumn FieldName="DESCRICAOMODALIDADE" Caption="Modalidade" />
      <dx:GridViewDataTextColumn FieldName="DESCRICAOSERIEDETALHADA" Caption="Série/Curso" />
      <dx:GridViewDataTextColumn FieldName="DESCRICAOTURNO" Caption="Turno" />
      <dx:GridViewDataTextColumn FieldName="NOMECURSO" Caption="Nome do Curso" />
    </Columns>
  </dx:ASPxGridView>
</asp:Content>
