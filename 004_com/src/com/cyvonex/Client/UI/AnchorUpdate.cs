/*
 * Waits SetAfter seconds after Start and then switches the UIWidget on this object to update its
 * anchors on enable. If no UIWidget is found it logs and starts no wait, so the update mode stays
 * as it was.
 */
using UnityEngine;
using System.Collections;

namespace com.cyvonex.Client.UI
{
    public class AnchorUpdate : MonoBehaviour
    {
        #region FIELDS

        private UIWidget _widget;
        public float SetAfter = 2;

        #endregion

        #region METHODS

        private void Start()
        {
            _widget = GetComponent<UIWidget> ();
            
            if(_widget == null)
            {
                Debug.Log( "UIWidget not found!" );
                return;
            }
            
            StartCoroutine(Wait(SetAfter));
        }
        
        private IEnumerator Wait(float duration)
        {
            yield return new WaitForSeconds(duration);
            
            _widget.updateAnchors = UIRect.AnchorUpdate.OnEnable;
        }

        #endregion
    }
}
