/*
 * Signs in through Unity's Social API for Apple Game Center and turns the authenticated local
 * user's id and name into UserProfileData. The promise is returned at once and settled from the
 * Authenticate callback: resolved on success, rejected with an exception otherwise.
 */
using com.cyvonex.Client.Db;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace com.cyvonex.Client.UserProfile
{
    public class AppleGameCenterProfileProvider : BaseProfileProvider
    {

        public override Shared.Types.UserProfile.ProfileProviderType ProviderType
        {
            get { return Shared.Types.UserProfile.ProfileProviderType.AppleGameCenter; }
        }

        protected override Promises.IPromise<UserProfileData> DoSignIn()
        {

            var promise = new Promises.Promise<UserProfileData>();

            Social.localUser.Authenticate(success =>
            {
                if (success)
                {

                    //get info about the user
                    var data = new UserProfileData
                    {
                        LoginData = new UserLoginMetaData
                        {
                            ProviderType = ProviderType,
                            ProviderSpecificUserId = Social.localUser.id,
                            ProviderSpecificName = Social.localUser.userName
                        }
                    };
                    promise.Resolve(data);
                }
                else
                {
                    promise.Reject(new System.Exception("Authentication with AppleGameCenter failed."));
                }

            });

            return promise;
        }

        /// <summary>
        /// Nothing is signed out with Game Center here; BaseProfileProvider.SignOut still deletes
        /// the stored login.
        /// </summary>
        protected override void DoSignOut()
        {

        }

        protected override bool IsConnected()
        {
            // Connection state comes from Unity's authenticated flag, not from the stored login.
            return Social.localUser.authenticated;
        }
    }
}
