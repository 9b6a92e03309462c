// Stand-in for the remote translation server: the settings it is started with.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SolvofenServer
{
    [XmlRoot("Settings")]
    public sealed class Settings
    {
        [XmlAttribute]
        public int Port = 8090;

        [XmlAttribute]
        public int BatchSize = 10;

        [XmlElement("Project")]
        public List<ProjectSettings> Projects = new List<ProjectSettings>();
    }

    public sealed class ProjectSettings
    {
        [XmlAttribute]
        public ulong Id;

        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string UserName;

        [XmlAttribute]
        public string Password;
    }
}
