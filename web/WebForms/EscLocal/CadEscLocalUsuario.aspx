<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Configuracoes.WebForms.EscLocal.CadEscLocalUsuario" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <p><asp:Label ID="Label6" runat="server" Text="Usuário:" /> <utils:DropDownListUtils ID="ddlUsuario" runat="server" />
    <dx:ASPxButton ID="btnAddUsuario" runat="server" Text="Adicionar" OnClick="btnAddUsuario_Click" /></p>
  <dx:ASPxGridView ID="grdItem" runat="server" KeyFieldName="KEYFIELD" OnRowUpdating="grdItem_RowUpdating">
    <Columns>
      <dx:GridViewCommandColumn ShowSelectCheckbox="true" ShowEditButton="true" />
      <dx:GridViewDataTextColumn FieldName="NOMECOMPLETO" Caption="Usuário" ReadOnly="true" />
      <dx:GridViewDataTextColumn FieldName="CPF" Caption="CPF" ReadOnly="true" />
      <dx:GridViewDataTextColumn FieldName="SITUACAO" Caption="Situação (1 Ativo, 0 Inativo)" />
    </Columns>
  </dx:ASPxGridView>
  <dx:ASPxButton ID="btnExcluir" runat="server" Text="Excluir" OnClick="btnExcluir_Click" />
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
  <dx:ASPxButton ID="btnHistorico" runat="server" Text="Histórico" OnClick="btnHistorico_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
