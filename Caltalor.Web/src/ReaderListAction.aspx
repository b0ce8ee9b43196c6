<%@ Page Language="C#" AutoEventWireup="false" Codebehind="ReaderListAction.aspx.cs" Inherits="Caltalor.ReaderListAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>閲覧者一覧</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>閲覧者一覧</h3>
<table width="100%" border="1" cellspacing="0">
<tr><th>IPアドレス</th><th>日付</th></tr>
<asp:Repeater id="rptObj" runat="server">
<ItemTemplate>
<tr>
<td><%# DataBinder.Eval(Container.DataItem,"Ip_address") %></td>
<td><%# DataBinder.Eval(Container.DataItem,"Create_date") %></td>
</tr>
</ItemTemplate>
</asp:Repeater>
</table>
<p>
<asp:Label id="lblPage" runat="server"></asp:Label>
<asp:LinkButton id="lblPrevious" runat="server" Visible="False">前へ</asp:LinkButton>
<asp:LinkButton id="lblPage1" runat="server" Text="1"></asp:LinkButton>
<asp:LinkButton id="lblPage2" runat="server" Text="2" Visible="False"></asp:LinkButton>
<asp:LinkButton id="lblPage3" runat="server" Text="3" Visible="False"></asp:LinkButton>
<asp:LinkButton id="lblPage4" runat="server" Text="4" Visible="False"></asp:LinkButton>
<asp:LinkButton id="lblPage5" runat="server" Text="5" Visible="False"></asp:LinkButton>
<asp:LinkButton id="lblPage6" runat="server" Text="6" Visible="False"></asp:LinkButton>
<asp:LinkButton id="lblPage7" runat="server" Text="7" Visible="False"></asp:LinkButton>
<asp:LinkButton id="lblPage8" runat="server" Text="8" Visible="False"></asp:LinkButton>
<asp:LinkButton id="lblPage9" runat="server" Text="9" Visible="False"></asp:LinkButton>
<asp:LinkButton id="lblPage10" runat="server" Text="10" Visible="False"></asp:LinkButton>
<asp:LinkButton id="lblNext" runat="server" Visible="False">次へ</asp:LinkButton>
<asp:Label id="lblPageCurrent" runat="server" Visible="False">0</asp:Label>
</p>
</form>
</body>
</html>
