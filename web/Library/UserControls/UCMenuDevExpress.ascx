<%@ Control Language="C#" AutoEventWireup="true" Inherits="Escolar.Library.UserControls.UCMenuDevExpress" %>
<dx:ASPxMenu ID="ASPxMenu1" runat="server" OnItemClick="ASPxMenu1_ItemClick" />
