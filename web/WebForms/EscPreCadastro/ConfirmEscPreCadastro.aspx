<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Escolar.WebForms.EscPreCadastro.ConfirmEscPreCadastro" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <p><asp:Label ID="lblCodigoProtocolo" runat="server" Text="Código do Protocolo:" /> <utils:TextBoxUtils ID="txtProtocolo" runat="server" MaxLength="10" Descricao="Código do Protocolo" />
     <dx:ASPxButton ID="btnExibir" runat="server" Text="Exibir" OnClick="btnExibir_Click" /></p>
  <asp:Panel ID="pnlPreCadastro" runat="server" Visible="false">
    <p><asp:Label ID="lblPasso1" runat="server" Text="Confira e corrija os dados do pré-cadastro" /></p>
    <p><asp:Label ID="lblInstituicao" runat="server" Text="Instituição de Ensino:" /> <utils:TextBoxUtils ID="txtInstituicao" runat="server" ReadOnly="true" /></p>
    <h3><asp:Label ID="Label3" runat="server" Text="Aluno" /></h3>
    <p><asp:Label ID="lblNome" runat="server" Text="Nome:" /> <utils:TextBoxUtils ID="txtNome" runat="server" MaxLength="200" Descricao="Nome" />
       <asp:Label ID="lblSexo" runat="server" Text="Sexo:" />
       <utils:RadioButtonListUtils ID="rbSexo" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" Descricao="Sexo">
         <asp:ListItem Value="M" Text="Masculino" /><asp:ListItem Value="F" Text="Feminino" />
       </utils:RadioButtonListUtils>
       <asp:Label ID="lblDataNasc" runat="server" Text="Data de Nascimento:" /> <utils:TextBoxUtils ID="txtDataNasc" runat="server" MaxLength="10" Formato="Data" Descricao="Data de Nascimento" /></p>
    <p><asp:Label ID="Label18" runat="server" Text="RG:" /> <utils:TextBoxUtils ID="txtRGNumero" runat="server" MaxLength="20" Descricao="RG" />
       <asp:Label ID="Label20" runat="server" Text="Órgão Emissor:" />
       <utils:DropDownListUtils ID="ddlRGOrgao" runat="server" Descricao="Órgão Emissor do RG">
         <asp:ListItem Value="" Text="" /><asp:ListItem Value="1" Text="SSP" /><asp:ListItem Value="2" Text="SJ" /><asp:ListItem Value="3" Text="OUTROS" />
       </utils:DropDownListUtils>
       <asp:Label ID="Label19" runat="server" Text="UF:" /> <utils:TextBoxUtils ID="txtRGUF" runat="server" MaxLength="2" Descricao="UF do RG" />
       <asp:Label ID="Label5" runat="server" Text="CPF:" /> <utils:TextBoxUtils ID="txtCPF" runat="server" MaxLength="14" Formato="CPF" Descricao="CPF" /></p>
    <p><asp:Label ID="Label1" runat="server" Text="Certidão de Nascimento:" /> <utils:TextBoxUtils ID="txtCertidaoNascimento" runat="server" MaxLength="50" Descricao="Certidão de Nascimento" /></p>
    <p><asp:Label ID="lblNomeMae" runat="server" Text="Nome da Mãe:" /> <utils:TextBoxUtils ID="txtNomeMae" runat="server" MaxLength="200" Descricao="Nome da Mãe" />
       <asp:Label ID="Label7" runat="server" Text="RG da Mãe:" /> <utils:TextBoxUtils ID="txtRgMaeNumero" runat="server" MaxLength="20" Descricao="RG da Mãe" />
       <asp:Label ID="Label9" runat="server" Text="Órgão Emissor:" />
       <utils:DropDownListUtils ID="ddlRGMaeOrgao" runat="server" Descricao="Órgão Emissor do RG da Mãe">
         <asp:ListItem Value="" Text="" /><asp:ListItem Value="1" Text="SSP" /><asp:ListItem Value="2" Text="SJ" /><asp:ListItem Value="3" Text="OUTROS" />
       </utils:DropDownListUtils>
       <asp:Label ID="Label8" runat="server" Text="UF:" /> <utils:TextBoxUtils ID="txtRgMaeUf" runat="server" MaxLength="2" Descricao="UF do RG da Mãe" /></p>
    <p><asp:Label ID="Label10" runat="server" Text="Nome do Pai:" /> <utils:TextBoxUtils ID="txtNomePai" runat="server" MaxLength="200" Descricao="Nome do Pai" /></p>
    <p><asp:Label ID="Label17" runat="server" Text="Responsável:" /> <utils:TextBoxUtils ID="txtNomeResp" runat="server" MaxLength="200" Descricao="Nome do Responsável" />
       <asp:Label ID="Label14" runat="server" Text="RG do Responsável:" /> <utils:TextBoxUtils ID="txtRGRespNumero" runat="server" MaxLength="20" Descricao="RG do Responsável" />
       <asp:Label ID="Label16" runat="server" Text="Órgão Emissor:" />
       <utils:DropDownListUtils ID="ddlRGRespOrgao" runat="server" Descricao="Órgão Emissor do RG do Responsável">
         <asp:ListItem Value="" Text="" /><asp:ListItem Value="1" Text="SSP" /><asp:ListItem Value="2" Text="SJ" /><asp:ListItem Value="3" Text="OUTROS" />
       </utils:DropDownListUtils>
       <asp:Label ID="Label15" runat="server" Text="UF:" /> <utils:TextBoxUtils ID="txtRGRespUF" runat="server" MaxLength="2" Descricao="UF do RG do Responsável" />
       <asp:Label ID="Label2" runat="server" Text="CPF do Responsável:" /> <utils:TextBoxUtils ID="txtCpfResponsavel" runat="server" MaxLength="14" Formato="CPF" Descricao="CPF do Responsável" /></p>
    <h3><asp:Label ID="Label6" runat="server" Text="Endereço" /></h3>
    <p><asp:Label ID="lblMunicipio" runat="server" Text="Município:" /> <utils:DropDownListUtils ID="ddlMunicipio" runat="server" Descricao="Município" />
       <asp:Label ID="lblLogradouro" runat="server" Text="Logradouro:" /> <utils:TextBoxUtils ID="txtLogradouro" runat="server" MaxLength="200" Descricao="Logradouro" />
       <asp:Label ID="lblNumero" runat="server" Text="Número:" /> <utils:TextBoxUtils ID="txtNumero" runat="server" MaxLength="20" Descricao="Número" /></p>
    <p><asp:Label ID="lblBairro" runat="server" Text="Bairro:" /> <utils:TextBoxUtils ID="txtBairro" runat="server" MaxLength="100" Descricao="Bairro" />
       <asp:Label ID="lblComplemento" runat="server" Text="Complemento:" /> <utils:TextBoxUtils ID="txtComplemento" runat="server" MaxLength="100" Descricao="Complemento" />
       <asp:Label ID="lblCEP" runat="server" Text="CEP:" /> <utils:TextBoxUtils ID="txtCEP" runat="server" MaxLength="9" Formato="CEP" Descricao="CEP" /></p>
    <h3><asp:Label ID="Label21" runat="server" Text="Contato" /></h3>
    <p><asp:Label ID="lblFone1" runat="server" Text="Telefone 1:" /> <utils:TextBoxUtils ID="txtFone1" runat="server" MaxLength="15" Formato="Telefone" Descricao="Telefone 1" />
       <asp:Label ID="lblFone2" runat="server" Text="Telefone 2:" /> <utils:TextBoxUtils ID="txtFone2" runat="server" MaxLength="15" Formato="Telefone" Descricao="Telefone 2" />
       <asp:Label ID="Label22" runat="server" Text="E-mail:" /> <utils:TextBoxUtils ID="txtEmail" runat="server" MaxLength="200" Descricao="E-mail" /></p>
  </asp:Panel>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnConfirmar" runat="server" Text="Confirmar" Enabled="false" OnClick="btnConfirmar_Click" />
  <dx:ASPxButton ID="btnCancelar" runat="server" Text="Cancelar" Enabled="false" OnClick="btnCancelar_Click" />
</asp:Content>
