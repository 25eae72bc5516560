namespace SolteRex
{
	#region Enumerations

	public enum StraightMovingContactBehaviour
	{
		Normal,
		Penetrating,
		Staying,
	}

	#endregion
}
