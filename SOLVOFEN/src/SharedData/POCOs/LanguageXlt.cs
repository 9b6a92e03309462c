/*
 * An English name with separate source and target identifiers for one language, each serialized as
 * an XML attribute and as a data member.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using JetBrains.Annotations;

namespace SOLVOFEN.SharedData.POCOs
{
    [Serializable, UsedImplicitly, DataContract]
    public sealed class LanguageXlt
    {
        [XmlAttribute, DataMember]
        public string EnglishName { get; set; }
        [XmlAttribute, DataMember]
        public string SourceId { get; set; }
        [XmlAttribute, DataMember]
        public string TargetId { get; set; }
    }
}
