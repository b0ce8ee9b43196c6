<%@ Page Language="C#" AutoEventWireup="false" Codebehind="CategoryPrivilege.aspx.cs" Inherits="Caltalor.CategoryPrivilege" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>記事作成禁止ユーザー</title>
<script type="text/javascript">
function doAction(id, act) { document.forms[0].action = 'CategoryPrivilege.aspx?cateId=' + id + '&act=' + act; document.forms[0].submit(); }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>記事作成禁止ユーザー</h3>
<asp:Label id="lblMessage" runat="server"></asp:Label>
<asp:Label id="lblPageCurrent" runat="server" style="display:none"></asp:Label>
<table border="1" cellspacing="0" cellpadding="3">
<tr><th>カテゴリー</th><th>記事作成禁止ユーザー</th><th>ユーザー</th></tr>
<asp:Repeater id="rptObj" runat="server"><ItemTemplate>
<tr>
<td><asp:Label id="lblCate1" runat="server" style="display:none" Text='<%# DataBinder.Eval(Container.DataItem,"Id") %>'></asp:Label><%# DataBinder.Eval(Container.DataItem,"Name") %></td>
<td><asp:ListBox id="lstUser1" runat="server" SelectionMode="Multiple" Rows="5" Width="150"></asp:ListBox><br>
<input type="button" value="許可する" onclick="doAction('<%# DataBinder.Eval(Container.DataItem,"Id") %>', 'insert')"></td>
<td><asp:ListBox id="lstUser2" runat="server" SelectionMode="Multiple" Rows="5" Width="150"></asp:ListBox><br>
<input type="button" value="禁止する" onclick="doAction('<%# DataBinder.Eval(Container.DataItem,"Id") %>', 'remove')"></td>
</tr>
</ItemTemplate></asp:Repeater>
</table>
<p><asp:Label id="lblPage" runat="server"></asp:Label>
<asp:LinkButton id="lblPrevious" runat="server" Visible="false">前へ</asp:LinkButton>
<asp:LinkButton id="lblPage1" runat="server" Text="1"></asp:LinkButton>
<asp:LinkButton id="lblPage2" runat="server" Text="2" Visible="false"></asp:LinkButton>
<asp:LinkButton id="lblPage3" runat="server" Text="3" Visible="false"></asp:LinkButton>
<asp:LinkButton id="lblPage4" runat="server" Text="4" Visible="false"></asp:LinkButton>
<asp:LinkButton id="lblPage5" runat="server" Text="5" Visible="false"></asp:LinkButton>
<asp:LinkButton id="lblPage6" runat="server" Text="6" Visible="false"></asp:LinkButton>
<asp:LinkButton id="lblPage7" runat="server" Text="7" Visible="false"></asp:LinkButton>
<asp:LinkButton id="lblPage8" runat="server" Text="8" Visible="false"></asp:LinkButton>
<asp:LinkButton id="lblPage9" runat="server" Text="9" Visible="false"></asp:LinkButton>
<asp:LinkButton id="lblPage10" runat="server" Text="10" Visible="false"></asp:LinkButton>
<asp:LinkButton id="lblNext" runat="server" Visible="false">次へ</asp:LinkButton></p>
</form>
</body>
</html>
