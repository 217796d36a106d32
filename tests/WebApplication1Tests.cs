/*
 * Drives pages served on port 8080 over HTTP.
 */
using Xunit;

public class WebApplication1Tests
{
    [Fact]
    public void WebForm1AlertsTheTextHtmlEncodedAndSafeInTheScriptString()
    {
        WebForm page = new WebForm(8080);
        // The first Get supplies the hidden fields that Post sends back.
        page.Get("WebForm1.aspx");
        string html = page.Post("WebForm1.aspx", "txtContent", "<b>hi</b> it's", "Button1", "提交");
        // Angle brackets become entities and the apostrophe becomes &#39;, so it cannot end the
        // single-quoted script string.
        Assert.Contains("alert('&lt;b&gt;hi&lt;/b&gt; it&#39;s');", html);
    }

    [Fact]
    public void DefaultPageShowsTheMaster()
    {
        string html = new WebForm(8080).Get("Default.aspx");
        Assert.Contains("href=\"Default.aspx\"", html);
        Assert.Contains("href=\"About.aspx\"", html);
        Assert.Contains("欢迎，访客", html);
        Assert.Contains("<h2>主页</h2>", html);
    }
}
