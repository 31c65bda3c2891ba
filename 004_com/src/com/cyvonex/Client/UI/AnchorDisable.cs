/*
 * Lets an NGUI widget follow its anchors for a while and then freezes it: after DisableAfter
 * seconds, or at once when that is zero or negative, the anchor is cleared, anchor updates are set
 * to OnStart and this component disables itself. Without a UIWidget on the object it only logs.
 */
using UnityEngine;
using System.Collections;

namespace com.cyvonex.Client.UI
{
    public class AnchorDisable : MonoBehaviour
    {
        #region FIELDS

        public float DisableAfter=2;
        private UIWidget _widget;

        #endregion

        #region METHODS

        private void Awake()
        {
            _widget = GetComponent<UIWidget> ();

            if(_widget== null)
            {
                Debug.Log( "UIWidget not found!" );
                return;
            }
            if (DisableAfter <= 0)
                DisableAnchor ();
            else
                StartCoroutine(Wait(DisableAfter));
        }
        
        private IEnumerator Wait(float duration)
        {
            yield return new WaitForSeconds(duration);

            DisableAnchor ();
        }

        private void DisableAnchor()
        {
            _widget.SetAnchor((Transform)null);
            _widget.updateAnchors = UIRect.AnchorUpdate.OnStart;
            enabled = false;
        }

        #endregion
    }
}
