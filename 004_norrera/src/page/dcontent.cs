/*
 * Provides a control for a dialog's content page that adds a hidden server button, passes that
 * button's ClientID to a client init call, and raises PageClose when the button posts back. The
 * embedded dcontent.js is registered in OnPreRender, and a click on the button runs
 * RaiseCloseEvent, then OnClose, then PageClose.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace norrera.page
{
    [
    Designer("norrera.Designer, norrera"),
    ToolboxData("<{0}:dcontent runat=server></{0}:dcontent>"),
    DefaultProperty("Title")
    ]
    public class dcontent : WebControl, INamingContainer
    {
       

        protected override void CreateChildControls()
        {
            ljhcontent.ID = "ljhcontent";
            ljhcontent.Style.Add("display", "none");
            ljhcontent.Click += new System.EventHandler(ljhcontent_Click);
            this.Controls.Add(ljhcontent);
            // The key is empty and scoped to this type, so only the first dcontent on a page
            // registers its init call.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>init('" + ljhcontent.ClientID + "');</script>");
        }
        protected override void OnPreRender(EventArgs e)
        {
            this.EnsureChildControls();
            base.OnPreRender(e);
            this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), "norrera.page.dcontent.js");
        }

        protected override void Render(HtmlTextWriter output)
        {
            base.Render(output);
        }

        public delegate void EventHandler(object sender, EventArgs e);
        Button ljhcontent = new Button();
        public event EventHandler PageClose;

        public void RaiseCloseEvent(EventArgs e)
        {
            this.OnClose(this, e);
        }
        /// <summary>
        /// This always raises PageClose with this control as sender and does nothing when no
        /// handler is attached.
        /// </summary>
        public void OnClose(object sender, EventArgs e)
        {
            if (PageClose != null)
            {
                PageClose(this, e);
            }
        }
        protected void ljhcontent_Click(Object sender, EventArgs e)
        {
            this.RaiseCloseEvent(e);
        }
    }
}
