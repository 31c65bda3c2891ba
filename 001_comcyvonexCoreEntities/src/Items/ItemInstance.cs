/*
 * Records one owned copy of an item: its own id, the id of the item definition and its current
 * level.
 */
using com.cyvonex.Shared.DbManagement;

namespace com.cyvonex.Core.Entities.Items
{
    public class ItemInstance : IModelObject
    {
        public string Identifier { get { return Id; } }
        public string Id { get; set; }	
        public int CurrentLevel { get; set; }
        public string ItemId { get; set; }
    }
}
