/*
 * Holds a sign-in result: the provider type, the provider's own user id and name, and an optional
 * avatar object.
 */
using com.cyvonex.Client.UserProfile;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.UserProfile;
using UnityEngine;

public class UserLoginMetaData : IModelObject
{

    public ProfileProviderType ProviderType { get; set; }

    public string ProviderSpecificUserId { get; set; }

    public string ProviderSpecificName { get; set; }

    /// <summary>
    /// Gives the same string that BaseProfileProvider.SignOut and
    /// DefaultProfileProvider.IsConnected use to delete or look up a stored login.
    /// </summary>
    public string Identifier
    {
        get { return ProviderType.ToString(); }
    }
}

public class UserProfileData
{

    public UserLoginMetaData LoginData { get; set; }

    public GameObject Avatar { get; set; }
}
