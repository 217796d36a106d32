<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RegStu.aspx.cs" Inherits="kindeditor.RegStu" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>学生注册</title>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>登录号</td><td><asp:TextBox ID="TextBoxid" runat="server" /></td></tr>
            <tr><td>姓名</td><td><asp:TextBox ID="TextBoxName" runat="server" /></td></tr>
            <tr><td>电话</td><td><asp:TextBox ID="TextBoxTel" runat="server" /></td></tr>
            <tr><td>邮箱</td><td><asp:TextBox ID="TextBoxEmail" runat="server" /></td></tr>
            <tr><td>密码</td><td><asp:TextBox ID="TextBoxPWD" runat="server" TextMode="Password" /></td></tr>
            <tr><td>确认密码</td><td><asp:TextBox ID="TextBoxPwd2" runat="server" TextMode="Password" /></td></tr>
            <tr><td>备注</td><td><asp:TextBox ID="TextBox1" runat="server" /></td></tr>
            <tr><td>性别</td><td>
                <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal">
                    <asp:ListItem Selected="True">男</asp:ListItem>
                    <asp:ListItem>女</asp:ListItem>
                </asp:RadioButtonList></td></tr>
        </table>
        <asp:Button ID="Button1" runat="server" Text="注册" OnClick="Button1_Click" />
        <asp:Label ID="Label1" runat="server" Visible="false" Text="注册成功，您的注册信息如下：" />
        <asp:GridView ID="GridViewNew" runat="server" />
    </form>
</body>
</html>
