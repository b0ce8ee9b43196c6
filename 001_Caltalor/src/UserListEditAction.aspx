<%@ Page Language="C#" AutoEventWireup="false" Codebehind="UserListEditAction.aspx.cs" Inherits="Caltalor.UserListEditAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>ユーザー編集</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>ユーザー編集</h3>
<asp:Label id="lbMess" runat="server" ForeColor="Red"></asp:Label>
<table>
<tr><td>ユーザーID</td><td><asp:TextBox id="txtUserName" runat="server" MaxLength="20"></asp:TextBox></td></tr>
<tr><td>パスワード</td><td><asp:TextBox id="txtPassWord" runat="server" TextMode="Password" MaxLength="20"></asp:TextBox>（変更しない場合は空欄）</td></tr>
<tr><td>メールアドレス</td><td><asp:TextBox id="txtEmail" runat="server" MaxLength="100"></asp:TextBox></td></tr>
<tr><td>説明</td><td><asp:TextBox id="txtDesc" runat="server" MaxLength="100"></asp:TextBox></td></tr>
</table>
<asp:Button id="btnConfirm" runat="server" Text="確認"></asp:Button>
</form>
</body>
</html>
