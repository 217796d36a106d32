/*
 * Provides a message control that shows an alert or a confirm box on the client and turns
 * postbacks from two hidden server buttons into the WindowConfirm and WindowCancel events.
 * CreateChildControls adds the OK and close buttons and stores their ClientIDs in ViewState.
 * ShowAlert and ShowConfrim pack dialog settings, five embedded resource URLs and button settings
 * into dollar-separated strings and register a startup call to showinfo; ShowConfrim also
 * registers the message in the __EVENTCONFIRM hidden field. A postback from the OK button runs
 * RaiseConfirmEvent and then OnConfirm, and one from the close button runs RaiseCloseEvent and
 * then OnCancel.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace norrera.message
{
    [
       Designer("norrera.Designer, norrera"),
       ToolboxData("<{0}:dmessage runat=server></{0}:dmessage>"),
       DefaultProperty("Title")
    ]
    public class dmessage : WebControl, INamingContainer
    {

        /// <summary>
        /// Both events use this nested delegate, which has the plain sender and EventArgs shape.
        /// </summary>
        public delegate void EventHandler(object sender, EventArgs e);
        /// <summary>
        /// The Click of this hidden button leads to WindowConfirm.
        /// </summary>
        Button ljhbtnok = new Button();
        /// <summary>
        /// The Click of this hidden button leads to WindowCancel.
        /// </summary>
        Button ljhbtnclose = new Button();
        public event EventHandler WindowCancel;
        public event EventHandler WindowConfirm;

        /// <summary>
        /// Despite its name, this leads to WindowCancel through OnCancel.
        /// </summary>
        public void RaiseCloseEvent(EventArgs e)
        {
            this.OnCancel(this, e);
        }
        public void RaiseConfirmEvent(EventArgs e)
        {
            this.OnConfirm(this, e);
        }
        /// <summary>
        /// This always passes this control as sender, ignoring the sender argument, and does
        /// nothing without handlers.
        /// </summary>
        public void OnCancel(object sender, EventArgs e)
        {
            if (WindowCancel != null)
            {
                WindowCancel(this, e);
            }
        }
        /// <summary>
        /// This follows the same pattern as OnCancel, but for WindowConfirm.
        /// </summary>
        public void OnConfirm(object sender, EventArgs e)
        {
            if (WindowConfirm != null)
            {
                WindowConfirm(this, e);
            }
        }
        protected void ljhbtnok_Click(Object sender, EventArgs e)
        {
            this.RaiseConfirmEvent(e);
        }
        protected void ljhbtnclose_Click(Object sender, EventArgs e)
        {
            this.RaiseCloseEvent(e);
        }
        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            ljhbtnok.ID = "ljhbtnok";
            ljhbtnok.Style.Add("display", "none");
            ljhbtnok.Click += new System.EventHandler(ljhbtnok_Click);
            this.Controls.Add(ljhbtnok);
            // GetBtnPara reads these ClientIDs from ViewState; the show methods build the child
            // controls first, so they may be called before anything else has.
            this.ViewState["ljhbtnok"] = ljhbtnok.ClientID;
            // The close button is set up like the OK button, so both render hidden and both
            // ClientIDs are stored before GetBtnPara reads them.
            ljhbtnclose.ID = "ljhbtnclose";
            ljhbtnclose.Style.Add("display", "none");
            ljhbtnclose.Click += new System.EventHandler(ljhbtnclose_Click);
            this.Controls.Add(ljhbtnclose);
            this.ViewState["ljhbtnclose"] = ljhbtnclose.ClientID;

        }
        protected override void OnPreRender(EventArgs e)
        {
            this.EnsureChildControls();
            base.OnPreRender(e);
            // Registration is keyed by type and resource name, so the script is added once per
            // page however many dmessage controls there are.
            this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), "norrera.message.dmessage.js");
        }

        protected override void Render(HtmlTextWriter output)
        {

            base.Render(output);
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
            Description("自定义高度和宽度")
        ]
        public bool DefaultHeightWidth
        {
            get
            {
                // Unset reads true, which makes GetDialogPara use a fixed 320 by 150 size and
                // ignore Width and Height; the stored value is cast, so only a bool may be put
                // there.
                return (this.ViewState["DefaultHeightWidth"] == null || (bool)this.ViewState["DefaultHeightWidth"]);
            }
            set
            {
                this.ViewState["DefaultHeightWidth"] = value;
            }
        }
        /// <summary>
        /// GetDialogPara leaves a {0} slot that this fills with Msg before the whole settings
        /// string is JavaScript-encoded.
        /// </summary>
        public void ShowAlert(string Msg)
        {
            this.EnsureChildControls();
            string str = "<script>showinfo('{0}','{1}','{2}');</script>";
            // With default settings, Msg Saved gives the alert title, then $Saved$320$150$1$1.
            string showDialog = string.Format(this.GetDialogPara("Alert"), Msg);
            string urlpara = this.GetUrlPara();
            string btnpara = this.GetBtnPara("Alert");
            str = string.Format(str, HttpUtility.JavaScriptStringEncode(showDialog), urlpara, btnpara);
            // The key is the script text itself, so an identical alert twice in one request runs
            // once, while different messages each run.
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), str, str);
        }
        /// <summary>
        /// Unlike ShowAlert, this sends the message in a hidden field, and the dialog's second
        /// field is the URL of the confirm HTML resource.
        /// </summary>
        public void ShowConfrim(string Msg)
        {
            this.EnsureChildControls();
            // RegisterHiddenField keeps the first value registered under a name, so a second
            // confirm in the same request does not replace the message.
            this.Page.ClientScript.RegisterHiddenField("__EVENTCONFIRM", Msg);
            string str = "<script>showinfo('{0}','{1}','{2}');</script>";
            string showDialog = this.GetDialogPara("Confirm");
            string urlpara = this.GetUrlPara();
            string btnpara = this.GetBtnPara("Confirm");
            // These settings hold no caller text, only the fixed title, a resource URL, sizes and
            // flags, and are inserted without JavaScriptStringEncode.
            str = string.Format(str, showDialog, urlpara, btnpara);
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), str, str);
        }

        private string GetBtnPara(string Type)
        {
            string btnpara;
            // Alert gives False and any other Type gives True, so the result looks like False$,
            // the OK button ClientID, $, and the close button ClientID; plain concatenation turns
            // a missing entry into an empty field instead of throwing.
            if (Type == "Alert") btnpara = "False$";
            else btnpara = "True$";
            btnpara = btnpara + this.ViewState["ljhbtnok"] + "$";
            btnpara = btnpara + this.ViewState["ljhbtnclose"];
            return btnpara;
        }

        /// <summary>
        /// This uses the same five-URL layout and trailing $ as dpage, but with the message
        /// resources.
        /// </summary>
        private string GetUrlPara()
        {
            string urlCss = "";
            string urlHtml = "";
            string btnbg = "";
            string dbg = "";
            string bgFile = "";
            urlCss = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.message.dmessage.css");
            urlHtml = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.message.dmessage.html");
            btnbg = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.message.images.btn_bg.gif");
            dbg = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.message.images.d_bg.gif");
            bgFile = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.message.images.wait.gif");

            string urlpara = urlCss + "$";
            urlpara = urlpara + urlHtml + "$";
            urlpara = urlpara + btnbg + "$";
            urlpara = urlpara + dbg + "$";
            urlpara = urlpara + bgFile + "$";              
            return urlpara;
        
        }
        /// <summary>
        /// This returns six fields: title, message slot or confirm page URL, width, height, 1, and
        /// a last flag; any Type other than Alert or Confirm returns an empty string.
        /// </summary>
        private string GetDialogPara(string Type)
        {
            string showDialog = "";
            string urlConfirm;
            if (Type == "Alert")
            {
                showDialog = "消息提示框$";
                // The {0} is left literal for string.Format in ShowAlert to fill with Msg.
                showDialog = showDialog + "{0}$";
                // With DefaultHeightWidth false, Width 400 and Height 200 give $400$200$;
                // otherwise 320 and 150 are used whatever the properties hold.
                if (!DefaultHeightWidth)
                {
                    showDialog = showDialog + Width + "$";
                    showDialog = showDialog + Height + "$";
                }
                else
                {
                    showDialog = showDialog + "320" + "$";
                    showDialog = showDialog + "150" + "$";
                }
                showDialog = showDialog + "1$";
                showDialog = showDialog + "1";
            }
            else if (Type == "Confirm")
            {
                // The confirm dialog gets a resource URL here rather than message text, because
                // the message travels in the hidden field.
                urlConfirm = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "norrera.message.confirm.html");
                showDialog = "确认对话框$";
                showDialog = showDialog + urlConfirm + "$";
                if (!DefaultHeightWidth)
                {
                    showDialog = showDialog + Width + "$";
                    showDialog = showDialog + Height + "$";
                }
                else
                {
                    showDialog = showDialog + "320" + "$";
                    showDialog = showDialog + "150" + "$";
                }
                showDialog = showDialog + "1$";
                // This last field is 0, where Alert's is 1.
                showDialog = showDialog + "0";
            }
            return showDialog;
        }





    }
}
