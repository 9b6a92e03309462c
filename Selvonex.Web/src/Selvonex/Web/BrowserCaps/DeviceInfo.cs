namespace Selvonex.Web.BrowserCaps
{
    /// <summary>
    /// A known device: its id and the user agent string it sends.
    /// </summary>
    public sealed class DeviceInfo
    {
        public string Id { get; set; }

        public string UserAgent { get; set; }
    }
}
