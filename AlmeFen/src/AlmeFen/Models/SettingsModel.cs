/*
 * Persisted shape of the connector settings. The store is created and remapped automatically as
 * the properties change, and the endpoint and publish option start with defaults.
 */
using EPiServer.Core;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using System.ComponentModel.DataAnnotations;

namespace AlmeFen.Models

{
    [EPiServerDataStore( AutomaticallyRemapStore = true, AutomaticallyCreateStore = true )]
    public class SettingsModel
    {
        /// <summary>
        /// The Identity assigned by the dynamic data store; SettingsManager uses it to overwrite
        /// the single record.
        /// </summary>
        public Identity Id { get; set; }

        public string AuthorizationToken { get; set; }

        public string SolvofenServerEndPoint { get; set; } = "https://solvofen.translation-service.example/rpc.axd";

        public GPIPublishSetting PublishSetting { get; set; } = GPIPublishSetting.DoNotPublish;
    }
}
