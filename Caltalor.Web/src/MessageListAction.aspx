<%@ Page Language="C#" AutoEventWireup="false" Codebehind="MessageListAction.aspx.cs" Inherits="Caltalor.MessageListAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>記事一覧</title>
<script type="text/javascript">
// ページ移動と並べ替えは検索条件を保つためフォームの送信で行う
function doPaging(n) { document.forms[0].action = 'MessageListAction.aspx?index=' + n; document.forms[0].submit(); }
function doSort(column, order) { document.forms[0].action = 'MessageListAction.aspx?order_by=' + column + '&order=' + order; document.forms[0].submit(); }
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>記事一覧</h3>
<p>カテゴリー <asp:DropDownList id="ddlCategory" runat="server"></asp:DropDownList>
<asp:TextBox id="txtSearch" runat="server"></asp:TextBox> <asp:Button id="btnSearch" runat="server" Text="検索"></asp:Button></p>
<asp:Label id="lblError" runat="server" ForeColor="Red"></asp:Label>
<table border="1" cellspacing="0" cellpadding="2" width="100%">
<tr><th>選択</th>
<th>件名 <a href="javascript:doSort('title','ASC')">▲</a><a href="javascript:doSort('title','DESC')">▼</a></th>
<th>内容 <a href="javascript:doSort('content','ASC')">▲</a><a href="javascript:doSort('content','DESC')">▼</a></th>
<th>状態 <a href="javascript:doSort('draft_flag','ASC')">▲</a><a href="javascript:doSort('draft_flag','DESC')">▼</a></th>
<th>日付 <a href="javascript:doSort('kizi_date','ASC')">▲</a><a href="javascript:doSort('kizi_date','DESC')">▼</a></th>
<th>コメント <a href="javascript:doSort('comment_count','ASC')">▲</a><a href="javascript:doSort('comment_count','DESC')">▼</a></th>
<th>トラックバック <a href="javascript:doSort('track_back_count','ASC')">▲</a><a href="javascript:doSort('track_back_count','DESC')">▼</a></th>
<th>閲覧数 <a href="javascript:doSort('reader_count','ASC')">▲</a><a href="javascript:doSort('reader_count','DESC')">▼</a></th></tr>
<asp:Repeater id="rptObj" runat="server"><ItemTemplate>
<tr><td><asp:CheckBox id="chkId" runat="server"></asp:CheckBox><asp:Label id="id" runat="server" Text='<%# DataBinder.Eval(Container.DataItem,"Id") %>'></asp:Label></td>
<td><a href="MessageUpdateAction.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Id") %>"><%# DataBinder.Eval(Container.DataItem,"Title") %></a></td>
<td><%# ReplaceDelTags(DataBinder.Eval(Container.DataItem,"Content").ToString()) %></td>
<td><%# TranlateDraftFlag(DataBinder.Eval(Container.DataItem,"Draft_flag").ToString()) %></td>
<td><%# DataBinder.Eval(Container.DataItem,"Kizi_date") %></td>
<td><%# DataBinder.Eval(Container.DataItem,"Comment_count") %></td>
<td><%# DataBinder.Eval(Container.DataItem,"Track_back_count") %></td>
<td><%# DislayReaderLink(DataBinder.Eval(Container.DataItem,"Id").ToString(),DataBinder.Eval(Container.DataItem,"Reader_count").ToString()) %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<p><asp:Label id="lblPage" runat="server"></asp:Label></p>
<asp:Button id="btnDelete" runat="server" Text="削除"></asp:Button>
</form>
</body>
</html>
