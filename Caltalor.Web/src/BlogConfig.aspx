<%@ Page Language="C#" AutoEventWireup="false" Codebehind="BlogConfig.aspx.cs" Inherits="Caltalor.BlogConfig" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>ウェブログ設定</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>ウェブログ設定</h3>
<table>
<tr><td>ウェブログ名</td><td><asp:TextBox id="txtName" runat="server" MaxLength="50" Columns="50"></asp:TextBox></td></tr>
<tr><td>説明</td><td><asp:TextBox id="txtDesc" runat="server" TextMode="MultiLine" Rows="4" Columns="50"></asp:TextBox></td></tr>
<tr><td>コメント</td><td><asp:RadioButtonList id="rblComment" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="1">すぐに公開する</asp:ListItem><asp:ListItem Value="0">承認してから公開する</asp:ListItem></asp:RadioButtonList></td></tr>
<tr><td>表示件数</td><td><asp:TextBox id="txtMaxItem" runat="server" MaxLength="3" Columns="5"></asp:TextBox></td></tr>
<tr><td>テンプレート</td><td><asp:DropDownList id="ddlTemplate" runat="server"></asp:DropDownList></td></tr>
<tr><td></td><td><asp:Button id="btnSubmit" runat="server" Text="保存"></asp:Button></td></tr>
</table>
</form>
</body>
</html>
