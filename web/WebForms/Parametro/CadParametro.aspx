<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/Library/MasterPages/Cadastro.Master" Inherits="Configuracoes.WebForms.Parametro.CadParametro" %>
<asp:Content ContentPlaceHolderID="ContentCampos" runat="server">
  <dx:ASPxPageControl ID="PaginasConfig" runat="server">
    <TabPages>
      <dx:TabPage Text="Geral"><ContentCollection><dx:ContentControl ID="ContentControl3" runat="server">
        <asp:Label ID="Label18" runat="server" Text="País Padrão:" /> <utils:DropDownListUtils ID="ddlPais" runat="server" />
        <ajax:ListSearchExtender ID="ListSearchExtender3" runat="server" TargetControlID="ddlPais" />
        <asp:Label ID="Label19" runat="server" Text="UF Padrão:" /> <utils:DropDownListUtils ID="ddlUF" runat="server" />
        <ajax:ListSearchExtender ID="ListSearchExtender1" runat="server" TargetControlID="ddlUF" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="Remessa"><ContentCollection><dx:ContentControl ID="ContentControl2" runat="server">
        <asp:Label ID="Label8" runat="server" Text="Sequência Remessa Bradesco:" /> <utils:TextBoxUtils ID="txtRemessaSequenciaBradesco" runat="server" />
        <asp:Label ID="Label1" runat="server" Text="Sequência Remessa Sicoob:" /> <utils:TextBoxUtils ID="txtRemessaSequenciaSicoob" runat="server" />
        <asp:Label ID="Label41" runat="server" Text="Sequência Remessa Itaú:" /> <utils:TextBoxUtils ID="txtRemessaSequenciaItau" runat="server" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="E-mail de Notificação"><ContentCollection><dx:ContentControl ID="ContentControl4" runat="server">
        <asp:Label ID="Label20" runat="server" Text="E-mail Remetente:" /> <utils:TextBoxUtils ID="txtEmailRemetente" runat="server" />
        <asp:Label ID="Label21" runat="server" Text="Nome Remetente:" /> <utils:TextBoxUtils ID="txtEmailNomeRemetente" runat="server" />
        <asp:Label ID="Label25" runat="server" Text="E-mail Cópia:" /> <utils:TextBoxUtils ID="txtEmailCopia" runat="server" />
        <asp:Label ID="Label22" runat="server" Text="Servidor SMTP:" /> <utils:TextBoxUtils ID="txtEmailSMTP" runat="server" />
        <asp:Label ID="Label23" runat="server" Text="Usuário:" /> <utils:TextBoxUtils ID="txtEmailUsuarioAut" runat="server" />
        <asp:Label ID="Label24" runat="server" Text="Senha:" /> <utils:TextBoxUtils ID="txtEmailSenhaAut" runat="server" TextMode="Password" />
        <asp:Label ID="Label38" runat="server" Text="Fone Contato:" /> <utils:TextBoxUtils ID="txtEmailFoneContato" runat="server" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="Pedido de VT"><ContentCollection><dx:ContentControl ID="ContentControl6" runat="server">
        <asp:Label ID="Label27" runat="server" Text="ID Layout Cartão:" /> <utils:TextBoxUtils ID="txtPedidoVTIDCartao" runat="server" />
        <asp:Label ID="Label31" runat="server" Text="E-mail Remetente:" /> <utils:TextBoxUtils ID="txtPedidoVTEmailRemetente" runat="server" />
        <asp:Label ID="Label32" runat="server" Text="Nome Remetente:" /> <utils:TextBoxUtils ID="txtPedidoVTNomeRemetente" runat="server" />
        <asp:Label ID="Label33" runat="server" Text="E-mail Cópia:" /> <utils:TextBoxUtils ID="txtPedidoVTEmailCopia" runat="server" />
        <asp:Label ID="Label34" runat="server" Text="Servidor SMTP:" /> <utils:TextBoxUtils ID="txtPedidoVTEmailSMTP" runat="server" />
        <asp:Label ID="Label35" runat="server" Text="Usuário:" /> <utils:TextBoxUtils ID="txtPedidoVTEmailUsuarioAut" runat="server" />
        <asp:Label ID="Label36" runat="server" Text="Senha:" /> <utils:TextBoxUtils ID="txtPedidoVTSenhaAut" runat="server" TextMode="Password" />
        <asp:Label ID="Label37" runat="server" Text="Fone Contato:" /> <utils:TextBoxUtils ID="txtPedidoVTEmailFoneContato" runat="server" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="PDV"><ContentCollection><dx:ContentControl ID="ContentControl5" runat="server">
        <asp:Label ID="Label26" runat="server" Text="Códigos PDV Terminal:" /> <utils:TextBoxUtils ID="txtListaCodPDVTerminal" runat="server" />
        <asp:Label ID="Label28" runat="server" Text="Códigos PDV MTU:" /> <utils:TextBoxUtils ID="txtListaCodPDVMTU" runat="server" />
        <asp:Label ID="Label39" runat="server" Text="Códigos PDV MTU Móvel:" /> <utils:TextBoxUtils ID="txtListaCodPDVMTUMovel" runat="server" />
        <asp:Label ID="Label40" runat="server" Text="Códigos PDV MTU Fácil:" /> <utils:TextBoxUtils ID="txtListaCodPDVMTUFacil" runat="server" />
        <asp:Label ID="Label42" runat="server" Text="Códigos PDV Rede de Venda:" /> <utils:TextBoxUtils ID="txtListaCodPDVRedeVenda" runat="server" />
        <asp:Label ID="Label29" runat="server" Text="Rel. Disp. Financeira - Data Mínima de Emissão:" /> <utils:TextBoxUtils ID="txtRelDispFinancDataMinEmissao" runat="server" Formato="Data" />
        <ajax:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="txtRelDispFinancDataMinEmissao" Format="dd/MM/yyyy" />
        <asp:Label ID="Label30" runat="server" Text="Rel. Disp. Financeira - Saldo Inicial PDV Parceiro:" /> <utils:TextBoxUtils ID="txtRelDispFinancSaldoIniPDVParceiro" runat="server" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="Relatório de Vendas"><ContentCollection><dx:ContentControl ID="ContentControl1" runat="server">
        <asp:Label ID="Label2" runat="server" Text="Códigos de Local com Desconto:" /> <utils:TextBoxUtils ID="txtRelVendaPDVCodLocDesc" runat="server" />
        <asp:Label ID="Label3" runat="server" Text="% Projeção de Crescimento:" /> <utils:TextBoxUtils ID="txtRelVendaPDVPercProjecaoCrescimento" runat="server" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
      <dx:TabPage Text="CNAB400 ITG"><ContentCollection><dx:ContentControl ID="ContentControl7" runat="server">
        <asp:Label ID="Label4" runat="server" Text="Códigos de Local Layout 1:" /> <utils:TextBoxUtils ID="txtListaCodLocItgLayout1" runat="server" />
        <asp:Label ID="Label5" runat="server" Text="Sequência Remessa:" /> <utils:TextBoxUtils ID="txtSeqRemessaCNAB400ITG" runat="server" />
        <asp:Label ID="Label6" runat="server" Text="Data/Hora Última Remessa:" /> <utils:TextBoxUtils ID="txtDataHoraUltRemessaCNAB400ITG" runat="server" />
        <asp:Label ID="Label7" runat="server" Text="Código do Banco:" /> <utils:TextBoxUtils ID="txtCodBancoRemessaCNAB400ITG" runat="server" />
      </dx:ContentControl></ContentCollection></dx:TabPage>
    </TabPages>
  </dx:ASPxPageControl>
</asp:Content>
<asp:Content ContentPlaceHolderID="ContentToolBar" runat="server">
  <dx:ASPxButton ID="btnSalvarFechar" runat="server" Text="Salvar e Fechar" OnClick="btnSalvarFechar_Click" />
  <dx:ASPxButton ID="btnFechar" runat="server" Text="Fechar" OnClick="btnFechar_Click" CausesValidation="false" />
</asp:Content>
