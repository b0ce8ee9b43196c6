<%@ Page Language="C#" AutoEventWireup="false" Codebehind="TrackBackConfirmListAction.aspx.cs" Inherits="Caltalor.TrackBackConfirmListAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>トラックバック削除</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>トラックバック削除</h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<table width="100%" border="1" cellspacing="0">
<tr><th>No.</th><th>削除</th><th>記事</th><th>タイトル</th><th>概要</th><th>ブログ名</th><th>日付</th></tr>
<asp:Repeater id="rptObj" runat="server">
<ItemTemplate>
<tr>
<td><asp:Label id="index" runat="server"></asp:Label></td>
<td><asp:CheckBox id="chkDeleteItem" runat="server"></asp:CheckBox></td>
<td><%# DataBinder.Eval(Container.DataItem,"Message_id") %></td>
<td><%# ReplaceDelTags(DataBinder.Eval(Container.DataItem,"Title").ToString()) %></td>
<td><%# ReplaceDelTags(DataBinder.Eval(Container.DataItem,"Excerpt").ToString()) %></td>
<td><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem,"Blog_name").ToString()) %></td>
<td><%# DataBinder.Eval(Container.DataItem,"Create_date") %></td>
</tr>
</ItemTemplate>
</asp:Repeater>
</table>
<asp:Button id="btnDelete" runat="server" Text="削除する"></asp:Button>
<asp:Button id="btnBack" runat="server" Text="戻る"></asp:Button>
</form>
</body>
</html>
