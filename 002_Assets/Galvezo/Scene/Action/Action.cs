/*
 * Groups the controller, state, status and friend-or-foe identification of one action-scene
 * character. The setters are private, so the four values are fixed when the object is built. Null
 * is a shared placeholder whose three references are null and whose identification is 0.
 */
using Galvezo.Scene.Action.Input;
using Galvezo.Character;
using Galvezo.Character.Status;
using SolteRex;

namespace Galvezo.Scene.Action
{
    public class ActionCharacter
    {
        public ActionCharacter(IController controller, CharacterState state, CharacterStatus status, IdentificationFriendOrFoe iff)
        {
            Controller = controller;
            State = state;
            Status = status;
            Identification = iff;
        }

        public IController Controller { get; private set; }

        public CharacterState State { get; private set; }

        public CharacterStatus Status { get; private set; }

        public IdentificationFriendOrFoe Identification { get; private set; }

        public static readonly ActionCharacter Null = new ActionCharacter(null, null, null, 0);
    }
}
