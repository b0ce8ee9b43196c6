<%@ Page Language="C#" AutoEventWireup="false" Codebehind="Login.aspx.cs" Inherits="Caltalor.Login" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>ログイン</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>ログイン</h3>
<asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label>
<table>
<tr><td>ユーザーID</td><td><asp:TextBox id="txtUserId" runat="server" MaxLength="20"></asp:TextBox></td></tr>
<tr><td>パスワード</td><td><asp:TextBox id="txtPassword" runat="server" TextMode="Password" MaxLength="20"></asp:TextBox></td></tr>
<tr><td></td><td><asp:Button id="btnLogin" runat="server" Text="ログイン"></asp:Button></td></tr>
</table>
</form>
</body>
</html>
