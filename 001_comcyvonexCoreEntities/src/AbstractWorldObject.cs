/*
 * Base class for named game definitions. Identifier, which IModelObject requires, returns Id, so
 * the two always match.
 */
using com.cyvonex.Shared.DbManagement;

namespace com.cyvonex.Core.Entities
{
    public abstract class AbstractWorldObject : IModelObject
    {        
        public string Identifier { get { return Id; } }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
