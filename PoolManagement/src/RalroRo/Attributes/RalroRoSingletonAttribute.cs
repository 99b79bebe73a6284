using System;

namespace RalroRo.Attributes
{
    /// <summary>
    /// Tells RalroRoSingleton&lt;T&gt;.Instance how to make the instance when none is in the scene:
    /// load the prefab Resources/&lt;PrefabName or type name&gt;, or create a new object unless
    /// DontCreateNew; DontDestroyOnLoad keeps it across scene loads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class RalroRoSingletonAttribute : Attribute
    {
        public bool DontDestroyOnLoad;
        public bool LoadFromPrefab;
        public string PrefabName;
        public bool DontCreateNew;
    }
}
