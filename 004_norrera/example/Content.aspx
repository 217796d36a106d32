<%@ Page Language="C#" %>
<script runat="server">
    protected void content_PageClose(object sender, EventArgs e) { Result.Text = "PageClose"; }
</script>
<!DOCTYPE html>
<html>
<head>
    <title>对话框内容</title>
</head>
<body>
    <form runat="server">
        <nr:dcontent ID="content" runat="server" OnPageClose="content_PageClose" />
        <p>对话框中的页面。服务器事件：<asp:Label ID="Result" runat="server" /></p>
    </form>
</body>
</html>
