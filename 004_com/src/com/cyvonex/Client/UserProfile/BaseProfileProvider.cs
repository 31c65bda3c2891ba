/*
 * Defines the sign-in flow shared by the providers: a subclass authenticates in DoSignIn, SignIn
 * saves the resulting login data to the client database, and SignOut calls DoSignOut and then
 * deletes the entry stored under the provider type name.
 */
using com.cyvonex.Client.Db;
using com.cyvonex.Client.Promises;
using com.cyvonex.Shared.Types.UserProfile;

namespace com.cyvonex.Client.UserProfile
{
    public abstract class BaseProfileProvider
    {

        public abstract ProfileProviderType ProviderType { get; }

        #region Promise methods

        protected abstract IPromise<UserProfileData> DoSignIn();

        #endregion

        protected abstract void DoSignOut();

        protected BaseProfileProvider()
        {

        }

        public IPromise<UserProfileData> SignIn()
        {
            // The login data is saved only after DoSignIn resolves.
            return DoSignIn().Then(usrData => ClientDatabaseProvider.DbInstance.SaveObject(usrData.LoginData));
        }

        public void SignOut()
        {
            DoSignOut();
            // Remove the cache so the user doesnt get automatically logged in
            ClientDatabaseProvider.DbInstance.DeleteObject<UserLoginMetaData>(ProviderType.ToString());
        }

        protected abstract bool IsConnected();
    }
}
