<%@ Page Language="C#" AutoEventWireup="false" Codebehind="SubCategoryEditConfirmAction.aspx.cs" Inherits="Caltalor.SubCategoryEditConfirmAction1" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>サブカテゴリー移動確認</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>サブカテゴリー移動確認</h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<input type="hidden" id="hSubcategory_id" runat="server">
<table>
<tr><td>サブカテゴリー名</td><td><asp:Label id="lbSubcategory_name" runat="server"></asp:Label></td></tr>
<tr><td>移動先カテゴリー</td><td><asp:DropDownList id="ddlCategory" runat="server"></asp:DropDownList></td></tr>
<tr><td></td><td><asp:Button id="btnSubmit" runat="server" Text="登録"></asp:Button>
<input type="button" id="btnBack" runat="server" value="戻る" onclick="history.back()"></td></tr>
</table>
</form>
</body>
</html>
