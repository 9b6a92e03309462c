/*
 * A project id and name with a username and password, as public fields only.
 */
using System;

namespace SOLVOFEN.SharedData.POCOs
{
    [Serializable]
    public sealed class RemoteConfig
    {
        public ulong ProjectID;
        public string ProjectName;
        public string AuthorizationUsername;
        public string AuthorizationPassword;
    }
}
