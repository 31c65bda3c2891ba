/*
 * Describes version compatibility for one application type: each listed app major version has a
 * deprecation flag and the lobby and play API major versions it pairs with.
 */
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.App;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.App {
    public class ApiCompatibilityInfo : IModelObject {
        /// <summary>
        /// Derived from App on every read, so it always follows the current App value.
        /// </summary>
        public string Identifier { get { return App.ToString(); } } 

        public List<AppVersionsList> Versions { get; set; }

        public ApplicationType App { get; set; }
    }

    [System.Serializable]
    public class ApiVersionsList {
        public string ApiMajorVersion;
        public bool IsDeprecated;
    }

    [System.Serializable]
    public class AppVersionsList {
        public string AppMajorVersion;
        public bool IsDeprecated;
        public string LobbyApiMajorVersion;
        public string PlayApiMajorVersion;

    }
}
