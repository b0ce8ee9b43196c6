<%@ Page Language="C#" AutoEventWireup="false" Codebehind="UserDelConfirmAction.aspx.cs" Inherits="Caltalor.UserDelConfirmAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>ユーザー削除確認</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>ユーザー削除確認</h3>
<p><asp:Label id="lblMess" runat="server"></asp:Label></p>
<table width="100%" border="1" cellspacing="0">
<tr><th>ID</th><th>ユーザーID</th><th>メールアドレス</th><th>説明</th></tr>
<asp:Repeater id="rptObj" runat="server">
<ItemTemplate>
<tr><td><asp:Label id="lbUserid" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"Id") %>'></asp:Label></td><td><%# DataBinder.Eval(Container.DataItem,"User_id") %></td><td><%# Server.HtmlEncode(DataBinder.Eval(Container.DataItem,"Mail").ToString()) %></td><td><%# DataBinder.Eval(Container.DataItem,"Description") %></td></tr>
</ItemTemplate>
</asp:Repeater>
</table>
<p><asp:Label id="lblGuide" runat="server" ForeColor="Red"></asp:Label></p>
<asp:Button id="btnDelete" runat="server" Text="削除"></asp:Button>
<asp:Button id="btnBack" runat="server" Text="戻る"></asp:Button>
</form>
</body>
</html>
