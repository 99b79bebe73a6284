/*
 * Loads prefabs from Resources by name, caches them, and produces instances either as fresh clones
 * or as reused members of per-prefab pools. GetGameObject feeds every string overload, so a prefab
 * is loaded once per name and then kept in cachedGameObjects. The Instantiate overloads clone and
 * then overwrite the clone's name. The Spawn and SpawnUI overloads all funnel into a
 * GameObject-taking version that gets a pooled wrapper through GetPooledGameObject, places it, and
 * calls Reset on its IPoolEvents handler. Generic overloads only add GetComponent<T> on the
 * result, and both dictionaries are public static state shared by every caller.
 */
using System.Collections.Generic;
using RalroRo;
using UnityEngine;

namespace PoolManagement
{
    public static class ObjectPool
    {


        //Cached identity rotation, used where no rotation is given
        static Quaternion baseQuaternion = Quaternion.identity;

        //Cached GameObjects
        public static Dictionary<string, GameObject> cachedGameObjects = new Dictionary<string, GameObject>();
        /// <summary>
        /// Returns the prefab for a Resources path, loading it on the first request only; later
        /// calls for the same name read the dictionary, so repeated spawns don't go back to
        /// Resources.
        /// </summary>
        public static GameObject GetGameObject(string gameObjectName)
        {
            GameObject go;
            if (!cachedGameObjects.TryGetValue(gameObjectName, out go))
            {
                go = Resources.Load<GameObject>(gameObjectName);
                // The load result is stored under the exact name string, and dictionary keys
                // compare case-sensitively, so "Enemy" and "enemy" become two separate entries.
                cachedGameObjects.Add(gameObjectName, go);
            }
            return go;
        }

        //----------------------------------------

        //Instantiating
        public static GameObject Instantiate(string gameObjectName)
        {
            var l_GameObject = GameObject.Instantiate(GetGameObject(gameObjectName));
            // Unity appends "(Clone)" to instantiated names; overwriting it keeps the clone's name
            // equal to the key, which matters because GetPooledGameObject groups instances by
            // name.
            l_GameObject.name = gameObjectName;
            return l_GameObject;
        }
        public static GameObject Instantiate(GameObject gameObject)
        {
            var l_GameObject = GameObject.Instantiate(gameObject);
            l_GameObject.name = gameObject.name;
            return l_GameObject;
        }
        /// <summary>
        /// Goes through the string, position and rotation overload with the identity rotation;
        /// GetComponent&lt;T&gt; yields null when the clone has no T.
        /// </summary>
        public static T Instantiate<T>(string gameObjectName, Vector3 position) where T : Component
        {
            var l_go = Instantiate(gameObjectName, position, baseQuaternion);
            return l_go.GetComponent<T>();
        }
        public static GameObject Instantiate(string gameObjectName, Vector3 position)
        {
            var l_GameObject = GameObject.Instantiate(GetGameObject(gameObjectName), position, baseQuaternion);
            l_GameObject.name = gameObjectName;
            return l_GameObject;
        }
        public static T Instantiate<T>(string gameObjectName, Vector3 position, Quaternion rotation) where T : Component
        {
            var l_go = Instantiate(gameObjectName, position, rotation);
            return l_go.GetComponent<T>();
        }
        public static GameObject Instantiate(string gameObjectName, Vector3 position, Quaternion rotation)
        {
            var l_GameObject = GameObject.Instantiate(GetGameObject(gameObjectName), position, rotation);
            l_GameObject.name = gameObjectName;
            return l_GameObject;
        }
        public static T Instantiate<T>(GameObject gameObject, Vector3 position) where T : Component
        {
            var l_go = Instantiate(gameObject, position, baseQuaternion);
            return l_go.GetComponent<T>();
        }
        public static GameObject Instantiate(GameObject gameObject, Vector3 position)
        {
            var l_GameObject = GameObject.Instantiate(gameObject, position, baseQuaternion);
            l_GameObject.name = gameObject.name;
            return l_GameObject;
        }
        public static T Instantiate<T>(GameObject gameObject, Vector3 position, Quaternion rotation) where T : Component
        {
            var l_go = Instantiate(gameObject, position, rotation);
            return l_go.GetComponent<T>();
        }
        public static GameObject Instantiate(GameObject gameObject, Vector3 position, Quaternion rotation)
        {
            var l_GameObject = GameObject.Instantiate(gameObject, position, rotation);
            l_GameObject.name = gameObject.name;
            return l_GameObject;
        }
        //----------------------------------------

        //Pooling
        public static Dictionary<string, SimpleGameObjectPool> pooledObjects = new Dictionary<string, SimpleGameObjectPool>();

        //Precache
        public static void Precache(string gameObjectName, int amount)
        {
            Precache(GetGameObject(gameObjectName), amount);
        }
        public static void Precache(GameObject gameObject, int amount)
        {
        }

