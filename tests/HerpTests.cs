/*
 * Drives a hidden panel that scales in and out, calling show and hide at a fixed 30 frames per
 * second. Each case checks the scale partway through, when the completion callbacks fire and
 * whether the object ends active. The cases are a full show then hide, a hide that interrupts a
 * show, and showing again after an instant Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class HerpTests
    {
        /// <summary>
        /// One frame at 30 fps, so the 0.2 s animation spans six frames and seven frames leave one
        /// frame of margin.
        /// </summary>
        const float Dt = 1f / 30f;

        // A hidden panel that scales in and out in 0.2 s (Speed 5).
        static HerpElement HiddenPanel()
        {
            var go = new GameObject("Panel");
            go.SetActive(false);
            var herp = go.AddComponent<HerpElement>();
            herp.Direction = Direction.Scale;
            return herp;
        }

        /// <summary>
        /// Each step advances the player by Dt, so Frames(3) is 0.1 s, half the animation.
        /// </summary>
        static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Player.Frame(Dt);
            }
        }

        [Fact]
        public void Show_scales_the_element_in_and_hide_scales_it_out_and_switches_it_off()
        {
            World.Fresh();
            HerpElement herp = HiddenPanel();
            int shown = 0, hidden = 0;
            herp.show(() => shown++);
            Assert.True(herp.gameObject.activeSelf);
            Frames(3);
            // After 0.1 s of 0.2 s the scale sits between its ends, and the wide range allows for
            // a non-linear curve.
            Assert.InRange(herp.transform.localScale.x, 0.1f, 0.9f);
            Assert.Equal(0, shown);
            Frames(4);
            Assert.Equal(1, shown);
            Assert.Equal(1f, herp.transform.localScale.x, 3);

            herp.hide(() => hidden++);
            Frames(3);
            Assert.True(herp.gameObject.activeSelf);
            Frames(4);
            Assert.Equal(1, hidden);
            Assert.False(herp.gameObject.activeSelf);
        }

        [Fact]
        public void Hide_during_show_turns_back_from_where_the_show_was()
        {
            World.Fresh();
            HerpElement herp = HiddenPanel();
            int shown = 0, hidden = 0;
            herp.show(() => shown++);
            Frames(3);
            herp.hide(() => hidden++);
            // Half way in, so half the time back out (a restarted hide would take 6 frames).
            Frames(4);
            Assert.Equal(0, shown);
            Assert.Equal(1, hidden);
            Assert.False(herp.gameObject.activeSelf);
        }

        [Fact]
        public void Element_switched_off_at_once_shows_again()
        {
            World.Fresh();
            HerpElement herp = HiddenPanel();
            herp.show();
            Frames(7);
            // The capital-H Hide switches the object off at once, with no animation frames in
            // between.
            herp.Hide();
            Assert.False(herp.gameObject.activeSelf);

            herp.show();
            Frames(7);
            Assert.True(herp.gameObject.activeSelf);
            Assert.Equal(1f, herp.transform.localScale.x, 3);
        }
    }
}
