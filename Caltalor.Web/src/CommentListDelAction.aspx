<%@ Page Language="C#" AutoEventWireup="false" Codebehind="CommentListDelAction.aspx.cs" Inherits="Caltalor.CommentListDelAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>コメント削除</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>コメント削除</h3>
<p><asp:Label id="lblMess" runat="server"></asp:Label></p>
<table width="100%" border="1" cellspacing="0">
<tr><th>ID</th><th>記事</th><th>投稿者</th><th>内容</th><th>状態</th><th>日付</th></tr>
<asp:Repeater id="rptObj" runat="server">
<ItemTemplate>
<tr>
<td><asp:Label id="id" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"Id") %>'></asp:Label></td>
<td><%# DataBinder.Eval(Container.DataItem,"Message_id") %></td>
<td><%# DataBinder.Eval(Container.DataItem,"Actor") %></td>
<td><%# ReplaceTags(DataBinder.Eval(Container.DataItem,"Content").ToString()) %></td>
<td><%# GetStatus(DataBinder.Eval(Container.DataItem,"Status").ToString()) %><asp:Label id="lbStatus" runat="server" Visible="False" Text='<%# DataBinder.Eval(Container.DataItem,"Status") %>'></asp:Label></td>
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
