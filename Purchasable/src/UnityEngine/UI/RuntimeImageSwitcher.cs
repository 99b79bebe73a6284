/*
 * Toggles the RuntimeImage on the same object between two bundle textures. The choice follows a
 * serialized on/off flag.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent (typeof (RuntimeImage))]
    public class RuntimeImageSwitcher : UIBehaviour {
        public RalroRoBundleObject OffSprite;
        public RalroRoBundleObject OnSprite;

        RuntimeImage graphic = null;
        RuntimeImage Graphic {
            get {
                // Looks the image up once and caches it; RequireComponent ensures the object has
                // one to find.
                if (!graphic)
                    graphic = GetComponent<RuntimeImage> ();

                return graphic;
            }
        }

        [SerializeField] bool isOn = false;
        public bool IsOn {
            get {
                return isOn;
            }

            set {
                isOn = value;

                // Writing IsOn assigns the texture at once, even when the value has not changed.
                Graphic.textureObj = isOn ? OnSprite : OffSprite;
            }
        }
    }
}
