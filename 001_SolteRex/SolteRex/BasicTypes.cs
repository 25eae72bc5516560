/*
 * Lists how a straight move behaves on contact; Stop and NonStop are aliases of existing values.
 */
namespace SolteRex
{
	#region Enumerations

	public enum StraightMovingContactBehaviour
	{
		Normal,
		Penetrating,
		Staying,

		Stop = Staying,     // サーバーの StayingStraightMoving で止まる
		NonStop = Normal,
	}

	#endregion
}
