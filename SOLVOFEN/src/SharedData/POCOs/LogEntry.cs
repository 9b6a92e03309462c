/*
 * One log message whose constructor stamps the current UTC time, so TimeStamp records creation of
 * the entry.
 */
using System;
using System.Runtime.Serialization;

namespace SOLVOFEN.SharedData.POCOs
{
    [Serializable, DataContract]
    public sealed class LogEntry
    {
        public LogEntry(string pMessage)
        {
            TimeStamp = DateTime.UtcNow;
            Message = pMessage;
        }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
