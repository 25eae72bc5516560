/*
 * Immutable snapshot of one character taking part in a skill: its controller, state, status,
 * friend-or-foe identification, whether it is the local player's own character, and a position and
 * facing angle. The chained constructors take the position and angle from the controller's Mover
 * when the caller leaves them out.
 */
using Galvezo.Character;
using Galvezo.Character.Status;
using SolteRex;
using UnityEngine;

namespace Galvezo.Battle.Skill
{
    public class SkillCharacter
    {
        /// <summary>
        /// Angle defaults to the Mover's Y euler angle at this moment, read once; if the Mover
        /// turns later, the stored Angle does not change.
        /// </summary>
        public SkillCharacter(IController controller, CharacterState state, CharacterStatus status, IdentificationFriendOrFoe identification, bool isMySelf)
            : this(controller, state, status, identification, isMySelf, controller.Mover.transform.eulerAngles.y)
        {
        }

        /// <summary>
        /// Position defaults to the Mover's world position at construction, so it is a fixed copy.
        /// WazaStarter.Launch reads this copy for Target, Special and Released triggers instead of
        /// the live Mover position.
        /// </summary>
        public SkillCharacter(IController controller, CharacterState state, CharacterStatus status, IdentificationFriendOrFoe identification, bool isMySelf, float angle)
            : this(controller, state, status, identification, isMySelf, controller.Mover.transform.position, angle)
        {
        }

        public SkillCharacter(IController controller, CharacterState state, CharacterStatus status, IdentificationFriendOrFoe identification, bool isMySelf, Vector3 position, float angle)
        {
            Controller = controller;
            State = state;
            Status = status;
            Identification = identification;
            IsMySelf = isMySelf;
            Position = position;
            Angle = angle;
        }

        public bool IsMySelf
        {
            get;
            private set;
        }

        public IController Controller
        {
            get;
            private set;
        }

        public CharacterState State
        {
            get;
            private set;
        }

        public CharacterStatus Status
        {
            get;
            private set;
        }

        public IdentificationFriendOrFoe Identification
        {
            get;
            private set;
        }

        public Vector3 Position
        {
            get;
            private set;
        }

        public float Angle
        {
            get;
            private set;
        }
    }
}
