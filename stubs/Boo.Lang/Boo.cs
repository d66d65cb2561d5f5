// Stand-in for the engine's script-language runtime (Boo and UnityScript): the hash literal type,
// the dynamic "+" that joins a value onto a string, the script array and the number parsers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Boo.Lang
{
    public class Hash : Hashtable { }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(object a, object b) => Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
    }
}

namespace UnityScript.Lang
{
    public class Array
    {
        readonly List<object> items = new List<object>();
        public int length => items.Count;
        public void Add(object item) => items.Add(item);
        public object Pop()
        {
            var last = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            return last;
        }
    }

    public static class UnityBuiltins
    {
        public static int parseInt(string s) => int.TryParse(s?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;
        public static float parseFloat(string s) => float.TryParse(s?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
        public static float parseFloat(int i) => i;
    }
}
