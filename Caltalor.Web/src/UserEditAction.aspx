<%@ Page Language="C#" AutoEventWireup="false" Codebehind="UserEditAction.aspx.cs" Inherits="Caltalor.UserEditAction" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.01 Transitional//EN">
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>ユーザー編集</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<div><asp:Literal id="literal2" runat="server"></asp:Literal></div>
<h3>ユーザー編集</h3>
<asp:Label id="lbMess" runat="server" ForeColor="Red"></asp:Label>
<table>
<tr><td>ユーザーID</td><td><asp:TextBox id="txtUserName" runat="server" MaxLength="20"></asp:TextBox>
<asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtUserName" ErrorMessage="ユーザーIDを入力してください。" Display="Dynamic">*</asp:RequiredFieldValidator></td></tr>
<tr><td>パスワード</td><td><asp:TextBox id="txtPassWord" runat="server" TextMode="Password" MaxLength="20"></asp:TextBox>
<%-- a blank password keeps the old one (the code-behind), so it is not required here --%>
<asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" Enabled="false" ControlToValidate="txtPassWord" ErrorMessage="パスワードを入力してください。" Display="Dynamic">*</asp:RequiredFieldValidator>（変更しない場合は空欄）</td></tr>
<tr><td>メールアドレス</td><td><asp:TextBox id="txtEmail" runat="server" MaxLength="100"></asp:TextBox>
<asp:RequiredFieldValidator id="RequiredFieldValidator4" runat="server" ControlToValidate="txtEmail" ErrorMessage="メールアドレスを入力してください。" Display="Dynamic">*</asp:RequiredFieldValidator>
<asp:RegularExpressionValidator id="RegularExpressionValidator1" runat="server" ControlToValidate="txtEmail" ErrorMessage="メールアドレスの形式が正しくありません。" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" Display="Dynamic">*</asp:RegularExpressionValidator>
<asp:CustomValidator id="EmailUniqueCustomValidator" runat="server" ControlToValidate="txtEmail" ErrorMessage="このメールアドレスは既に使われています。" Display="Dynamic">*</asp:CustomValidator></td></tr>
<tr><td>説明</td><td><asp:TextBox id="txtDesc" runat="server" MaxLength="100"></asp:TextBox></td></tr>
</table>
<asp:ValidationSummary id="ValidationSummary1" runat="server" ForeColor="Red"></asp:ValidationSummary>
<asp:Button id="btnConfirm" runat="server" Text="確認"></asp:Button>
</form>
</body>
</html>
