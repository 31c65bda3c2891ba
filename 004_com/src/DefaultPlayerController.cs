/*
 * Sets up a player character: it clears the Revived animator flag, pairs each child equipment slot
 * point with the session slot data that has the same SlotId, starts input, and then announces that
 * the avatar is loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Events;
using com.cyvonex.Shared.Events;

public class DefaultPlayerController : PlayerController
{	
	public DefaultPlayerController()
    {
    }

	protected override void DoInitialize(com.cyvonex.Shared.DTO.GamePlay.InGameCharacterDTO player)
    {
        this.Animator.SetBool("Revived", false);

        var points = GetComponentsInChildren<EquipmentSlot3DController>();
        var slotIds = new List<string>();
        foreach (var point in points)
            slotIds.Add(point.SlotId);

        // Only session slots whose SlotId matches a child point are kept. If two points share a
        // SlotId, FirstOrDefault returns only the first, so only that point is initialized.
        var slots = LobbyAPI.Instance.SessionData.EquipmentSlots.Where(x => slotIds.Contains(x.SlotId)).ToList();
        foreach (var slot in slots)
        {
            var point = points.FirstOrDefault(s => s.SlotId == slot.SlotId);
            if (point == null) continue;

            point.Initialize(slot);
        }
        
        InitializeInput();

        // The broadcast comes last, so handlers run after the slots and input are ready.
        EventManager.Broadcast(HookType.AvatarLoaded);
    }

}
