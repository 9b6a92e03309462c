/*
 * Holds client settings saved as an XML Configuration element and shared through Data. Only the
 * authorization token and server endpoint are stored as attributes. Project id, name and
 * credentials are decrypted from the token whenever it is assigned, including when the XML is read
 * back.
 */
using System.Xml.Serialization;
using JetBrains.Annotations;
using SOLVOFEN.SharedData;
using SOLVOFEN.SharedData.POCOs;

namespace SOLVOFEN.WebClient
{
    /// <summary>
    /// Implementation of the settings for a connector.
    /// This class is used both by the connector and packager client for a SOLVOFEN connector.
    /// </summary>
    [XmlRoot(ElementName = "Configuration")]
    public sealed class ClientConfiguration : Selvonex.Web.WebConfiguration<ClientConfiguration>
    {
        public static ClientConfiguration Data
        { 
            get { return Instance("ClientConfiguration"); }
        }

        private string _token;

        [XmlAttribute]
        public string AuthorizationToken
        {
            get
            {
                return _token;
            }
            set
            {
                // Decryption runs before anything is assigned, so a token that fails to decrypt
                // leaves the token and the derived fields as they were.
                var remoteConfig = Utils.Decrypt<RemoteConfig>(value);
                _token = value;
                ProjectID = remoteConfig.ProjectID;
                ProjectName = remoteConfig.ProjectName;
                AuthorizationUsername = remoteConfig.AuthorizationUsername;
                AuthorizationPassword = remoteConfig.AuthorizationPassword;
            }
        }
        
        /// <summary>
        /// Not serialized; this and the next three properties are refilled only by the token
        /// setter.
        /// </summary>
        [XmlIgnore]
        public ulong ProjectID { get; private set; }
        [XmlIgnore]
        public string ProjectName { get; private set; }
        [XmlIgnore]
        public string AuthorizationUsername { get; private set; }
        [XmlIgnore]
        public string AuthorizationPassword { get; private set; }

        [NotNull]
        [XmlAttribute]
        public string SolvofenServerEndPoint = "https://solvofen-server.example/rpc.axd";
    }
}
