<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Configuracoes.WebForms.EscLocal.CadEscLocal" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <dx:ASPxPageControl ID="ASPxPageControl1" runat="server">
    <TabPages>
      <dx:TabPage Text="Informações Gerais"><ContentCollection><dx:ContentControl ID="ContentControl1" runat="server">
        <p><asp:Label ID="Label6" runat="server" Text="Código:" /> <utils:TextBoxUtils ID="txtIDIntegracao" runat="server" Campo="IDINTEGRACAO" Required="true" Descricao="Código" MaxLength="20" /></p>
        <p><asp:Label ID="lbNomeRSocial" runat="server" Text="Razão Social:" /> <utils:TextBoxUtils ID="txtNomeRSocial" runat="server" Campo="NOMEPESSOA" Required="true" Descricao="Razão Social" MaxLength="200" /></p>
        <p><asp:Label ID="Label19" runat="server" Text="Nome Fantasia:" /> <utils:TextBoxUtils ID="txtNomeFantasia" runat="server" Campo="NOMEFANTASIA" Required="true" Descricao="Nome Fantasia" MaxLength="200" /></p>
        <p><asp:Label ID="Label21" runat="server" Text="CNPJ:" /> <utils:TextBoxUtils ID="txtCNPJ" runat="server" Campo="CNPJ" Descricao="CNPJ" MaxLength="18" /></p>
        <p><asp:Label ID="Label1" runat="server" Text="Código INEP:" /> <utils:TextBoxUtils ID="TxtCodINEP" runat="server" Campo="IDINEP" Descricao="Código INEP" MaxLength="20" /></p>
        <p><asp:Label ID="Label2" runat="server" Text="Esfera:" /> <utils:RadioButtonListUtils ID="rbEsfera" runat="server" Campo="ESFERA" Required="true" Descricao="Esfera" RepeatDirection="Horizontal" RepeatLayout="Flow" /></p>
        <p><asp:Label ID="Label3" runat="server" Text="Nome do Contato:" /> <utils:TextBoxUtils ID="txtNomeContato" runat="server" Campo="NOMECONTATO" Descricao="Nome do Contato" MaxLength="100" /></p>
        <p><asp:Label ID="Label5" runat="server" Text="Departamento do Contato:" /> <utils:TextBoxUtils ID="txtDepartamentoContato" runat="server" Campo="DEPARTAMENTOCONTATO" Descricao="Departamento do Contato" MaxLength="100" /></p>
        <p><asp:Label ID="Label4" runat="server" Text="Observação:" /> <utils:TextBoxUtils ID="txtObservacao" runat="server" Campo="OBSERVACAO" Descricao="Observação" MaxLength="1000" /></p>
        <p><asp:Label ID="Label10" runat="server" Text="Situação:" />
          <utils:RadioButtonListUtils ID="rbSituacao" runat="server" Campo="SITUACAO" Required="true" Descricao="Situação" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Text="Ativo" Value="1" Selected="True" /><asp:ListItem Text="Inativo" Value="0" />
          </utils:RadioButtonListUtils></p>
        <p><asp:Label ID="Label8" runat="server" Text="Habilita Pré-Cadastro de Alunos:" />
          <utils:RadioButtonListUtils ID="rbHabPreCadastro" runat="server" Campo="HABPRECADASTROALUNO" Required="true" Descricao="Habilita Pré-Cadastro de Alunos" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Text="Sim" Value="1" /><asp:ListItem Text="Não" Value="0" Selected="True" />
          </utils:RadioButtonListUtils></p>
        <p><asp:Label ID="Label7" runat="server" Text="Atualizar Dados no Próximo Login:" />
          <utils:RadioButtonListUtils ID="rbAttDadosPrxLogin" runat="server" Campo="ATTDADOSPRXLOGIN" Required="true" Descricao="Atualizar Dados no Próximo Login" RepeatDirection="Horizontal" RepeatLayout="Flow">
            <asp:ListItem Text="Sim" Value="1" /><asp:ListItem Text="Não" Value="0" Selected="True" />
          </utils:RadioButtonListUtils></p>
        <p><asp:Label ID="Label22" runat="server" Text="Ano Letivo Vigente:" /> <utils:TextBoxUtils ID="txtAnoLetivoVigente" runat="server" Campo="ANOLETIVOVIGENTE" Required="true" Descricao="Ano Letivo Vigente" Formato="Inteiro" MaxLength="4" /></p>
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="Endereços"><ContentCollection><dx:ContentControl ID="ContentControl2" runat="server">
        <dx:ASPxGridView ID="grdEndereco" runat="server" KeyFieldName="IDPESSOAENDERECO">
          <Columns>
            <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
            <dx:GridViewDataTextColumn FieldName="DESCTIPO" Caption="Tipo" />
            <dx:GridViewDataTextColumn FieldName="LOGRADOURO" Caption="Logradouro" />
            <dx:GridViewDataTextColumn FieldName="NUMERO" Caption="Número" />
            <dx:GridViewDataTextColumn FieldName="BAIRRO" Caption="Bairro" />
            <dx:GridViewDataTextColumn FieldName="NOMEMUNICIPIO" Caption="Município" />
            <dx:GridViewDataTextColumn FieldName="UF" Caption="UF" />
            <dx:GridViewDataTextColumn FieldName="CEP" Caption="CEP" />
          </Columns>
        </dx:ASPxGridView>
        <dx:ASPxButton ID="btnIncluirEnd" runat="server" Text="Incluir" OnClick="btnIncluirEnd_Click" />
        <dx:ASPxButton ID="btnAlterarEnd" runat="server" Text="Alterar" OnClick="btnAlterarEnd_Click" />
        <dx:ASPxButton ID="btnExcluirEnd" runat="server" Text="Excluir" OnClick="btnExcluirEnd_Click" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="Telefones"><ContentCollection><dx:ContentControl ID="ContentControl3" runat="server">
        <dx:ASPxGridView ID="grdTelefone" runat="server" KeyFieldName="IDPESSOATELEFONE">
          <Columns>
            <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
            <dx:GridViewDataTextColumn FieldName="DESCTIPO" Caption="Tipo" />
            <dx:GridViewDataTextColumn FieldName="TELEFONE" Caption="Telefone" />
            <dx:GridViewDataTextColumn FieldName="DESCENDERECO" Caption="Endereço" />
          </Columns>
        </dx:ASPxGridView>
        <dx:ASPxButton ID="btnIncluirTel" runat="server" Text="Incluir" OnClick="btnIncluirTel_Click" />
        <dx:ASPxButton ID="btnAlterarTel" runat="server" Text="Alterar" OnClick="btnAlterarTel_Click" />
        <dx:ASPxButton ID="btnExcluirTel" runat="server" Text="Excluir" OnClick="btnExcluirTel_Click" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="Emails/Home-Page"><ContentCollection><dx:ContentControl ID="ContentControl4" runat="server">
        <dx:ASPxGridView ID="grdEnderecoEletronico" runat="server" KeyFieldName="IDPESSOAENDERECOELETRONICO">
          <Columns>
            <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
            <dx:GridViewDataTextColumn FieldName="DESCTIPO" Caption="Tipo" />
            <dx:GridViewDataTextColumn FieldName="DESCRICAO" Caption="Endereço Eletrônico" />
          </Columns>
        </dx:ASPxGridView>
        <dx:ASPxButton ID="btnIncluirEndElet" runat="server" Text="Incluir" OnClick="btnIncluirEndElet_Click" />
        <dx:ASPxButton ID="btnAlterarEndElet" runat="server" Text="Alterar" OnClick="btnAltEndElet_Click" />
        <dx:ASPxButton ID="btnExcluirEndElet" runat="server" Text="Excluir" OnClick="btnExcluirEndElet_Click" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
    </TabPages>
  </dx:ASPxPageControl>
  <asp:Button ID="btnGeraPostBack" runat="server" OnClick="btnGeraPostBack_Click" style="display:none" />
  <dx:ASPxPopupControl ID="popUp" runat="server" ClientInstanceName="popUp" Modal="true" />
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvarNovo" runat="server" Text="Salvar e Novo" OnClick="btnSalvarNovo_Click" />
  <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
  <dx:ASPxButton ID="btnHistorico" runat="server" Text="Histórico" OnClick="btnHistorico_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" />
</asp:Content>
