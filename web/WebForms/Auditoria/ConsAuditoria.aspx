<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUp.Master" Inherits="Escolar.WebForms.Auditoria.ConsAuditoria" %>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxGridView ID="grdHistorico" runat="server">
    <Columns>
      <dx:GridViewDataDateColumn FieldName="DATAHORA" Caption="Data/Hora"><PropertiesDateEdit DisplayFormatString="dd/MM/yyyy HH:mm:ss" /></dx:GridViewDataDateColumn>
      <dx:GridViewDataTextColumn FieldName="NOMEUSUARIO" Caption="Usuário" />
      <dx:GridViewDataTextColumn FieldName="OPERACAO" Caption="Operação" />
      <dx:GridViewDataTextColumn FieldName="HOSTNAME" Caption="Estação" />
      <dx:GridViewDataTextColumn FieldName="DADOS" Caption="Dados" />
    </Columns>
  </dx:ASPxGridView>
</asp:Content>
