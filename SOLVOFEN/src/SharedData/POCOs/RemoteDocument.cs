/*
 * Wraps one document for transfer as an id, a type, a file name and its raw bytes, plus title,
 * language and timestamps. The constructors fill Contents in different ways: from a file on disk
 * read in 64 KB pieces, from a string encoded as UTF-8, or from an XliffDocument rendered to XLIFF
 * text by XliffLibrary and then encoded. Every constructor sets AddedOn to the current UTC time.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Selvonex.Core.ExtensionMethods;
using SOLVOFEN.SharedData.Xliff;

namespace SOLVOFEN.SharedData.POCOs
{
    [Serializable, DataContract]
    public sealed class RemoteDocument
    {
        public RemoteDocument()
        {
            AddedOn = DateTime.UtcNow;
        }
        public RemoteDocument(string documentID, string documentType)
        {
            // An empty string is rejected the same way as null, and both raise
            // ArgumentNullException.
            if (string.IsNullOrEmpty(documentID))
                throw new ArgumentNullException("documentID");

            if (string.IsNullOrEmpty(documentType))
                throw new ArgumentNullException("documentType");

            ID = documentID;
            DocumentType = documentType;
            AddedOn = DateTime.UtcNow;
        }
        public RemoteDocument(string documentID, string documentType, FileInfo contents)
            : this(documentID, documentType)
        {
            if (contents == null)
                throw new ArgumentNullException("contents");

            if (!contents.Exists)
                throw new ArgumentException(string.Format("The file {0} does not exists", contents.FullName), "contents");

            // Only the name part is kept, without its directory.
            FileName = contents.Name;

            //comienzo de lectura de "constantes" (longitud de los chunks, largo total)
            const int chunkLength = 65536;
            using (FileStream fs = contents.OpenRead())
            {
                long nFileLen = contents.Length;
                Contents = new byte[nFileLen];

                long nPos = 0;
                while (nPos < nFileLen)
                {
                    // Each read asks for at most 65,536 bytes; a 150,000-byte file, for example,
                    // is read as 65,536, 65,536 and then 18,928 bytes when every read returns the
                    // full amount asked for.
                    long nctBytes = Math.Min(nFileLen - nPos, chunkLength);
                    if (nctBytes == 0) break;
                    int nRead = fs.Read(this.Contents, (int)nPos, (int)nctBytes);
                    // A zero-byte read means the stream ended early, so the loop stops and the
                    // rest of Contents stays zero-filled.
                    if (nRead == 0) break;
                    // Advances by the bytes actually read, so a short read is continued at the
                    // right place.
                    nPos += nRead;
                }
            }

            AddedOn = DateTime.UtcNow;
        }

        public RemoteDocument(string documentID, string documentType, string contents)
            : this(documentID, documentType)
        {
            // The file name is built from the id, so an id of "A12" gives "A12.xml".
            FileName = documentID + ".xml";
            Contents = contents.ToByteArray(Encoding.UTF8);
            AddedOn = DateTime.UtcNow;
        }
        public RemoteDocument(XliffDocument contents, string documentType) :
            this(contents.ID, documentType)
        {
            // The id comes from contents.ID through the chained constructor, so an XliffDocument
            // without an ID fails there with ArgumentNullException before any XLIFF is built.
            FileName = contents.ID + ".xml";
            Contents = XliffLibrary.ToXliff(contents).ToByteArray(Encoding.UTF8);
            AddedOn = DateTime.UtcNow;
        }

        /// <summary>
        /// No constructor sets this numeric id; it is separate from the string ID.
        /// </summary>
        [DataMember]
        public ulong SystemID { get; set; }

        [DataMember]
        public string ID { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public byte[] Contents { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public DateTime LastModified { get; set; }

        [DataMember]
        public DateTime AddedOn { get; set; }

        [DataMember]
        public string DocumentType { get; set; }
    }
}
