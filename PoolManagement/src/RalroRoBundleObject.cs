using System;
using UnityEngine;
using UnityEngine.Serialization;
using System.Xml.Serialization;


#if UNITY_EDITOR
using UnityEditor;
#endif

using ProtoBuf;


[ProtoContract]
[Serializable]
public class  RalroRoBundleObject: ISerializationCallbackReceiver
{
	[SerializeField]
	[FormerlySerializedAs("BundleID")]
	[JsonSerialize]
	int m_BundleID;


	[SerializeField]
	[JsonSerialize]
	[FormerlySerializedAs("GUID")]
	string m_GUID;
	[SerializeField]
	[JsonSerialize]
	[FormerlySerializedAs("FileID")]
	int m_FileID = 21300000;



	public override string ToString()
	{
		return string.Format("GUID: {0}, FileID: {1}, BundleID: {2}", m_GUID, m_FileID,m_BundleID);
	}





    [NonSerialized]
    string m_Key;

	[ProtoMember(10)]
	public string GUID
	{
		get
		{
			return m_GUID;
		}
		set
		{
			if (m_GUID != value)
			{
				m_GUID = value;
				ReCache();
			}
		}
	}
	
	[ProtoMember(15)]
	public int FileID
	{
		get
		{
			return m_FileID;
		}
		set
		{
			if (m_FileID != value)
			{
				m_FileID = value;
				ReCache();
			}
		}
	}
	
	[ProtoMember(20)]
	public int BundleID
	{
		get
		{
			return m_BundleID;
		}
		set
		{
			if (m_BundleID != value)
			{
				m_BundleID = value;
				ReCache();
			}
		}
	}
	
    public string Key
    {
        get
        {
             
            if (string.IsNullOrEmpty(m_Key))
            {
                m_Key = GUID +"_"  + FileID.ToString();
            }
            return m_Key;
        }
    }

    public static bool operator == (RalroRoBundleObject a, RalroRoBundleObject b)
    { 
        if (object.ReferenceEquals(a, b))
            return true;
        if ((object)a == null || (object) b ==null)
            return false;
        return a.GUID == b.GUID && a.FileID == b.FileID;
    }

    public static bool operator != (RalroRoBundleObject a, RalroRoBundleObject b)
    {
        return !(a == b);
    }

    public override int GetHashCode()
    {
		int hash = 1;
		if (!string.IsNullOrEmpty(GUID)) hash ^= GUID.GetHashCode();
		if (FileID != 0) hash ^= FileID.GetHashCode();
		return hash;
    }



    public void ReCache()
    {
        m_Manifest = null;
        m_Key = null;
        m_bundle = null;
    }

    [NonSerialized]
    RalroRoBundleManifestEntry m_Manifest;
    
    public RalroRoBundleManifestEntry Manifest
    {
        get
        {
            if (m_Manifest == null)
            {
                m_Manifest = bundle.GetManifestEntry(Key);
            }
            return m_Manifest;
        }
    }

    public void OnAfterDeserialize()
    {
  
    }

    public virtual void OnBeforeSerialize()
    {

    }


    [NonSerialized]
    RalroRoBundle m_bundle;

    RalroRoBundle bundle
    {
        get
        {
            if (m_bundle == null)
            {
                m_bundle = AssetBundles.Instance.Bundles.Find((b) => { return b.ID == this.BundleID; });
            }
            return m_bundle;
        }
    }

    public void Unload()
    {
		bundle.Unload(this);
    }

    public T LoadAsset<T>() where T : UnityEngine.Object
    {
        return bundle.LoadAsset<T>(this);
    }

    public void LoadAssetAsync<T>(Action<T> callback) where T : UnityEngine.Object
    {
        bundle.LoadAssetAsync<T>(this,callback);
    }


    
}
