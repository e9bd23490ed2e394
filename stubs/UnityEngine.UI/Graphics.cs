// Stand-in for Unity's uGUI graphics (the engine is not here, nothing is drawn): Graphic, Image
// and Text keep what the game sets (colour, sprite, fill, text) so the host can print it.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public bool raycastTarget = true;

        [SerializeField]
        private Material m_Material;

        /// <summary>
        /// The material set on this graphic, or the shared default UI material when none is set
        /// (Resources hands out the same placeholder every time).
        /// </summary>
        public Material material
        {
            get { return m_Material != null ? m_Material : Resources.Load<Material>("Default UI Material"); }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// There are no masks here, so the material is used as it is.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial)
        {
            return baseMaterial;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        private Sprite m_OverrideSprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        /// <summary>
        /// The sprite shown: the override when one is set, otherwise sprite. Setting null, or
        /// sprite itself (as Instantiate does when it copies this), leaves no override.
        /// </summary>
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value == sprite ? null : value; }
        }

        /// <summary>
        /// How much of a filled image shows, kept between 0 and 1.
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; }
        }

        /// <summary>
        /// Unity sizes the rect to the sprite's pixels; the placeholder sprites here have no
        /// pixels, so the rect keeps the size it has.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
