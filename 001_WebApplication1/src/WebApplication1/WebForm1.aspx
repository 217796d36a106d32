<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="WebApplication1.WebForm1" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head>
    <title>WebForm1</title>
</head>
<body>
    <form id="form1" runat="server">
        <textarea id="txtContent" runat="server" rows="6" cols="60"></textarea>
        <br />
        <asp:Button ID="Button1" runat="server" Text="提交" OnClick="Button1_Click" />
    </form>
</body>
</html>
