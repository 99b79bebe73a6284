/*
 * Shows the localized value of a LanguageKey in a Text, refreshing it on enable, on key change and
 * on language change.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof (Text))]
    public class LanguageText : UIBehaviour, IEditorSetup, IOnLanguageChanged
    {
        public Text DefaultText;
        private Text text;

        [SerializeField]
        private LanguageKey key;

        protected override void Awake()
        {
            base.Awake();
            // Key's setter and both refreshes rely on this; DefaultText, when set, takes
            // precedence over the Text on this object.
            text = DefaultText == null ? GetComponent<Text>() : DefaultText;
        }

        public void EditorSetup()
        {
            DefaultText = GetComponent<Text>();
        }

        public LanguageKey Key
        {
            get { return key; }
            set
            {
                key = value;
                text.text = key.Value;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if(enabled)
                text.text = Key.Value;
        }

        public void OnLanguageChanged()
        {
            // Inactive objects are skipped here and catch up in OnEnable.
            if (gameObject.activeInHierarchy)
                text.text = Key.Value;
        }
    }
}
