<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/PopUp.Master" Inherits="Escolar.WebForms.PopUp.PopUpPesqEscAluno" %>
<asp:Content ContentPlaceHolderID="ContentFiltros" runat="server">
  <asp:Label ID="Label2" runat="server" Text="Código do Usuário:" /> <asp:TextBox ID="txtCodigoUsuario" runat="server" MaxLength="10" />
  <asp:Label ID="Label1" runat="server" Text="Código do Cartão:" /> <utils:TextBoxUtils ID="txtCodCartao" runat="server" MaxLength="20" />
  <asp:Label ID="Label5" runat="server" Text="Nome do Aluno:" /> <asp:TextBox ID="txtNomeAluno" runat="server" MaxLength="200" />
  <asp:Label ID="Label4" runat="server" Text="Data de Nascimento:" /> <utils:TextBoxUtils ID="txtDataNasc" runat="server" MaxLength="10" Formato="Data" />
  <asp:CheckBox ID="chkEscola" runat="server" /> <asp:Label ID="Label3" runat="server" Text="Somente alunos da minha Instituição de Ensino" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
  <dx:ASPxButton ID="btnSelecionar" runat="server" Text="Selecionar" OnClick="btnSelecionar_Click" />
  <dx:ASPxButton ID="btnVoltar" runat="server" Text="Voltar" OnClick="btnVoltar_Click" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentGrid" runat="server">
  <dx:ASPxGridView ID="grdConsulta" runat="server" KeyFieldName="CODCARTAO" OnCustomColumnDisplayText="grdConsulta_CustomColumnDisplayText" OnHtmlRowPrepared="grdConsulta_HtmlRowPrepared">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="IDINTEGRACAOUSUARIO" Caption="Código do Usuário" />
      <dx:GridViewDataTextColumn FieldName="CODCARTAO" Caption="Cartão" />
      <dx:GridViewDataTextColumn FieldName="NOMEPESSOA" Caption="Nome" />
      <dx:GridViewDataDateColumn FieldName="DATANASCIMENTO" Caption="Nascimento" />
      <dx:GridViewDataTextColumn FieldName="NOMEESCOLA" Caption="Instituição de Ensino" />
      <dx:GridViewDataTextColumn FieldName="SITUACAOCARTAO" Caption="Situação" />
    </Columns>
  </dx:ASPxGridView>
</asp:Content>
