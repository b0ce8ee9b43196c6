<%@ Page Language="C#" AutoEventWireup="false" Codebehind="MessageEditAction.aspx.cs" Inherits="Caltalor.MessageEditAction" ValidateRequest="false" %>
<%@ Register TagPrefix="FCKeditorV2" Namespace="FredCK.FCKeditorV2" Assembly="FredCK.FCKeditorV2" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>新規投稿</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>新規投稿</h3>
<asp:Label id="lblError" runat="server" ForeColor="Red" style="white-space:pre-line"></asp:Label>
<table>
<tr><td>件名</td><td><asp:TextBox id="txtTitle" runat="server" Width="500"></asp:TextBox></td></tr>
<tr><td>カテゴリー</td><td><asp:DropDownList id="ddlCategory" runat="server"></asp:DropDownList></td></tr>
<tr><td>本文</td><td><FCKeditorV2:FCKeditor id="fckMessage" runat="server"></FCKeditorV2:FCKeditor></td></tr>
<tr><td></td><td><asp:Button id="btnOK" runat="server" Text="投稿"></asp:Button> <asp:Button id="btnDraft" runat="server" Text="下書き保存"></asp:Button></td></tr>
</table>
</form>
</body>
</html>
