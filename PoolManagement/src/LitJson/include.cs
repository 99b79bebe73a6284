/*
 * Shared LitJson declarations: a wrapper interface that lets one value act as a list, a dictionary
 * or an ordered dictionary, the JSON value and token kinds, internal parser states, and the
 * importer and exporter delegate shapes. A wrapper reports its kind through the Is flags and
 * GetJsonType, reads or writes its scalar through the paired Get and Set methods, and writes
 * itself out through either ToJson overload.
 */
using System;
using System.Collections.Generic;

namespace LitJson {
#region Interfaces
	public interface IJsonWrapper : System.Collections.IList, 
								 System.Collections.IDictionary,
								 System.Collections.Specialized.IOrderedDictionary {
		/// <summary>
		/// Exactly one of these flags describes the current value; GetJsonType returns the same
		/// information as a single JsonType.
		/// </summary>
		bool IsArray { get; }
		bool IsBoolean { get; }
		bool IsDouble { get; }
		bool IsInt { get; }
		bool IsLong { get; }
		bool IsObject { get; }
		bool IsString { get; }
		
		bool GetBoolean ();
		double GetDouble ();
		int GetInt ();
		JsonType GetJsonType ();
		long GetLong ();
		string GetString ();
		
		void SetBoolean (bool val);
		void SetDouble (double val);
		void SetInt (int val);
		void SetJsonType (JsonType type);
		void SetLong (long val);
		void SetString (string val);
		
		string ToJson ();
		/// <summary>
		/// Writes into a caller-supplied JsonWriter, so a wrapper can be nested inside a larger
		/// document rather than producing its own string.
		/// </summary>
		void ToJson (JsonWriter writer);
	}
#endregion
#region Enums
	public enum JsonType {
		None,
		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	}

	public enum JsonToken {
		None,
		ObjectStart,
		PropertyName,
		ObjectEnd,
		ArrayStart,
		ArrayEnd,
		Int,
		Long,
		Double,
		String,
		Boolean,
		Null
	}

	internal enum Condition {
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}

	internal enum ParserToken {
		/// <summary>
		/// Starting at 65536 puts every ParserToken above the range of a 16-bit char value.
		/// </summary>
		None = 65536,
		Number,
		True,
		False,
		Null,
		CharSeq,
		Char,
		Text,
		Object,
		ObjectPrime,
		Pair,
		PairRest,
		Array,
		ArrayPrime,
		Value,
		ValueRest,
		String,
		End,
		Epsilon
	}
#endregion
#region Delegates
	internal delegate object ImporterFunc (object input);
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
#endregion
#region Public Delegates
	/// <summary>
	/// Public generic forms let callers register typed conversions without casting from object.
	/// </summary>
	public delegate TValue ImporterFunc<TJson,TValue> (TJson input);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
	public delegate IJsonWrapper WrapperFactory ();
#endregion
}
