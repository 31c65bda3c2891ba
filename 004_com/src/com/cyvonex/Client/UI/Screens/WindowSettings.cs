/*
 * Provides the settings screen's audio and graphics-quality controls. When shown, it restores the
 * music slider from PlayerPrefs. Start maps each Unity quality level name to its index, so the
 * popup-list callback can turn the chosen label into a level. The two slider callbacks store the
 * new volume in PlayerPrefs and pass it to the game's audio component.
 */
using UnityEngine;
using com.cyvonex.Shared.UI;
using System.Collections.Generic;
using com.cyvonex.Client;

namespace com.cyvonex.Client.UI.Screens
{
    public class WindowSettings : BaseWindow
    {
        #region  Properties
        public override WindowType WindowType
        {
            get { return WindowType.WindowSettings; }
        }
        public override bool? ShowTopMenuBar
        {
            get { return true; }
        }
        #endregion

        #region  Public members
        public UISlider MusicVolume;
        public UISlider SoundVolume;
        /// <summary>
        /// Filled in Start with one entry per name in QualitySettings.names, keyed by name and
        /// valued by level index. Because Add is used, a repeated name would throw.
        /// </summary>
        public Dictionary<string,int> _qualityMap = new Dictionary<string,int>();
        #endregion

        #region  Controller
        public override void OnShowBegin()
        {
            base.OnShowBegin();
            // With no stored value the slider keeps its current value.
            if (PlayerPrefs.HasKey("MusicVolume"))
            {
                MusicVolume.value = PlayerPrefs.GetFloat("MusicVolume", 0.5f);
            }
        }

        protected override void Start()
        {
            base.Start();

            var qualities = QualitySettings.names;
            // The array index is the level number that SetQualityLevel expects. For example, names
            // {"Low","High"} give Low→0 and High→1.
            for(int i=0;i< qualities.Length;i++)
            {
                _qualityMap.Add(qualities[i], i);
            }
        }

        public void OnPopupListChange()
        {
            // UIPopupList.current is the list raising this callback. A label missing from the map
            // changes nothing.
            if(_qualityMap.ContainsKey(UIPopupList.current.value))
            {
                QualitySettings.SetQualityLevel(_qualityMap[UIPopupList.current.value]);
            }
        }
        #endregion

        #region  Events
        // Audio event click the top menu bar
        public void ClickSound()
        {
            GameController.Instance.GameAudio.PlayUITopBarSound();
        }

        public void OnMusicVolumeChange()
        {
            // The value is saved before it is applied, so it persists even though only the audio
            // call affects what is heard now.
            PlayerPrefs.SetFloat("MusicVolume", MusicVolume.value);
            GameController.Instance.GameAudio.SetMusicVolume(MusicVolume.value);
        }

        public void OnSoundVolumeChange()
        {
            PlayerPrefs.SetFloat("SoundVolume", SoundVolume.value);
            GameController.Instance.GameAudio.SetSoundVolume(SoundVolume.value);
        }
        #endregion
    }
}
