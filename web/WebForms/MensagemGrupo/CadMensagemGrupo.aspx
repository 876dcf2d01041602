<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Configuracoes.WebForms.MensagemGrupo.CadMensagemGrupo" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <dx:ASPxPageControl ID="pcPainel" runat="server">
    <TabPages>
      <dx:TabPage Text="Dados Gerais"><ContentCollection><dx:ContentControl runat="server">
        <asp:Label ID="lblCodigo" runat="server" Text="Código:" /> <utils:TextBoxUtils ID="txtCodigo" runat="server" ReadOnly="true" />
        <asp:Label ID="lblDescricao" runat="server" Text="Descrição:" /> <utils:TextBoxUtils ID="txtDescricao" runat="server" MaxLength="100" Required="true" Descricao="Descrição" />
        <asp:Label ID="lblSituacao" runat="server" Text="Situação:" />
        <utils:RadioButtonListUtils ID="rbSituacao" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
          <asp:ListItem Value="1" Text="Ativo" /><asp:ListItem Value="0" Text="Inativo" />
        </utils:RadioButtonListUtils>
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="Destinatários"><ContentCollection><dx:ContentControl runat="server">
        <asp:Label ID="lblTipo" runat="server" Text="Tipo:" />
        <utils:DropDownListUtils ID="ddlTipoDestinatário" runat="server">
          <asp:ListItem Value="" Text="" /><asp:ListItem Value="D" Text="Departamento" /><asp:ListItem Value="E" Text="Escola" /><asp:ListItem Value="U" Text="Usuário" />
        </utils:DropDownListUtils>
        <asp:Label ID="lblnome" runat="server" Text="Nome:" /> <asp:TextBox ID="txtNome" runat="server" MaxLength="100" />
        <dx:ASPxButton ID="btnPesquisar" runat="server" Text="Pesquisar" OnClick="btnPesquisar_Click" />
        <dx:ASPxGridView ID="grdConsulta" runat="server" KeyFieldName="CHAVE">
          <Columns>
            <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
            <dx:GridViewDataTextColumn FieldName="TIPONOME" Caption="Tipo" />
            <dx:GridViewDataTextColumn FieldName="NOME" Caption="Nome" />
          </Columns>
        </dx:ASPxGridView>
        <dx:ASPxButton ID="btnMarcar" runat="server" Text="Marcar Todos" OnClick="btnMarcar_Click" />
        <dx:ASPxButton ID="btnDesmarcar" runat="server" Text="Desmarcar Todos" OnClick="btnDesmarcar_Click" />
        <dx:ASPxButton ID="btnAdicionar" runat="server" Text="Adicionar" OnClick="btnAdicionar_Click" />
        <dx:ASPxGridView ID="grdDestinatario" runat="server" KeyFieldName="CHAVE">
          <Columns>
            <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
            <dx:GridViewDataTextColumn FieldName="TIPONOME" Caption="Tipo" />
            <dx:GridViewDataTextColumn FieldName="NOME" Caption="Destinatário" />
          </Columns>
        </dx:ASPxGridView>
        <dx:ASPxButton ID="btnRemover" runat="server" Text="Remover" OnClick="btnRemover_Click" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
    </TabPages>
  </dx:ASPxPageControl>
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true">
    <ContentCollection><dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server" /></ContentCollection>
  </dx:ASPxPopupControl>
  <asp:Button ID="btnGeraPostBack" runat="server" OnClick="btnGeraPostBack_Click" style="display:none" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvarNovo" runat="server" Text="Salvar e Novo" OnClick="btnSalvarNovo_Click" />
  <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
  <dx:ASPxButton ID="btnHistorico" runat="server" Text="Histórico" OnClick="btnHistorico_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
