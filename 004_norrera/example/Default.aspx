<%@ Page Language="C#" %>
<script runat="server">
    // ?show=dialog or ?show=confirm opens the dialog or the confirm from a first request's Page_Load.
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack) return;
        if (Request.QueryString["show"] == "dialog") dlg.ShowDialog();
        if (Request.QueryString["show"] == "confirm") msg.ShowConfrim("确定要删除这条记录吗？");
    }

    protected void ShowDialog_Click(object sender, EventArgs e) { dlg.ShowDialog(); }
    protected void ShowAlert_Click(object sender, EventArgs e) { msg.ShowAlert("保存成功！"); }
    protected void ShowConfirm_Click(object sender, EventArgs e) { msg.ShowConfrim("确定要删除这条记录吗？"); }
    protected void dlg_Confirm(object sender, EventArgs e) { Result.Text = "Confirm"; }
    protected void msg_WindowConfirm(object sender, EventArgs e) { Result.Text = "WindowConfirm"; }
    protected void msg_WindowCancel(object sender, EventArgs e) { Result.Text = "WindowCancel"; }
</script>
<!DOCTYPE html>
<html>
<head>
    <title>norrera</title>
</head>
<body>
    <form runat="server">
        <nr:dpage ID="dlg" runat="server" Title="编辑资料" Content="Content.aspx" OnConfirm="dlg_Confirm" />
        <nr:dmessage ID="msg" runat="server" OnWindowConfirm="msg_WindowConfirm" OnWindowCancel="msg_WindowCancel" />
        <asp:Button ID="ShowDialogButton" runat="server" Text="对话框" OnClick="ShowDialog_Click" />
        <asp:Button ID="ShowAlertButton" runat="server" Text="提示" OnClick="ShowAlert_Click" />
        <asp:Button ID="ShowConfirmButton" runat="server" Text="确认" OnClick="ShowConfirm_Click" />
        <p>服务器事件：<asp:Label ID="Result" runat="server" /></p>
    </form>
</body>
</html>
