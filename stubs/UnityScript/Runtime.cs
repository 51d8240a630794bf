// Stands in for Unity's UnityScript/Boo runtime (Boo.Lang.Runtime, UnityScript.Lang) that the decompiled scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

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
			return lhs + ToText(rhs);
		}

		// Numbers print in invariant culture with the shortest form, so 1.0 reads "1".
		private static string ToText(object value)
		{
			IFormattable formattable = value as IFormattable;
			if (formattable != null)
			{
				return formattable.ToString(null, CultureInfo.InvariantCulture);
			}
			return value == null ? string.Empty : value.ToString();
		}

		public static int NormalizeArrayIndex(System.Array array, int index)
		{
			return index < 0 ? index + array.Length : index;
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
			{
				return value;
			}
			if (IsNumber(value.GetType()) && IsNumber(toType))
			{
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			}
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType + ".");
		}

		private static bool IsNumber(Type type)
		{
			return type.IsPrimitive && type != typeof(bool) && type != typeof(char) && type != typeof(IntPtr) && type != typeof(UIntPtr);
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			return object.Equals(lhs, rhs);
		}
	}
}

namespace UnityScript.Lang
{
	public class Array : IEnumerable
	{
		private readonly List<object> items = new List<object>();

		public int length
		{
			get { return items.Count; }
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public void Push(object value)
		{
			items.Add(value);
		}

		public void Add(object value)
		{
			items.Add(value);
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	public static class Extensions
	{
		public static int get_length(System.Array array)
		{
			return array.Length;
		}
	}
}
