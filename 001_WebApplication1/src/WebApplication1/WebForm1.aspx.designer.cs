namespace WebApplication1
{

    public partial class WebForm1
    {

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlTextArea txtContent;

        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
