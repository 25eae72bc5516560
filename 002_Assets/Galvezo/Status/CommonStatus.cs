/*
 * Holds one set of combat stats as plain fields; the + operator sums hp, ap, atk and def and keeps
 * every other field from the left operand.
 */
namespace Galvezo.Status
{
	public struct CommonStatus
	{
		public int hp;
		public int ap;
		public long atk;
		public long def;
		public int hpRecovery;
		public int auraRecovery;
		public float criticalRate;
		public float movingSpeed;
		
		public static CommonStatus operator +(CommonStatus a, CommonStatus b)
		{
			a.hp += b.hp;
			a.ap += b.ap;
			a.atk += b.atk;
			a.def += b.def;

			return a;
		}
	}
}
