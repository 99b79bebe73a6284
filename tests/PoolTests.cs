/*
 * Tests for the object pool. Spawning makes an active copy of a prefab, and despawning deactivates
 * the copy so a later spawn can reuse it. Other tests cover a second despawn, a delayed despawn
 * timer, a prefab with no poolable component, and precached copies. Each test first calls
 * World.Fresh, which resets the engine and clears the pool cache, so free copies do not carry over
 * from one test to the next.
 */
using CallbackManagement;
using PoolManagement;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PoolTests
    {
        /// <summary>
        /// The prefab carries BaseBehaviourPoolable so that the generic Spawn below has that
        /// component to return.
        /// </summary>
        static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.AddComponent<BaseBehaviourPoolable>();
            return prefab;
        }

        static BaseBehaviourPoolable Spawn(GameObject prefab, Vector3 position = default(Vector3))
        {
            // Spawns with no parent and identity rotation; the position defaults to Vector3.zero.
            return ObjectPool.Spawn<BaseBehaviourPoolable>(prefab, null, position, Quaternion.identity);
        }

        [Fact]
        public void Spawn_places_a_copy_despawn_hides_it_and_the_next_spawn_reuses_it()
        {
            World.Fresh();
            GameObject prefab = Prefab("Arrow");
            BaseBehaviourPoolable a = Spawn(prefab, new Vector3(1, 2, 3));
            Assert.NotSame(prefab, a.gameObject);
            Assert.Equal("Arrow", a.gameObject.name);
            Assert.Equal(new Vector3(1, 2, 3), a.transform.position);
            Assert.True(a.gameObject.activeSelf);

            a.Despawn();
            Assert.False(a.gameObject.activeSelf);

            BaseBehaviourPoolable again = Spawn(prefab, new Vector3(4, 5, 6));
            Assert.Same(a, again);
            Assert.True(again.gameObject.activeSelf);
            Assert.Equal(new Vector3(4, 5, 6), again.transform.position);
            // The copy is active again, so a further spawn must build a new copy instead of
            // handing out one that is in use.
            Assert.NotSame(a, Spawn(prefab));
        }

        [Fact]
        public void Despawning_twice_frees_the_object_once()
        {
            World.Fresh();
            GameObject prefab = Prefab("Bolt");
            BaseBehaviourPoolable a = Spawn(prefab);
            BaseBehaviourPoolable b = Spawn(prefab);
            a.Despawn();
            // The object is already inactive here, so it must not be queued twice. If it were, the
            // spawns at 53 and 54 would both return a.
            a.Despawn();
            Assert.Same(a, Spawn(prefab));
            BaseBehaviourPoolable c = Spawn(prefab);
            Assert.NotSame(a, c);
            Assert.NotSame(b, c);
            Assert.True(b.gameObject.activeSelf);
        }

        [Fact]
        public void Despawn_callback_despawns_after_its_delay_and_an_early_despawn_cancels_it()
        {
            World.Fresh();
            GameObject prefab = Prefab("Spark");
            BaseBehaviourPoolable a = Spawn(prefab);
            // The timer is 0.5 s: after 0.4 s the object is still active, and after 0.2 s more
            // (0.6 s in all) it has been despawned.
            a.DespawnToken = CallbackManager.DelayedCallback(a, BaseBehaviourPoolable.MID_DESPAWN, 0.5f);
            Player.Advance(0.4f);
            Assert.True(a.gameObject.activeSelf);
            Player.Advance(0.2f);
            Assert.False(a.gameObject.activeSelf);

            // Spawned again with a timer, despawned early and spawned once more: the old timer is gone.
            Assert.Same(a, Spawn(prefab));
            a.DespawnToken = CallbackManager.DelayedCallback(a, BaseBehaviourPoolable.MID_DESPAWN, 0.5f);
            Player.Advance(0.2f);
            a.Despawn();
            Assert.Same(a, Spawn(prefab));
            Player.Advance(1f);
            Assert.True(a.gameObject.activeSelf);
        }

        [Fact]
        public void Prefab_with_no_pool_events_spawns()
        {
            World.Fresh();
            var effect = new GameObject("HitEffect");
            // The non-generic Spawn accepts a plain GameObject with no pool component.
            GameObject a = ObjectPool.Spawn(effect, null, new Vector3(1, 2, 3), Quaternion.identity);
            Assert.True(a.activeSelf);
            Assert.Equal(new Vector3(1, 2, 3), a.transform.position);
        }

        [Fact]
        public void Precached_copies_wait_turned_off_until_spawned()
        {
            World.Fresh();
            var holder = new GameObject("GlobalPool");
            var pool = new SerializeableGameObjectPool { ReferenceObject = Prefab("Leaf"), PrecacheSize = 2 };
            // Creates PrecacheSize copies under holder and leaves them inactive until they are
            // spawned.
            pool.Precache(holder.transform);
            Assert.Equal(2, holder.transform.childCount);
            Assert.False(holder.transform.GetChild(0).gameObject.activeSelf);
            Assert.False(holder.transform.GetChild(1).gameObject.activeSelf);

            SerializablePooledGameObject a = pool.Spawn(new Vector3(1, 2, 3));
            Assert.True(a.gameObject.activeSelf);
            // The spawn reuses the first precached child rather than creating a new copy.
            Assert.Same(holder.transform.GetChild(0).gameObject, a.gameObject);
            Assert.False(holder.transform.GetChild(1).gameObject.activeSelf);
        }
    }
}
