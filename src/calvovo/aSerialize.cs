using UnityEngine;
using System.Collections.Generic;

namespace calvovo {
	//the purpose of Encrypt class is to prevent cheaters to change their staff values
	public class Encrypt {
		/// <summary>
		/// 64-symbol alphabet; IndexOf returns 0, the '-' symbol, for any character not in it.
		/// </summary>
		public static readonly string char64 = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
		public static int key = 8192;
		static readonly string adjustedChar64 = "-qFs8yMR9rg0HUn3L6WVlX7KpaOAwx4cBZiEmQjDotkdevYhNbPz1f5CIJS2TuG_";
		static readonly int[] pow4 = new int[]{ 1, 4, 16, 64 };	//saves calculation
		//................................................
		public static int IndexOf (char character) {
			for(int i=0; i < char64.Length; i++) {
				if(char64[i] == character) {
					return i;
				}
			}
			return 0;
		}
		//................................................
		public static long Index (int index, int maxIndex) {
			// Example: maxIndex 100 becomes 150, then is padded to the multiple of 64, 192.
			maxIndex += maxIndex / 2; // great gap to avoid conflicts
			int reminder = maxIndex % 64;
			if(reminder != 0) {
				maxIndex += (64 - reminder);
			}
			int factor;
			if(index + (index / 2) > maxIndex / 8) {
				// Larger indexes get a higher minimum factor so offset grows with index.
				factor = new System.Random().Next(1 + (index + (index/2) - maxIndex/8) / (maxIndex/32), 29);	// 29 prime
			}
			else {
				factor = new System.Random().Next(1, 29);
			}
			long offset = maxIndex / 8 + (maxIndex / 32) * factor;
			long a = (offset * offset / 2) + (index % 2 != 0 ? 1 : -1) * index * index;
			// Low 6 bits hold factor * 2 + 1, always odd.
			return (a * 64 + factor * 2 + 1);
		}
		//................................................
		public static long Id (long id) {
			return 0;
		}
		//................................................
		public static string Text (string text, string key) {
			System.Text.StringBuilder Output = new System.Text.StringBuilder(((text.Length/3) + 1) * 4);
			//...........................
			int offset = 0;
			int index = 0;
			int temp;
			for(int i=0; i < text.Length; i++) {
				// Each character is shifted by the key character, kept to one byte, then packed in
				// base 4 with the carry, so three bytes produce four symbols.
				temp = ((text[i] + key[i % key.Length]) % 256) * pow4[index] + offset;
				// Empty key throws on the modulo.
				Output.Append(adjustedChar64[temp % 64]);
				index++;
				if(index == 3) {
					Output.Append(adjustedChar64[temp / 64]);
					offset = 0;
					index = 0;
				}
				else {
					offset = temp/64;
				}
			}
			//...........................
			if(offset > 0 || text.Length % 3 == index) {
				Output.Append(adjustedChar64[offset]);
			}
			//...........................
			return Output.ToString();
		}

	}
	//................................................................................
	public class Log {
		public static void Message (string message) {
			Debug.Log(message);
		}
		public static void Warning (string message) {
			Debug.LogWarning(message);
		}
		public static void Error (string message) {
			Debug.LogError(message);
		}
	}
	//================================================================================
	//","            separator
	//";"            separator of string array
	//"{0,0,0}"      good array example
	//"0,0,0}"       tolerable
	//"{0,0,0"       is okay
	//"0,0,0"        is okay
	//"{0,0"         will try to find an empty element
	//"{0,0,}"       if it is an empty string it might be an obstacle that was declared
	//"{}"           will use default for this array
	//"{,}"          for string array ok
	//"{;}"          for string array ok
	public class Serialize {
		//===========================
		public static string GetValue (string input) {
			// Without a ':' the whole input is returned, since IndexOf gives -1.
			return input.Substring(input.IndexOf(':') + 1);
		}
		//===========================
		public static string GetName (string input) {
			return input.Substring(0, input.IndexOf(':'));
		}
		//===========================
		public static string[] GetParts (string input, char separator) {
			// Only null or empty input gives one empty part.
			if(input == null || input.Length == 0) {
				return new string[]{ string.Empty };
			}
			int offset = input[0] == '{' ? 1 : 0;
			if(offset == 1) {
				if(input[input.Length - 1] == '}') {
					return input.Substring(1, input.Length - 2).Split(separator);
				}
				// Only the opening brace is required; a missing closing brace keeps the last part
				// whole.
				return input.Substring(1).Split(separator);
			}
			return input.Split(separator);
		}
		//===========================
		public static string[] GetParts (string input) {
			return GetParts(input, ';');
		}
		//===========================
		public static string IntArray (int[] array) {
			string serial = "{";
			foreach(int value in array) {
				serial += value + ",";
			}
			// An empty array yields "{}" because TrimEnd only removes commas.
			return serial.TrimEnd(',') + "}";
		}
		//===========================
		public static string IntArray (int[,] array) {
			string serial = "{";
			int value;
			int size1 = array.GetLength(0);
			int size2 = array.GetLength(1);
			for(int i=0; i < size1; i++) {
				for(int j=0; j < size2; j++) {
					value = array[i, j];
					serial += value + ",";
				}
			}
			return serial.TrimEnd(',') + "}";
		}
		//===========================
		public static string BoolArray (bool[] array) {
			string serial = "{";
			foreach(bool value in array) {
				serial += (value ? "1" : "0") + ",";
			}
			return serial.TrimEnd(',') + "}";
		}
		//===========================
		public static string StringArray (string[] array) {
			if(array == null || array.Length < 1) {
				return "{}";
			}
			string serial = "{" + array[0];
			for(int i=1; i < array.Length; i++) {
				serial += ";" + array[i];
			}
			serial += "}";
			return serial;
		}
	}//END of serializer
	// Parse.IntArray(string array, int size);
	//size sets the length and will FILL based on the SOURCE (it can be more points then expected)
	//=======================================================================================================
	//for an int or int[,] missing information default value is 0

