// Stand-in for Boo.Lang.Runtime.RuntimeServices, the part of Boo's runtime library (Boo.Lang.dll) that
// code compiled from UnityScript calls; Boo.Lang is not served on NuGet.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        // A string plus a value gives their concatenation: "x " + 3f is "x 3".
        public static string op_Addition(string lhs, object rhs)
        {
            return lhs + Convert.ToString(rhs, CultureInfo.InvariantCulture);
        }

        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
        }
    }
}
