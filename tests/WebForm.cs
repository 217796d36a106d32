using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A page served by ./serve.sh, posted as a browser posts it: the hidden fields of the last page
/// and the session cookie go back with the fields that the test sets.
/// </summary>
public class WebForm
{
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    readonly string site;
    public string Html;

    public WebForm(int port)
    {
        site = "http://127.0.0.1:" + port + "/";
    }

    public string Get(string path)
    {
        return Html = client.GetStringAsync(site + path.TrimStart('/')).Result;
    }

    /// <summary>Posts the page back with the given name, value pairs.</summary>
    public string Post(string path, params string[] fields)
    {
        Dictionary<string, string> form = Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\"")
            .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
        for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
        return Html = client.PostAsync(site + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }
}
