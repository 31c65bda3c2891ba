/*
 * Signs in to Google Play Games through Unity's Social API after making PlayGamesPlatform its
 * active implementation, then maps the local user's id and name to UserProfileData. The promise is
 * returned at once and settled from the Authenticate callback: resolved on success, rejected with
 * an exception otherwise. Sign-out goes to PlayGamesPlatform.Instance, and connection state reads
 * Social.localUser.authenticated.
 */
using com.cyvonex.Client.Db;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace com.cyvonex.Client.UserProfile
{
    public class GooglePlayGamesProfileProvider : BaseProfileProvider
    {
        public GooglePlayGamesProfileProvider()
        { }

        public override Shared.Types.UserProfile.ProfileProviderType ProviderType
        {
            get { return Shared.Types.UserProfile.ProfileProviderType.GooglePlayGames; }
        }

        protected override Promises.IPromise<UserProfileData> DoSignIn()
        {
            var promise = new Promises.Promise<UserProfileData>();
            // Runs on every sign-in and before Authenticate, so that Social.localUser is backed by
            // Play Games when authentication starts.
            InitPlatform();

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
                        promise.Reject(new System.Exception("Authentication with GooglePlayGames failed."));
                    }

            });

            return promise;
        }

        protected override void DoSignOut()
        {
            PlayGamesPlatform.Instance.SignOut();
        }

        protected override bool IsConnected()
        {
            return Social.localUser.authenticated;
        }

        private void InitPlatform()
        {

            // Builds a configuration with default settings and no extra options.
            var config = new PlayGamesClientConfiguration.Builder()
                                .Build();

            PlayGamesPlatform.InitializeInstance(config);
            
            // Plugin debug logging is switched on at each initialization.
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
        }
    }
}
