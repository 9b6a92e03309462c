/*
 * An item's id, its last modification time and a hash, as a plain serializable class.
 */
using System;

namespace SOLVOFEN.SharedData.POCOs
{
    [Serializable]
    public sealed class VersionInfo
    {
        public string ID { get; set; }
        public DateTime LastModified { get; set; }
        public string Hash { get; set; }
    }
}
