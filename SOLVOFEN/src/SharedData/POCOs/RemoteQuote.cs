/*
 * A translation quote as it crosses the remote interface: identity, name and notes, who created
 * and last changed it, status, export and import actions, package count and languages. The
 * constructor starts TargetLanguages as an empty list so callers can add to it at once; a
 * data-contract deserializer does not run constructors, so a payload without that member leaves
 * the list null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SOLVOFEN.SharedData.POCOs
{
    [Serializable, DataContract]
    public sealed class RemoteQuote
    {
        public RemoteQuote()
        {
            TargetLanguages = new List<string>();
        }

        [DataMember]
        public ulong ID { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Notes { get; set; }
        [DataMember]
        public string ExportInfo { get; set; }
        [DataMember]
        public string CreatedBy { get; set; }
        [DataMember]
        public string LastModifiedBy { get; set; }
        [DataMember]
        public DateTime LastModifiedOn { get; set; }
        [DataMember]
        public string PortalLink { get; set; }
        [DataMember]
        public TranslationStatus Status { get; set; }
        /// <summary>
        /// These two types are the ExportAction and ImportAction enums declared beside IRpcMethods.
        /// </summary>
        [DataMember]
        public ExportAction ExportAction {get;set;}
        [DataMember]
        public ImportAction ImportAction {get;set;}
        [DataMember]
        public int PackageCount { get; set; }
        [DataMember]
        public string SourceLanguage { get; set; }
        [DataMember]
        public List<string> TargetLanguages { get; set; }
        [DataMember]
        public string SourceLanguageISOCode { get; set; }
    }
}
