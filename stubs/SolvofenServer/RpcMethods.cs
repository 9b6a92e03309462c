// Stand-in for the remote translation server: IRpcMethods kept in memory. Quotes belong to the
// project of the user who calls; sending a quote makes one translated copy of each of its
// documents per target language, the target text marked with the language.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Selvonex.Web.Authorization;
using SOLVOFEN.SharedData;
using SOLVOFEN.SharedData.POCOs;

namespace SolvofenServer
{
    public sealed class RpcMethods : IRpcMethods
    {
        private sealed class QuoteRecord
        {
            public ulong ProjectId;
            public RemoteQuote Quote;
            public List<RemoteDocument> Documents = new List<RemoteDocument>();
            public List<RemoteDocument> Translations = new List<RemoteDocument>();
            public List<TreeNode> Files = new List<TreeNode>();
        }

        private readonly Settings _settings;
        private readonly List<LanguageXlt> _languages;
        private readonly Dictionary<ulong, QuoteRecord> _quotes = new Dictionary<ulong, QuoteRecord>();
        private readonly Dictionary<string, byte[]> _uploads = new Dictionary<string, byte[]>();
        private readonly Dictionary<Guid, Queue<RemoteDocument>> _queries = new Dictionary<Guid, Queue<RemoteDocument>>();
        private readonly Dictionary<ulong, List<LogEntry>> _logs = new Dictionary<ulong, List<LogEntry>>();
        private readonly Dictionary<ulong, string> _customConfigurations = new Dictionary<ulong, string>();
        private ulong _lastId;

        public RpcMethods(Settings settings, List<LanguageXlt> languages)
        {
            _settings = settings;
            _languages = languages;
        }

        /// <summary>
        /// The project of the user whose UsernameToken came with the current call, or null.
        /// </summary>
        public ProjectSettings Caller { get; set; }

