namespace kindeditor
{
    public partial class RegStu
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox TextBoxid;

        protected global::System.Web.UI.WebControls.TextBox TextBoxPWD;

        protected global::System.Web.UI.WebControls.TextBox TextBoxPwd2;

        protected global::System.Web.UI.WebControls.TextBox TextBoxName;

        protected global::System.Web.UI.WebControls.TextBox TextBoxTel;

        protected global::System.Web.UI.WebControls.TextBox TextBoxEmail;

        protected global::System.Web.UI.WebControls.TextBox TextBox1;

        protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList1;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::System.Web.UI.WebControls.GridView GridViewNew;
    }
}
