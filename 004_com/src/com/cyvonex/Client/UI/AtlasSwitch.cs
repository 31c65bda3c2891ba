/*
 * Chooses SD, HD or UD art for the reference atlas and the bold font by screen size, pointing each
 * reference's replacement at the matching asset. Initialize is a coroutine that a caller has to
 * run; OnDisable points both references back to the SD assets.
 */
using System.Collections;
using UnityEngine;

namespace com.cyvonex.Client.UI
{
    public class AtlasSwitch : MonoBehaviour
    {
        #region FIELDS

        public bool DisableInEditor = true;
        public UIAtlas AtlasReference;
        
        public UIAtlas SdAtlas;
        public UIAtlas HdAtlas;
        public UIAtlas UdAtlas;
        
        public UIFont FontReferenceSansProBold;
        
        public UIFont SdFontSansProBold;

        public UIFont HdFontSansProBold;

        public UIFont UdFontSansProBold;
        
        public int HdResolutionCutOff = 960;
        public int UdResolutionCutOff = 1920;

        private UIAtlas _atlasReplacement;
        private UIFont _fontReplacementDominicanRegular, _fontReplacementSansPro, _fontReplacementSansProBold;

        #endregion


        #region METHODS
        
        public IEnumerator Initialize()
        {
            // In the editor with DisableInEditor set, it waits one frame and stops, leaving both
            // replacements untouched.
            if (DisableInEditor && Application.isEditor)
            {
                yield return null;
                yield break;
            }

            // The larger screen side is compared, so orientation does not matter: 1280×720 gives
            // 1280, which is at least 960 but below 1920, so HD is chosen.
            var maxSize = Mathf.Max(Screen.width, Screen.height);
            
            if (maxSize >= UdResolutionCutOff)
            {
                _atlasReplacement = UdAtlas;
                
                _fontReplacementSansProBold = UdFontSansProBold;
            }
            else if (maxSize >= HdResolutionCutOff)
            {
                _atlasReplacement = HdAtlas;
                
                _fontReplacementSansProBold = HdFontSansProBold;
            }
            else
            {
                _atlasReplacement = SdAtlas;
                
                _fontReplacementSansProBold = SdFontSansProBold;
            }
            
            AtlasReference.replacement = _atlasReplacement;

            FontReferenceSansProBold.replacement = _fontReplacementSansProBold;

            yield return null;
        }
        
        private void OnDisable()
        {
            AtlasReference.replacement = SdAtlas;

            FontReferenceSansProBold.replacement = SdFontSansProBold;
        }

        #endregion
    }
}
