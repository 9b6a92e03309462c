using System.Collections.Generic;

namespace AlmeFen.Models
{
    /// <summary>
    /// One property of a content item as a translation unit: its text as source and target, or,
    /// for a block, the block's own units in a content-area item.
    /// </summary>
    public class XliffTransUnit
    {
        public string resname { get; set; }

        public string restype { get; set; }

        public string datatype { get; set; }

        public string id { get; set; }

        public object source { get; set; }

        public object target { get; set; }

        public List<XliffContentAreaItem> ContentAreaItems { get; set; }
    }

    /// <summary>
    /// A block or content item with the translation units of its properties.
    /// </summary>
    public class XliffContentAreaItem
    {
        public string name { get; set; }

        public string TypeId { get; set; }

        public string TypeName { get; set; }

        public string propertiesCount { get; set; }

        public string id { get; set; }

        public List<XliffTransUnit> transUnits { get; set; } = new List<XliffTransUnit>();
    }

    /// <summary>
    /// The level numbers written at the start of log lines.
    /// </summary>
    public enum enumLogging
    {
        Exception = 4
    }
}
