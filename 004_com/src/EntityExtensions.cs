/*
 * Provides extension methods that map runtime player and item instances to their static
 * definitions, and derive upgrade, cost and attribute data from those definitions. Instances are
 * turned into definitions by id, either through ItemServer or through the shared definitions
 * database. Level and cost lookups build on each other: a cost lookup calls an upgrade-info
 * lookup, which calls a definition lookup, and a null at any step comes back as null. For an
 * in-game player, RecalculateAttributes rebuilds the Attributes dictionary from zero. It then adds
 * the modifiers from the character's current level, from equipped items and from known skills.
 */
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Core.Entities.GamePlay;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Server;
using com.cyvonex.Server.Core.Db;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Upgrades;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Utilities.Stats;


public static class EntityExtensions
{
#region inventory slot
    public static AbstractItem GetCurrentItemDefinitionData(this InventorySlot slot)
    {
        // Looks the item up by the slot's current item id; the as cast turns any result that is
        // not an AbstractItem into null instead of throwing.
        return ItemServer.Instance.GetItem(slot.CurrentItemId) as AbstractItem;
    }

    #endregion
#region items

    public static AbstractItem GetDefinitionData(this ItemInstance itm)
    {
        // Item and loot lookups go through ItemServer, not the definitions database used by the
        // other lookups in this class.
        return ItemServer.Instance.GetItem(itm.ItemId) as AbstractItem;
    }

    public static AbstractItem GetDefinitionData(this LootItem itm)
    {
        return ItemServer.Instance.GetItem(itm.ItemId) as AbstractItem;
    }
    #endregion

    #region player ability
	/// <summary>
    /// Get the ability definition for the given ability instance of the player.
    /// </summary>
    /// <param name="abl"></param>
    /// <returns></returns>
    public static Ability GetDefinitionData(this PlayerAbilityInstance abl)
    {
        // Ability definitions are keyed by the AbilityType enum member's name, so the stored key
        // must match that ToString text exactly.
        return ServerDatabaseProvider.DefinitionsDb.GetObject<Ability>(abl.AbilityType.ToString());
    }

    /// <summary>
    /// Gets the first level upgrade info for the ability, e.g. initial value without having leveled up yet.
    /// </summary>
    /// <param name="abl"></param>
    /// <returns></returns>
    public static AbilityUpgradeInfo GetFirstLevelUpgradeInfo(this PlayerAbilityInstance abl)
    {
        Ability abl_def = abl.GetDefinitionData();
        // With no upgrade table, callers get null instead of an exception from the LINQ call.
        if (abl_def.UpgradeData == null) return null;
        // The entry with TargetLevel 0 holds the base values; if several entries share a level,
        // FirstOrDefault takes the earliest in list order.
        return abl_def.UpgradeData.FirstOrDefault(info => info.TargetLevel == 0);
    }

    /// <summary>
    /// Gets the current level upgrade info for the ability, e.g. the current status.
    /// </summary>
    /// <param name="abl"></param>
    /// <returns></returns>
    public static AbilityUpgradeInfo GetCurrentLevelUpgradeInfo(this PlayerAbilityInstance abl)
    {
        Ability abl_def = abl.GetDefinitionData();
        if (abl_def.UpgradeData == null) return null;
        // Picks the entry whose TargetLevel equals CurrentLevel, e.g. CurrentLevel 2 selects the
        // TargetLevel 2 entry, or null if none exists.
        return abl_def.UpgradeData.FirstOrDefault(info => info.TargetLevel == abl.CurrentLevel);
    }

    /// <summary>
    /// Gets the cost infos of the first level upgrade info.
    /// </summary>
    /// <param name="abl"></param>
    /// <returns></returns>
    public static List<CostInfo> GetFirstLevelCostInfos(this PlayerAbilityInstance abl)
    {
        AbilityUpgradeInfo upgradeInfo = abl.GetFirstLevelUpgradeInfo();
        // A missing upgrade table and a missing level-0 entry both reach this point as null and
        // are passed on unchanged.
        if (upgradeInfo == null) return null;
        return upgradeInfo.CostDetails;
    }

    /// <summary>
    /// Returns the firstlevel cost info for the given currency type.
    /// </summary>
    /// <param name="abl"></param>
    /// <param name="currency"></param>
    /// <returns></returns>
    public static CostInfo GetFirstLevelCostInfo(this PlayerAbilityInstance abl, Currency currency)
    {
        List<CostInfo> costInfo = abl.GetFirstLevelCostInfos();
        if (costInfo == null) return null;
        // Null also comes back when the cost list has no entry for the requested currency.
        return costInfo.FirstOrDefault(x => x.Currency == currency);
    }

