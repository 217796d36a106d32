/*
 * Code-behind for a form whose button echoes the textarea's text back in a browser alert.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication1
{
    public partial class WebForm1 : Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            string content = Server.HtmlEncode(this.txtContent.Value);             //内容中的HTML被编码，用户输入的HTML标签被转义为“&lt;html&gt;”.


            // The text is also JavaScript-string-encoded so its quotes stay inside the
            // single-quoted alert argument, and the alert shows entities literally, so <b> appears
            // as &lt;b&gt;.
            Response.Write("<script type=" + "\"" + "text/javascript" + "\"" + ">alert(" + "'" + HttpUtility.JavaScriptStringEncode(content) + "'" + ");</script>");
        }
    }
}
