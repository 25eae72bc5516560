/*
 * Builds skill IDs: a fresh GUID string for each instance, and a service ID that joins an instance
 * ID's value with the action ID's text, with no separator.
 */
using System;
using SolteRex;

namespace Galvezo.Battle.Skill
{
	public static class InstanceIDIssuer
	{
		public static SkillInstanceID Issue()
		{
			return new SkillInstanceID( Guid.NewGuid().ToString() );
		}

		public static SkillServiceInstanceID Issue(SkillInstanceID instanceID, SkillActionID actionID)
		{
			return new SkillServiceInstanceID(string.Format("{0}{1}", instanceID.Value, actionID));
		}
	}
}
