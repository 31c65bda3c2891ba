/*
 * Turns the UIEventTrigger children of this object into a radio group. On Awake it records each
 * button's starting sprite name as its active sprite and hooks each click to the selection method
 * with that button's index. It then selects the default. The chosen button gets its recorded
 * sprite and a yellow label, while the others get their name plus "_BW" and a white label.
 */
using com.cyvonex.Client.AssetsManagement;
using UnityEngine;

namespace  com.cyvonex.Client.Components
{
    public class RadioButtonsController: MonoBehaviour
    {
        public int DefaultSelectionIndex;

        private UIEventTrigger[] _buttons;

        private string[] _activeSpriteNames;

        /// <summary>
        /// True until the first selection finishes, so the default selection made during Awake
        /// plays no top-bar sound.
        /// </summary>
        private bool _isSelectedFirstTime;
        /// <summary>
        /// Collects the buttons and applies the default selection
        /// </summary>
        void Awake()
        {
            _isSelectedFirstTime = true;
            _buttons = GetComponentsInChildren<UIEventTrigger>();
            DefaultButton();
        }

        public void SelectButton(int buttonIndex)
        {

            _buttons[buttonIndex].GetComponent<UISprite>().spriteName = _activeSpriteNames[buttonIndex];

            _buttons[buttonIndex].GetComponentInChildren<UILabel>().color = Color.yellow;
            if (!_isSelectedFirstTime)
            {
                GameController.Instance.GameAudio.PlayUITopBarSound();
            }
   
            for (var i = 0; i < _buttons.Length; i++)
            {
                if (i != buttonIndex)
                {
                    _buttons[i].GetComponentInChildren<UISprite>().spriteName = _activeSpriteNames[i] + "_BW";

                    _buttons[i].GetComponentInChildren<UILabel>().color = Color.white;
                }
            }
            _isSelectedFirstTime = false;
        }

        private void OnButtonClick(int buttonIndex)
        {
            SelectButton(buttonIndex);
        }

        public void DefaultButton()
        {
            if (_buttons != null)
            {
                _activeSpriteNames = new string[_buttons.Length];





                for (var i = 0; i < _buttons.Length; i++)
                {
                    var onClickEvent = new EventDelegate(this, "OnButtonClick");
                    // The index is stored in the delegate's first parameter, so the third button's
                    // click calls OnButtonClick(2).
                    onClickEvent.parameters[0].value = i;
                    EventDelegate.Add(_buttons[i].onClick, onClickEvent);

                    // Sprite names are recorded before any selection runs, since SelectButton
                    // overwrites them with the "_BW" variants.
                    _activeSpriteNames[i] = _buttons[i].GetComponent<UISprite>().spriteName;
                }

                //calling it to set the default selection
                if (DefaultSelectionIndex < _buttons.Length)
                {
                    OnButtonClick(DefaultSelectionIndex);
                }
            }
        }

    }
}
