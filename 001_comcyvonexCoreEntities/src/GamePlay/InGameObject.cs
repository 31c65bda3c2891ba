/*
 * Gives every placed game object a position, a rotation, a definition and an instance id.
 * Initialize runs OnInitializeBegin before the id and definition are set, then assigns a new GUID
 * and the definition, and then runs OnInitializeEnd. Only the end hook can therefore rely on the
 * id and definition. Calling Initialize again replaces the id.
 */
using com.cyvonex.Shared.Utilities;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Core.Entities.Characters.Npc;
using System;
using com.cyvonex.Shared.Utilities.Stats;

namespace com.cyvonex.Core.Entities.GamePlay
{    
    [Serializable]
    public abstract class InGameObject
    {
        public string InstanceId { get; protected set; }
        public Vector3 Position;
        public Vector3 Rotation;

        protected AbstractWorldObject ObjectInGame;

        public void Initialize(AbstractWorldObject objectInGame)
        {            
            OnInitializeBegin(objectInGame);
            InstanceId = Guid.NewGuid().ToString();
            ObjectInGame = objectInGame;
            OnInitializeEnd(objectInGame);
        }

        protected virtual void OnInitializeBegin(AbstractWorldObject objectInGame) { }
        protected virtual void OnInitializeEnd(AbstractWorldObject objectInGame) {}
    }
    
    [Serializable]
    public abstract class InGameObjectInfo
    {        
        public Vector3 Position;
        public Vector3 Rotation;
    }
}
