/*
 * One piece of an upload: the upload it belongs to, its offset and size, and its bytes. Unlike the
 * other transfer classes it is not sealed.
 */
using System;
using System.Runtime.Serialization;

namespace SOLVOFEN.SharedData.POCOs
{
    [Serializable, DataContract]
    public class RemoteDocumentChunk
    {
        [DataMember]
        public string UploadId { get; set; }

        [DataMember]
        public int Offset { get; set; }

        [DataMember]
        public long Size { get; set; }

        [DataMember]
        public byte[] Data { get; set; }
    }
}