        /// <summary>
        /// Finds the project whose user the WSSE UsernameToken names, if its password digest is right.
        /// </summary>
        public ProjectSettings Authenticate(string wsseHeader)
        {
            if (string.IsNullOrEmpty(wsseHeader)) return null;
            var fields = Regex.Matches(wsseHeader, "(\\w+)=\"([^\"]*)\"").Cast<Match>()
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => g.First().Groups[2].Value);
            string user, digest, nonce, created;
            if (!fields.TryGetValue("Username", out user) || !fields.TryGetValue("PasswordDigest", out digest)
                || !fields.TryGetValue("Nonce", out nonce) || !fields.TryGetValue("Created", out created)) return null;
            try
            {
                return _settings.Projects.FirstOrDefault(p => p.UserName == user
                    && WsseClient.GetDigest(Convert.FromBase64String(nonce), created, p.Password) == digest);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private ulong NextId()
        {
            return ++_lastId;
        }

        private void Log(ulong projectId, string format, params object[] args)
        {
            List<LogEntry> log;
            if (!_logs.TryGetValue(projectId, out log)) _logs[projectId] = log = new List<LogEntry>();
            log.Add(new LogEntry(string.Format(format, args)));
        }

        private ProjectSettings Project(ulong projectId)
        {
            if (Caller == null || Caller.Id != projectId) throw new InvalidOperationException(string.Format("Project {0} is not yours.", projectId));
            return Caller;
        }

        private QuoteRecord Record(ulong quoteId)
        {
            QuoteRecord record;
            if (!_quotes.TryGetValue(quoteId, out record) || Caller == null || record.ProjectId != Caller.Id)
                throw new ArgumentException(string.Format("Quote {0} does not exist.", quoteId));
            return record;
        }

        private void Touch(QuoteRecord record, string userName)
        {
            record.Quote.LastModifiedBy = userName;
            record.Quote.LastModifiedOn = DateTime.UtcNow;
        }

        public bool ValidateAuthenticationToken(string token)
        {
            try
            {
                var config = token.Decrypt<RemoteConfig>();
                return _settings.Projects.Any(p => p.Id == config.ProjectID && p.UserName == config.AuthorizationUsername && p.Password == config.AuthorizationPassword);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IEnumerable<LanguageXlt> GetLanguagesXlt()
        {
            return _languages;
        }

        public IEnumerable<RemoteQuote> ListQuotes(ulong projectId)
        {
            Project(projectId);
            return _quotes.Values.Where(r => r.ProjectId == projectId).Select(r => r.Quote).ToList();
        }

        public RemoteQuote GetQuote(ulong projectId, ulong quoteId)
        {
            Project(projectId);
            return Record(quoteId).Quote;
        }

        public RemoteQuote CreateQuote(ulong projectId, string quoteName, string quoteComments, string sourceLanguage, IEnumerable<string> languages, string userName)
        {
            return CreateQuoteFrom(projectId, new RemoteQuote
            {
                Name = quoteName,
                Notes = quoteComments,
                SourceLanguage = sourceLanguage,
                SourceLanguageISOCode = sourceLanguage,
                TargetLanguages = (languages ?? Enumerable.Empty<string>()).ToList()
            }, userName);
        }

        public RemoteQuote CreateQuoteFrom(ulong projectId, RemoteQuote remoteQuote, string userName)
        {
            Project(projectId);
            var quote = new RemoteQuote
            {
                ID = NextId(),
                Name = remoteQuote.Name,
                Notes = remoteQuote.Notes,
                ExportInfo = remoteQuote.ExportInfo,
                CreatedBy = userName,
                LastModifiedBy = userName,
                LastModifiedOn = DateTime.UtcNow,
                Status = TranslationStatus.QuoteOpen,
                ExportAction = remoteQuote.ExportAction,
                ImportAction = remoteQuote.ImportAction,
                SourceLanguage = remoteQuote.SourceLanguage,
                SourceLanguageISOCode = remoteQuote.SourceLanguageISOCode ?? remoteQuote.SourceLanguage,
                TargetLanguages = remoteQuote.TargetLanguages ?? new List<string>()
            };
            _quotes[quote.ID] = new QuoteRecord { ProjectId = projectId, Quote = quote };
            Log(projectId, "Quote {0} \"{1}\" created by {2}.", quote.ID, quote.Name, userName);
            return quote;
        }

        public void DeleteQuote(ulong quoteId, string userName)
        {
            var record = Record(quoteId);
            _quotes.Remove(quoteId);
            Log(record.ProjectId, "Quote {0} deleted by {1}.", quoteId, userName);
        }

        public void CloseQuote(ulong quoteId, string userName)
        {
            var record = Record(quoteId);
            record.Quote.Status = TranslationStatus.ProjectClosed;
            Touch(record, userName);
            Log(record.ProjectId, "Quote {0} closed by {1}.", quoteId, userName);
        }

        public void AddDocumentChunk(RemoteDocumentChunk documentChunk, ulong quoteId, string userName)
        {
            Record(quoteId);
            byte[] data;
            if (!_uploads.TryGetValue(documentChunk.UploadId, out data))
                _uploads[documentChunk.UploadId] = data = new byte[documentChunk.Size];
            Array.Copy(documentChunk.Data, 0, data, documentChunk.Offset, documentChunk.Data.Length);
        }

        public void CommitDocument(RemoteDocument document, string uploadId, ulong quoteId, string userName)
        {
            Record(quoteId);
            byte[] data;
            if (!_uploads.TryGetValue(uploadId, out data)) throw new ArgumentException(string.Format("Upload {0} does not exist.", uploadId));
            _uploads.Remove(uploadId);
            document.Contents = data;
            AddDocuments(quoteId, new[] { document }, userName);
        }

        public void AddDocuments(ulong quoteId, IEnumerable<RemoteDocument> documents, string userName)
        {
            var record = Record(quoteId);
            foreach (var document in documents)
            {
                document.SystemID = NextId();
                record.Documents.Add(document);
                Log(record.ProjectId, "Document {0} ({1}, {2} bytes) added to quote {3} by {4}.", document.ID, document.DocumentType, document.Contents.Length, quoteId, userName);
            }
            Touch(record, userName);
        }

        public void RemoveDocuments(ulong quoteId, IEnumerable<ulong> documentIDs, string userName)
        {
            var record = Record(quoteId);
            record.Documents.RemoveAll(d => documentIDs.Contains(d.SystemID));
            Touch(record, userName);
        }

        public IEnumerable<RemoteDocument> ListDocuments(ulong quoteId)
        {
            return Record(quoteId).Documents;
        }

        public IEnumerable<TreeNode> ListPackageFiles(ulong quoteId)
        {
            return Record(quoteId).Files;
        }

        public IEnumerable<TreeNode> GetContentList(ulong quoteId)
        {
            return Record(quoteId).Files;
        }

        public void ModifyPackageFiles(ulong quoteId, string userName, IEnumerable<TreeNode> files)
        {
            var record = Record(quoteId);
            record.Files = (files ?? Enumerable.Empty<TreeNode>()).ToList();
            record.Quote.PackageCount = record.Files.Sum(f => f.GetTotalCount());
            Touch(record, userName);
            Log(record.ProjectId, "Package of quote {0} changed by {1}.", quoteId, userName);
        }

        public IEnumerable<LogEntry> ListLogs(ulong projectId)
        {
            Project(projectId);
            List<LogEntry> log;
            return _logs.TryGetValue(projectId, out log) ? log : new List<LogEntry>();
        }

        public void SendQuoteToGpms(ulong quoteId, string userName, bool quickQuote)
        {
            var record = Record(quoteId);
            record.Translations = record.Quote.TargetLanguages
                .SelectMany(language => record.Documents.Select(document => Translate(document, language)))
                .ToList();
            record.Quote.Status = TranslationStatus.ProjectCompleted;
            Touch(record, userName);
            Log(record.ProjectId, "Quote {0} sent by {1}: {2} documents translated into {3}.", quoteId, userName, record.Documents.Count, string.Join(", ", record.Quote.TargetLanguages));
        }

        /// <summary>
        /// A copy of the document in the target language. In an XLIFF document every target text is
        /// marked with the language, e.g. "[de] Welcome"; other documents are copied as they are.
        /// </summary>
        private RemoteDocument Translate(RemoteDocument document, string language)
        {
            var contents = document.Contents;
            try
            {
                var xliff = new XmlDocument();
                xliff.LoadXml(Encoding.UTF8.GetString(contents));
                var names = new XmlNamespaceManager(xliff.NameTable);
                names.AddNamespace("x", "urn:oasis:names:tc:xliff:document:1.1");
                foreach (XmlElement file in xliff.SelectNodes("//x:file", names))
                    file.SetAttribute("target-language", language);
                foreach (XmlNode text in xliff.SelectNodes("//x:target//text()[normalize-space()]", names))
                    text.Value = "[" + language + "] " + text.Value;
                contents = Encoding.UTF8.GetBytes(xliff.OuterXml);
            }
            catch (XmlException)
            {
            }
            return new RemoteDocument
            {
                SystemID = NextId(),
                ID = document.ID,
                FileName = document.FileName,
                Title = document.Title,
                DocumentType = document.DocumentType,
                Language = language,
                LastModified = DateTime.UtcNow,
                Contents = contents
            };
        }

        public RemoteDocumentBatch GetDocuments(Guid pQueryIdentifier, ulong quoteId, string userName)
        {
            var record = Record(quoteId);
            Queue<RemoteDocument> pending;
            if (!_queries.TryGetValue(pQueryIdentifier, out pending))
                _queries[pQueryIdentifier] = pending = new Queue<RemoteDocument>(record.Translations);
            var batch = new List<RemoteDocument>();
            while (pending.Count > 0 && batch.Count < _settings.BatchSize)
                batch.Add(pending.Dequeue());
            if (pending.Count == 0)
            {
                _queries.Remove(pQueryIdentifier);
                Log(record.ProjectId, "Translations of quote {0} fetched by {1}.", quoteId, userName);
            }
            return new RemoteDocumentBatch { Documents = batch, LastBatch = pending.Count == 0 };
        }

        public void LogError(ulong projectID, string pErrorMessage)
        {
            Log(projectID, "Error: {0}", pErrorMessage);
        }

        public string GetCustomConfiguration(ulong projectID)
        {
            Project(projectID);
            string configuration;
            return _customConfigurations.TryGetValue(projectID, out configuration) ? configuration : string.Empty;
        }

        public void SetCustomConfiguration(ulong projectID, string customConfiguration)
        {
            Project(projectID);
            _customConfigurations[projectID] = customConfiguration;
        }
    }
}
