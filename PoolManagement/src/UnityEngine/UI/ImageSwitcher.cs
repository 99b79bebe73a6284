/*
 * Shows OnSprite or OffSprite on the sibling Image according to IsOn.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof (Image))]
    public class ImageSwitcher : UIBehaviour
    {
        public Sprite OffSprite;
        public Sprite OnSprite;
        private Image graphic;

        [SerializeField]
        private bool isOn;


        private Image Graphic
        {
            get
            {
                // Unity's overloaded bool check also refetches when the cached Image has been
                // destroyed.
                if (!graphic)
                {
                    graphic = GetComponent<Image>();
                }
                return graphic;
            }
        }

        public bool IsOn
        {
            get { return isOn; }
            set
            {
                // The sprite changes only through this setter; the serialized isOn alone does not
                // update the Image.
                isOn = value;
                Graphic.sprite = isOn ? OnSprite : OffSprite;
            }
        }
    }
}
