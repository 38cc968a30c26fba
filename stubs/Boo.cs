// A stand-in for the Unity engine's Boo.Lang.Runtime library, written from the game scripts' calls.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// null is false.
		public static bool ToBool(object value)
		{
			return value is bool b ? b : value != null;
		}
		// Equal values; strings by their content.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			return Equals(lhs, rhs);
		}
		public static object Coerce(object value, Type toType)
		{
			return value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
		}
	}
}
