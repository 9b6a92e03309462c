namespace SOLVOFEN.SharedData
{
    /// <summary>
    /// Transfer limits in bytes: 4 MB, 1 MB and 5 MB, plus a count of 96.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Limite para el parámetro size del download 
        /// </summary>
        public const ulong TRANSFER_SIZE_LIMIT = 4194304UL;

        /// <summary>
        /// Tamaño que indica cuándo se debe hacer más de un download 
        /// </summary>
        public const int CHUNKED_SIZE_LIMIT = 1048576;

        /// <summary>
        /// Máximo valor que recibe el parámetro size del
        /// download
        /// </summary>
        public const ulong MAX_TRANSFER_SIZE_LIMIT = 5242880UL;

        /// <summary>
        /// Límit de cantidad de downloads
        /// </summary>
        public const int MAX_TRANSFER_COUNT_LIMIT = 96;
    }
}
