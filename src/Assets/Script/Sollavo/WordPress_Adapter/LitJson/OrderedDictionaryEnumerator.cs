/*
 * Adapts an enumerator of string-to-JsonData pairs to the non-generic IDictionaryEnumerator
 * interface, so the pairs can be walked in their existing order as DictionaryEntry items. Every
 * member forwards to the wrapped enumerator.
 */
using System.Collections;
using System.Collections.Generic;

namespace LitJson
{
	internal class OrderedDictionaryEnumerator : IEnumerator, IDictionaryEnumerator
	{
	    #region Fields
	    IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;
	    #endregion

	    #region Constructors
        public OrderedDictionaryEnumerator (IEnumerator<KeyValuePair<string, JsonData>> enumerator)
        {
            this.list_enumerator = enumerator;
        }
        #endregion

        #region Properties
        public object Current {
            get { return Entry; }
        }

        public DictionaryEntry Entry {
            get {
                // A new DictionaryEntry is built from the current pair on every read. Current
                // returns this entry boxed as an object.
                KeyValuePair<string, JsonData> curr = list_enumerator.Current;
                return new DictionaryEntry (curr.Key, curr.Value);
            }
        }

        public object Key { get { return list_enumerator.Current.Key; } }

        public object Value { get { return list_enumerator.Current.Value; } }
        #endregion

        #region IDictionaryEnumerator Methods
        public bool MoveNext ()
        {
            // As with any enumerator, MoveNext must return true before Current, Entry, Key or
            // Value are read.
            return list_enumerator.MoveNext ();
        }

        public void Reset ()
        {
            list_enumerator.Reset ();
        }
        #endregion
    }
}
