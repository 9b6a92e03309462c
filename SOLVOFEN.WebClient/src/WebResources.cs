using System.Web.UI;

// The embedded files TSConnector links, served through WebResource.axd.
[assembly: WebResource("SOLVOFEN.WebClient.styles.solvofen_styles.css", "text/css")]
[assembly: WebResource("SOLVOFEN.WebClient.js.jquery.min.js", "text/javascript")]
[assembly: WebResource("SOLVOFEN.WebClient.js.solvofen.js", "text/javascript")]
[assembly: WebResource("SOLVOFEN.WebClient.js.langs.en.js", "text/javascript")]
