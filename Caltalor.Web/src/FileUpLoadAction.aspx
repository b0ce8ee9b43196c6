<%@ Page Language="C#" AutoEventWireup="false" Codebehind="FileUpLoadAction.aspx.cs" Inherits="Caltalor.FileUpLoadAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>ファイルアップロード</title>
</head>
<body>
<form id="Form1" method="post" enctype="multipart/form-data" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>ファイルアップロード</h3>
<input id="filUpload" type="file" runat="server"> <asp:Button id="btnUpload" runat="server" Text="アップロード"></asp:Button>
<p><asp:Label id="lblError" runat="server" ForeColor="Red"></asp:Label></p>
<table>
<tr><th></th><th>ファイル名</th><th>サイズ</th><th>アップロード日時</th></tr>
<asp:Repeater id="rptObj" runat="server"><ItemTemplate>
<tr><td><asp:CheckBox id="chkId" runat="server"></asp:CheckBox><asp:Label id="id" runat="server" Visible="false" Text='<%# DataBinder.Eval(Container.DataItem,"Id") %>'></asp:Label><asp:Label id="path" runat="server" Visible="false" Text='<%# DataBinder.Eval(Container.DataItem,"Upload_path") %>'></asp:Label></td>
<td><a href="<%# HttpUtility.HtmlAttributeEncode(DataBinder.Eval(Container.DataItem,"Upload_path").ToString()) %>" target="_blank"><%# HttpUtility.HtmlEncode(DataBinder.Eval(Container.DataItem,"File_name").ToString()) %></a></td>
<td><%# DataBinder.Eval(Container.DataItem,"File_size") %></td>
<td><%# DataBinder.Eval(Container.DataItem,"Upload_date") %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
<asp:Button id="btnDelete" runat="server" Text="削除"></asp:Button>
</form>
</body>
</html>
