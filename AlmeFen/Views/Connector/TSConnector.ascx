<%@ Control Language="C#" Inherits="SOLVOFEN.WebClient.TSConnector" %>
<div id="selvonex">
    <h1 data-label="TranslationPackages"></h1>
    <div id="selvonex-progress"></div>
    <div id="showConfigurationScreen" class="selvonex-screen"></div>
    <div id="listQuotesScreen" class="selvonex-screen"></div>
    <div id="packageDetailsScreen" class="selvonex-screen"></div>
    <div id="logScreen" class="selvonex-screen"></div>
    <div id="selvonex-modal"></div>
    <%= Html.AntiForgeryToken() %>
    <div id="modalMessageConfigError_tpl" class="selvonex-template">
        <h2 data-label="ConfigurationErrorTitle"></h2>
        <p data-label="ConfigurationErrorBody"></p>
    </div>
    <div id="modalMessageError_tpl" class="selvonex-template">
        <h2 data-label="ConnectionError"></h2>
        <p class="selvonex-message"></p>
    </div>
</div>
<asp:Literal ID="SetupLanguage" runat="server"><script type="text/javascript">selvonex.setLanguage(window.selvonex_lang);</script></asp:Literal>
<asp:Literal ID="InitAction" runat="server"><script type="text/javascript">selvonex.init();</script></asp:Literal>
