/*
 * Title and Message pass straight through to the two assigned NGUI labels, so the labels hold the
 * only copy of the strings.
 */
using UnityEngine;

namespace com.cyvonex.Client.Components.Tutorial
{
    public class TutorialInfoWindowController:MonoBehaviour
    {
        public UILabel TitleLabel;
        public UILabel TextLabel;

        public string Title
        {
            get { return TitleLabel.text; }
            set { TitleLabel.text = value; }
        }

        public string Message
        {
            get { return TextLabel.text; }
            set { TextLabel.text = value; }
        }
    }
}
