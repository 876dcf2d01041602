<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Escolar.WebForms.EscTurma.Enturmacao" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <p><asp:Label ID="lblPasso1" runat="server" Text="1. Selecione a turma:" /></p>
  <asp:Label ID="lblNivelEnsino" runat="server" Text="Nível de Ensino:" />
  <utils:DropDownListUtils ID="ddlNivelEnsino" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlNivelEnsino_SelectedIndexChanged" />
  <asp:Label ID="lblSerie" runat="server" Text="Série/Curso:" />
  <utils:DropDownListUtils ID="ddlSerie" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSerie_SelectedIndexChanged" />
  <asp:Label ID="lblTurma" runat="server" Text="Turma:" />
  <utils:DropDownListUtils ID="ddlTurma" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTurma_SelectedIndexChanged" />
  <dx:ASPxGridView ID="grdAlunoTurma" runat="server">
    <Columns>
      <dx:GridViewDataTextColumn FieldName="CODMATRICULA" Caption="Matrícula" />
      <dx:GridViewDataTextColumn FieldName="NOMEPESSOA" Caption="Aluno" />
      <dx:GridViewDataDateColumn FieldName="DATANASCIMENTO" Caption="Nascimento" />
      <dx:GridViewDataTextColumn FieldName="CODCARTAO" Caption="Cartão" />
    </Columns>
  </dx:ASPxGridView>
  <p><asp:Label ID="lblPasso2" runat="server" Text="2. Selecione os alunos de outras turmas da série:" /></p>
  <dx:ASPxGridView ID="grdAlunoOutraTurma" runat="server">
    <Columns>
      <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
      <dx:GridViewDataTextColumn FieldName="CODTURMA" Caption="Turma Atual" />
      <dx:GridViewDataTextColumn FieldName="CODMATRICULA" Caption="Matrícula" />
      <dx:GridViewDataTextColumn FieldName="NOMEPESSOA" Caption="Aluno" />
      <dx:GridViewDataDateColumn FieldName="DATANASCIMENTO" Caption="Nascimento" />
      <dx:GridViewDataTextColumn FieldName="CODCARTAO" Caption="Cartão" />
    </Columns>
  </dx:ASPxGridView>
  <p><asp:Label ID="lblPasso3" runat="server" Text="3. Adicione os alunos selecionados à turma." /></p>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnAdicionar" runat="server" Text="Adicionar" OnClick="btnAdicionar_Click" />
  <dx:ASPxButton ID="btnVoltar" runat="server" Text="Voltar" OnClick="btnVoltar_Click" />
</asp:Content>
