<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUpCadastro.Master" Inherits="Escolar.WebForms.PopUp.PopUpAuditoriaSelrinorDet" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <dx:ASPxGridView ID="grdDetalhe" runat="server" KeyFieldName="IDLINHADET" OnCustomColumnDisplayText="grdDetalhe_CustomColumnDisplayText">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="IDLINHADET" Caption="Linha" />
      <dx:GridViewDataTextColumn FieldName="NOMEALUNO" Caption="Nome do Aluno" />
      <dx:GridViewDataTextColumn FieldName="DATANASC" Caption="Data de Nascimento" />
      <dx:GridViewDataTextColumn FieldName="CODMATRICULA" Caption="Matrícula" />
      <dx:GridViewDataTextColumn FieldName="NOMEMAE" Caption="Nome da Mãe" />
      <dx:GridViewDataTextColumn FieldName="STATUS" Caption="Situação" />
      <dx:GridViewDataTextColumn FieldName="IDMATRICULA" Caption="Localizado" />
      <dx:GridViewDataTextColumn FieldName="ERRO" Caption="Mensagem" />
    </Columns>
  </dx:ASPxGridView>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnVoltar" runat="server" Text="Voltar" OnClick="btnVoltar_Click" />
</asp:Content>
