/*
 * Short status messages (toasts). Each message is logged (errors as warnings) and, when the scene
 * has a status label (the UILabel under the object named LabelObjectName), shown on it in
 * the colour of its type for DisplaySeconds.
 */
using System.Collections;
using UnityEngine;

namespace com.cyvonex.Client.Components
{
    public static class UIStatus
    {
        private const string LabelObjectName = "UIStatus";
        private const float DisplaySeconds = 3f;

        private static UILabel _label;

        private static UILabel Label
        {
            get
            {
                if (_label == null)
                {
                    GameObject labelObject = GameObject.Find(LabelObjectName);
                    _label = labelObject != null ? labelObject.GetComponentInChildren<UILabel>(true) : null;
                }
                return _label;
            }
        }

        public static void Show(UIStatusType type, string message)
        {
            if (type == UIStatusType.Error)
            {
                Debug.LogWarning("[UIStatus] " + type + ": " + message);
            }
            else
            {
                Debug.Log("[UIStatus] " + type + ": " + message);
            }

            UILabel label = Label;
            if (label == null)
            {
                return;
            }

            label.text = message;
            label.color = type == UIStatusType.Error ? Color.red : Color.green;
            label.gameObject.SetActive(true);
            if (GameController.Instance != null && GameController.Instance.isActiveAndEnabled)
            {
                GameController.Instance.StartCoroutine(HideLater(label, message));
            }
        }

        /// <summary>
        /// Hides the label unless another message replaced this one meanwhile
        /// </summary>
        private static IEnumerator HideLater(UILabel label, string message)
        {
            yield return new WaitForSeconds(DisplaySeconds);
            if (label != null && label.text == message)
            {
                label.gameObject.SetActive(false);
            }
        }
    }
}
