<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Configuracoes.WebForms.EscTurma.ConsEscTurma" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <asp:Label ID="Label2" runat="server" Text="Instituição de Ensino:" />
  <utils:TextBoxUtils ID="txtIdIntegracaoInst" runat="server" MaxLength="10" AutoPostBack="true" OnTextChanged="txtIdIntegracaoInst_TextChanged" />
  <asp:TextBox ID="txtRazaoSocialInst" runat="server" />
  <utils:HoverImageButton ID="btnLupa" runat="server" AlternateText="Pesquisar Instituição" OnClick="btnLupa_Click" />
  <asp:HiddenField ID="HiddenIdLocal" runat="server" />
  <asp:Button ID="btnGeraPostBack" runat="server" OnClick="btnGeraPostBack_Click" style="display:none" />
  <asp:Label ID="Label1" runat="server" Text="Nível de Ensino:" />
  <utils:DropDownListUtils ID="ddlNivelEnsino" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlNivelEnsino_SelectedIndexChanged" />
  <ajax:ListSearchExtender ID="ListSearchExtender2" runat="server" TargetControlID="ddlNivelEnsino" />
  <asp:Label ID="Label4" runat="server" Text="Série/Curso:" /> <utils:DropDownListUtils ID="ddlSerie" runat="server" />
  <ajax:ListSearchExtender ID="ListSearchExtender3" runat="server" TargetControlID="ddlSerie" />
  <asp:Label ID="Label3" runat="server" Text="Turma:" /> <asp:TextBox ID="txtCodTurma" runat="server" MaxLength="20" />
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" ClientIDMode="Static" Modal="true">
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
  <dx:ASPxGridView ID="grdConsulta" runat="server">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="DESCRICAONIVEL" Caption="Nível de Ensino" />
      <dx:GridViewDataTextColumn FieldName="DESCRICAODETALHADA" Caption="Série/Curso" />
      <dx:GridViewDataTextColumn FieldName="CODTURMA" Caption="Turma" />
      <dx:GridViewDataTextColumn FieldName="OBSERVACAO" Caption="Observação" />
    </Columns>
  </dx:ASPxGridView>
</asp:Content>
