<%@ Page Language="C#" AutoEventWireup="true" Inherits="Escolar.WebForms.Relatorio.VisualizaRelPreCadastro" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.XtraReports.Web" TagPrefix="dx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Relatório</title></head>
<body>
<form id="form1" runat="server">
<dx:ReportToolbar ID="ReportToolbar1" runat="server" ReportViewerID="rv" />
<dx:ReportViewer ID="rv" runat="server" OnCacheReportDocument="rv_CacheReportDocument" OnRestoreReportDocumentFromCache="rv_RestoreReportDocumentFromCache" />
</form>
</body>
</html>
