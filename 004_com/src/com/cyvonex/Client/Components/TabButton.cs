/*
 * Tab button that reports clicks through OnClicked with its Id and switches between active and
 * inactive looks. Initialize must run before Activate or Deactivate, because it caches the child
 * label and the label's starting colour, which Deactivate restores.
 */
using UnityEngine;

namespace com.cyvonex.Client.Components
{
    /// <inheritdoc />
    /// <summary>
    /// Generic Tab Button
    /// </summary>
    public class TabButton : MonoBehaviour
    {
        // Delegates
        public delegate void OnClickedEvent(int buttonIndex);
        
        // An event other objects can subscribe to
        public event OnClickedEvent OnClicked;

        // Structure
        public UISprite ActiveButtonBackground;
        
        public int Id { get; private set; }

        /// <summary>
        /// First UILabel among the children, found in Initialize.
        /// </summary>
        UILabel _buttonLabel;
        /// <summary>
        /// The label's colour as it was at Initialize, used to undo the marked colour.
        /// </summary>
        private Color _buttonLabelColor;
        public Color ButtonLabelColorMarked;
        
        public void Initialize(int index)
        {
           Id = index;
           _buttonLabel = GetComponentInChildren<UILabel>();
           
           if (_buttonLabel != null)
           {
               _buttonLabelColor = _buttonLabel.color;
           }
        }

        /// <summary>
        /// NGUI sends OnClick when the button is pressed; the click sound plays only when something
        /// has subscribed to OnClicked.
        /// </summary>
        void OnClick()
        {
            if (OnClicked != null)
            {
                GameController.Instance.GameAudio.PlayUITopBarSound();
                OnClicked(Id);
            }
            
        }

        public void Activate()
        {
            if (ActiveButtonBackground != null)
            {
                ActiveButtonBackground.gameObject.SetActive(true);
            }
            _buttonLabel.color = ButtonLabelColorMarked;
        }

        public void Deactivate()
        {
            if (ActiveButtonBackground != null)
            {
                ActiveButtonBackground.gameObject.SetActive(false);
            }

            _buttonLabel.color = _buttonLabelColor;
        }
    }
}
