/*
 * Gives a guest login that needs no outside service: the user id is the device's unique identifier
 * and the name is always "Guest". The promise is resolved before it is returned.
 */
using com.cyvonex.Client.Db;
using com.cyvonex.Client.Promises;
using com.cyvonex.Shared.Types.UserProfile;
using UnityEngine;

namespace com.cyvonex.Client.UserProfile
{
    public class DefaultProfileProvider : BaseProfileProvider {


        public override Shared.Types.UserProfile.ProfileProviderType ProviderType
        {
            get { return Shared.Types.UserProfile.ProfileProviderType.Default; }
        }

        protected override void DoSignOut() {

        }
        
        protected override IPromise<UserProfileData> DoSignIn()
        {
            var promise = new Promise<UserProfileData>();
            
            var data = new UserProfileData
            {
                LoginData = new UserLoginMetaData
                {
                    ProviderType = ProviderType,
                    ProviderSpecificUserId = SystemInfo.deviceUniqueIdentifier,
                    ProviderSpecificName = "Guest",
                }
            };
            promise.Resolve(data);
            return promise;
        }
        
        protected override bool IsConnected()
        {
            // Connected means a login record stored under the provider type name exists;
            // BaseProfileProvider.SignIn writes that record and SignOut deletes it.
            return ClientDatabaseProvider.DbInstance.GetObject<UserLoginMetaData>(ProviderType.ToString()) != null;
        }
    }
}
