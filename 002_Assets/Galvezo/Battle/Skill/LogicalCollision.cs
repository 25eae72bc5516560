/*
 * A component that stores a friend-or-foe identification on a game object for other code to set
 * and read.
 */
using UnityEngine;
using SolteRex;

namespace Galvezo.Battle.Skill
{
	public class LogicalCollision : MonoBehaviour
	{
		public IdentificationFriendOrFoe Identification
		{
			get;
			set;
		}
	}
}