    /// <summary>
    /// Returns the cost infos of the current level upgrade info.
    /// </summary>
    /// <param name="abl"></param>
    /// <returns></returns>
    public static List<CostInfo> GetCurrentLevelCostInfos(this PlayerAbilityInstance abl)
    {
        AbilityUpgradeInfo upgradeInfo = abl.GetCurrentLevelUpgradeInfo();
        if (upgradeInfo == null) return null;
        return upgradeInfo.CostDetails;
    }

    /// <summary>
    /// Gets the ability upgrade info of the ability for the next level. If this returns null,
    /// the ability is already at max level.
    /// </summary>
    /// <param name="abl"></param>
    /// <returns></returns>
    public static AbilityUpgradeInfo GetNextLevelUpgradeInfo(this PlayerAbilityInstance abl)
    {
        Ability abl_def = abl.GetDefinitionData();
        if (abl_def.UpgradeData == null) return null;
        // Null here comes not only from max level but also from a missing upgrade table. For
        // example, CurrentLevel 3 searches for TargetLevel 4, and finds nothing when the highest
        // entry is 3.
        return abl_def.UpgradeData.FirstOrDefault(info => info.TargetLevel == abl.CurrentLevel + 1);
    }

    /// <summary>
    /// Returns the cost infos for the next level, if there is one.
    /// </summary>
    /// <param name="abl"></param>
    /// <returns></returns>
    public static List<CostInfo> GetNextLevelCostInfos(this PlayerAbilityInstance abl)
    {
        AbilityUpgradeInfo upgradeInfo = abl.GetNextLevelUpgradeInfo();
        if (upgradeInfo == null) return null;
        return upgradeInfo.CostDetails;
    }

    /// <summary>
    /// Returns the next level cost info for the given currency type.
    /// </summary>
    /// <param name="abl"></param>
    /// <param name="currency"></param>
    /// <returns></returns>
    public static CostInfo GetNextLevelCostInfo(this PlayerAbilityInstance abl, Currency currency)
    {
        List<CostInfo> costInfo = abl.GetNextLevelCostInfos();
        if (costInfo == null) return null;
        // Takes the first cost entry with the matching currency; null if the next level exists but
        // does not charge in that currency.
        return costInfo.FirstOrDefault(x => x.Currency == currency);
    }
#endregion

#region ability_slot
    public static AbilitySlot GetDefinitionData(this PlayerAbilitySlotInstance slot)
    {
        // Loads the owning character's definition by PlayerCharacterId, then matches the ability
        // slot by its Id; null when no slot has that id.
        return ServerDatabaseProvider.DefinitionsDb.GetObject<PlayerCharacter>(slot.PlayerCharacterId).AbilitySlots
            .FirstOrDefault(x => x.Id == slot.SlotId);
	}
#endregion
#region equipment slot

    public static EquipmentSlot GetDefinitionData(this PlayerEquipmentSlotInstance slot)
    {
        // Equipment slots are matched on SlotId, whereas ability slots are matched on Id.
        return
            ServerDatabaseProvider.DefinitionsDb.GetObject<PlayerCharacter>(slot.PlayerCharacterId).EquipmentSlots
                .FirstOrDefault
                    (x => x.SlotId == slot.SlotId);
    }

    public static int FreeCapacity(this PlayerEquipmentSlotInstance slot)
    {
        EquipmentSlot slot_def = slot.GetDefinitionData();

        // Remaining room is the definition's MaxCapacity minus the instance's OccupiedCapacity,
        // e.g. max 5 and occupied 3 gives 2.
        return slot_def.MaxCapacity - slot.OccupiedCapacity;
    }

    public static CollectableItem GetCurrentItemDefinitionData(this PlayerEquipmentSlotInstance slot)
    {
        // A null or empty item id marks an empty slot and returns null without querying the
        // database.
        if (!string.IsNullOrEmpty(slot.CurrentItemId))
        {
            // Unlike the inventory-slot lookup, this reads the definitions database and asks for a
            // CollectableItem.
            return ServerDatabaseProvider.DefinitionsDb.GetObject<CollectableItem>(slot.CurrentItemId);
        }
        return null;
    }

    #endregion

