<%@ Application Inherits="Escolar.Global" Language="C#" %>
