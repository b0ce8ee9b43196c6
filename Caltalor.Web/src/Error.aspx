<%@ Page Language="C#" AutoEventWireup="false" Codebehind="Error.aspx.cs" Inherits="Caltalor.Error" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>エラー</title>
</head>
<body>
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>エラー</h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
</body>
</html>