	//any input string can/should have ":" to avoid conflicts with arrays or empty elements

	public class Parse {
		public static int DefaultValue = 0;
		// ---------- INTS ----------
		public static int Integer (string number) {
			// Text after the first ':' is parsed, so "name:5" gives 5.
			if(number.IndexOf(':') != -1) {
				return Integer(Serialize.GetValue(number));
			}
			int value;
			if(int.TryParse(number, out value)) {
				return value;
			}
			return DefaultValue;
		}
		// ---------- LONG ----------
		public static long Long (string number) {
			if(number.IndexOf(':') != -1) {
				return Long(Serialize.GetValue(number));
			}
			long value;
			if(long.TryParse(number, out value)) {
				return value;
			}
			return DefaultValue;
		}
		// ---------- INTS ARRAYS ----------
		public static int[] IntArray (string array, int size) {
			if(array.IndexOf(':') != -1) {
				return IntArray(Serialize.GetValue(array), size);
			}
			int[] target = new int[size];
			string[] parts = Serialize.GetParts(array, ',');	//is an array of numbers ALWAYS
			for(int i=0; i < size; i++) {
				// Missing or unparsable entries become DefaultValue; extra source entries are
				// ignored.
				if((parts.Length <= i) || !int.TryParse(parts[i], out target[i])) {
					target[i] = DefaultValue;
				}
			}
			return target;
		}
		// ---------- INTS ARRAYS ----------
		public static int[,] IntArray (string array, int size1, int size2) {
			if(array.IndexOf(':') != -1) {
				return IntArray(Serialize.GetValue(array), size1, size2);
			}
			int[,] target = new int[size1, size2];
			string[] parts = Serialize.GetParts(array, ',');
			int index = -1;
			for(int i=0; i < size1; i++) {
				for(int j=0; j < size2; j++) {
					index++;
					if((parts.Length <= index) || !int.TryParse(parts[index], out target[i,j])) {
						target[i,j] = DefaultValue;
					}
				}
			}
			return target;
		}
		// ---------- BOOLS ARRAY ----------
		public static bool[] BoolArray (string array, int size) {
			if(array.IndexOf(':') != -1) {
				return BoolArray(Serialize.GetValue(array), size);
			}
			bool[] target = new bool[size];
			string[] parts = Serialize.GetParts(array, ',');	//is an array of numbers ALWAYS
			int temp;
			for(int i=0; i < size; i++) {
				if(parts.Length > i && int.TryParse(parts[i], out temp)) {
					target[i] = (temp == 1);
				}
				else {
					// Only a DefaultValue of 1 makes missing entries true.
					target[i] = (DefaultValue == 1);
				}
			}
			return target;
		}
		// ---------- BOOLS AS INT ----------
		public static bool[] BoolArray (int number, int size) {
			bool[] result = new bool[size];
			for(int i=0; i < result.Length; i++) {
				// Bit i maps to element i; sizes above 32 wrap, since C# masks the shift count.
				result[i] = ((1 << i) & number) != 0;
			}
			return result;
		}
		// ---------- INT AS BOOLS ----------
		public static int Integer (bool[] boolArray) {
			int result = 0;
			for(int i=0; i < boolArray.Length; i++) {
				if(boolArray[i]) {
					result += (1 << i);
				}
			}
			return result;
		}
	}// end of Parser
	//=======================================================================================================
	public class Resize<T> {
		public static T[] Array (T[] array,int size) {
			T[] identity = new T[size];
			// Shrinks by truncation and grows with default values.
			int minimum = Mathf.Min(size, array.Length);
			for(int i=0; i < minimum; i++) {
				identity[i] = array[i];
			}
			return identity;
		}
	}


