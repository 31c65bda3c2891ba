/*
 * Converts a neutral character config to a NeutralCharacter entity and back, copying only Id,
 * Name, Description and ModelPrefab; it adds no fields of its own to CharacterConfig.
 */
using com.cyvonex.Core.Entities.Characters.Npc;
using com.cyvonex.Shared.DbManagement;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class NeutralConfig : CharacterConfig
    {
        
        public override IModelObject ToModel()
        {
            NeutralCharacter character = new NeutralCharacter
            {
                Id = Id,
                Name = Name,
                Description = Description,
                ModelPrefab = ModelPrefab
            };
            return character;
        }

        public override IDbObject FromModel(IModelObject model)
        {
            // Needs a NeutralCharacter; another model type leaves this null and the reads below
            // throw.
            var character = model as NeutralCharacter;
            return new NeutralConfig
            {
                Id = character.Id,
                Name = character.Name,
                Description = character.Description,
                ModelPrefab = character.ModelPrefab
            };
        }
    }
}
