<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUp.Master" Inherits="Configuracoes.WebForms.MensagemUsuario.ConsMensagemUsuario" %>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnVisualizar" runat="server" Text="Visualizar" OnClick="btnVisualizar_Click" />
  <dx:ASPxButton ID="btnVoltar" runat="server" Text="Voltar" OnClick="btnVoltar_Click" />
  <asp:Button ID="btnGeraPostBack" runat="server" OnClick="btnGeraPostBack_Click" style="display:none" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxGridView ID="grdConsulta" runat="server" KeyFieldName="IDMENSAGEM">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="TITULO" Caption="Título" />
      <dx:GridViewDataDateColumn FieldName="DATAEXIBICAOINI" Caption="Data" />
    </Columns>
  </dx:ASPxGridView>
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
</asp:Content>
