<%@ Page Language="C#" AutoEventWireup="false" Codebehind="MessageConfirmListAction.aspx.cs" Inherits="Caltalor.MessageConfirmListAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>記事の削除</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>記事の削除</h3>
<p><asp:Label id="lblTitle" runat="server"></asp:Label></p>
<input type="hidden" id="hdCategoryID" runat="server">
<input type="hidden" id="hdSearchStr" runat="server">
<table border="1" cellspacing="0" cellpadding="2" width="100%">
<tr><th>件名</th><th>内容</th><th>状態</th><th>日付</th></tr>
<asp:Repeater id="rptObj" runat="server"><ItemTemplate>
<tr><td><%# DataBinder.Eval(Container.DataItem,"Title") %></td>
<td><%# ReplaceDelTags(DataBinder.Eval(Container.DataItem,"Content").ToString()) %></td>
<td><%# TranlateDraftFlag(DataBinder.Eval(Container.DataItem,"Draft_flag").ToString()) %></td>
<td><%# DataBinder.Eval(Container.DataItem,"Kizi_date") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p><asp:Button id="btnDelete" runat="server" Text="削除"></asp:Button> <asp:Button id="btnBack" runat="server" Text="戻る"></asp:Button></p>
</form>
</body>
</html>
