/*
 * Toggles a panel between shown and hidden with a scale animation run by coroutines; Change picks
 * the direction from activeSelf, activating the object before show so its coroutine can start,
 * while hide deactivates it once the scale reaches zero.
 */
using System.Collections;
using RalroRo.Helpers;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HerpPanel : UIBehaviour
    {
        public void Change()
        {
            if (gameObject.activeSelf)
            {
                StartCoroutine(hide());
            }
            else
            {
                gameObject.SetActive(true);
                StartCoroutine(show());
            }
        }

        private IEnumerator show()
        {
            float t = 0;
            var scale = Vector3.zero;
            while (t < 1)
            {
                // Adding Time.deltaTime * 5 each frame makes the animation last about 0.2 seconds.
                t += Time.deltaTime*5;
                var berp = MathfHelper.Herp(0, 1, t, 0.2f);
                scale.SetLocal(berp, berp);
                transform.localScale = scale;
                yield return null;
            }
            // Snap to the exact final scale, since the last step usually overshoots t = 1.
            scale.SetLocal(1, 1);
            transform.localScale = scale;
        }

        private IEnumerator hide()
        {
            float t = 1;
            var scale = Vector3.one;
            while (t > 0)
            {
                t -= Time.deltaTime*5;
                var berp = MathfHelper.Herp(0, 1, t, 0.2f);
                scale.SetLocal(berp, berp);
                transform.localScale = scale;
                yield return null;
            }
            scale.SetLocal(0, 0);
            transform.localScale = scale;
            gameObject.SetActive(false);
        }
    }
}
