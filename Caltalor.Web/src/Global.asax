<%@ Application Codebehind="Global.asax.cs" Inherits="Caltalor.Global" %>
