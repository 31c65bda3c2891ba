using System;
using com.cyvonex.Shared.Types.UserProfile;

namespace com.cyvonex.Shared.Types.App
{
    /// <summary>
    /// A profile provider the player can sign in with
    /// </summary>
    [Serializable]
    public class AvailableProfileProviderInfo
    {
        public ProfileProviderType ProviderType { get; set; }
    }
}
