/*
 * Player setup for an avatar built by the required IMVUAvatarLoader: it resets Revived, starts
 * input and attaches the camera, and the loader handles equipment.
 */
using com.cyvonex.Client.Events;
using com.cyvonex.Shared.Events;
using IMVU;
using UnityEngine;

[RequireComponent(typeof(IMVUAvatarLoader))]
public class IMVUPlayerController : PlayerController
{
    private AssetInfo assetInfo;

    public IMVUPlayerController()
    {
    }

    protected override void DoInitialize(com.cyvonex.Shared.DTO.GamePlay.InGameCharacterDTO character)
    {
        Animator.SetBool("Revived", false);
        
        InitializeInput();
        
        AttachCameraToPlayer();
    }
}
