<%@ Page Language="C#" AutoEventWireup="false" Codebehind="CategoryConfirmListAction.aspx.cs" Inherits="Caltalor.CategoryConfirmListAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>カテゴリー削除確認</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>カテゴリー削除確認</h3>
<p><asp:Label id="lblMess" runat="server"></asp:Label><br>削除したカテゴリーの記事は「未分類」（サブカテゴリーの記事は親カテゴリー）へ移ります。</p>
<table border="1" cellspacing="0" cellpadding="3">
<tr><th>カテゴリー名</th><th>記事数</th></tr>
<asp:Repeater id="rptObj" runat="server"><ItemTemplate>
<tr><td><%# DataBinder.Eval(Container.DataItem,"Name") %></td><td><%# DataBinder.Eval(Container.DataItem,"Message_count") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<asp:Button id="btnDelete" runat="server" Text="削除"></asp:Button>
<input type="button" value="戻る" onclick="location.href='CategoryListAction.aspx'">
</form>
</body>
</html>
