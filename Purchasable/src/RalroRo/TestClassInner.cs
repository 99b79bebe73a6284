/*
 * Defines a small class hierarchy with two subclasses registered under include tags 2 and 3. Each
 * type has a CreateNew that fills its fields through the TestClass random helpers.
 */
using ProtoBuf;

namespace RalroRo
{
[BSContract]
[ProtoContract]
[ProtoInclude(2, typeof(TestClassFloat))]
[BSInclude(2, typeof(TestClassFloat))]
[ProtoInclude(3, typeof(TestClassString))]
[BSInclude(3, typeof(TestClassString))]
public class TestClassInner
{
	[BSMember(1)]
	[ProtoMember(1)]
	public int IntField;

	public static TestClassInner CreateNew()
	{
		return new TestClassInner{
			IntField = TestClass.RandomInt(),
		};
	}
}

[ProtoContract]
public class TestClassFloat : TestClassInner
{
	[BSMember(1)]
	[ProtoMember(1)]
	public float FloatField;

	/// <summary>
	/// Hides the base CreateNew, so TestClassInner.CreateNew still builds only the base type.
	/// </summary>
	public static new TestClassFloat CreateNew()
	{
		return new TestClassFloat{
			IntField = TestClass.RandomInt(),
			FloatField = TestClass.RandomFloat()
		};
	}
}

[ProtoContract]
public class TestClassString : TestClassInner
{
	[BSMember(1)]
	[ProtoMember(1)]
	public string StringField;
	
	public static new TestClassString CreateNew()
	{
		return new TestClassString{
			IntField = TestClass.RandomInt(),
			StringField = TestClass.RandomString()
		};
	}
}
}
