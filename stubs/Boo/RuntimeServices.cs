// Stand-in for the Boo language runtime's Boo.Lang.Runtime.RuntimeServices (the operator helpers decompiled UnityScript calls).
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return lhs + rhs;
		}

		/// <summary>Null-safe: two nulls are equal, one null is not; otherwise same length and equal elements.</summary>
		public static bool op_Equality(Array lhs, Array rhs)
		{
			if (ReferenceEquals(lhs, rhs))
				return true;
			if (lhs == null || rhs == null || lhs.Length != rhs.Length)
				return false;
			for (int i = 0; i < lhs.Length; i++)
				if (!Equals(lhs.GetValue(i), rhs.GetValue(i)))
					return false;
			return true;
		}
	}
}
