/*
 * Stores XliffGroup items keyed by their Name while exposing them as an ICollection. Add throws on
 * a duplicate name, whereas the indexer's setter replaces an entry without complaint and its
 * getter returns null for a missing name. Contains and Remove match by name only, so any group
 * with the same name counts as the same item.
 */
using System.Collections.Generic;

namespace SOLVOFEN.SharedData.Xliff
{
   public sealed class XliffGroupList : ICollection<XliffGroup>
   {
      private readonly Dictionary<string, XliffGroup> _list = new Dictionary<string, XliffGroup>();

      public XliffGroup this[string pName]
         {
         get
            {
            XliffGroup group;
            // A missing name returns null rather than throwing, but a null name still throws from
            // the dictionary.
            return _list.TryGetValue(pName, out group) ? group : null;
            }
         set { _list[pName] = value; }
         }

      #region ICollection<XliffGroup> Members

      public int Count
         {
         get
            {
            return _list.Count;
            }
         }

      public bool IsReadOnly
         {
         get
            {
            return false;
            }
         }

      public IEnumerator<XliffGroup> GetEnumerator()
         {
         // Yields the groups in the dictionary's enumeration order, which is also the order
         // XliffGroup.ToString renders children.
         return _list.Values.GetEnumerator();
         }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
         {
         return _list.Values.GetEnumerator();
         }

      public void Add(XliffGroup pItem)
         {
         _list.Add(pItem.Name,
                   pItem);
         }

      public void Clear()
         {
         _list.Clear();
         }

      public bool Contains(XliffGroup pItem)
         {
         return _list.ContainsKey(pItem.Name);
         }

      public void CopyTo(XliffGroup[] pArray,
                         int pArrayIndex)
         {
         _list.Values.CopyTo(pArray,
                             pArrayIndex);
         }

      public bool Remove(XliffGroup pItem)
         {
         return _list.Remove(pItem.Name);
         }

      #endregion
   }
}
