/*
 * Pairs an API type with its version lists. The IModelObject Identifier is the name of the enum
 * member, produced by ToString.
 */
using com.cyvonex.Core.Entities.App;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.App;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities
{
    public class ApiInfo : IModelObject
    {
        public string Identifier { get { return Api.ToString(); } }
        public ApiType Api { get; set; }
        public List<ApiVersionsList> Versions { get; set; }
    }
}
