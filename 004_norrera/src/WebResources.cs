using System.Web.UI;

// The script, styles, templates and images of the controls, served through WebResource.axd.
[assembly: WebResource("norrera.page.dpage.js", "text/javascript")]
[assembly: WebResource("norrera.page.dpage.css", "text/css")]
[assembly: WebResource("norrera.page.dpage.html", "text/html")]
[assembly: WebResource("norrera.page.dcontent.js", "text/javascript")]
[assembly: WebResource("norrera.page.images.btn_bg.gif", "image/gif")]
[assembly: WebResource("norrera.page.images.d_bg.gif", "image/gif")]
[assembly: WebResource("norrera.page.images.wait.gif", "image/gif")]
[assembly: WebResource("norrera.message.dmessage.js", "text/javascript")]
[assembly: WebResource("norrera.message.dmessage.css", "text/css")]
[assembly: WebResource("norrera.message.dmessage.html", "text/html")]
[assembly: WebResource("norrera.message.confirm.html", "text/html")]
[assembly: WebResource("norrera.message.images.btn_bg.gif", "image/gif")]
[assembly: WebResource("norrera.message.images.d_bg.gif", "image/gif")]
[assembly: WebResource("norrera.message.images.wait.gif", "image/gif")]
