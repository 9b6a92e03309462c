/*
 * Holds a string ID with a display name for configuration lists; the public constructor sets both,
 * and both stay settable.
 */
using System;

namespace SOLVOFEN.WebClient
{
    /// <summary>
    /// Represents an ID and Name pair, to be used in configurations.
    /// </summary>
    [Serializable]
    public sealed class NameIDPair
    {
        private NameIDPair() {}
        
        public NameIDPair(string pID, string pName)
        {
            ID = pID;
            Name = pName;
        }

        public string ID { get; set; }
        public string Name { get; set; }
    }
}
