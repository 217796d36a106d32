/*
 * Drives the norrera example site on port 8082 through WebForm. Each test gets or posts a page,
 * then checks the JavaScript call the control writes, the five WebResource.axd urls passed to it,
 * and the scripts those pages link. It then posts the button id from that call back and expects
 * the server event's name in the Result span. The page session is kept in one WebForm per test,
 * and each resource is fetched with a new one.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The norrera controls on their example, 004_norrera/example.</summary>
public class NorreraTests
{
    /// <summary>
    /// Captures five WebResource.axd urls, each ending in '$', joined inside one quoted argument.
    /// The whole string is group 1 of the pattern.
    /// </summary>
    const string Urls = @"'((?:/WebResource\.axd[^$']*\$){5})'";

    /// <summary>The script resource that the page links, which must define the given function.</summary>
    static void AssertScript(WebForm page, string function)
    {
        // The fetched scripts are all joined together, so the function may be defined in any of
        // the linked scripts.
        string found = "";
        foreach (Match script in Regex.Matches(page.Html, "<script src=\"(/WebResource.axd[^\"]*)\""))
            found += new WebForm(8082).Get(script.Groups[1].Value);
        Assert.Contains("function " + function + "(", found);
    }

    /// <summary>The css and html resources among the five urls answer with their content.</summary>
    static void AssertResources(string urls, string prefix)
    {
        // The captured string ends in '$', so Split gives six parts, the last one empty. Only the
        // first (the css) and the second (the html) are checked.
        string[] url = urls.Split('$');
        Assert.Contains("." + prefix + "-dialog {", new WebForm(8082).Get(url[0]));
        Assert.Contains("class=\"" + prefix + "-dialog\"", new WebForm(8082).Get(url[1]));
    }

    [Fact]
    public void DpageShowsTheDialogAndItsConfirmButtonRaisesConfirm()
    {
        WebForm page = new WebForm(8082);
        page.Get("Default.aspx");
        page.Post("Default.aspx", "ShowDialogButton", "对话框");
        // The last argument ends in the client id dlg_ljhbtnclose. The same button is posted below
        // by its name, dlg$ljhbtnclose.
        Match call = Regex.Match(page.Html, @"showdialog\('编辑资料\$Content\.aspx\$300\$140\$1\$false'," + Urls + @",'True\$dlg_ljhbtnclose'\);");
        Assert.True(call.Success, page.Html);
        AssertResources(call.Groups[1].Value, "dpage");
        AssertScript(page, "showdialog");

        page.Post("Default.aspx", "dlg$ljhbtnclose", "");
        Assert.Contains("<span id=\"Result\">Confirm</span>", page.Html);
    }

    [Fact]
    public void DmessageShowsAlertAndConfirmAndItsButtonsRaiseTheirEvents()
    {
        WebForm page = new WebForm(8082);
        page.Get("Default.aspx");
        page.Post("Default.aspx", "ShowAlertButton", "提示");
        Assert.Matches(@"showinfo\('消息提示框\$保存成功！\$320\$150\$1\$1'," + Urls + @",'False\$msg_ljhbtnok\$msg_ljhbtnclose'\);", page.Html);

        page.Post("Default.aspx", "ShowConfirmButton", "确认");
        // For confirm, the second '$' field of the first argument is itself a WebResource url, the
        // confirm html. That url is group 1 here, so the five urls move to group 2.
        Match call = Regex.Match(page.Html, @"showinfo\('确认对话框\$(/WebResource\.axd[^$]*)\$320\$150\$1\$0'," + Urls + @",'True\$msg_ljhbtnok\$msg_ljhbtnclose'\);");
        Assert.True(call.Success, page.Html);
        Assert.Contains("name=\"__EVENTCONFIRM\" id=\"__EVENTCONFIRM\" value=\"确定要删除这条记录吗？\"", page.Html);
        Assert.Contains("__EVENTCONFIRM", new WebForm(8082).Get(call.Groups[1].Value));
        AssertResources(call.Groups[2].Value, "dmessage");
        AssertScript(page, "showinfo");

        page.Post("Default.aspx", "msg$ljhbtnok", "");
        Assert.Contains("<span id=\"Result\">WindowConfirm</span>", page.Html);
        page.Post("Default.aspx", "msg$ljhbtnclose", "");
        Assert.Contains("<span id=\"Result\">WindowCancel</span>", page.Html);
    }

    [Fact]
    public void DcontentHandsItsButtonToTheDialogAndRaisesPageClose()
    {
        WebForm page = new WebForm(8082);
        page.Get("Content.aspx");
        Assert.Contains("<script>init('content_ljhcontent');</script>", page.Html);
        AssertScript(page, "init");
        page.Post("Content.aspx", "content$ljhcontent", "");
        Assert.Contains("<span id=\"Result\">PageClose</span>", page.Html);
    }

    [Fact]
    public void ShowCalledFromAFirstRequestsPageLoadHasTheButtonIds()
    {
        // The show query string makes the page show the dialog on a first GET, with no postback.
        // The button ids must be there too.
        Assert.Contains(",'True$dlg_ljhbtnclose');", new WebForm(8082).Get("Default.aspx?show=dialog"));
        Assert.Contains(",'True$msg_ljhbtnok$msg_ljhbtnclose');", new WebForm(8082).Get("Default.aspx?show=confirm"));
    }
}