	// new parsers based on findings
	public static class Serialize2 {
		//empty array {}
		//first element at beginning {56
		//elements in the middle      ,34,
		//last one                    ,3}
		public static string IntArray (int[] input) {
			if(input == null || input.Length == 0) {
				return "{}";
			}
			string result = "{" + input[0];
			for(int i=1; i < input.Length; i++) {
				result += "," + input[i];
			}
			return result + "}";
		}

	}

	public static class Parse2 {

		public static string[] Parts (string input) {
			if(input == null || input.Length == 0) {
				return new string[]{ string.Empty };
			}
			List<string> parts = new List<string>();
			int start = 0;
			int brackets = 0;
			// Commas inside nested braces do not split, so "{1,{2,3}}" gives "1" and "{2,3}".
			for(int i=0; i < input.Length; i++) {
				if(input[i] == ',') {
					if(brackets <= 0) {
						// A braced part loses its outer braces; a "{}" part would throw on this
						// length.
						if(input[start] == '{' && input[i-1] == '}') {
							parts.Add(input.Substring(start + 1, i - start - 2));
						}
						else {
							parts.Add(input.Substring(start, i - start));
						}
						start = i + 1;
					}
				}
				else if(input[i] == '{') {
					brackets++;
				}
				else if(input[i] == '}') {
					brackets--;
				}
			}
			// When the whole input is one braced group it unwraps and splits again; a trailing comma
			// leaves one empty last part.
			if(start < input.Length && input[start] == '{' && input[input.Length - 1] == '}') {
				if(parts.Count == 0) {
					return Parts(input.Substring(1, input.Length - 2));
				}
				parts.Add(input.Substring(start + 1, input.Length - start - 2));
			}
			else {
				parts.Add(input.Substring(start, input.Length - start));
			}
			return parts.ToArray();
		}

		public static int[] IntArray (string input) {
			string[] parts = Parts(input);
			int[] output = new int[parts.Length];
			for(int i=0; i < parts.Length; i++) {
				// Parse failures stay 0.
				int.TryParse(parts[i], out output[i]);
			}
			return output;
		}

	}
}// end namespace
