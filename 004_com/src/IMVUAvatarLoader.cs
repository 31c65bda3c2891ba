/*
 * Loads the signed-in user's avatar through a chain of promises: Imvu.Connect, then the user, then
 * the avatar asset at a single Lod0 level with the worn items. If the user has a thumbnail, it is
 * loaded and rounded for the HUD. Once the asset is ready, a weapon placeholder is hung on the
 * right-hand bone, linked to the PlayerController and the session's EQ1 slot, and AvatarLoaded is
 * broadcast. A failure is logged by the error callback on the last step.
 */
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Client.Utilities.Imaging;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Events;
using com.cyvonex.Shared.Events;
using IMVU;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
// ReSharper disable InconsistentNaming

public class IMVUAvatarLoader : LocalAssetLoader
{
    private void Start()
    {
        Imvu.Connect(true)
            .Then(connectionModel => connectionModel.GetUser())
            .Then(userModel =>
            {
                var userInfo = userModel.info;

                // The thumbnail load runs on its own. Its promise is not returned, so the avatar
                // load does not wait for it.
                if (userInfo.thumbnailUrl != null)
                    SetUserPic(userInfo.thumbnailUrl);

                return Load(
                    userModel,
                    new LoadOptions(
                        lodLevels: new List<LodSetting>
                        {
                                new LodSetting(
                                    lodLevel: LodLevel.Lod0,
                                    maxDistance: 100,
                                    materialType: null,
                                    useTargetQuery: null,
                                    keepSubsetBitMask: null),
                        },
                        wearing: true));
            })
            .Then(assetInfo =>
            {
                GameController.Instance.InventoryCamera.renderingPath = RenderingPath.UsePlayerSettings;
                GameController.Instance.WorldMapCamera.renderingPath = RenderingPath.UsePlayerSettings;

                // Requires at least one skeleton, and its first skeleton must have a bone named
                // rtHand.
                var boneToParentTo = assetInfo.skeletons[0].GetBone("rtHand");

                var weaponPlaceholderGameObject = new GameObject();
                var weaponPlaceholderComponent = weaponPlaceholderGameObject.gameObject.AddComponent<EquipmentSlot3DController>();
                weaponPlaceholderGameObject.name = "WeaponPlaceholder";
                weaponPlaceholderGameObject.transform.parent = boneToParentTo.transform;
                // The offset and rotation are local to the hand bone, so the placeholder follows
                // the hand as it animates.
                weaponPlaceholderGameObject.transform.localPosition = new Vector3(-0.10f, 0.00f, -0.05f);
                weaponPlaceholderGameObject.transform.localRotation = Quaternion.Euler(new Vector3(-90f, -30f, 0f));

                // Requires a PlayerController on the same GameObject.
                GetComponent<PlayerController>().WeaponPlaceholderPoint = weaponPlaceholderGameObject.transform;
                if (weaponPlaceholderComponent != null)
                {
                    // First() throws if the session has no slot with SlotId EQ1. SlotId is set
                    // before Initialize, so the component carries the matching id.
                    var slots = LobbyAPI.Instance.SessionData.EquipmentSlots.Where(x => x.SlotId == "EQ1").ToList();
                    weaponPlaceholderComponent.SlotId = "EQ1";
                    weaponPlaceholderComponent.Initialize(slots.First());
                }

                EventManager.Broadcast(HookType.AvatarLoaded);
            }, err => {
                Debug.LogError(err);
            });
    }

    private void SetUserPic(Uri url)
    {
        TextureLoader.Load(url).Then(tex =>
        {
            // The sizes are copied to floats so the halves keep fractions. For a 128x96 texture,
            // the call below gets 48, 64 and 48: half the shorter side, then half of each
            // dimension.
            float width = tex.width;
            float height = tex.height;
            var side = Math.Min(width, height);
            
            var thumbnail = TextureManager.MakeRounded(side / 2, width / 2, height / 2, tex);
            thumbnail.name = "IMVURoundedThumb";
            WindowInGame.Instance.Hud.AvatarThumbnail.mainTexture = thumbnail;
        });
    }
}
