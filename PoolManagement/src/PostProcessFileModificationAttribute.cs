/*
 * Attribute for fields or properties that edits a file in place during post-processing. Use is
 * given a path; when it matches FileName, it reads the file, replaces every occurrence of Searched
 * with Replaced, and writes the file back.
 */
using System;
using System.IO;
using RalroRo;
using RalroRo.Helpers;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
public class PostProcessFileModificationAttribute : PostProcessReflectionAttribute
{
	public string FileName;

	public string Searched;

	public string Replaced;

	public bool WholePath;

	public virtual void Use(string currentFile)
	{
	    // An empty Replaced is filled from the reflected member's string value and stored, so
	    // later Use calls keep that first value.
	    if (string.IsNullOrEmpty(Replaced) && !string.IsNullOrEmpty(MemberName))
	    {
            this.Replaced = StringValue;
	    }

	    // With WholePath set, the full path is compared; otherwise only the file name.
	    if (WholePath ? currentFile == FileName : Path.GetFileName(currentFile) == FileName)
	    {
	        UnityEngine.Debug.Log(string.Format("Replacing in file: {0}, {1} => {2}", currentFile, Searched, Replaced));
	        string s = FileHelper.ReadAllText(currentFile);

	        // string.Replace throws when Searched is null or empty, so Searched must be set.
	        s = s.Replace(Searched, Replaced);
	        FileHelper.WriteAllText(currentFile, s);
	    }
	}
}
