/*
 * Holds connector configuration as a case-insensitive string dictionary, stored through an
 * EPiServer dynamic data store. Named properties read and write dictionary entries, and some
 * setters also derive values: assigning the token decrypts it into project id, name and
 * credentials, and the checkbox and language-mapping setters compute flags and LanguageXlt pairs.
 * The derived values live only in properties, so they are refreshed only through those setters.
 * Implicit conversions map to and from ClientProjectConfiguration.
 */
using SOLVOFEN.SharedData.POCOs;
using SOLVOFEN.WebClient;
using System;
using System.Collections.Generic;
using System.Web;
using EPiServer.Data;
using EPiServer.Data.Dynamic;

namespace SOLVOFEN.Configuration
{
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true)]
    public class ConnectorSettings
    {
        /// <summary>
        /// Backing store for every string setting; its comparer makes "ftphost" and "FtpHost" the
        /// same entry.
        /// </summary>
        private readonly IDictionary<string, string> _values;

        public ConnectorSettings()
        {
            _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public ConnectorSettings(ConnectorSettings settings)
        {
            _values = new Dictionary<string, string>(settings._values, StringComparer.OrdinalIgnoreCase);
            // Reassigning the token re-runs decryption, repopulating the project and credential
            // properties that the dictionary does not hold; the flags and mappings derived from
            // the other settings are copied as they stand.
            AuthorizationToken = settings.AuthorizationToken;
            SolvofenServerEndPoint = settings.SolvofenServerEndPoint;
            IsImageExportEnabled = settings.IsImageExportEnabled;
            IsExportRelatedItemsEnabled = settings.IsExportRelatedItemsEnabled;
            LanguageXlts = settings.LanguageXlts;
        }

        /// <summary>
        /// Returns null for an absent key, while the named properties below turn that null into an
        /// empty string; setting adds or overwrites the entry without updating any derived
        /// property.
        /// </summary>
        public string this[string key] {
            get {
                return _values.TryGetValue(key, out var val) ? val : null;
            }
            set {
                _values[key] = value;
            }
        }

        public IEnumerable<string> Keys => _values.Keys;

        public string SolvofenServerEndPoint {
            get {
                return this[nameof(SolvofenServerEndPoint)] ?? "";
            }
            set {
                this[nameof(SolvofenServerEndPoint)] = value;
            }
        }
        public string AuthorizationToken {
            get {
                return this[nameof(AuthorizationToken)] ?? "";
            }
            set {
                // Decryption runs before the raw token is stored, and its result fills ProjectId,
                // ProjectName and the two credential properties, none of which are kept in the
                // dictionary.
                var config = SharedData.Utils.Decrypt<RemoteConfig>(value);
                this[nameof(AuthorizationToken)] = value;
                ProjectId = config.ProjectID;
                ProjectName = config.ProjectName;
                AuthorizationUsername = config.AuthorizationUsername;
                AuthorizationPassword = config.AuthorizationPassword;
            }
        }

        public UInt64 ProjectId { get; private set; }
        public string ProjectName { get; private set; }
        public string AuthorizationUsername { get; private set; }
        public string AuthorizationPassword { get; private set; }

        public string FtpHost {
            get {
                return this[nameof(FtpHost)] ?? "";
            }
            set {
                this[nameof(FtpHost)] = value;
            }
        }

        public string FtpUserName {
            get {
                return this[nameof(FtpUserName)] ?? "";
            }
            set {
                this[nameof(FtpUserName)] = value;
            }
        }

        public string FtpPassword {
            get {
                return this[nameof(FtpPassword)] ?? "";
            }
            set {
                this[nameof(FtpPassword)] = value;
            }
        }

        public string ImageExportEnabled {
            get {
                return this[nameof(ImageExportEnabled)] ?? "";
            }
            set {
                this[nameof(ImageExportEnabled)] = value;
                // Only the exact string "1" enables the flag: "1" gives true, while "true", "on"
                // or "" give false.
                IsImageExportEnabled = "1" == value; // <-- Checkbox true
            }
        }

        public string LanguageFixMappings {
            get {
                return this[nameof(LanguageFixMappings)] ?? "";
            }
            set {
                this[nameof(LanguageFixMappings)] = value;
                // Underscores become hyphens before parsing, in keys and values alike:
                // "en_GB=en&de_DE=de_CH" yields the pairs en-GB to en and de-DE to de-CH.
                LanguageXlts = HttpUtility.ParseQueryString(value.Replace('_', '-')).ToLanguageXlts();
            }
        }

        public string ExportRelatedItems {
            get {
                return this[nameof(ExportRelatedItems)] ?? "";
            }
            set {
                this[nameof(ExportRelatedItems)] = value;
                IsExportRelatedItemsEnabled = "1" == value; // <-- Checkbox true
            }
        }

        /// <summary>
        /// Stays null on a new instance until LanguageFixMappings is assigned or the copy
        /// constructor copies it.
        /// </summary>
        public IEnumerable<LanguageXlt> LanguageXlts { get; private set; }

        public bool IsImageExportEnabled { get; private set; }

        public bool IsExportRelatedItemsEnabled { get; private set; }

        /// <summary>
        /// Carries only the endpoint, the token and the values decrypted from it; FTP settings,
        /// export flags and language mappings are dropped.
        /// </summary>
        public static implicit operator ClientProjectConfiguration(ConnectorSettings config)
        {
            return new ClientProjectConfiguration
            {
                AuthorizationPassword = config.AuthorizationPassword,
                AuthorizationToken = config.AuthorizationToken,
                AuthorizationUsername = config.AuthorizationUsername,
                ProjectId = config.ProjectId,
                ProjectName = config.ProjectName,
                SolvofenServerEndPoint = config.SolvofenServerEndPoint,
            };
        }

        /// <summary>
        /// Assigning the token in the initializer decrypts it, so the project and credential
        /// properties are rebuilt from the token rather than copied from config.
        /// </summary>
        public static implicit operator ConnectorSettings(ClientProjectConfiguration config)
        {
            return new ConnectorSettings
            {
                AuthorizationToken = config.AuthorizationToken,
                SolvofenServerEndPoint = config.SolvofenServerEndPoint
            };
        }
    }
}
