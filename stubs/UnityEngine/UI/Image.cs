// Stand-in for UnityEngine.UI.Image: holds the sprite it shows; SetNativeSize sizes the
// RectTransform to the sprite's pixel size.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite _sprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        public override void SetNativeSize()
        {
            if (_sprite == null)
            {
                return;
            }
            rectTransform.sizeDelta = new Vector2(_sprite.rect.width, _sprite.rect.height);
        }
    }
}