    #region player character instance
    public static PlayerCharacter GetDefinitionData(this PlayerInstance player)
    {
        return ServerDatabaseProvider.DefinitionsDb.GetObject<PlayerCharacter>(player.CharacterId);
    }

    public static AttributeValueModifier GetCurrentLevelingModifier(this PlayerInstance player, AttributeType attrType)
    {
        PlayerCharacter data = player.GetDefinitionData();
        return
            data.Leveling[player.ExperienceLevel].Modifiers.FirstOrDefault(x => x.Name == attrType);
    }

    public static Skill GetDefinitionData(this PlayerSkillInstance skill)
    {
        // Skill definitions are keyed by the SkillType enum member's name.
        return ServerDatabaseProvider.DefinitionsDb.GetObject<Skill>(skill.SkillType.ToString());
    }

    public static SkillUpgradeInfo GetCurrentLevelUpgradeInfo(this PlayerSkillInstance skill)
    {
        Skill skill_def = skill.GetDefinitionData();
        if (skill_def.UpgradeData == null) return null;
        // Selects the upgrade entry for the skill's current level; null when the skill has no
        // upgrade table or no entry at that level.
        return skill_def.UpgradeData.FirstOrDefault(info => info.TargetLevel == skill.CurrentLevel);
    }

    /// <summary>
    /// Returns the cost infos for a skill for the current level it is at.
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public static List<CostInfo> GetCurrentLevelCostInfos(this PlayerSkillInstance skill)
    {
        SkillUpgradeInfo upgradeInfo = skill.GetCurrentLevelUpgradeInfo();
        if (upgradeInfo == null) return null;
        return upgradeInfo.CostDetails;
    }

    public static SkillUpgradeInfo GetNextLevelUpgradeInfo(this PlayerSkillInstance skill)
    {
        Skill skill_def = skill.GetDefinitionData();
        if (skill_def.UpgradeData == null) return null;
        // Looks one level ahead, e.g. CurrentLevel 1 selects TargetLevel 2; null means no such
        // entry or no upgrade table.
        return skill_def.UpgradeData.FirstOrDefault(info => info.TargetLevel == skill.CurrentLevel + 1);
    }

    /// <summary>
    /// Returns the cost infos for a skill for the next level that it would reach once leveled up.
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public static List<CostInfo> GetNextLevelCostInfos(this PlayerSkillInstance skill)
    {
        SkillUpgradeInfo upgradeInfo = skill.GetNextLevelUpgradeInfo();
        if (upgradeInfo == null) return null;
        return upgradeInfo.CostDetails;
    }

    /// <summary>
    /// Returns the next level cost info for the given currency type.
    /// </summary>
    /// <param name="skill"></param>
    /// <param name="currency"></param>
    /// <returns></returns>
    public static CostInfo GetNextLevelCostInfo(this PlayerSkillInstance skill, Currency currency)
    {
        List<CostInfo> costInfo = skill.GetNextLevelCostInfos();
        if (costInfo == null) return null;
        return costInfo.FirstOrDefault(x => x.Currency == currency);
    }
    #endregion

    #region player progress

    public static com.cyvonex.Core.Entities.Levels.Level GetDefinitionData(this PlayerLevelInstance level)
    {
        return ServerDatabaseProvider.DefinitionsDb.GetObject<com.cyvonex.Core.Entities.Levels.Level>(level.LevelId);
    }

    #endregion

    #region tutorial instance
    public static com.cyvonex.Core.Entities.Tutorials.Tutorial GetDefinitionData(this PlayerTutorialInstance tut)
    {
        return ServerDatabaseProvider.DefinitionsDb.GetObject<com.cyvonex.Core.Entities.Tutorials.Tutorial>(tut.TutorialId);
    }

    public static com.cyvonex.Core.Entities.Tutorials.TutorialStep GetDefinitionData(this PlayerTutorialStepInstance tutStep)
    {
        // Loads the whole tutorial definition, then returns the step whose Id equals StepId, or
        // null if no step matches.
        return ServerDatabaseProvider.DefinitionsDb.GetObject<com.cyvonex.Core.Entities.Tutorials.Tutorial>(tutStep.TutorialId).Steps.FirstOrDefault(x=> x.Id == tutStep.StepId);
    }
    #endregion

    #region in game player

    public static List<PlayerUpgradeInfo> GetAllUpgradeData(this InGamePlayer player)
    {
        PlayerCharacter data = player.Character.GetDefinitionData();
        // Returns the Leveling list object held by the character definition; its entries are
        // indexed by experience level.
        return data.Leveling;
    }

