<%@ Page Language="C#" AutoEventWireup="false" Codebehind="SubCategoryEditAction.aspx.cs" Inherits="Caltalor.SubCategoryEditAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>サブカテゴリー移動</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>サブカテゴリー移動</h3>
<input type="hidden" id="hCategory_name" runat="server">
<input type="hidden" id="hSubcategory_name" runat="server">
<table>
<tr><td>サブカテゴリー名</td><td><asp:Label id="lbSubcategory_name" runat="server"></asp:Label></td></tr>
<tr><td>移動先カテゴリー</td><td><asp:DropDownList id="ddlCategory" runat="server"></asp:DropDownList></td></tr>
<tr><td></td><td><asp:Button id="btnSubmit" runat="server" Text="確認"></asp:Button>
<input type="button" value="戻る" onclick="location.href='CategoryListAction.aspx'"></td></tr>
</table>
</form>
</body>
</html>
