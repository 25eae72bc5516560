/*
 * Internal contract where one Indicate call receives every input for an indication, including a
 * ColorType and countdown flag, and the parameterless Finish ends it.
 */
namespace Galvezo.Battle.Skill.PredictiveIndication
{
    internal interface IIndicatorImpl
    {
        void Indicate(SkillPredictiveSetting setting, UnityEngine.Transform parent, UnityEngine.Vector3 position, float angle, bool countdown, Galvezo.Effect.TargetingArea.ColorType colorType);
        void Finish();
    }
}
