<%@ Page Language="C#" AutoEventWireup="true" Inherits="Escolar.WebForms.Relatorio.VisualizaRelPreCadastroWeb" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.XtraReports.Web" TagPrefix="dx" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Relatório</title></head>
<body>
<form id="form1" runat="server">
<dx:ASPxWebDocumentViewer ID="DV" runat="server" />
</form>
</body>
</html>
