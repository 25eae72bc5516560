/*
 * Keeps one set of attack, skill, rolling and move presenters bound to a single player's
 * controller, and rebuilds all four whenever a player is assigned through Initilized. LaunchWaza
 * turns a skill slot index into a skill type and passes it to the skill presenter. Until
 * Initilized has run, every presenter is null, so LaunchWaza does nothing and focus or pause
 * events skip the movement reset. When the app loses focus or pauses, movement is reset. When it
 * regains focus or resumes, the shared gesture state in ActionInputManager is reset instead.
 */
using UnityEngine;
using SolteRex;
using Galvezo.Utility.Input;
using Galvezo.UI;
using Galvezo.Scene.Action.Input;
using Galvezo.Viewer.Character;
using Galvezo.Models;
using Galvezo.Viewer;

namespace Galvezo.Viewer
{
    public class InputPresenter : MonoBehaviour
	{
        public AttackPresenter Attack { get; private set; }
        public WazaPresenter Waza { get; private set; }
        public RollingPresenter Rolling { get; private set; }
        public MovePresenter Move { get; private set; }

        /// <summary>
        /// Slots 0 to 4 map in order to Q, R, F, T and Y, so index 2 gives F. Any other index keeps
        /// Unknown, and that value is still passed to the skill presenter.
        /// </summary>
        public void LaunchWaza(int index)
        {
            var skillId = PlayerSkillType.Unknown;
            switch (index)
            {
                case 0:
                    skillId = PlayerSkillType.Q;
                    break;
                case 1:
                    skillId = PlayerSkillType.R;
                    break;
                case 2:
                    skillId = PlayerSkillType.F;
                    break;
                case 3:
                    skillId = PlayerSkillType.T;
                    break;
                case 4:
                    skillId = PlayerSkillType.Y;
                    break;
            }

            Waza?.Invoke(0, skillId);
        }

		/// <summary>
		/// Each block disposes the previous presenter before creating its replacement, so calling
		/// this again for another player releases the presenters built for the earlier controller.
		/// Attack and Move are both switched out of auto mode after they are created.
		/// </summary>
		public void Initilized(ViewerCharacter player)
        {
            // Wazaの再設定
            {
                Waza?.Dispose();
                Waza = null;
                Waza = new WazaPresenter(player.Controller);
            }

			// Attackの再設定
			{
                Attack?.Dispose();
				Attack = null;
				Attack = new AttackPresenter(player.Controller);
                Attack.ChangeAutoMode(false);
			}

            // Rollingの再設定
            {
                Rolling?.Dispose();
                Rolling = null;
                Rolling = new RollingPresenter(player.Controller);
            }

            // Moveの再設定
            {
                Move?.Dispose();
                Move = null;
                // Move is the only presenter that also takes the shared gesture input and the
                // player's default speed.
                var gesture = ActionInputManager.Instance.Gesture;
                Move = new MovePresenter(gesture, player.Controller, player.DefaultSpeed);
                Move.ChangeAutoMode(false);
            }
        }

        /// <summary>
        /// Losing focus clears the movement state. Regaining focus clears the gesture state, so
        /// input that was held when focus left does not carry over.
        /// </summary>
        void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                ActionInputManager.Instance.ResetGestureState();
            }
            else
            {
                if (Move == null)
                {
                    return;
                }
                Move.Reset();
            }
        }

        /// <summary>
        /// The same handling as focus with the flag inverted: pausing means going away, so movement
        /// is reset, and resuming resets gestures.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                if (Move == null)
                {
                    return;
                }
                Move.Reset();
            }
            else
            {
                ActionInputManager.Instance.ResetGestureState();
            }
        }
    }
}
