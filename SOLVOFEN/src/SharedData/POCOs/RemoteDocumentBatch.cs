/*
 * A group of documents returned by GetDocuments, with a flag telling whether this is the last
 * group.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SOLVOFEN.SharedData.POCOs
{
    [Serializable, DataContract]
    public sealed class RemoteDocumentBatch
    {
        [DataMember]
        public IEnumerable<RemoteDocument> Documents { get; set; }

        [DataMember]
        public bool LastBatch { get; set; }
    }
}
