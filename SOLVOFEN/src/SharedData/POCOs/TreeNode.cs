/*
 * A node in a file tree sent to and from the remote service, carrying children, a selection flag,
 * a content type and a status, and serializable both as XML and as a data contract. GetTotalCount
 * walks the tree recursively, and the indexer finds a direct child by exact ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SOLVOFEN.SharedData.POCOs
{
    [Serializable, DataContract]
    public sealed class TreeNode
    {
        public TreeNode()
        {
            // New nodes default to content type Other, the current UTC time and an empty child
            // list.
            ContentType = TreeContentType.Other;
            LastModificationDate = System.DateTime.UtcNow;
            Children = new List<TreeNode>();
        }

        /// <summary>
        /// Counts descendants but not the node itself: a node with two children, one of which has
        /// three children, returns 2 + 3 = 5. A null Children list counts as zero.
        /// </summary>
        public int GetTotalCount()
        {
            var totalCount = 0;

            if (Children == null)
                return totalCount;

            totalCount += Children.Count;
            foreach (var child in Children)
                totalCount += child.GetTotalCount();

            return totalCount;
        }

        [XmlAttribute, DataMember]
        public string ID { get; set; }

        [DataMember, XmlArray(ElementName = "Children"), XmlArrayItem(ElementName = "Child")]
        public List<TreeNode> Children { get; set; }


        [XmlIgnore]
        public TreeNode this[string childID]
        {
            get
            {
                // Only direct children are searched, with ordinal, case-sensitive matching; a null
                // or empty id returns null without searching.
                return string.IsNullOrEmpty(childID) ? null : Children.FirstOrDefault(it => it.ID.Equals(childID, StringComparison.Ordinal));
            }
        }

        [XmlAttribute, DataMember]
        public string Name { get; set; }

        [XmlAttribute, DataMember]
        public DateTime LastModificationDate { get; set; }

        [XmlAttribute, DataMember]
        public bool Selected { get; set; }

        [XmlAttribute, DataMember]
        public TreeContentType ContentType { get; set; }

        [XmlAttribute, DataMember]
        public string Status { get; set; }
    }
}
