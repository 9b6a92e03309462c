/*
 * Before rendering, adds to the page header a stylesheet link and three script tags, in this
 * order: stylesheet, jQuery, solvofen.js, then English language resources. Each URL points to a
 * resource embedded in the assembly that holds TSConnector.
 */
using System;
using System.Web.Mvc;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace SOLVOFEN.WebClient
{
    public class TSConnector : ViewUserControl
    {
        protected Literal SetupLanguage;

        protected Literal InitAction;

        protected override void OnPreRender(EventArgs e)
        {
            var css = new HtmlGenericControl("link")
            {
                ID = "solvofen_css"
            };
            // The resource name must match the embedded manifest name exactly; Page.Header is null
            // unless the page's head has runat="server", and this would then throw.
            css.Attributes.Add("href", Page.ClientScript.GetWebResourceUrl(typeof(TSConnector), "SOLVOFEN.WebClient.styles.solvofen_styles.css"));
            css.Attributes.Add("rel", "stylesheet");
            css.Attributes.Add("type", "text/css");

            Page.Header.Controls.Add(css);

            // jQuery is added to the header before solvofen.js so the connector script loads after the
            // library it runs with.
            var jQuery = new HtmlGenericControl("script")
            {
                ID = "jquery_js"
            };

            var tsCommon = new HtmlGenericControl("script")
            {
                ID = "solvofen_js"
            };

            jQuery.Attributes.Add("src", Page.ClientScript.GetWebResourceUrl(typeof(TSConnector), "SOLVOFEN.WebClient.js.jquery.min.js"));
            tsCommon.Attributes.Add("src", Page.ClientScript.GetWebResourceUrl(typeof(TSConnector), "SOLVOFEN.WebClient.js.solvofen.js"));

            jQuery.Attributes.Add("type", "text/javascript");
            tsCommon.Attributes.Add("type", "text/javascript");

            Page.Header.Controls.Add(jQuery);
            Page.Header.Controls.Add(tsCommon);

            var resources = new HtmlGenericControl("script")
            {
                ID = "solvofen_resources"
            };
            // The language file is fixed to English and is added after solvofen.js.
            resources.Attributes.Add("src", Page.ClientScript.GetWebResourceUrl(typeof(TSConnector), "SOLVOFEN.WebClient.js.langs.en.js"));
            resources.Attributes.Add("type", "text/javascript");

            Page.Header.Controls.Add(resources);

            base.OnPreRender(e);
        }
    }
}
