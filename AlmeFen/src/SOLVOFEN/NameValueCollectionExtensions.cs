/*
 * Turns parsed name/value pairs into LanguageXlt records, mapping each key to its value with an
 * empty English name; a null collection gives an empty sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using SOLVOFEN.SharedData.POCOs;

namespace SOLVOFEN
{
    public static class NameValueCollectionExtensions
    {
        public static IEnumerable<LanguageXlt> ToLanguageXlts(this NameValueCollection collection)
        {
            if (collection == null)
            {
                return Enumerable.Empty<LanguageXlt>();
            }

            // The projection is deferred, so the collection is read only when the result is
            // enumerated; a key holding several values yields them joined with commas.
            return collection.Cast<string>().Select(key => new LanguageXlt
            {
                SourceId = key,
                TargetId = collection[key],
                EnglishName = string.Empty
            });
        }
    }

}
