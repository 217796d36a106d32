<%@ Page Title="关于" Language="C#" MasterPageFile="~/Site.Master" %>
<asp:Content ContentPlaceHolderID="MainContent" runat="server">
    <h2>关于</h2>
    <p>WebApplication1 示例站点。</p>
</asp:Content>