    public static PlayerUpgradeInfo GetCurrentLevelUpgradeInfo(this InGamePlayer player)
    {
        PlayerCharacter data = player.Character.GetDefinitionData();
        // Index equals the character's ExperienceLevel, with the same layout that
        // LoadCharacterAttributes reads.
        return data.Leveling[player.Character.ExperienceLevel];
    }

    public static PlayerUpgradeInfo GetNextLevelUpgradeInfo(this InGamePlayer player)
    {
        PlayerCharacter data = player.Character.GetDefinitionData();
        // The last index means no further level, e.g. with 5 entries, level 4 returns null while
        // level 2 returns Leveling[3].
        if (data.Leveling.Count - 1 == player.Character.ExperienceLevel)
        {
            return null;
        }

        return data.Leveling[player.Character.ExperienceLevel + 1];
    }

    public static Dictionary<string, float> GetAttributes(this InGamePlayer player)
    {
        // Attributes are built lazily on first access; afterwards the cached dictionary is
        // returned until RecalculateAttributes is called again.
        if (player.Attributes == null)
        {
            player.RecalculateAttributes();
        }

        return player.Attributes;
    }

    public static void RecalculateAttributes(this InGamePlayer player)
    {
        // Order matters: InitAttributes replaces the dictionary with zeroed keys, and each loader
        // after it adds into those values, so skipping it would leave earlier totals in place.
        player.InitAttributes();
        player.LoadCharacterAttributes();
        player.LoadEquipmentAttributes();
        player.LoadSkillAttributes();
    }

    public static void InitAttributes(this InGamePlayer player)
    {
        player.Attributes = new Dictionary<string, float>();
        // One entry per AttributeType member, keyed by its name and starting at 0, so the loaders
        // always find a key to add into.
        var attr = System.Enum.GetValues(typeof (AttributeType));
        foreach (var i in attr)
        {
            player.Attributes.Add(((AttributeType) i).ToString(), 0f);
        }
    }

    public static void LoadCharacterAttributes(this InGamePlayer player)
    {
        PlayerCharacter data = player.Character.GetDefinitionData();
        // A character with no leveling table contributes no level modifiers.
        if (data.Leveling == null) return;
        // Uses the leveling entry at the character's current experience level as the source of
        // base attribute modifiers.
        AttributeManager.AddAttributes(player.Attributes, data.Leveling[player.Character.ExperienceLevel].Modifiers);
    }

    public static void LoadEquipmentAttributes(this InGamePlayer player)
    {
        // Only slots whose definition's ItemType is one of these six contribute modifiers.
        List<ItemType> slotTypesToLookFor = new List<ItemType>()
        {
            ItemType.Potion,
            ItemType.Helmet,
            ItemType.Armor,
            ItemType.Bracers,
            ItemType.Boots,
            ItemType.Weapon
        };
        // The filter runs a definitions lookup for each slot and drops slots whose item id is null
        // or empty.
        IEnumerable<PlayerEquipmentSlotInstance> slots = player.Character.EquipmentSlots.Where(x =>
            slotTypesToLookFor.Contains(x.GetDefinitionData().ItemType)
            && !string.IsNullOrEmpty(x.CurrentItemId));
        if (slots == null) return;

        ItemInstance currItem = null;
        CollectableItem currItemData = null;
        foreach (PlayerEquipmentSlotInstance slot in slots)
        {
            // Only the first item instance in each qualifying slot is counted.
            currItem = slot.ItemInstances[0];
            currItemData = currItem.GetDefinitionData() as CollectableItem;
            // The item's modifiers come from the ItemLevels entry at the instance's CurrentLevel,
            // so level 0 reads the first entry.
            AttributeManager.AddAttributes(player.Attributes,
                currItemData.ItemLevels[currItem.CurrentLevel].Modifiers);
        }
    }

    public static void LoadSkillAttributes(this InGamePlayer player)
    {
        if (player.Character.SkillsKnown == null) return;
        foreach (PlayerSkillInstance skillInstance in player.Character.SkillsKnown)
        {
            var info = skillInstance.GetCurrentLevelUpgradeInfo();
            // Skills with no upgrade entry for their current level add nothing.
            if (info == null) continue;
            var modifiers = info.Modifiers;
            // Empty or missing modifier lists are skipped before reaching AttributeManager.
            if (modifiers == null || modifiers.Count <= 0) continue;
            AttributeManager.AddAttributes(player.Attributes, modifiers);
        }
    }
    #endregion
}
