// Stand-in for UnityScript.Lang.Array, the growable array of the UnityScript runtime library.
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array
    {
        readonly List<object> items = new List<object>();
        public void Add(object value) { items.Add(value); }
        public object this[int index] { get { return items[index]; } set { items[index] = value; } }
    }
}
