/*
 * Pause popup. It stops game time while focused and restores time scale 1 when unfocused. The
 * volume sliders write their values to PlayerPrefs and to the game audio. The quality list selects
 * a level through a name-to-index map built in Start. Back to map saves play data and returns to
 * the map whether or not the save succeeds.
 */
namespace com.cyvonex.Client.UI.Screens
{
    using System.Collections.Generic;
    using com.cyvonex.Client.Components;
    using com.cyvonex.Client.ServerAPI;
    using UnityEngine;

    public class WindowPause : BasePopupWindow
    {
        public UISlider MusicVolume;
        public UISlider SoundVolume;

        /// <summary>
        /// Keys are the entries of QualitySettings.names and values their indices, which is the
        /// form SetQualityLevel expects.
        /// </summary>
        public Dictionary<string, int> _qualityMap = new Dictionary<string, int>();

        public WindowPause()
        {
        }

        public override Shared.UI.WindowType WindowType
        {
            get
            {
                return Shared.UI.WindowType.WindowPause;
            }
        }

        public override void OnShowBegin()
        {
            base.OnShowBegin();
            // The music slider is restored only when a saved value exists; otherwise it keeps its
            // current value.
            if (PlayerPrefs.HasKey("MusicVolume"))
            {
                this.MusicVolume.value = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
            }
        }

        protected override void Start()
        {
            base.Start();
            var qualityNames = QualitySettings.names;
            for (int i = 0; i < qualityNames.Length; i++)
            {
                this._qualityMap.Add(qualityNames[i], i);
            }
        }

        public void OnPopupListChange()
        {
            GameController.Instance.GameAudio.PlayUITopBarSound();
            // A list value that is not a known quality name is ignored.
            if (this._qualityMap.ContainsKey(UIPopupList.current.value))
            {
                QualitySettings.SetQualityLevel(this._qualityMap[UIPopupList.current.value]);
            }
        }

        public void OnLanguageChange()
        {
            var name = UIPopupList.current.value;
        }

        public void OnMusicVolumeChange()
        {
            PlayerPrefs.SetFloat("MusicVolume", MusicVolume.value);
            GameController.Instance.GameAudio.SetMusicVolume(MusicVolume.value);
        }

        public void OnSoundVolumeChange()
        {
            PlayerPrefs.SetFloat("SoundVolume", SoundVolume.value);
            GameController.Instance.GameAudio.SetSoundVolume(SoundVolume.value);
        }

        public override void OnFocused()
        {
            base.OnFocused();
            // A time scale of 0 freezes time-scaled updates while the pause is focused; unfocusing
            // always sets it back to 1.
            Time.timeScale = 0;
        }

        public override void OnUnfocused()
        {
            base.OnUnfocused();
            Time.timeScale = 1;
        }

        public void BackToMap()
        {
            GameController.Instance.GameAudio.PlayUITopBarSound();
            GameController.Instance.UIMask.Show("Saving data...");
            // Both outcomes return to the map and hide the mask; a failed save also shows an
            // error.
            BaseGameMode.Instance.SavePlayData(false).Then((Shared.RequestResults.GamePlay.TryPlayDataSaveResult result) =>
            {
                GameController.Instance.BackToMap();
                GameController.Instance.UIMask.Hide();
            }).Catch(ex =>
            {
                UIStatus.Show(UIStatusType.Error, "Saving data failed. Sorry for inconvenience.");
                GameController.Instance.BackToMap();
                GameController.Instance.UIMask.Hide();
            });
        }

        public override void Hide()
        {
            base.Hide();
            GameController.Instance.GameAudio.PlayUITopBarSound();
        }
    }
}
