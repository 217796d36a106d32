/*
 * Provides a page control that opens a client-side dialog and turns a postback from a hidden
 * server button into a Confirm event. CreateChildControls adds the hidden button and stores its
 * ClientID in ViewState. ShowDialog packs three dollar-separated strings and registers a startup
 * call to showdialog with them: the dialog settings from the ViewState-backed properties, five
 * embedded resource URLs, and the button settings. When the hidden button posts back, its Click
 * handler calls RaiseCloseEvent, which calls OnClose, which raises Confirm.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace norrera
{
    [
       Designer("norrera.Designer, norrera"),
       ToolboxData("<{0}:dpage runat=server></{0}:dpage>"),
       DefaultProperty("Title")
    ]
    public class dpage : WebControl, INamingContainer
    {

        /// <summary>
        /// Confirm uses this nested delegate type, so subscribers attach a method with the plain
        /// sender and EventArgs shape.
        /// </summary>
        public delegate void EventHandler(object sender, EventArgs e);
        /// <summary>
        /// The hidden child button is the only path in this class to Confirm, and its ClientID is
        /// handed to the client through GetBtnPara.
        /// </summary>
        Button ljhbtnconfirm = new Button();
        public event EventHandler Confirm;

        public void RaiseCloseEvent(EventArgs e)
        {
            this.OnClose(this, e);
        }
        /// <summary>
        /// Despite its name, this raises Confirm, always with this control as sender whatever
        /// sender was passed, and does nothing when no handler is attached.
        /// </summary>
        public void OnClose(object sender, EventArgs e)
        {
            if (Confirm != null)
            {
                Confirm(this, e);
            }
        }
        /// <summary>
        /// This is wired in CreateChildControls, so it can only run on a postback once the child
        /// controls exist for that request.
        /// </summary>
        protected void ljhbtnclose_Click(Object sender, EventArgs e)
        {
            this.RaiseCloseEvent(e);
        }
        protected override void CreateChildControls()
        {
            // The ID does not match the field name, and the client receives ClientID, which this
            // naming container prefixes with its own ID.
            ljhbtnconfirm.ID = "ljhbtnclose";
            // Hiding it by inline style rather than Visible=false keeps the button in the rendered
            // markup.
            ljhbtnconfirm.Style.Add("display", "none");
            ljhbtnconfirm.Click += new System.EventHandler(ljhbtnclose_Click);
            this.Controls.Add(ljhbtnconfirm);
            // GetBtnPara reads this ClientID from ViewState; ShowDialog builds the child controls
            // first, so it may be called before anything else has.
            this.ViewState["ljhbtnconfirm"] = ljhbtnconfirm.ClientID;
        }
        protected override void OnPreRender(EventArgs e)
        {
            // This builds the children if nothing earlier did, so the button and its stored
            // ClientID exist before rendering.
            this.EnsureChildControls();
            base.OnPreRender(e);
            // Registration is keyed by type and resource name, so several dpage controls on one
            // page add the script only once.
            this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), "norrera.page.dpage.js");
        }

        protected override void Render(HtmlTextWriter output)
        {
         
            base.Render(output);
        }

        [
          Category("Dialog"),
          DefaultValue(""),
          Description("对话框标题")
        ]
        public string Title
        {
            get
            {
                // A missing entry reads as an empty string, matching the designer default.
                return this.ViewState["Title"] == null ? "" : this.ViewState["Title"].ToString();
            }
            set
            {
                this.ViewState["Title"] = value;
            }
        }
        [
        Category("Dialog"),
         DefaultValue(""),
         Description("对话框内容")
        ]
        public string Content
        {
            get
            {
                return this.ViewState["Content"] == null ? "" : this.ViewState["Content"].ToString();
            }
            set
            {
                this.ViewState["Content"] = value;
            }
        }
        [
           Category("Dialog"),
           DefaultValue(140),
           Description("页面高度")
        ]
        public int Height
        {
            get
            {
                return this.ViewState["Height"] == null ? 140 : Convert.ToInt32(this.ViewState["Height"]);
            }
            set
            {
                this.ViewState["Height"] = value;
            }
        }
        [
            Category("Dialog"),
            DefaultValue(300),
            Description("页面宽度")
        ]
        public int Width
        {
            get
            {
                return this.ViewState["Width"] == null ? 300 : Convert.ToInt32(this.ViewState["Width"]);
            }
            set
            {
                this.ViewState["Width"] = value;
            }
        }
        [
            Category("Dialog"),
             DefaultValue(true),
             Description("父页面是否只读")
        ]
        public bool ParentReadOnly
        {
            get
            {
                // The null test runs first, so Convert never sees a missing entry, and an unset
                // value means read-only.
                return (this.ViewState["ParentReadOnly"] == null || Convert.ToBoolean(this.ViewState["ParentReadOnly"]));
            }
            set
            {
                this.ViewState["ParentReadOnly"] = value;
            }
        }
        [
            Category("Dialog"),
              DefaultValue(true),
              Description("是否显示确定按钮")
        ]
        public bool IsShowOKButton
        {
            get
            {
                // Reads true when the value was never set, as its designer default says.
                return (this.ViewState["IsShowOKButton"] == null || Convert.ToBoolean(this.ViewState["IsShowOKButton"]));
            }
            set
            {
                this.ViewState["IsShowOKButton"] = value;
            }
        }
       
        /// <summary>
        /// The startup script is emitted when the page renders, so this must be called earlier in
        /// the request; it builds the children itself so the button ID is already stored.
        /// </summary>
        public void ShowDialog()
        {
            this.EnsureChildControls();
            // The three single-quoted arguments are dialog settings, resource URLs and button
            // settings, each a dollar-separated list.
            string str = "<script>showdialog('{0}','{1}','{2}');</script>";
            string showDialog = this.GetDialogPara("");
            string urlpara = this.GetUrlPara();
            string btnpara = this.GetBtnPara();
            // Only the settings string is passed through JavaScriptStringEncode, which escapes
            // quotes and backslashes in Title and Content so they stay inside their single-quoted
            // argument.
            str = string.Format(str, HttpUtility.JavaScriptStringEncode(showDialog), urlpara, btnpara);
            // Keyed by the script itself, so a dialog and a message shown in one request both run;
            // only the same script twice runs once.
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), str, str);
        }

        private string GetBtnPara()
        {
            // Concatenating a bool gives True or False with a capital letter, so the result looks
            // like True$ followed by the stored ClientID.
            string btnpara = IsShowOKButton + "$";
            // ToString throws if the entry is missing; the EnsureChildControls call in ShowDialog
            // stores it first.
            btnpara = btnpara + this.ViewState["ljhbtnconfirm"].ToString();
            return btnpara;
        }

        /// <summary>
        /// This collects five embedded resource URLs in a fixed order, the stylesheet, the HTML
        /// template and three images, each followed by $, so the result ends with a separator.
        /// </summary>
        private string GetUrlPara()
        {
            string urlCss = "";
            string urlHtml = "";
            string btnbg = "";
            string dbg = "";
            string bgFile = "";
            urlCss = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.page.dpage.css");
            urlHtml = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.page.dpage.html");
            btnbg = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.page.images.btn_bg.gif");
            dbg = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.page.images.d_bg.gif");
            bgFile = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.page.images.wait.gif");

            string urlpara = urlCss + "$";
            urlpara = urlpara + urlHtml + "$";
            urlpara = urlpara + btnbg + "$";
            urlpara = urlpara + dbg + "$";
            urlpara = urlpara + bgFile + "$";
            return urlpara;

        }
        /// <summary>
        /// This builds six fields: title, content, width, height, a 1 or 0 read-only flag and the
        /// literal false; Title Hi and Content Body with default settings give
        /// Hi$Body$300$140$1$false.
        /// </summary>
        private string GetDialogPara(string Type)
        {
            string showDialog = "";
            showDialog = Title + "$";
            showDialog = showDialog + Content + "$";
            showDialog = showDialog + Width + "$";
            showDialog = showDialog + Height + "$";
            if (ParentReadOnly) showDialog += "1$";
            else showDialog += "0$";
            showDialog += "false";
            return showDialog;
        }


    }
}
