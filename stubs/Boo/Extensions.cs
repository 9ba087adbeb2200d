// Stand-in for the UnityScript runtime's UnityScript.Lang.Extensions (the array length helper decompiled UnityScript calls).
using System;

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(Array a)
		{
			return a.Length;
		}
	}
}
