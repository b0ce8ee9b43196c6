<%@ Page Language="C#" AutoEventWireup="false" Codebehind="UserListAction.aspx.cs" Inherits="Caltalor.UserListAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>ユーザー一覧</title>
<script type="text/javascript">
function doPaging(n) { var f = document.forms[0]; f.action = 'UserListAction.aspx?index=' + n; f.submit(); }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>ユーザー一覧</h3>
<asp:Label id="Label1" runat="server" ForeColor="Red"></asp:Label>
<table width="100%" border="1" cellspacing="0">
<tr>
<th>選択</th>
<th>ID</th>
<th>ユーザーID <a href="UserListAction.aspx?order_by=user_id&amp;order=asc">▲</a><a href="UserListAction.aspx?order_by=user_id&amp;order=desc">▼</a></th>
<th>メールアドレス <a href="UserListAction.aspx?order_by=mail&amp;order=asc">▲</a><a href="UserListAction.aspx?order_by=mail&amp;order=desc">▼</a></th>
<th>説明 <a href="UserListAction.aspx?order_by=description&amp;order=asc">▲</a><a href="UserListAction.aspx?order_by=description&amp;order=desc">▼</a></th>
</tr>
<asp:Repeater id="rptObj" runat="server">
<ItemTemplate>
<tr><td><asp:CheckBox id="Checkbox1" runat="server"></asp:CheckBox></td><td><asp:Label id="id" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"Id") %>'></asp:Label></td><td><%# DataBinder.Eval(Container.DataItem,"User_id") %></td><td><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem,"Mail").ToString()) %></td><td><%# DataBinder.Eval(Container.DataItem,"Description") %></td></tr>
</ItemTemplate>
</asp:Repeater>
</table>
<p><asp:Label id="lblPage" runat="server"></asp:Label></p>
<p><asp:Label id="lblGuide" runat="server" ForeColor="Red"></asp:Label></p>
<asp:Button id="btnNewUser" runat="server" Text="新規登録"></asp:Button>
<asp:Button id="btnEdit" runat="server" Text="編集"></asp:Button>
<asp:Button id="btnDelete" runat="server" Text="削除"></asp:Button>
</form>
</body>
</html>
