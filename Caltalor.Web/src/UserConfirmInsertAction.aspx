<%@ Page Language="C#" AutoEventWireup="false" Codebehind="UserConfirmInsertAction.aspx.cs" Inherits="Caltalor.UserConfirmInsertAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>ユーザー登録確認</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>ユーザー登録確認</h3>
<p><asp:Label id="lblMess" runat="server"></asp:Label></p>
<table>
<tr><td>ユーザーID</td><td><asp:TextBox id="txtUserName" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td>パスワード</td><td><asp:TextBox id="txtPassWord" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td>メールアドレス</td><td><asp:TextBox id="txtEmail" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td>説明</td><td><asp:TextBox id="txtDesc" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
</table>
<asp:Button id="btnDoInsert" runat="server" Text="登録"></asp:Button>
<asp:Button id="btnBack" runat="server" Text="戻る" OnClientClick="history.back();return false;"></asp:Button>
</form>
</body>
</html>
