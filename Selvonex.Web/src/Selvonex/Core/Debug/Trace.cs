namespace Selvonex.Core.Debug
{
    /// <summary>
    /// Writes diagnostics to the trace listeners.
    /// </summary>
    public static class Trace
    {
        public static void LogError(string message)
        {
            System.Diagnostics.Trace.TraceError(message);
        }
    }
}
