/*
 * One reward entry of the checkpoint, level-results and surprise windows: the item's icon, its name
 * (coloured by rarity for loot) and the amount obtained.
 */
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.DTO.Shop;
using com.cyvonex.Shared.Types.Items;
using UnityEngine;

namespace com.cyvonex.Client.UI.Screens
{
    public class RewardItemController : MonoBehaviour
    {
        public UI2DSprite Icon;
        public UILabel NameLabel;
        public UILabel AmountLabel;

        public void Initialize(InGameLootItemDTO reward)
        {
            Show(reward, reward.AmountToCollect);
            if (NameLabel != null)
            {
                NameLabel.color = RarityColor(reward.Rarity);
            }
        }

        public void Initialize(SurpriseItemDTO reward)
        {
            Show(reward, reward.ObtainedAmount);
        }

        private void Show(BasicItemDTO item, int amount)
        {
            if (Icon != null)
            {
                Icon.sprite2D = SpriteLoader.LoadSpriteForObject(item);
            }
            if (NameLabel != null)
            {
                NameLabel.text = item.Name;
            }
            if (AmountLabel != null)
            {
                // Items that are not counted (a weapon, an armor) are obtained once.
                AmountLabel.text = "x" + (amount > 0 ? amount : 1);
            }
        }

        private static Color RarityColor(ItemRarity rarity)
        {
            switch (rarity)
            {
                case ItemRarity.Rare:
                    return Color.Lerp(Color.yellow, Color.red, 0.5f);
                case ItemRarity.Epic:
                    return Color.Lerp(Color.magenta, Color.yellow, 0.25f);
                default:
                    return Color.Lerp(Color.cyan, Color.blue, 0.2f);
            }
        }
    }
}
