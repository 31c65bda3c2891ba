/*
 * Shows a message overlay by setting the label and activating this object, and hides it by
 * deactivating the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace com.cyvonex.Client.Components
{
    public class UIMaskController : MonoBehaviour
    {
        public UILabel MessageLabel;

        public void Show(string message)
        {
            MessageLabel.text = message;
            gameObject.SetActive(true);
        }

        public void Show(string message, float duration)
        {
            gameObject.SetActive(true);
            StartCoroutine(DoShow(message, duration));
        }

        /// <summary>
        /// Waits in scaled time. Deactivating the object ends this coroutine, so calling Hide
        /// earlier cancels the pending hide.
        /// </summary>
        IEnumerator DoShow(string message,float duration)
        {
            Show(message);
            yield return new WaitForSeconds(duration);
            Hide();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
