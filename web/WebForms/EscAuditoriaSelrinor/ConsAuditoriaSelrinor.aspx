<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Consulta.Master" Inherits="Escolar.WebForms.EscAuditoriaSelrinor.ConsAuditoriaSelrinor" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <asp:Label ID="Label6" runat="server" Text="Ano Letivo:" /> <asp:TextBox ID="txtAnoLetivo" runat="server" MaxLength="4" />
  <asp:Label ID="Label1" runat="server" Text="Código Provider:" /> <asp:TextBox ID="txtCodProvider" runat="server" MaxLength="10" />
  <asp:Label ID="Label3" runat="server" Text="Instituição de Ensino:" /> <asp:TextBox ID="txtNomeInstituicao" runat="server" MaxLength="100" />
  <asp:Label ID="Label4" runat="server" Text="Data do Arquivo de:" /> <utils:TextBoxUtils ID="txtDataSelrinorIni" runat="server" MaxLength="10" />
  <ajax:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtDataSelrinorIni" Format="dd/MM/yyyy" />
  <asp:Label ID="Label2" runat="server" Text="até:" /> <utils:TextBoxUtils ID="txtDataSelrinorFin" runat="server" MaxLength="10" />
  <ajax:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="txtDataSelrinorFin" Format="dd/MM/yyyy" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
  <dx:ASPxButton ID="btnProcessar" runat="server" Text="Processar Arquivo" OnClick="btnProcessar_Click" />
  <dx:ASPxButton ID="btnDetalhes" runat="server" Text="Detalhes" OnClick="btnDetalhes_Click" />
  <dx:ASPxButton ID="btnAlunosAusentes" runat="server" Text="Alunos Ausentes" OnClick="btnAlunosAusentes_Click" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxGridView ID="grdArquivo" runat="server" KeyFieldName="IDAUDITORIA">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="CODPROVIDER" Caption="Código Provider" />
      <dx:GridViewDataTextColumn FieldName="NOMEINSTITUICAO" Caption="Instituição de Ensino" />
      <dx:GridViewDataTextColumn FieldName="ANOLETIVO" Caption="Ano Letivo" />
      <dx:GridViewDataTextColumn FieldName="NOMEARQUIVO" Caption="Arquivo" />
      <dx:GridViewDataTextColumn FieldName="DATAARQUIVO" Caption="Data do Arquivo" />
      <dx:GridViewDataTextColumn FieldName="QUANTIDADELINHA" Caption="Linhas" />
      <dx:GridViewDataTextColumn FieldName="DATAPROCESSAMENTO" Caption="Processado em" />
      <dx:GridViewDataTextColumn FieldName="USUARIO" Caption="Usuário" />
    </Columns>
  </dx:ASPxGridView>
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
</asp:Content>
