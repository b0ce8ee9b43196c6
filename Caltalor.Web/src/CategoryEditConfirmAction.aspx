<%@ Page Language="C#" AutoEventWireup="false" Codebehind="CategoryEditConfirmAction.aspx.cs" Inherits="Caltalor.CategoryEditConfirmAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>カテゴリー登録確認</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>カテゴリー登録確認</h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<input type="hidden" id="hParent" runat="server">
<input type="hidden" id="hValue" runat="server">
<input type="hidden" id="hAction" runat="server">
<table>
<tr><td>カテゴリー名</td><td><asp:TextBox id="txtName" runat="server"></asp:TextBox></td></tr>
<tr><td></td><td><asp:Button id="btnSave" runat="server" Text="登録"></asp:Button>
<input type="button" id="btnBack" runat="server" value="戻る" onclick="history.back()"></td></tr>
</table>
</form>
</body>
</html>
