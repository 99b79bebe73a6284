namespace RalroRo
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using System.Linq;

#if UNITY_EDITOR
    using UnityEditor;
#endif

    [Serializable]
    public class ResourcesResolver : ScriptableObjectBase<ResourcesResolver>, IGUIDResolver
    {
        public RalroRoSpriteRef[] Sprites;

        private static Dictionary<string, RalroRoSpriteRef> s_GUIDMap = null;

        private static Dictionary<string, RalroRoSpriteRef> GUIDMap
        {
            get
            {
                if (s_GUIDMap == null)
                {
                    s_GUIDMap = new Dictionary<string, RalroRoSpriteRef>();
                    for (int i = 0, n = ResourcesResolver.Instance.Sprites.Length; i < n; ++i)
                    {
                        s_GUIDMap.Add(ResourcesResolver.Instance.Sprites[i].GUID,
                            ResourcesResolver.Instance.Sprites[i]);
                    }
                }
                return s_GUIDMap;
            }
        }

        public List<RalroRoBaseRef> GetAllObject
        {
            get
            {
                return Sprites.ToList().Select(p => (RalroRoBaseRef)p).ToList();
            }
        }

        #region GUID RESOLVER

        private static Dictionary<string, Sprite> SpriteMap = new Dictionary<string, Sprite>();

        public Sprite ResolveSpriteGUID(EditorFileReference reference)
        {
            if (string.IsNullOrEmpty(reference.GUID))
            {
                return null;
            }

            RalroRoSpriteRef ralroRoRef;
            if (GUIDMap.TryGetValue(reference.GUID, out ralroRoRef))
            {
                Sprite sprite;
                if (!SpriteMap.TryGetValue(reference.GUID, out sprite))
                {
                    sprite = Resources.Load<Sprite>(ralroRoRef.Path.Split('.')[0]);
                    SpriteMap.Add(reference.GUID, sprite);
                }

                return sprite;
            }
            else
            {
                Debug.LogError("ResourcesResolver cant find guid: " + reference.GUID);

                return null;
            }
        }

        public T ResolveGUID<T>(EditorFileReference reference) where T : UnityEngine.Object
        {
            RalroRoSpriteRef ralroRoRef;
            if (typeof(T) == typeof(Sprite))
                return ResolveSpriteGUID(reference) as T;
            return reference != null && !string.IsNullOrEmpty(reference.GUID) && GUIDMap.TryGetValue(reference.GUID, out ralroRoRef) ? Resources.Load<T>(ralroRoRef.Path.Split('.')[0]) : null;
        }

        public bool IsValidGUID(UnityEngine.Object o, EditorFileReference reference)
        {
            return true;
        }

        #endregion

        public void RemoveGUID(EditorFileReference reference)
        {
            Sprites = Sprites.Where(p => p.GUID != reference.GUID).ToArray();
            s_GUIDMap = null;
        }

        #region SHARED EDITOR ASSET/ [INSPECTOR BUTTONS] -----------------------------------------

        public void Save()
        {
            ResourcesResolver.SaveEditorAsset();
        }

        public static void SaveEditorAsset()
        {
#if UNITY_EDITOR
            EditorUtility.SetDirty(ResourcesResolver.Instance);
            if (!Application.isPlaying)
            {
                AssetDatabase.SaveAssets();
                AssetDatabase.Refresh();
            }
            Selection.activeObject = ResourcesResolver.Instance;
#endif
        }
        #endregion
    }
}
