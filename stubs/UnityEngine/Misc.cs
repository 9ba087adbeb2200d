// Stand-in for UnityEngine's script attributes, NetworkReachability, the Android JNI classes (no Android here: empty answers) and the UnityEngine.SocialPlatforms namespace.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent)
		{
			this.m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		public readonly string tooltip;

		public TooltipAttribute(string tooltip)
		{
			this.tooltip = tooltip;
		}
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	// The JNI bridge. With no Android device every object is empty: object-typed answers are empty
	// objects, numbers are zero, strings null. So a package walk finds none.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		internal string className { get; private set; }

		public FieldType Get<FieldType>(string fieldName)
		{
			return Empty<FieldType>();
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return Empty<FieldType>();
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Empty<ReturnType>();
		}

		private static T Empty<T>()
		{
			if (typeof(T) == typeof(AndroidJavaClass))
			{
				return (T)(object)new AndroidJavaClass(string.Empty);
			}
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(typeof(T).Name);
			}
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	// Only `using UnityEngine.SocialPlatforms;` is in the game; this keeps the namespace present.
	internal static class SocialPlatformsPlaceholder
	{
	}
}
