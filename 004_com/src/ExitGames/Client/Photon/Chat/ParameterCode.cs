/*
 * Byte keys for the parameters of Photon Chat operations; each value must match what the chat
 * server expects for that parameter.
 */
using System;

namespace ExitGames.Client.Photon.Chat
{
    public class ParameterCode
    {
        public const byte ApplicationId = 224;
        public const byte Secret = 221;
        /// <summary>(220) Version of your application</summary>
        public const byte AppVersion = 220;

        public const byte ClientAuthenticationType = 217;
        public const byte ClientAuthenticationParams = 216;
        public const byte ClientAuthenticationData = 214;
        /// <summary>
        /// Each code is unique among these constants.
        /// </summary>
        public const byte Region = 210;
        public const byte Address = 230;
        public const byte UserId = 225;

    }
}
