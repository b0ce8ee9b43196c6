<%@ Page Language="C#" AutoEventWireup="false" Codebehind="CommentListAction.aspx.cs" Inherits="Caltalor.CommentListAction" EnableEventValidation="false" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>コメント一覧</title>
<script type="text/javascript">
function doPaging(n) { var f = document.forms[0]; f.action = 'CommentListAction.aspx?index=' + n; f.submit(); }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>コメント一覧</h3>
<asp:Label id="lblMess" runat="server" ForeColor="Red"></asp:Label>
<table width="100%" border="1" cellspacing="0">
<tr>
<th>選択</th>
<th>ID</th>
<th>記事</th>
<th>投稿者 <a href="CommentListAction.aspx?order_by=comment.actor&amp;order=asc">▲</a><a href="CommentListAction.aspx?order_by=comment.actor&amp;order=desc">▼</a></th>
<th>内容 <a href="CommentListAction.aspx?order_by=comment.content&amp;order=asc">▲</a><a href="CommentListAction.aspx?order_by=comment.content&amp;order=desc">▼</a></th>
<th>状態 <a href="CommentListAction.aspx?order_by=comment.status&amp;order=asc">▲</a><a href="CommentListAction.aspx?order_by=comment.status&amp;order=desc">▼</a></th>
<th>日付 <a href="CommentListAction.aspx?order_by=comment.create_date&amp;order=asc">▲</a><a href="CommentListAction.aspx?order_by=comment.create_date&amp;order=desc">▼</a></th>
</tr>
<asp:Repeater id="rptObj" runat="server">
<ItemTemplate>
<tr>
<td><asp:CheckBox id="chkId" runat="server"></asp:CheckBox></td>
<td><asp:Label id="id" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"Id") %>'></asp:Label></td>
<td><a href="Home.aspx?eid=<%# DataBinder.Eval(Container.DataItem,"Message_id") %>#comments" target="_blank"><%# DataBinder.Eval(Container.DataItem,"Message_id") %></a></td>
<td><%# DataBinder.Eval(Container.DataItem,"Actor") %></td>
<td><%# ReplaceTags(DataBinder.Eval(Container.DataItem,"Content").ToString()) %></td>
<td><%# GetStatus(DataBinder.Eval(Container.DataItem,"Status").ToString()) %></td>
<td><%# DataBinder.Eval(Container.DataItem,"Create_date") %></td>
</tr>
</ItemTemplate>
</asp:Repeater>
</table>
<p><asp:Label id="lblPage" runat="server"></asp:Label></p>
<p><a href="CommentListAction.aspx?reset=true">並び順を戻す</a></p>
<asp:Button id="btnCheckAll" runat="server" Text="すべて選択"></asp:Button>
<asp:Button id="btnRemoveAll" runat="server" Text="選択解除"></asp:Button>
<asp:Button id="btnChange" runat="server" Text="公開／非公開の切替"></asp:Button>
<asp:Button id="btnDeleteComment" runat="server" Text="削除"></asp:Button>
</form>
</body>
</html>
