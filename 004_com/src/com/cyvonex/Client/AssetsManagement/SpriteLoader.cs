/*
 * Loads icon sprites from the Resources folder by building a path from data fields. Item icons
 * come from Items/Category/Type/IconName, for either an item DTO or an owned object, and provider
 * icons from ProfileProviders/ plus the provider enum name. Each method returns null when no
 * sprite exists at that path.
 */
using UnityEngine;
using System;
using com.cyvonex.Core.Entities;
using com.cyvonex.Shared.DTO;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.Types;

namespace com.cyvonex.Client.AssetsManagement
{
    public class SpriteLoader
    {

        public static Sprite LoadSpriteForObject(BasicItemDTO itemData)
        {
            Sprite returning = null;
            // For Category Weapon, Type Sword and IconName sword_01 the path is
            // "Items/Weapon/Sword/sword_01".
            string path = "Items/" + itemData.Category + "/" + itemData.Type + "/" + itemData.IconName;
            returning = Resources.Load<Sprite>(path);

            return returning;
        }

        public static Sprite LoadSpriteForObject(AbstractOwnedObject itemData)
        {
            Sprite returning = null;
            string path = "Items/" + itemData.Category + "/" + itemData.Type + "/" + itemData.IconName;
            returning = Resources.Load<Sprite>(path);

            return returning;
        }

        public static Sprite LoadSpriteForProfilePlatform(Shared.Types.UserProfile.ProfileProviderType provider)
        {
            Sprite returning = null;
            string path = "ProfileProviders/" + provider.ToString();
            returning = Resources.Load<Sprite>(path);

            return returning;
        }

    }
}
