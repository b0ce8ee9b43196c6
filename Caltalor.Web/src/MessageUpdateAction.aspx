<%@ Page Language="C#" AutoEventWireup="false" Codebehind="MessageUpdateAction.aspx.cs" Inherits="Caltalor.MessageUpdateAction" ValidateRequest="false" %>
<%@ Register TagPrefix="FCKeditorV2" Namespace="FredCK.FCKeditorV2" Assembly="FredCK.FCKeditorV2" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>記事の編集</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>記事の編集</h3>
<asp:Label id="lblError" runat="server" ForeColor="Red" style="white-space:pre-line"></asp:Label>
<input type="hidden" id="messageID" runat="server">
<table>
<tr><td>件名</td><td><asp:TextBox id="txtTitle" runat="server" Width="500"></asp:TextBox></td></tr>
<tr><td>カテゴリー</td><td><asp:DropDownList id="ddlCategory" runat="server"></asp:DropDownList></td></tr>
<tr><td>本文</td><td><FCKeditorV2:FCKeditor id="fckMessage" runat="server"></FCKeditorV2:FCKeditor></td></tr>
<tr><td>記事の日付</td><td>
<asp:TextBox id="txtYear" runat="server" Width="40" MaxLength="4"></asp:TextBox>年
<asp:TextBox id="txtMonth" runat="server" Width="25" MaxLength="2"></asp:TextBox>月
<asp:TextBox id="txtDay" runat="server" Width="25" MaxLength="2"></asp:TextBox>日
<asp:TextBox id="txtHour" runat="server" Width="25" MaxLength="2"></asp:TextBox>時
<asp:TextBox id="txtMinute" runat="server" Width="25" MaxLength="2"></asp:TextBox>分</td></tr>
<tr><td>コメント</td><td>
<asp:RadioButton id="rdbCommentPermission" runat="server" GroupName="comment" Text="受け付ける"></asp:RadioButton>
<asp:RadioButton id="rdbCommentNoPermission" runat="server" GroupName="comment" Text="受け付けない"></asp:RadioButton></td></tr>
<tr><td>トラックバック</td><td>
<asp:RadioButton id="rdbTrackBackPermission" runat="server" GroupName="trackback" Text="受け付ける"></asp:RadioButton>
<asp:RadioButton id="rdbTrackBackNoPermission" runat="server" GroupName="trackback" Text="受け付けない"></asp:RadioButton></td></tr>
<tr><td>トラックバック送信先<br>（1行に1URL）</td><td><asp:TextBox id="txtTrackBack" runat="server" TextMode="MultiLine" Rows="3" Columns="70"></asp:TextBox></td></tr>
<tr><td>更新Ping</td><td><asp:RadioButtonList id="rdblPing" runat="server"></asp:RadioButtonList></td></tr>
<tr><td></td><td><asp:Button id="btnOK" runat="server" Text="更新"></asp:Button> <asp:Button id="btnDraft" runat="server" Text="下書き保存"></asp:Button></td></tr>
</table>
</form>
</body>
</html>
