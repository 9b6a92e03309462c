namespace Selvonex.Web
{
    /// <summary>
    /// The content encodings a response can be compressed with.
    /// </summary>
    public enum CompressionMethod
    {
        None,
        GZip,
        Deflate
    }
}
