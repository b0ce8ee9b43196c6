<%@ Page Language="C#" AutoEventWireup="false" Codebehind="Top.aspx.cs" Inherits="Caltalor.Top" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>管理画面</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h2><asp:Literal id="literal" runat="server"></asp:Literal></h2>
<h3>最新の記事</h3>
<table width="100%"><asp:Repeater id="repeater" runat="server"><ItemTemplate><tr><%# DataBinder.Eval(Container.DataItem,"id") %><%# DataBinder.Eval(Container.DataItem,"update_date") %></tr></ItemTemplate></asp:Repeater></table>
<h3>最新のコメント</h3>
<table width="100%"><asp:Repeater id="repeater2" runat="server"><ItemTemplate><tr><%# DataBinder.Eval(Container.DataItem,"id") %><%# DataBinder.Eval(Container.DataItem,"update_date") %></tr></ItemTemplate></asp:Repeater></table>
<h3>最新のトラックバック</h3>
<table width="100%"><asp:Repeater id="repeater3" runat="server"><ItemTemplate><tr><%# DataBinder.Eval(Container.DataItem,"id") %><%# DataBinder.Eval(Container.DataItem,"update_date") %></tr></ItemTemplate></asp:Repeater></table>
</form>
</body>
</html>
