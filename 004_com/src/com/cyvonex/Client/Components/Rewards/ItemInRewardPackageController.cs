/*
 * Shows one reward item: its icon from the sprite loader and an amount label based on the item's
 * category.
 */
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.DTO.Rewards;
using UnityEngine;

namespace com.cyvonex.Client.Components.Rewards
{
    public class ItemInRewardPackageController : MonoBehaviour
    {
        public UI2DSprite ItemIcon;
        public UILabel AmountLabel;

        public void Initialize(RewardItemDTO rwdItem)
        {
            ItemIcon.sprite2D = SpriteLoader.LoadSpriteForObject(rwdItem);
            // Collectable and surprise items read x1, and currency reads its amount (Amount 50
            // gives "x50"). Any other category leaves the label text unchanged.
            if (rwdItem.Category == ItemCategory.Collectable || rwdItem.Category == ItemCategory.Surprise)
            {
                AmountLabel.text = "x1";
            }
            else if (rwdItem.Category == ItemCategory.Currency)
            {
                AmountLabel.text = "x" + ((CurrencyRewardItemDTO)rwdItem).Amount;
            }
        }
    }
}
