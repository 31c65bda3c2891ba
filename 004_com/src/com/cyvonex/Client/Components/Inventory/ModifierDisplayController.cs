using UnityEngine;

namespace com.cyvonex.Client.Components.Inventory
{
    public class ModifierDisplayController : MonoBehaviour
    {
        public UILabel ModName, ModValue, ModValueNextLvl;

        /// <summary>
        /// Initializes UI.
        /// </summary>
        /// <param name="modName">Modifier name.</param>
        /// <param name="modValue">Modifier numeric value.</param>
        public void Initialize(string modName, float modValue)
        {
            ModName.text = modName;


            if (modValue >= 0)
            {
                ModValue.text = modValue.ToString();
            }
            else
            {
                ModValue.text = "-" + Mathf.Abs(modValue);
            }
        }

        /// <summary>
        /// Initializes UI.
        /// </summary>
        /// <param name="modName">Modifier name.</param>
        /// <param name="modValue">Modifier numeric value.</param>
        /// <param name="modValueNextLvl">Numeric value to next level up.</param>
        public void Initialize(string modName, float modValue, float modValueNextLvl)
        {
            ModName.text = modName;

            if (modValue >= 0)
            {
                ModValue.text = modValue.ToString();
            }
            else
            {
                ModValue.text = "-" + Mathf.Abs(modValue);
            }

            var difference = modValueNextLvl - modValue;
            if (difference >= 0)
            {
                ModValueNextLvl.text = "(" + "+" + difference.ToString("F1") + ")";
            }
            else
            {
                ModValueNextLvl.text = "(" + difference.ToString("F1") + ")";
            }
            ModValueNextLvl.gameObject.SetActive(true);
        }

        /// <summary>
        /// Initializes UI.
        /// </summary>
        /// <param name="modName">Modifier name.</param>
        /// <param name="modValue">Modifier value.</param>
        public void Initialize(string modName, string modValue)
        {
            ModName.text = modName;
            ModValue.text = modValue;
        }
    }
}
