// A stand-in for the Unity engine's UnityScript.Lang library, written from the game scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityScript.Lang
{
	// A JavaScript-style array: new Array(n) holds n empty slots, and setting length grows or cuts it.
	public class Array
	{
		readonly List<object> items = new List<object>();

		public Array()
		{
		}
		public Array(int length)
		{
			this.length = length;
		}
		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}
		public int length
		{
			get { return items.Count; }
			set
			{
				if (value < items.Count)
					items.RemoveRange(value, items.Count - value);
				while (items.Count < value)
					items.Add(null);
			}
		}
		public void Push(object value)
		{
			items.Add(value);
		}
		public void Clear()
		{
			items.Clear();
		}
		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}
	}

	public static class UnityRuntimeServices
	{
		// Calls the public method of that name on target.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			return target.GetType().GetMethod(name, args.Select(a => a.GetType()).ToArray()).Invoke(target, args);
		}
	}

	public static class UnityBuiltins
	{
		// The whole number at the start of the text, as JavaScript reads it; 0 where there is none.
		public static int parseInt(string text)
		{
			Match number = Regex.Match(text ?? "", @"^\s*[-+]?\d+");
			return number.Success ? int.Parse(number.Value) : 0;
		}
	}
}
