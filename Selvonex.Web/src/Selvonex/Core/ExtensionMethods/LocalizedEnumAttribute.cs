using System;

namespace Selvonex.Core.ExtensionMethods
{
    /// <summary>
    /// Gives an enum member a display name, looked up in NameResourceType when that holds it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class LocalizedEnumAttribute : Attribute
    {
        public LocalizedEnumAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        public Type NameResourceType { get; set; }
    }
}
