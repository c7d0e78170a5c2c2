// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): no platform to sign in to,
// so the local user is never authenticated; what is asked is printed as `signin ...`.
using UnityStandIn;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(System.Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated
            {
                get
                {
                    Output.Line("signin authenticated false");
                    return false;
                }
            }

            /// <summary>No platform answers: the sign-in fails at once.</summary>
            public void Authenticate(System.Action<bool> callback)
            {
                Output.Line("signin authenticate false");
                callback(false);
            }
        }

        static readonly LocalUser user = new LocalUser();

        public static SocialPlatforms.ILocalUser localUser
        {
            get { return user; }
        }

        public static void ShowLeaderboardUI()
        {
            Output.Line("signin leaderboard");
        }
    }
}