        //SpawnInClass
        public static T Spawn<T>(string gameObjectName, Vector3 position) where T : Component
        {
            // No parent is given, so the instance stays at the scene root and the position is in
            // world space.
            var l_go = Spawn(GetGameObject(gameObjectName), null, position, baseQuaternion);
            return l_go.GetComponent<T>();
        }
        public static GameObject Spawn(string gameObjectName, Vector3 position)
        {
            var l_go = Spawn(GetGameObject(gameObjectName), null, position, baseQuaternion);
            return l_go;
        }

        public static T Spawn<T>(string gameObjectName, Transform parent, Vector3 position) where T : Component
        {
            var l_go = Spawn(GetGameObject(gameObjectName), parent, position, baseQuaternion);
            return l_go.GetComponent<T>();
        }
        public static GameObject Spawn(string gameObjectName, Transform parent, Vector3 position)
        {
            var l_go = Spawn(GetGameObject(gameObjectName), parent, position, baseQuaternion);
            return l_go;
        }

        public static T Spawn<T>(string gameObjectName, Transform parent, Vector3 position, Quaternion rotation) where T : Component
        {
            var l_go = Spawn(GetGameObject(gameObjectName), parent, position, rotation);
            return l_go.GetComponent<T>();
        }
        public static GameObject Spawn(string gameObjectName, Transform parent, Vector3 position, Quaternion rotation)
        {
            var l_go = Spawn(GetGameObject(gameObjectName), parent, position, rotation);
            return l_go;
        }

        public static T Spawn<T>(GameObject gameObject, Transform parent, Vector3 position, Quaternion rotation) where T : Component
        {
            var l_go = Spawn(gameObject, parent, position, rotation);
            return l_go.GetComponent<T>();
        }
        /// <summary>
        /// Core of every Spawn overload: takes a reused or new wrapper for the prefab, parents and
        /// places its transform, then lets its handler reset it.
        /// </summary>
        public static GameObject Spawn(GameObject gameObject, Transform parent, Vector3 position, Quaternion rotation)
        {
            var l_go = GetPooledGameObject(gameObject);

            var l_transform = l_go.gameObject.transform;
            // Setting parent keeps the current world transform; the position is then written in
            // world space, but the rotation is written as localRotation, so it is relative to the
            // new parent and equals the world rotation only when parent is null.
            l_transform.parent = parent;
            l_transform.position = position;
            l_transform.localRotation = rotation;

            // Reset is called only after placement, so the pooled object's handler sees its final
            // transform. A prefab without an IPoolEvents component gives a null PoolInterface
            // here, and Reset is skipped.
            if (l_go.PoolInterface != null)
                l_go.PoolInterface.Reset(l_go);

            return l_go.gameObject;
        }


        //SpawnInUI
        public static T SpawnUI<T>(string gameObjectName, Transform parent, Vector3 position, Quaternion rotation) where T : Component
        {
            var l_go = SpawnUI(GetGameObject(gameObjectName), parent, position, rotation);
            return l_go.GetComponent<T>();
        }
        public static GameObject SpawnUI(string gameObjectName, Transform parent, Vector3 position, Quaternion rotation)
        {
            var l_go = SpawnUI(GetGameObject(gameObjectName), parent, position, rotation);
            return l_go;
        }
        /// <summary>
        /// UI variant of Spawn that works through the instance's RectTransform, so the prefab root
        /// must carry one; otherwise GetComponent returns null and the next line throws.
        /// </summary>
        public static GameObject SpawnUI(GameObject gameObject, Transform parent, Vector3 position, Quaternion rotation)
        {
            var l_go = GetPooledGameObject(gameObject);

            var l_rectTransform = l_go.gameObject.GetComponent<RectTransform>();
            // worldPositionStays is true, so reparenting under a canvas keeps the current world
            // placement before the world position and local rotation are applied.
            l_rectTransform.SetParent(parent, true);
            l_rectTransform.position = position;
            l_rectTransform.localRotation = rotation;

            if (l_go.PoolInterface != null)
                l_go.PoolInterface.Reset(l_go);

            return l_go.gameObject;
        }


        /// <summary>
        /// Finds or creates the pool for a prefab, keyed by the prefab's name rather than its
        /// reference, so two different prefabs with the same name share one pool.
        /// </summary>
        public static PooledGameObject GetPooledGameObject(GameObject go)
        {
            SimpleGameObjectPool l;
            string l_Name = go.name;
            if (!pooledObjects.TryGetValue(l_Name, out l))
            {
                pooledObjects.Add(l_Name, l = new SimpleGameObjectPool());
            }

            return l.Get(go);
        }

        /// <summary>
        /// Asks every pool to clear itself; the dictionary keeps its pool entries and
        /// cachedGameObjects keeps every loaded prefab, so later spawns reuse the same pool
        /// objects.
        /// </summary>
        public static void ClearCache()
        {
            foreach (var dr in pooledObjects)
            {
                dr.Value.ClearCache();
            }
        }
    }
}
