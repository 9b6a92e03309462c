/*
 * Declares the remote call contract for listing, creating, copying, closing and deleting quotes,
 * moving their documents, editing package file trees, reading logs and storing a per-project
 * configuration string, plus two data-contract enums for a quote's export and import action.
 * Members marked RequiresAuthentication are the ones the remoting attribute gates;
 * ValidateAuthenticationToken, GetLanguagesXlt and LogError carry no such mark. Uploads come in
 * pieces: each RemoteDocumentChunk carries an UploadId, and CommitDocument takes an uploadId
 * string together with the document metadata and quote.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Selvonex.Core.ExtensionMethods;
using Selvonex.Web.Remoting;
using SOLVOFEN.SharedData.POCOs;
using ResourceType = System.Security.AccessControl.ResourceType;

namespace SOLVOFEN.SharedData
{
   public interface IRpcMethods : IRemote
      {
      /// <summary>
      /// Carries no RequiresAuthentication mark, so it can be called before any authentication
      /// takes place.
      /// </summary>
      bool ValidateAuthenticationToken(string token);

      IEnumerable<LanguageXlt> GetLanguagesXlt();

      [RequiresAuthentication]
      IEnumerable<RemoteQuote> ListQuotes(ulong projectId);

        [RequiresAuthentication]
        RemoteQuote GetQuote(ulong projectId, ulong quoteId);

        [RequiresAuthentication]
        RemoteQuote CreateQuote(ulong projectId, 
                               string quoteName,
                               string quoteComments,
                               string sourceLanguage,
                               IEnumerable<string> languages,
                               string userName);

        [RequiresAuthentication]
        RemoteQuote CreateQuoteFrom(ulong projectId,
                               RemoteQuote remoteQuote,
                               string userName);

        [RequiresAuthentication]
        void DeleteQuote(ulong quoteId,
                         string userName);
      [RequiresAuthentication]
      void CloseQuote(ulong quoteId,
                      string userName);
      [RequiresAuthentication]
      void AddDocumentChunk(RemoteDocumentChunk documentChunk,
                            ulong quoteId,
                            string userName);

      [RequiresAuthentication]
      void CommitDocument(RemoteDocument document,
                           string uploadId,
                           ulong quoteId,
                         string userName);
      [RequiresAuthentication]
      void AddDocuments(ulong quoteId,
                                IEnumerable<RemoteDocument> documents,
                                string userName);

      /// <summary>
      /// RemoveDocuments and ListDocuments are marked Obsolete, so any caller compiled against them
      /// gets a compiler warning.
      /// </summary>
      [Obsolete]
      [RequiresAuthentication]
      void RemoveDocuments(ulong quoteId,
                           IEnumerable<ulong> documentIDs,
                           string userName);

      [Obsolete]
      [RequiresAuthentication]
      IEnumerable<RemoteDocument> ListDocuments(ulong quoteId);
      [RequiresAuthentication]
      IEnumerable<TreeNode> ListPackageFiles(ulong quoteId);
      [RequiresAuthentication]
      IEnumerable<TreeNode> GetContentList(ulong quoteId);

      [RequiresAuthentication]
      void ModifyPackageFiles(ulong quoteId, string userName, IEnumerable<TreeNode> files);

      [RequiresAuthentication]
      IEnumerable<LogEntry> ListLogs(ulong projectId);

      [RequiresAuthentication]
      void SendQuoteToGpms(ulong quoteId,
                           string userName, bool quickQuote);

      /// <summary>
      /// The Guid identifies the query, and the returned batch carries a LastBatch flag alongside
      /// its documents.
      /// </summary>
      [RequiresAuthentication]
      RemoteDocumentBatch GetDocuments(Guid pQueryIdentifier, ulong quoteId, string userName);

      /// <summary>
      /// Like ValidateAuthenticationToken and GetLanguagesXlt, this member carries no
      /// authentication mark.
      /// </summary>
      void LogError(ulong projectID, string pErrorMessage);

      [RequiresAuthentication]
      string GetCustomConfiguration(ulong projectID);

      [RequiresAuthentication]
      void SetCustomConfiguration(ulong projectID, string customConfiguration);
    }
   /// <summary>
   /// DataContract plus EnumMember lets these values cross the wire by member name; the attribute's
   /// first argument is the label attached to each member.
   /// </summary>
   [DataContract]
      public enum ExportAction
      {
      [EnumMember,
      LocalizedEnumAttribute("Translate", NameResourceType = typeof(ResourceType))]

      Translate,
      [EnumMember,
      LocalizedEnumAttribute("Update TM", NameResourceType = typeof(ResourceType))]
      UpdateTranslationMemory,
      }

   [DataContract]
      public enum ImportAction
      {
      [EnumMember,
      LocalizedEnumAttribute("Import Only", NameResourceType = typeof(ResourceType))]

      ImportOnly,
      [EnumMember,
      LocalizedEnumAttribute("Import and Publish", NameResourceType = typeof(ResourceType))]
      ImportAndPublish,
      }
   }
