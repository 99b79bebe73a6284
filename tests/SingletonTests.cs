/*
 * Checks how SharedEventSystem.Instance gets its single object. When none exists, it creates one
 * under its own name with an EventSystem, and that object survives a scene load. When one was
 * added to the scene, it uses that one. When several exist, the lookup keeps the first found and
 * the rest are gone one frame later. Each test starts from World.Fresh so no earlier instance
 * carries over.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class SingletonTests
    {
        [Fact]
        public void Absent_singleton_is_created_once_and_kept_across_scene_loads()
        {
            World.Fresh();
            SharedEventSystem created = SharedEventSystem.Instance;
            Assert.Equal("SharedEventSystem", created.gameObject.name);
            Assert.NotNull(created.GetComponent<EventSystem>());
            // A second read returns the same object rather than making another.
            Assert.Same(created, SharedEventSystem.Instance);

            UnityEngine.SceneManagement.SceneManager.LoadScene("Level1");
            // Scene loads and destruction take effect on a frame, so one frame runs before the
            // checks.
            Player.Frame();
            // Unity's overloaded != is used so that a destroyed object would compare as null.
            Assert.True(created != null);
            Assert.Same(created, SharedEventSystem.Instance);
            // Exactly one instance after the load, so the load neither duplicated nor lost it.
            Assert.Single(Object.FindObjectsOfType<SharedEventSystem>());
        }

        [Fact]
        public void Singleton_in_the_scene_is_used()
        {
            World.Fresh();
            // Added before any read of Instance, so the lookup must find this one rather than
            // create its own.
            var inScene = new GameObject("UI").AddComponent<SharedEventSystem>();
            Assert.Same(inScene, SharedEventSystem.Instance);
            Assert.Single(Object.FindObjectsOfType<SharedEventSystem>());
        }

        [Fact]
        public void Lookup_keeps_the_first_found_and_destroys_the_duplicates()
        {
            World.Fresh();
            var first = new GameObject("A").AddComponent<SharedEventSystem>();
            var second = new GameObject("B").AddComponent<SharedEventSystem>();
            var last = new GameObject("C").AddComponent<SharedEventSystem>();
            // The last one awake was the instance; once it is gone, the next lookup searches the scene.
            Object.Destroy(last.gameObject);
            Assert.Same(first, SharedEventSystem.Instance);
            // Destroying the duplicates is deferred, so second is checked only after a frame.
            Player.Frame();
            Assert.True(second == null);
            Assert.Single(Object.FindObjectsOfType<SharedEventSystem>());
            // The destroyed duplicate must not unset the one kept.
            Assert.True(SharedEventSystem.Initialized);
        }
    }
}
