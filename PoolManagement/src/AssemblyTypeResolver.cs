using System;
using System.Reflection;

/// <summary>
/// Finds generated classes (such as the "*ProtoSerializer" type model) by the end of their name.
/// It looks in the project's own assembly and in loaded assemblies that reference it, so library
/// types with a similar name are not picked up.
/// </summary>
public static class AssemblyTypeResolver
{
    /// <summary>
    /// The first concrete class whose name ends with nameEnding, or null when there is none.
    /// </summary>
    public static Type ResolveClassByNameEnding(string nameEnding)
    {
        Assembly own = typeof(AssemblyTypeResolver).Assembly;
        Type found = FindIn(own, nameEnding);
        if (found != null)
        {
            return found;
        }
        string ownName = own.GetName().Name;
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            if (assembly == own || !References(assembly, ownName))
            {
                continue;
            }
            found = FindIn(assembly, nameEnding);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    static bool References(Assembly assembly, string name)
    {
        foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
        {
            if (reference.Name == name)
            {
                return true;
            }
        }
        return false;
    }

    static Type FindIn(Assembly assembly, string nameEnding)
    {
        Type[] types;
        try
        {
            types = assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            types = e.Types;
        }
        foreach (Type type in types)
        {
            if (type != null && type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && type.Name.EndsWith(nameEnding, StringComparison.Ordinal))
            {
                return type;
            }
        }
        return null;
    }
}
