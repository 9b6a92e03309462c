/*
 * Keeps the connector settings as one SettingsModel record in the EPiServer dynamic data store and
 * hands them to the SOLVOFEN configuration interfaces. LoadSettings returns the first stored
 * record and creates a default one when the store is empty, so loads and saves all work on that
 * one record. The configuration methods convert it through ConnectorSettingsSerializer, and they
 * return that same record's settings whatever project id is passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using SOLVOFEN.Configuration;
using SOLVOFEN.WebClient;

namespace AlmeFen.Models
{
    public class SettingsManager : IConfigurationManager, IConnectorSettingsManager
    {
        private static SettingsManager _instance;

        public SettingsManager() { }

        public static SettingsManager Instance
        {
            get
            {
                if (_instance == null)
                    return new SettingsManager();
                else
                    return _instance;
            }
        }

        private static DynamicDataStore Store
        {
            get
            {
                return typeof(SettingsModel).GetStore();
            }
        }
        public bool SaveSettings(SettingsModel settings)
        {
            try
            {
                // Loading first supplies the stored record's Id, and saving the new model under
                // that Id overwrites the record instead of adding a second one. Any exception is
                // reported only as false.
                var tmpsetting = LoadSettings();
                Store.Save(settings, tmpsetting.Id);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public SettingsModel LoadSettings()
        {
            var settings = Store.Items<SettingsModel>().FirstOrDefault();
            if (settings == null)
            {
                settings = new SettingsModel();
                // A default record is stored at once, so a later save finds an Id to overwrite.
                Store.Save(settings);
            }
            return settings;
        }

        public void DeleteAllSettings()
        {
            // After this, the next LoadSettings stores a fresh default record.
            Store.DeleteAll();
        }

        #region IConfigurationManager

        public IEnumerable<ClientProjectConfiguration> GetConfigurations()
        {
            var lstconfigurations = new List<ClientProjectConfiguration>();
            // The list always holds exactly one configuration, built from the stored record.
            lstconfigurations.Add(SettingsManager.Instance.GetConfiguration(0));
            return lstconfigurations;
        }

        public ClientProjectConfiguration GetConfiguration(ulong projectId)
        {
            return (ClientProjectConfiguration)ConnectorSettingsSerializer.ParseSettings(SettingsManager.Instance.LoadSettings());
        }

        public void SaveConfiguration(ulong projectId, ClientProjectConfiguration configuration)
        {
            ConnectorSettingsSerializer.SerializeSettings(configuration, Instance.LoadSettings());
        }
        #endregion

        #region IConnectorSettingsManager

        public ConnectorSettings LoadSettings(ulong projectId)
        {
            return ConnectorSettingsSerializer.ParseSettings(SettingsManager.Instance.LoadSettings());
        }

        IEnumerable<ConnectorSettings> IConnectorSettingsManager.LoadSettings()
        {
            // Called through the interface, this overload throws, so callers must use
            // LoadSettings(projectId).
            throw new NotSupportedException();
        }
        #endregion
    }
}
