<%@ Page Language="C#" AutoEventWireup="true" Inherits="Configuracoes.formularios.SolicitacaoValeTransporte" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Solicitação de Vale Transporte</title><link rel="stylesheet" href="~/Library/Estilos/Escolar.css" /></head>
<body>
<form id="form1" runat="server">
<div><%= MenuPaiTitulo %> &gt; Solicitação de Vale Transporte</div>
<asp:SqlDataSource ID="sqdsGrupoEmpresas" runat="server" ProviderName="OracleClient.Stub" ConnectionString="<%$ ConnectionStrings:ConnectionStringOracleProvider %>"
  SelectCommand="SELECT IDGRUPOEMPRESA, NOMEGRUPOEMPRESA FROM GRUPOEMPRESA ORDER BY NOMEGRUPOEMPRESA" />
<asp:SqlDataSource ID="sqdsEmpresa" runat="server" ProviderName="OracleClient.Stub" ConnectionString="<%$ ConnectionStrings:ConnectionStringOracleProvider %>"
  SelectCommand="SELECT IDEMPRESA, NOMEEMPRESA FROM EMPRESAGRUPO WHERE IDGRUPOEMPRESA = :IDGRUPOEMPRESA ORDER BY NOMEEMPRESA">
  <SelectParameters><asp:ControlParameter Name="IDGRUPOEMPRESA" ControlID="cmbGrupoEmpresas" PropertyName="Value" /></SelectParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="sqdsTrajetoes" runat="server" ProviderName="OracleClient.Stub" ConnectionString="<%$ ConnectionStrings:ConnectionStringOracleProvider %>"
  SelectCommand="SELECT IDTRAJETAO, DESCRICAO FROM TRAJETAO ORDER BY DESCRICAO" />
<asp:SqlDataSource ID="sqdsLinha" runat="server" ProviderName="OracleClient.Stub" ConnectionString="<%$ ConnectionStrings:ConnectionStringOracleProvider %>"
  SelectCommand="SELECT IDLINHA, CODLINHA || ' - ' || DESCRICAO AS DESCRICAO FROM LINHA WHERE IDTRAJETAO = :IDTRAJETAO ORDER BY CODLINHA">
  <SelectParameters><asp:ControlParameter Name="IDTRAJETAO" ControlID="cmbTrajetoes" PropertyName="Value" /></SelectParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="sqdsEstacao" runat="server" ProviderName="OracleClient.Stub" ConnectionString="<%$ ConnectionStrings:ConnectionStringOracleProvider %>"
  SelectCommand="SELECT IDESTACAO, DESCRICAO FROM ESTACAO WHERE IDLINHA = :IDLINHA ORDER BY DESCRICAO">
  <SelectParameters><asp:ControlParameter Name="IDLINHA" ControlID="cmbLinhaView" PropertyName="Value" /></SelectParameters>
</asp:SqlDataSource>
<asp:SqlDataSource ID="sqdsVigencia" runat="server" ProviderName="OracleClient.Stub" ConnectionString="<%$ ConnectionStrings:ConnectionStringOracleProvider %>"
  SelectCommand="SELECT DISTINCT ANO FROM PARAMETRO WHERE IDPARAMETRO IN ('DTEMISSAOVTANTERIOR', 'DTEMISSAOVT') ORDER BY ANO" />
<asp:SqlDataSource ID="sqdsDados" runat="server" ProviderName="OracleClient.Stub" ConnectionString="<%$ ConnectionStrings:ConnectionStringOracleProvider %>" CancelSelectOnNullParameter="false"
  SelectCommand="SELECT S.IDSOLICITACAO, E.NOMEEMPRESA, T.DESCRICAO AS TRAJETAO, L.CODLINHA, ES.DESCRICAO AS ESTACAO, S.ANO, S.QUANTIDADE, S.VALOR, S.DATASOLICITACAO
    FROM SOLICITACAOVT S INNER JOIN EMPRESAGRUPO E ON E.IDGRUPOEMPRESA = S.IDGRUPOEMPRESA AND E.IDEMPRESA = S.IDEMPRESA
    INNER JOIN TRAJETAO T ON T.IDTRAJETAO = S.IDTRAJETAO INNER JOIN LINHA L ON L.IDLINHA = S.IDLINHA INNER JOIN ESTACAO ES ON ES.IDESTACAO = S.IDESTACAO
    WHERE S.IDGRUPOEMPRESA = :IDGRUPOEMPRESA AND (:IDEMPRESA IS NULL OR S.IDEMPRESA = :IDEMPRESA) AND (:ANO IS NULL OR S.ANO = :ANO)
    ORDER BY S.DATASOLICITACAO DESC">
  <SelectParameters>
    <asp:ControlParameter Name="IDGRUPOEMPRESA" ControlID="cmbGrupoEmpresas" PropertyName="Value" />
    <asp:ControlParameter Name="IDEMPRESA" ControlID="cmbEmpresa" PropertyName="Value" />
    <asp:ControlParameter Name="ANO" ControlID="cmbVigencia" PropertyName="Value" />
  </SelectParameters>
