/*
 * Base for classes that describe what a build post-processing step should add, each identified by
 * TAG. Every content property defaults to null or false, meaning nothing to add, and subclasses
 * override only the ones they need. These cover files and folders, imports, permissions, project
 * properties, jar files, base method overrides, methods, strings and manifest entries. The XML
 * tags frame a TAG-named block with comment markers.
 */
using System.Collections.Generic;

public abstract class PostProcessClassBase
{
    public class BaseMethodOverride
    {
        public string BaseMethodName;
        public string FunctionName;
        public string Implementation;
    }

    public class ObjectEntry
    {
        public object Key;
        public object Value;
        public string KeyString
        {
            get {
                // The cast throws if Key holds anything other than a string or null; ValueString
                // follows the same rule.
                return (string) Key;
            }
        }
        public string ValueString
        {
            get
            {
                return (string)Value;


            }
        }
    }

    public abstract string TAG { get; }

    public virtual bool IsActive { get { return false; } }

    public virtual bool ForceClear { get { return false; } }

    /// <summary>
    /// For a TAG of Foo, this gives "    &lt;!-- Foo Start --&gt;", indented by four spaces.
    /// </summary>
    public string XMLStartTag { get { return "    <!-- " + TAG + " Start -->"; } }
    public string XMLEndTag { get { return "    <!-- " + TAG + " End -->"; } }

    public virtual string InterfaceFile { get { return null; } }

    public virtual string InterfaceFolder { get { return null; } }

    public virtual string InterfaceZip { get { return null; } }

    public virtual string[] Imports { get { return null; } }

    public virtual string[] Permissions { get { return null; } }

    public virtual string[] ProjectProperties { get { return null; } }

    public virtual string[] JarFiles { get { return null; } }

    public virtual bool RequestGooglePlayServicesVersion { get { return false; } }

    public virtual List<BaseMethodOverride> BaseMethodOverrides { get { return null; } }

    public virtual List<ObjectEntry> Methods { get { return null; } }

    public virtual List<ObjectEntry> StringsEntries { get { return null; } }

    public virtual List<ObjectEntry> ManifestEntries { get { return null; } }
}
