namespace Selvonex.Web
{
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the strings of Resource.resx.
    /// </summary>
    internal static class Resource
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("Selvonex.Web.Resource", typeof(Resource).Assembly);

        /// <summary>
        /// Looks up a string like "".
        /// </summary>
        internal static string Empty
        {
            get { return resourceManager.GetString("Empty"); }
        }

        /// <summary>
        /// Looks up a string like "The configuration name is required.".
        /// </summary>
        internal static string Exception_ArgumentNullConfigurationName
        {
            get { return resourceManager.GetString("Exception_ArgumentNullConfigurationName"); }
        }

        /// <summary>
        /// Looks up a string like "Cannot find the configuration file {0}.".
        /// </summary>
        internal static string Exception_CannotFindConfigurationFile
        {
            get { return resourceManager.GetString("Exception_CannotFindConfigurationFile"); }
        }

        /// <summary>
        /// Looks up a string like "The session state of the current request cannot be obtained.".
        /// </summary>
        internal static string Exception_CannotGetSessionState
        {
            get { return resourceManager.GetString("Exception_CannotGetSessionState"); }
        }

        /// <summary>
        /// Looks up a string like "The callback method is required.".
        /// </summary>
        internal static string Exception_Scheduler_CallbackMethod
        {
            get { return resourceManager.GetString("Exception_Scheduler_CallbackMethod"); }
        }

        /// <summary>
        /// Looks up a string like "The interval must be at least five minutes.".
        /// </summary>
        internal static string Exception_Scheduler_Minutes
        {
            get { return resourceManager.GetString("Exception_Scheduler_Minutes"); }
        }

        /// <summary>
        /// Looks up a string like "scrollHeight".
        /// </summary>
        internal static string HtmlCapture_Height
        {
            get { return resourceManager.GetString("HtmlCapture_Height"); }
        }

        /// <summary>
        /// Looks up a string like "clientHeight".
        /// </summary>
        internal static string HtmlCapture_HeightFallbackA
        {
            get { return resourceManager.GetString("HtmlCapture_HeightFallbackA"); }
        }

        /// <summary>
        /// Looks up a string like "topMargin".
        /// </summary>
        internal static string HtmlCapture_HeightFallbackB
        {
            get { return resourceManager.GetString("HtmlCapture_HeightFallbackB"); }
        }

        /// <summary>
        /// Looks up a string like "scrollWidth".
        /// </summary>
        internal static string HtmlCapture_Width
        {
            get { return resourceManager.GetString("HtmlCapture_Width"); }
        }

        /// <summary>
        /// Looks up a string like "clientWidth".
        /// </summary>
        internal static string HtmlCapture_WidthFallbackA
        {
            get { return resourceManager.GetString("HtmlCapture_WidthFallbackA"); }
        }

        /// <summary>
        /// Looks up a string like "leftMargin".
        /// </summary>
        internal static string HtmlCapture_WidthFallbackB
        {
            get { return resourceManager.GetString("HtmlCapture_WidthFallbackB"); }
        }
    }
}
