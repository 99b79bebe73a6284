/*
 * Gives each subclass T one lazily created instance, read from a Resources text asset named after
 * T plus "_json", or a fresh T when that asset is absent; every static field exists once per
 * closed T.
 */
using System;
using UnityEngine;

using RalroRo.Helpers;
using RalroRo.Extensions;

[AttributeUsage(AttributeTargets.Class)]
public class JsonLoaderAttribute : System.Attribute
{
	public bool IsEditorOnly;
}

public abstract class JsonLoader<T> where T : JsonLoader<T>, new()
{
	protected JsonLoader(){}

	private static T instance;

	public static string SERIALIZED_FILE = string.Concat(typeof(T).Name, "_json");
	
	public const string EDITOR_PATH = "Assets/Data/";
	public const string RESOURCES_PATH = "Assets/Resources/";
	
	/// <summary>
	/// Static initializers run in text order, so SERIALIZED_FILE must stay above this line; for a
	/// type Shop this gives "Shop_json.txt".
	/// </summary>
	public static string SERIALIZED_FILENAME_WITHEXTENSION = JsonLoader<T>.SERIALIZED_FILE + ".txt";
	
	public static string SERIALIZED_ASSET_FILENAME = RESOURCES_PATH + SERIALIZED_FILENAME_WITHEXTENSION;
	
	public static string SERIALIZED_PERSISTENT_FILENAME =
		RalroRo.Helpers.PathHelper.Documents + SERIALIZED_FILENAME_WITHEXTENSION;

	public static T Instance
	{
		get {
			if (instance == null)
			{
				LoadFromResources();
			}
			return instance;
		}
	}

	/// <summary>
	/// Only clears the cache, so the next Instance read loads again.
	/// </summary>
	public static void RecacheInstance()
	{
		instance = null;
	}

	public static void LoadFromResources()
	{
		Debug.Log("Loaded from resources: " + SERIALIZED_FILE);
		TextAsset param = Resources.Load<TextAsset>(SERIALIZED_FILE);
		instance = (param == null ? System.Activator.CreateInstance<T>() : JSONExtension.FromJsonString<T>(param.text));
		if (param != null)
		{
			Resources.UnloadAsset(param);
		}
	}
}
