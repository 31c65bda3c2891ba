/*
 * Holds the settings for one application type, namely the profile providers it offers; Identifier
 * is the name of Id, recomputed on every read.
 */
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.App;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.App {
    public class ApplicationSettings : IModelObject {
        public string Identifier { get { return Id.ToString(); } }
        public ApplicationType Id { get; set; }
        public List<AvailableProfileProviderInfo> AvailableProfileProviders { get; set; }
    }
}
