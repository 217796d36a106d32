<%@ Page Title="主页" Language="C#" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>主页</h2>
    <p>欢迎使用 WebApplication1。</p>
</asp:Content>
