/*
 * Moves the token and server endpoint between the EPiServer SettingsModel and a ConnectorSettings
 * instance, and on the way back saves the model through SettingsManager.
 */
using System.Xml.Serialization;
using AlmeFen.Models;

namespace SOLVOFEN.Configuration
{
    public class ConnectorSettingsSerializer
    {
        public static ConnectorSettings ParseSettings(SettingsModel epiConfig)
        {
            var configSettings = new ConnectorSettings();

            if (epiConfig == null) return configSettings;

            // Empty tokens are skipped so that decryption runs only on a real value; the derived
            // project and credential properties then keep their defaults.
            if (!string.IsNullOrEmpty(epiConfig.AuthorizationToken))
            {
                configSettings.AuthorizationToken = epiConfig.AuthorizationToken;
            }

            if (!string.IsNullOrEmpty(epiConfig.SolvofenServerEndPoint))
            {
                configSettings.SolvofenServerEndPoint = epiConfig.SolvofenServerEndPoint;
            }

            return configSettings;
        }

        /// <summary>
        /// Does nothing if either argument is null; otherwise it overwrites only the token and
        /// endpoint fields and saves, so other connector settings are not persisted here.
        /// </summary>
        public static void SerializeSettings(ConnectorSettings settings, SettingsModel epiConfig)
        {
            if (settings == null || epiConfig == null) return;

            epiConfig.AuthorizationToken = settings.AuthorizationToken;
            epiConfig.SolvofenServerEndPoint = settings.SolvofenServerEndPoint;

            SettingsManager.Instance.SaveSettings(epiConfig);
        }
    }
}
