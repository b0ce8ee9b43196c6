<%@ Page Language="C#" AutoEventWireup="false" Codebehind="CategoryEditAction.aspx.cs" Inherits="Caltalor.CategoryEditAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>カテゴリー編集</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>カテゴリー編集</h3>
<asp:Label id="lblError" runat="server" ForeColor="Red"></asp:Label>
<input type="hidden" id="hParent" runat="server">
<input type="hidden" id="hValue" runat="server">
<input type="hidden" id="hAction" runat="server">
<table>
<tr><td>カテゴリー名</td><td><asp:TextBox id="txtName" runat="server"></asp:TextBox></td></tr>
<tr><td></td><td><asp:Button id="btnSubmit" runat="server" Text="登録"></asp:Button>
<input type="button" value="戻る" onclick="location.href='CategoryListAction.aspx'"></td></tr>
</table>
</form>
</body>
</html>
