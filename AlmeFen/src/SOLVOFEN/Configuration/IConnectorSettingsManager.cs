/*
 * Loads connector settings, either for one project id or for all of them.
 */
using System.Collections.Generic;

namespace SOLVOFEN.Configuration {
    public interface IConnectorSettingsManager {
        ConnectorSettings LoadSettings(ulong projectId);
        IEnumerable<ConnectorSettings> LoadSettings();
    }
}
