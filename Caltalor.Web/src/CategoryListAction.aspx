<%@ Page Language="C#" AutoEventWireup="false" Codebehind="CategoryListAction.aspx.cs" Inherits="Caltalor.CategoryListAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>カテゴリー管理</title>
<script type="text/javascript">
function doPaging(n) { document.forms[0].action = 'CategoryListAction.aspx?index=' + n; document.forms[0].submit(); }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>カテゴリー管理</h3>
<asp:Label id="lblError" runat="server" ForeColor="Red"></asp:Label>
<input type="hidden" id="hindex" runat="server">
<table border="1" cellspacing="0" cellpadding="3">
<tr><th>削除</th><th>ID</th><th>カテゴリー名</th><th>記事数</th><th></th></tr>
<asp:Repeater id="rptObj" runat="server" OnItemCommand="R1_ItemCommand"><ItemTemplate>
<tr>
<td><asp:CheckBox id="chkId" runat="server"></asp:CheckBox></td>
<td><asp:Label id="id" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"Id") %>'></asp:Label><asp:Label id="parent_id" runat="server" style="display:none" Text='<%# DataBinder.Eval(Container.DataItem,"Parent_id") %>'></asp:Label></td>
<td><asp:Label id="lbSpace" runat="server">　　</asp:Label><a href='CategoryEditAction.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Id") %>'><%# DataBinder.Eval(Container.DataItem,"Name") %></a></td>
<td><%# DataBinder.Eval(Container.DataItem,"Message_count") %></td>
<td><asp:LinkButton id="btnAddnew_subcategory" runat="server" CommandName="New_subcategory">サブカテゴリー追加</asp:LinkButton>
<asp:LinkButton id="btnMove_subcategory" runat="server" CommandName="Move_subcategory">移動</asp:LinkButton>
<asp:LinkButton id="lbMove_up" runat="server" OnClick="Move_up_click" CommandArgument='<%# DataBinder.Eval(Container.DataItem,"Id") %>'>上へ</asp:LinkButton>
<asp:LinkButton id="lbMove_down" runat="server" OnClick="Move_down_click" CommandArgument='<%# DataBinder.Eval(Container.DataItem,"Id") %>'>下へ</asp:LinkButton></td>
</tr>
</ItemTemplate></asp:Repeater>
</table>
<p><asp:Label id="lblPage" runat="server"></asp:Label></p>
<asp:Button id="btnAddNew_category" runat="server" Text="カテゴリー追加"></asp:Button>
<asp:Button id="btnDelete" runat="server" Text="削除"></asp:Button>
</form>
</body>
</html>
