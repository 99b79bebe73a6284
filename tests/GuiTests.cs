/*
 * Checks that a two-star victory fires two firework bursts: it builds the firework emitter and the
 * victory screen from bare objects, sets the private star count and calls the private star-effect
 * end through reflection, then advances one second and counts the pooled particle systems.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GuiTests
    {
        [Fact]
        public void Two_star_victory_pops_two_firework_bursts()
        {
            World.Fresh();
            var host = new GameObject("FireWork");
            // The host stays inactive until its fields are set, so the component's Awake and
            // OnEnable run with the camera, canvas and prefab already in place.
            host.SetActive(false);
            var fireworks = host.AddComponent<GUIFireWork>();
            fireworks.worldCamera = new GameObject("Camera");
            fireworks.worldCanvas = new GameObject("Canvas").AddComponent<Canvas>();
            fireworks.Prefab = new GameObject("firework", typeof(RectTransform)).AddComponent<ParticleSystem>();
            host.SetActive(true);

            var victory = new GameObject("Victory").AddComponent<VictoryGUI>();
            victory.ShakeTransform = victory.transform;
            typeof(VictoryGUI).GetField("startCount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(victory, 2);
            typeof(VictoryGUI).GetMethod("EndStarEffect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(victory, null);
            Player.Advance(1f);
            // Two particle systems per burst; they loop, so none is reused.
            Assert.Equal(4, fireworks.PSPool.Count);
        }
    }
}
