/*
 * Adds a prefab name to owned objects and requires each item subclass to report how many upgrade
 * levels it has.
 */
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.PaymentGateways;

namespace com.cyvonex.Core.Entities.Items
{
    public abstract class AbstractItem : AbstractOwnedObject
    {
        public string PrefabName { get; set; }
        public abstract int GetLevelsCount();
    }    
}
