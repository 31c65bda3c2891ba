/*
 * Setup resizes this object's UISprite to cover the screen in UI units by multiplying the screen
 * size by UIRoot's pixel-size adjustment, e.g. 1920×1080 at 0.5 gives 960×540. Awake finds the
 * sprite and only logs if it is absent.
 */
using UnityEngine;

namespace com.cyvonex.Client.UI
{
    public class AnchorSetup : MonoBehaviour
    {
        #region Properties

        private UISprite _anchor;

        #endregion

        #region Methods

        public void Awake()
        {
            _anchor = GetComponent<UISprite> ();

            if(_anchor == null)
            {
                Debug.Log( "Anchor Sprite not found!" );
            }
        }

        public void Setup ()
        {
            float pixelSize = UIRoot.GetPixelSizeAdjustment (gameObject);
            _anchor.width = (int)(Screen.width * pixelSize);
            _anchor.height = (int)(Screen.height * pixelSize);
        }

        #endregion
    }
}
