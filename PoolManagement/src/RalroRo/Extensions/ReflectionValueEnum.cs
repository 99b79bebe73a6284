/*
 * Three-way member kind: none, field or property.
 */
using RalroRo.Attributes;

namespace RalroRo.Extensions
{
	public enum ReflectionValueEnum { None, Field, Property };
}
