// Stand-in for the script language runtime that LevelMaster calls (Boo.Lang.Runtime and
// UnityScript.Lang): a growable list, value coercion and string concatenation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Converts a wave entry between int[] and UnityScript.Lang.Array, in either direction.</summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (toType == typeof(int[]) && value is UnityScript.Lang.Array list)
				return list.Cast<object>().Select(UnboxInt32).ToArray();
			if (toType == typeof(UnityScript.Lang.Array) && value is System.Array array)
				return new UnityScript.Lang.Array(array.Cast<object>().ToArray());
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}

		public static string op_Addition(object lhs, object rhs) { return string.Concat(lhs, rhs); }

		public static int UnboxInt32(object value) { return Convert.ToInt32(value); }
	}
}

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		readonly List<object> items;

		public Array(params object[] items) { this.items = new List<object>(items); }

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public int length { get { return items.Count; } }

		public void RemoveAt(int index) { items.RemoveAt(index); }

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public static class Extensions
	{
		public static int get_length(System.Array array) { return array.Length; }
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object collection) { return ((IEnumerable)collection).GetEnumerator(); }

		/// <summary>Writes a loop variable back for value types; the entries here are references, so nothing is written.</summary>
		public static void Update(IEnumerator enumerator, object newValue) { }
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) { return int.Parse(value); }
	}
}
