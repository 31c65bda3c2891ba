using System.Collections.Generic;
using com.cyvonex.Shared.Types.App;

namespace com.cyvonex.Shared.DTO.App
{
    /// <summary>
    /// Contains specific settings for an application
    /// </summary>
    public class ApplicationSettingsDTO
    {
        /// <summary>
        /// The id of the application doc
        /// </summary>
        public ApplicationType Id { get; set; }

        /// <summary>
        /// The custom profile providers the user will see like Twitter etc..
        /// </summary>
        public List<AvailableProfileProviderInfo> AvailableProfileProviders { get; set; }
    }
}
