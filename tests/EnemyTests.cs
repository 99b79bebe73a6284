/*
 * Checks two parts of BaseEnemy: its effect check through MID_EFFECT_CHECK, using a test effect
 * that counts StopEffect calls, and ArrowPhysic's hit prediction against the enemy's chest
 * collider. Scene objects are built by hand after World.Fresh.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// A test IEffect with a settable ID. It counts how often StopEffect is called and does
        /// nothing else.
        /// </summary>
        class FieldEffect : MonoBehaviour, IEffect
        {
            public int Id;
            public int Stops;
            public int ID => Id;
            public BaseEnemy.StatusEffect EffectType => BaseEnemy.StatusEffect.Normal;
            public void StartEffect(BaseEnemy enemy) { }
            public void StopEffect(BaseEnemy enemy) { Stops++; }
            public void ForceEnableEffect(BaseEnemy enemy) { }
        }

        static FieldEffect Field(int id)
        {
            // A field is a GameObject on layer 15 with a sphere collider of radius 1, placed at
            // the origin like the enemy.
            var go = new GameObject("Field" + id) { layer = 15 };
            go.AddComponent<SphereCollider>().radius = 1f;
            var effect = go.AddComponent<FieldEffect>();
            effect.Id = id;
            return effect;
        }

        [Fact]
        public void Effect_that_is_left_stops_when_another_takes_its_slot()
        {
            World.Fresh();
            var enemy = new GameObject("Enemy").AddComponent<BaseEnemy>();
            enemy.EffectCollider = enemy.gameObject.AddComponent<SphereCollider>();
            FieldEffect fire = Field(1);
            enemy.OnCallback(BaseEnemy.MID_EFFECT_CHECK, 0f);
            // The first check found the fire field. Moving it 100 units away takes it out of reach
            // before a second field appears at the origin.
            fire.transform.position = new Vector3(100f, 0f, 0f);
            Field(2);
            enemy.OnCallback(BaseEnemy.MID_EFFECT_CHECK, 0f);
            Assert.Equal(1, fire.Stops);
        }

        [Fact]
        public void Arrow_path_predicts_a_hit_on_an_enemy_at_one_sample()
        {
            World.Fresh();
            var physic = new ArrowPhysic();
            physic.Setup(new Vector3(0f, 10f, 0f), 0f, new Vector3(60f, 20f, 0f), Quaternion.identity, new Vector3(0.1f, -0.1f, 0f), new Vector3(0.1f, 0.1f, 0f), Vector3.zero);
            var enemy = new GameObject("Enemy").AddComponent<BaseEnemy>();
            enemy.ChestCollider = enemy.gameObject.AddComponent<SphereCollider>();
            enemy.ChestCollider.radius = 0.5f;
            // BaseEnemy samples nothing itself: the enemy meets sample 50 (Points[51]) only, and
            // the arrow moves more than the 1.2 x-rejection between samples.
            for (int i = 0; i <= ArrowPhysic.Precision; i++)
            {
                // Every target sample is placed far out at x = 10000, so only the one set on the
                // next line can meet the arrow.
                ArrowPhysic.TargetPositions[i] = new Vector3(1e4f, 0f, 0f);
            }
            ArrowPhysic.TargetPositions[50] = physic.Points[51];
            Assert.True(Mathf.Abs(physic.Points[51].x - physic.Points[50].x) > 1.2f);
            Assert.True(physic.WillHitEnemy(enemy, HitTypeEnum.Chest));
        }
    }
}
