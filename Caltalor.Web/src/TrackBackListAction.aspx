<%@ Page Language="C#" AutoEventWireup="false" Codebehind="TrackBackListAction.aspx.cs" Inherits="Caltalor.TrackBackListAction" EnableEventValidation="false" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>トラックバック一覧</title>
<script type="text/javascript">
function doPaging(n) { var f = document.forms[0]; f.action = 'TrackBackListAction.aspx?index=' + n; f.submit(); }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>トラックバック一覧</h3>
<asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label>
<table width="100%" border="1" cellspacing="0">
<tr>
<th>選択</th>
<th>ID</th>
<th>記事</th>
<th>タイトル <a href="TrackBackListAction.aspx?order_by=track_back.title&amp;order=asc">▲</a><a href="TrackBackListAction.aspx?order_by=track_back.title&amp;order=desc">▼</a></th>
<th>概要 <a href="TrackBackListAction.aspx?order_by=track_back.excerpt&amp;order=asc">▲</a><a href="TrackBackListAction.aspx?order_by=track_back.excerpt&amp;order=desc">▼</a></th>
<th>ブログ名 <a href="TrackBackListAction.aspx?order_by=track_back.blog_name&amp;order=asc">▲</a><a href="TrackBackListAction.aspx?order_by=track_back.blog_name&amp;order=desc">▼</a></th>
<th>日付 <a href="TrackBackListAction.aspx?order_by=track_back.create_date&amp;order=asc">▲</a><a href="TrackBackListAction.aspx?order_by=track_back.create_date&amp;order=desc">▼</a></th>
</tr>
<asp:Repeater id="rptObj" runat="server">
<ItemTemplate>
<tr>
<td><asp:CheckBox id="chkDeleteItem" runat="server"></asp:CheckBox></td>
<td><asp:Label id="track_back_id" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"Id") %>'></asp:Label></td>
<td><a href="<%# GetTitleLink(DataBinder.Eval(Container.DataItem,"Message_id").ToString()) %>" target="_blank"><%# DataBinder.Eval(Container.DataItem,"Message_id") %></a></td>
<td><a href="<%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem,"Url").ToString()) %>" target="_blank"><%# DataBinder.Eval(Container.DataItem,"Title") %></a></td>
<td><%# ReplaceTags(DataBinder.Eval(Container.DataItem,"Excerpt").ToString()) %></td>
<td><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem,"Blog_name").ToString()) %></td>
<td><%# DataBinder.Eval(Container.DataItem,"Create_date") %></td>
</tr>
</ItemTemplate>
</asp:Repeater>
</table>
<p><asp:Label id="lblPage" runat="server"></asp:Label></p>
<asp:Button id="btnSelect" runat="server" Text="すべて選択"></asp:Button>
<asp:Button id="btnDeselect" runat="server" Text="選択解除"></asp:Button>
<asp:Button id="btnDelete" runat="server" Text="削除"></asp:Button>
</form>
</body>
</html>
