/*
 * Holds the login reply payload: account, token and chat objects, a mission-achieved flag with a
 * count, the player's Location (lobby and stage flags with connection data) and tutorial progress.
 * It is a plain carrier with no equality members or logic.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class LoginResponseData
    {
        public LoginResponseData()
        {
        }


        /// <summary>
        /// Reference-typed members such as this stay null if the reply omits them, so readers
        /// should check them before use.
        /// </summary>
        [SerializeInfo("Account", false)]
        public Account Account
        {
            get;
            set;
        }

        [SerializeInfo("Token", false)]
        public Token Token
        {
            get;
            set;
        }

        [SerializeInfo("Chat", false)]
        public Chat Chat
        {
            get;
            set;
        }

        [SerializeInfo("MissionAchieved", false)]
        public bool MissionAchieved
        {
            get;
            set;
        }

        [SerializeInfo("AchievedMissionCount", false)]
        public int AchievedMissionCount
        {
            get;
            set;
        }

        [SerializeInfo("Location", false)]
        public Location Location
        {
            get;
            set;
        }


        [SerializeInfo("TutorialProgress", false)]
        public TutorialProgress TutorialProgress
        {
            get;
            set;
        }
    }


}
