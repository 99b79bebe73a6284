/*
 * Holds one field of each kind, each tagged with the same number in BSMember and ProtoMember,
 * covering scalars, Unity vectors, arrays, lists, hash sets, dictionaries with nested collections
 * and subclass instances. CreateNew fills every field except FloatDefault and StringDefault, which
 * keep their defaults of 0 and null. It draws values from the static Random helpers and builds
 * collections through the Initialize helpers, each given a size and an item factory.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ProtoBuf;

namespace RalroRo
{
[BSContract]
[ProtoContract]
public class TestClass
{
	/// <summary>
	/// These bounds feed the Random helpers; the String and Collection pairs go to Unity's integer
	/// Random.Range, whose upper bound is exclusive.
	/// </summary>
	public const int IntMinValue = int.MinValue;
	public const int IntMaxValue = int.MaxValue;
	public const float FloatMinValue = float.MinValue;
	public const float FloatMaxValue = float.MaxValue;
	public const int StringMinValue = 3;
	public const int StringMaxValue = 4;
	public const int IntMinCollectionSize = 5;
	public const int IntMaxCollectionSize = 6;
	
	
	#region FIELD

	 
	/// <summary>
	/// A new field needs the next unused number in both attributes so the two numberings stay
	/// identical.
	/// </summary>
	[ProtoMember(1)]
	[BSMember(1)]
	public WireType EnemyType;
	
	[BSMember(2)]
	[ProtoMember(2)]
	public int IntNotDefault;
	
	[BSMember(3)]
	[ProtoMember(3)]
	public float FloatDefault;
	
	[BSMember(4)]
	[ProtoMember(4)]
	public float FloatNotDefault;
	
	[BSMember(5)]
	[ProtoMember(5)]
	public string StringDefault;
	
	[BSMember(6)]
	[ProtoMember(6)]
	public string StringNotDefault;
	
	[BSMember(7)]
	[ProtoMember(7)]
	public Vector2 Vector2Test;
	
	[BSMember(8)]
	[ProtoMember(8)]
	public int[] IntArray;
	
	[BSMember(9)]
	[ProtoMember(9)]
	public string[] StringArray;
	
	[BSMember(10)]
	[ProtoMember(10)]
	public float[] FloatArray;
	
	[BSMember(11)]
	[ProtoMember(11)]
	public Vector4[] Vector4Array;
	
	[BSMember(12)]
	[ProtoMember(12)]
	public TestClassInner[] ClassArray;
	
	[BSMember(13)]
	[ProtoMember(13)]
	public List<string> StringList;
	
	[BSMember(14)]
	[ProtoMember(14)]
	public List<int> IntList;
	
	[BSMember(15)]
	[ProtoMember(15)]
	public List<Vector4> Vector4List;
	
	[BSMember(16)]
	[ProtoMember(16)]
	public List<TestClassInner> ClassList;
	
	[BSMember(17)]
	[ProtoMember(17)]
	public HashSet<string> StringHashSet;
	
	[BSMember(18)]
	[ProtoMember(18)]
	public HashSet<int> IntHashSet;
	
	[BSMember(19)]
	[ProtoMember(19)]
	public HashSet<Vector4> Vector4HashSet;
	
	[BSMember(20)]
	[ProtoMember(20)]
	public HashSet<TestClassInner> ClassHashSet;
	
	[BSMember(21)]
	[ProtoMember(21)]
	public Dictionary<int, int> DictionaryIntInt;
	
	[BSMember(22)]
	[ProtoMember(22)]
	public Dictionary<string, string> DictionaryStringString;
	
	[BSMember(23)]
	[ProtoMember(23)]
	public Dictionary<WireType, WireType> DictionaryEnumEnum;
	
	[BSMember(24)]
	[ProtoMember(24)]
	public Dictionary<int, TestClassInner> DictionaryIntClass;

	[BSMember(25)]
	[ProtoMember(25)]
	public Dictionary<TestClassInner, TestClassInner> DictionaryClassClass;
	
	[BSMember(26)]
	[ProtoMember(26)]
	public Dictionary<int, int[]> DictionaryIntIntArray;
	
	[BSMember(27)]
	[ProtoMember(27)]
	public Dictionary<int, List<int>> DictionaryIntIntList;
	
	[BSMember(28)]
	[ProtoMember(28)]
	public Dictionary<int, HashSet<int>> DictionaryIntIntHashSet;
	
	[BSMember(29)]
	[ProtoMember(29)]
	public Dictionary<string, int[]> DictionaryStringIntArray;
	
	[BSMember(30)]
	[ProtoMember(30)]
	public Dictionary<string, List<int>> DictionaryStringIntList;
	
	[BSMember(31)]
	[ProtoMember(31)]
	public Dictionary<string, HashSet<int>> DictionaryStringIntHashSet;
	
	[BSMember(32)]
	[ProtoMember(32)]
	public Dictionary<TestClassInner, TestClassInner[]> DictionaryClassClassArray;
	
	[BSMember(33)]
	[ProtoMember(33)]
	public Dictionary<TestClassInner, List<TestClassInner>> DictionaryClassClassList;
	
	[BSMember(34)]
	[ProtoMember(34)]
	public Dictionary<TestClassInner, HashSet<TestClassInner>> DictionaryClassClassHashSet;
	
	/// <summary>
	/// The Inheritance fields are typed as TestClassInner but may hold TestClassFloat or
	/// TestClassString, which depends on the include registrations on TestClassInner.
	/// </summary>
	[BSMember(35)]
	[ProtoMember(35)]
	public TestClassInner InheritanceClass;
	
	[BSMember(36)]
	[ProtoMember(36)]
	public TestClassInner[] InheritanceArray;
	
	[BSMember(37)]
	[ProtoMember(37)]
	public List<TestClassInner> InheritanceList;
	
	[BSMember(38)]
	[ProtoMember(38)]
	public HashSet<TestClassInner> InheritanceHashSet;
	
	#endregion
	
	public static int RandomInt()
	{
		// The integer Range excludes its maximum, so int.MaxValue itself is never returned.
		return UnityEngine.Random.Range(IntMinValue, IntMaxValue);
	}
	
	public static float RandomFloat()
	{
		return UnityEngine.Random.Range(IntMinValue, IntMaxValue);
	}
	
	/// <summary>
	/// With bounds 3 and 4 the integer Range always yields 3, so every string is built from a
	/// length argument of 3.
	/// </summary>
	public static string RandomString()
	{
		return StringExtension.GenerateBase64(
			UnityEngine.Random.Range(
				StringMinValue,
				StringMaxValue));
	}
	
	/// <summary>
	/// Likewise always 5, so every collection built with RandomSize starts with 5 slots before any
	/// hash-set deduplication.
	/// </summary>
	public static int RandomSize
	{
		get {
			return UnityEngine.Random.Range(
				IntMinCollectionSize,
				IntMaxCollectionSize);
		}
	}
	
	/// <summary>
	/// Both components come from separate RandomFloat calls.
	/// </summary>
	public static Vector2 RandomVector2()
	{
		return new Vector2(RandomFloat(), RandomFloat());
	}
	
	public static Vector4 RandomVector4()
	{
		return new Vector4(RandomFloat(), RandomFloat(),
			RandomFloat(), RandomFloat());
	}
	
	/// <summary>
	/// Returns a new instance with a random IntField on each call.
	/// </summary>
	public static TestClassInner RandomClass()
	{
		return TestClassInner.CreateNew();
	}
	
	/// <summary>
	/// Always returns the same value, which is why DictionaryEnumEnum is filled with a count of 1.
	/// </summary>
	public static WireType RandomEnum()
	{
		return WireType.Length;
	}
	
	public static TestClassInner RandomInheritance()
	{
		// Range(0,3) returns 0, 1 or 2, choosing the base type, the float subclass or the string
		// subclass.
		var rand = UnityEngine.Random.Range(0,3);
		switch (rand)
		{
		case 0:
			return TestClassInner.CreateNew();
		case 1:
			return TestClassFloat.CreateNew();
		case 2:
			return TestClassString.CreateNew();
		}
		// Unreachable for values 0 to 2, but the switch has no default, so the method still needs
		// a return.
		return TestClassInner.CreateNew();
	}
	
	/// <summary>
	/// Calls newItem once per slot in order; a count of 0 returns an empty array and a negative
	/// count throws at the allocation.
	/// </summary>
	public static T[] InitializeArray<T>(int count, Func<T> newItem)
	{
		T[] arr = new T[count];
		for (int i = 0; i < count; ++i)
		{
			arr[i] = newItem();
		}
		return arr;
	}
	
	/// <summary>
	/// Preallocates capacity for count, then appends count items in order.
	/// </summary>
	public static List<T> InitializeList<T>(int count, Func<T> newItem)
	{
		List<T> arr = new List<T>(count);
		for (int i = 0; i < count; ++i)
		{
			arr.Add(newItem());
		}
		return arr;
	}
	
	/// <summary>
	/// Duplicates returned by newItem are dropped by Add, so the set can end with fewer than count
	/// items.
	/// </summary>
	public static HashSet<T> InitializeHashSet<T>(int count, Func<T> newItem)
	{
		HashSet<T> arr = new HashSet<T>();
		for (int i = 0; i < count; ++i)
		{
			arr.Add(newItem());
		}
		return arr;
	}
	
	/// <summary>
	/// Key and value factories run once per entry; Dictionary.Add throws on a repeated key, so
	/// newKey must give distinct keys over count calls.
	/// </summary>
	public static Dictionary<T, W> InitializeDictionary<T, W>(int count, Func<T> newKey, Func<W> newValue)
	{
		Dictionary<T, W> arr = new Dictionary<T, W>();
		for (int i = 0; i < count; ++i)
		{
			arr.Add(newKey(), newValue());
		}
		return arr;
	}
	
	/// <summary>
	/// Each collection draws its own RandomSize, and nested collections in dictionary values get
	/// their own size and items per entry through the lambdas. InheritanceArray is the exception:
	/// always three entries with a null in the middle.
	/// </summary>
	public static TestClass CreateNew()
	{
		return new TestClass{
			EnemyType = RandomEnum(),
			IntNotDefault = RandomInt(),
			FloatNotDefault = RandomFloat(),
			StringNotDefault = RandomString(),
			Vector2Test = RandomVector2(),
			IntArray = InitializeArray<int>(RandomSize, RandomInt),
			StringArray = InitializeArray<string>(RandomSize, RandomString),
			FloatArray = InitializeArray<float>(RandomSize, RandomFloat),
			Vector4Array = InitializeArray<Vector4>(RandomSize, RandomVector4),
			ClassArray = InitializeArray<TestClassInner>(RandomSize, RandomClass),
			IntList = InitializeList<int>(RandomSize, RandomInt),
			StringList = InitializeList<string>(RandomSize, RandomString),
			Vector4List = InitializeList<Vector4>(RandomSize, RandomVector4),
			ClassList = InitializeList<TestClassInner>(RandomSize, RandomClass),
			IntHashSet = InitializeHashSet<int>(RandomSize, RandomInt),
			StringHashSet = InitializeHashSet<string>(RandomSize, RandomString),
			Vector4HashSet = InitializeHashSet<Vector4>(RandomSize, RandomVector4),
			ClassHashSet = InitializeHashSet<TestClassInner>(RandomSize, RandomClass),
			DictionaryIntInt = InitializeDictionary<int,int>(
				RandomSize, RandomInt, RandomInt),
			DictionaryStringString = InitializeDictionary<string,string>(
				RandomSize, RandomString, RandomString),
			DictionaryEnumEnum = InitializeDictionary<WireType,WireType>(
				1, RandomEnum, RandomEnum),
			DictionaryIntClass = InitializeDictionary<int,TestClassInner>(
				RandomSize, RandomInt, RandomClass),
			DictionaryClassClass = InitializeDictionary<TestClassInner,TestClassInner>(
				RandomSize, RandomClass, RandomClass),
			DictionaryIntIntArray = InitializeDictionary<int,int[]>(
				RandomSize, RandomInt, ()=> {
					// Runs once per key, so each key gets its own freshly built array.
					return InitializeArray<int>(RandomSize, RandomInt);
				}),
			DictionaryIntIntList = InitializeDictionary<int,List<int>>(
				RandomSize, RandomInt, ()=> {
					return InitializeList<int>(RandomSize, RandomInt);
				}),
			DictionaryIntIntHashSet = InitializeDictionary<int,HashSet<int>>(
				RandomSize, RandomInt, ()=> {
					return InitializeHashSet<int>(RandomSize, RandomInt);
				}),
			DictionaryStringIntArray = InitializeDictionary<string,int[]>(
				RandomSize, RandomString, ()=> {
					return InitializeArray<int>(RandomSize, RandomInt);
				}),
			DictionaryStringIntList = InitializeDictionary<string,List<int>>(
				RandomSize, RandomString, ()=> {
					return InitializeList<int>(RandomSize, RandomInt);
				}),
			DictionaryStringIntHashSet = InitializeDictionary<string,HashSet<int>>(
				RandomSize, RandomString, ()=> {
					return InitializeHashSet<int>(RandomSize, RandomInt);
				}),
			DictionaryClassClassArray = InitializeDictionary<TestClassInner,TestClassInner[]>(
				RandomSize, RandomClass, ()=> {
					// Keys and array items come from separate RandomClass calls, so no inner
					// object is shared between a key and its value.
					return InitializeArray<TestClassInner>(RandomSize, RandomClass);
				}),
			DictionaryClassClassList = InitializeDictionary<TestClassInner,List<TestClassInner>>(
				RandomSize, RandomClass, ()=> {
					return InitializeList<TestClassInner>(RandomSize, RandomClass);
				}),
			DictionaryClassClassHashSet = InitializeDictionary<TestClassInner,HashSet<TestClassInner>>(
				RandomSize, RandomClass, ()=> {
					return InitializeHashSet<TestClassInner>(RandomSize, RandomClass);
				}),
			InheritanceClass = RandomInheritance(),
			InheritanceArray = new TestClassInner[] {
				TestClassInner.CreateNew(),
				null,
				TestClassInner.CreateNew()
			},
			InheritanceList = InitializeList<TestClassInner>(
				RandomSize, RandomInheritance),
			InheritanceHashSet = InitializeHashSet<TestClassInner>(
				RandomSize, RandomInheritance),
		};
	}
}
}