</asp:SqlDataSource>
<asp:HiddenField ID="hfSomentezSelecao" runat="server" />
<asp:HiddenField ID="hfAnoVigente" runat="server" />
<asp:HiddenField ID="hfDataEmissaoAnterior" runat="server" />
<asp:HiddenField ID="hfDataEmissaoAtual" runat="server" />
Grupo de Empresas: <dx:ASPxComboBox ID="cmbGrupoEmpresas" runat="server" ClientInstanceName="cmbGrupoEmpresas" DataSourceID="sqdsGrupoEmpresas"
  TextField="NOMEGRUPOEMPRESA" ValueField="IDGRUPOEMPRESA" onchange="window.cmbEmpresa.PerformCallback('')" />
Empresa: <dx:ASPxComboBox ID="cmbEmpresa" runat="server" ClientInstanceName="cmbEmpresa" DataSourceID="sqdsEmpresa"
  TextField="NOMEEMPRESA" ValueField="IDEMPRESA" OnCallback="cmbEmpresa_Callback" onchange="window.cmbTrajetoes.PerformCallback('')" />
Trajetão: <dx:ASPxComboBox ID="cmbTrajetoes" runat="server" ClientInstanceName="cmbTrajetoes" DataSourceID="sqdsTrajetoes"
  TextField="DESCRICAO" ValueField="IDTRAJETAO" OnCallback="cmbTrajetoes_Callback" onchange="window.cmbLinhaView.PerformCallback('')" />
Linha: <dx:ASPxComboBox ID="cmbLinhaView" runat="server" ClientInstanceName="cmbLinhaView" DataSourceID="sqdsLinha"
  TextField="DESCRICAO" ValueField="IDLINHA" OnCallback="cmbLinhaView_Callback" onchange="window.cmbEstacao.PerformCallback('')" />
Estação: <dx:ASPxComboBox ID="cmbEstacao" runat="server" ClientInstanceName="cmbEstacao" DataSourceID="sqdsEstacao"
  TextField="DESCRICAO" ValueField="IDESTACAO" OnCallback="cmbEstacao_Callback" onchange="window.cmbVigencia.PerformCallback('')" />
Vigência: <dx:ASPxComboBox ID="cmbVigencia" runat="server" ClientInstanceName="cmbVigencia" DataSourceID="sqdsVigencia"
  TextField="ANO" ValueField="ANO" OnCallback="cmbVigencia_Callback" onchange="cpCadastro.PerformCallback('VALIDA_ANO_VIGENTE')" />
<dx:ASPxCallbackPanel ID="cpCadastro" runat="server" ClientInstanceName="cpCadastro" OnCallback="cpCadastro_Callback">
  Equilíbrio: <span id="lblEquilibrio" runat="server">0,00</span> Gasto: <span id="lblGasto" runat="server">0,00</span>
</dx:ASPxCallbackPanel>
<dx:ASPxGridView ID="gvDados" runat="server" ClientInstanceName="gvDados" KeyFieldName="IDSOLICITACAO" OnDataBinding="gvDados_DataBinding">
  <Columns>
    <dx:GridViewDataTextColumn FieldName="NOMEEMPRESA" Caption="Empresa" />
    <dx:GridViewDataTextColumn FieldName="TRAJETAO" Caption="Trajetão" />
    <dx:GridViewDataTextColumn FieldName="CODLINHA" Caption="Linha" />
    <dx:GridViewDataTextColumn FieldName="ESTACAO" Caption="Estação" />
    <dx:GridViewDataTextColumn FieldName="ANO" Caption="Ano" />
    <dx:GridViewDataTextColumn FieldName="QUANTIDADE" Caption="Quantidade" />
    <dx:GridViewDataTextColumn FieldName="VALOR" Caption="Valor" />
    <dx:GridViewDataDateColumn FieldName="DATASOLICITACAO" Caption="Data" />
  </Columns>
</dx:ASPxGridView>
<script type="text/javascript">
window.onload = function () { if (window.gvDados && gvDados.cpPopup_Mensagem) alert(gvDados.cpPopup_Mensagem); };
</script>
</form>
</body>
</html>
