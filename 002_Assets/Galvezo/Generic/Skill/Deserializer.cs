/*
 * Turns one skill record of text into a SkillSetting graph. The text is parsed into the private
 * Serializable structs below, and Deserialize copies the first parsed record into setting objects.
 * The record is flat: actions, attack types, hit shapes and per-phase direction items sit in
 * separate lists linked only by string ids. GetActions, GetAttackType and GetHitShape resolve
 * those ids by linear search, and GetDirection gathers every item whose directionId matches. Each
 * of the three timeline phases (anticipation, main timeline, follow-through) gets one direction,
 * and CalcDiretionStartTime shifts item start times so they count from the start of the whole
 * skill. The warning about never-assigned fields is silenced because only deserialization fills
 * the structs.
 */
#pragma warning disable 0649

using System.Linq;
using SolteRex;

namespace Galvezo.Generic.Skill
{
    /// <summary>
    /// Holds no state, so one instance, such as the one each SettingHolder creates, can deserialize
    /// any number of records in turn.
    /// </summary>
    internal class SkillDeserializer : IDeserializer<SkillSetting>
    {
        public SkillDeserializer() : base()
        {

        }

        /// <summary>
        /// Builds a complete SkillSetting from one text record. The nested helpers resolve id
        /// references, so any broken reference makes the whole call throw rather than return a
        /// partial setting.
        /// </summary>
        public SkillSetting Deserialize(string text)
        {
            // Only the first parsed record is used; any further records in the same text are
            // ignored.
            var source = JsonHelper.FromJson<Skill>(text)[0];

            // limitTimes lists the phase lengths in the order anticipation, timeline,
            // follow-through, the same order GetDirections uses and the same lengths
            // CalcDiretionStartTime adds up as offsets.
            return new SkillSetting
            {
                ID = new SkillID(source.skill.id),
                CooldownTime = source.skill.cooldownTime,
                CooldownTimeMaximal = source.skill.cooldownTimeMaximal,
                CutSceneName = source.skill.cutSceneName,
                Timeline = new SkillTimelineSetting
                {
                    ID = new SkillTimelineID(source.skillTimeline.id),
                    Aura = source.skillTimeline.aura,
                    AuraMaximal = source.skillTimeline.auraMaximal,
                    Cancellation = source.skillTimeline.cancellation,
                    CancellationTime = source.skillTimeline.cancellationTime,
                    OperationLimitTime = source.skillTimeline.operationLimitTime,
                    limitTimes = new float[]
                    {
                        source.skillTimeline.anticipationLimitTime,
                        source.skillTimeline.timelineLimitTime,
                        source.skillTimeline.followThroughLimitTime
                    },
                    Actions = GetActions(source),
                    Directions = GetDirections(source)
                },
                IsStandAloneSkill = source.skill.isStandAloneSkill
            };
        }

        /// <summary>
        /// Output order follows actionIds, not the order of skillActions. An id listed twice yields
        /// two identical settings, and skillActions entries that are not listed are dropped.
        /// </summary>
        private SkillActionSetting[] GetActions(Skill master)
        {
            return master.skillTimeline.actionIds.Select(
                id =>
                {
                    // First throws InvalidOperationException when actionIds names an id with no
                    // matching skillAction.
                    var target = master.skillActions.First(x => x.id == id);
                    // Of each enchant only its id is carried over; its probability and
                    // invokableSkillLevel are not copied.
                    return new SkillActionSetting
                    {
                        ID = new SkillActionID(target.id),
                        Angle = target.angle,
                        Category = Deserializer.ToSkillCategory(target.category),
                        Target = Deserializer.ToSkillTarget(target.target),
                        EnchantIds = target.enchants.Select(enchant => new EnchantID(enchant.id)).ToArray(),
                        StartTime = target.startTime,
                        DurationTime = target.durationTime,
                        HitShapeTracking = target.hitShapeTracking,
                        OffsetX = target.offsetX,
                        OffsetZ = target.offsetZ,
                        HitEffectID = target.hitEffectId,
                        AttackType = GetAttackType(master, target.attackTypeId)
                    };
                }
            ).ToArray();
        }

        /// <summary>
        /// Searches the attack-type lists in a fixed order: ballistic, placement, simple, tackle,
        /// side-step, global. If the same id appears in several lists, the earliest list in that
        /// order wins. Ballistic and placement ids produce their own subclasses; the other four
        /// share SkillAttackTypeSetting and differ only in the category passed to its constructor.
        /// </summary>
        private SkillAttackTypeSetting GetAttackType(Skill master, string id)
        {
            var attackTypes = master.skillAttackTypes;
            // Any followed by First scans the list twice; the Any check is what lets an unmatched
            // id fall through to the next list instead of throwing.
            if (attackTypes.ballisticAttackTypes.Any(x => x.id == id))
            {
                var target = attackTypes.ballisticAttackTypes.First(x => x.id == id);
                return new BallisticAttackType
                {
                    ID = target.id,
                    ConditionAttainmentSkillId = new SkillID(target.conditionAttainmentSkillId),
                    ConditionFailureSkillId = new SkillID(target.conditionFailureSkillId),
                    HitShape = GetHitShape(master.skillHitShapes, target.hitShapeId),
                    BallisticMovingDuration = target.ballisticMovingDuration,
                    BallisticEffectID = target.ballisticEffectId,
                    Length = target.length,
                    OffsetY = target.offsetY
                };
            }
            if (attackTypes.placementAttackTypes.Any(x => x.id == id))
            {
                var target = attackTypes.placementAttackTypes.First(x => x.id == id);
                return new PlacementAttackType
                {
                    ID = target.id,
                    ConditionAttainmentSkillId = new SkillID(target.conditionAttainmentSkillId),
                    ConditionFailureSkillId = new SkillID(target.conditionFailureSkillId),
                    HitShape = GetHitShape(master.skillHitShapes, target.hitShapeId),
                    EffectID = target.effectId
                };
            }

            // These defaults are what the method returns with when the id matches no list at all:
            // category Simple and a default SimpleAttack whose string fields are null.
            var category = SkillAttackType.Simple;
            var simple = new SimpleAttack();
            if (master.skillAttackTypes.simpleAttackTypes.Any(x => x.id == id))
            {
                // Repeats the default category so each branch states its own category.
                category = SkillAttackType.Simple;
                simple = attackTypes.simpleAttackTypes.First(x => x.id == id);
            }
            else if (master.skillAttackTypes.tackleAttackTypes.Any(x => x.id == id))
            {
                category = SkillAttackType.Tackle;
                simple = attackTypes.tackleAttackTypes.First(x => x.id == id);
            }
            else if (master.skillAttackTypes.sideStepAttackTypes.Any(x => x.id == id))
            {
                category = SkillAttackType.SideStep;
                simple = attackTypes.sideStepAttackTypes.First(x => x.id == id);
            }
            else if (master.skillAttackTypes.globalAttackTypes.Any(x => x.id == id))
            {
                category = SkillAttackType.Global;
                simple = attackTypes.globalAttackTypes.First(x => x.id == id);
            }
            // The category decides the kind of attack, while the fields below come from whichever
            // SimpleAttack entry matched.
            return new SkillAttackTypeSetting(category)
            {
                ID = simple.id,
                ConditionAttainmentSkillId = new SkillID(simple.conditionAttainmentSkillId),
                ConditionFailureSkillId = new SkillID(simple.conditionFailureSkillId),
                HitShape = GetHitShape(master.skillHitShapes, simple.hitShapeId)
            };
        }

        /// <summary>
        /// Always returns exactly three directions, one per phase, in the same order as limitTimes.
        /// A phase whose direction id matches no item still gets a direction, with empty item
        /// arrays.
        /// </summary>
        private SkillDirectionSetting[] GetDirections(Skill master)
        {
            return new []
            {
                GetDirection(master, master.skillTimeline.anticipationDirectionId, SkillTimelineType.Anticipation),
                GetDirection(master, master.skillTimeline.directionId, SkillTimelineType.Timeline),
                GetDirection(master, master.skillTimeline.followThroughDirectionId, SkillTimelineType.FollowThrough)
            };
        }

        /// <summary>
        /// Turns a start time relative to its phase into one relative to the start of the skill by
        /// adding the lengths of the earlier phases. Example: with anticipationLimitTime 0.5 and
        /// timelineLimitTime 1.2, a startTime of 0.3 stays 0.3 for Anticipation, becomes 0.8 for
        /// Timeline and 2.0 for FollowThrough.
        /// </summary>
        private float CalcDiretionStartTime(Skill master , float startTime, SkillTimelineType type )
        {
            switch ( type )
            {
                // Any type value not named below is treated like Anticipation and returns the
                // start time unshifted.
                default:
                    case SkillTimelineType.Anticipation:
                {
                    return startTime;
                }
                case SkillTimelineType.Timeline:
                {
                    return startTime + master.skillTimeline.anticipationLimitTime;
                }
                case SkillTimelineType.FollowThrough:
                {
                    return startTime + master.skillTimeline.anticipationLimitTime + master.skillTimeline.timelineLimitTime;
                }
            }
        }

        /// <summary>
        /// Filters each item list by directionId and keeps the source order; lists with no match
        /// give empty arrays. If two phases share a direction id, the same items appear in both
        /// directions, each shifted by its own phase offset. Motion names are lowercased here, so
        /// whatever reads MotionName sees only lowercase names.
        /// </summary>
        private SkillDirectionSetting GetDirection(Skill master, string id, SkillTimelineType type)
        {
            return new SkillDirectionSetting
            {
                ID = new SkillDirectionID(id),
                Motions = master
                    .skillMotions.Where(x => x.directionId == id)
                    .Select(motion => new SkillMotionSetting
                    {
                        StartTime    = CalcDiretionStartTime(master,motion.startTime,type),
                        DurationTime = motion.playTime,
                        MotionName   = motion.motionName.ToLower(),
                        PlaySpeed    = motion.playSpeed,
                        TransitionTime = motion.transitionTime,
                        ShiftStartTime = motion.shiftStartTime
                    })
                    .ToArray(),
                Effects = master
                    .skillEffects.Where(x => x.directionId == id)
                    .Select(effect => new SkillEffectSetting
                    {
                        StartTime = CalcDiretionStartTime(master,effect.startTime,type),
                        DurationTime = effect.durationTime,
                        LaunchEffectID = effect.launchEffectId,
                        OffsetX = effect.offsetX,
                        OffsetY = effect.offsetY,
                        OffsetZ = effect.offsetZ,
                        Tracking = Deserializer.ToSkillEffectTracking(effect.tracking),
                        KeepAfterLogoutOrDown = effect.keepAfterLogoutOrDown,
                        KeepAfterSkillDerivation = effect.keepAfterSkillDerivation,
                        AllArea = effect.allArea
                    })
                    .ToArray(),
                StraightMovings = master
                    .skillStraightMovings.Where(x => x.directionId == id)
                    .Select(straight => new SkillStraightMovingSetting
                    {
                        StartTime = CalcDiretionStartTime(master,straight.startTime,type),
                        DurationTime = straight.durationTime,
                        Angle = straight.angle,
                        CorrectingAngle = straight.correctingAngle,
                        ContactBehaviour = Deserializer.ToStraightMovingContactBehaviour(straight.contactBehaviour),
                        Distance = straight.distance,
                        IsAllyPenetration = straight.isAllyPenetration
                    })
                    .ToArray(),
                CurveMovings = master
                    .skillCurveMovings.Where(x => x.directionId == id)
                    .Select(curve => new SkillCurveMovingSetting
                    {
                        StartTime = CalcDiretionStartTime(master,curve.startTime,type),
                        DurationTime = curve.durationTime,
                        Distance = curve.distance,
                        CentralAngle = curve.centralAngle,
                        CorrectingAngle = curve.correctingAngle,
                        IsThrough = curve.isThrough
                    })
                    .ToArray(),
                Predictive = master
                    .skillPredictives.Where(x => x.directionId == id)
                    .Select(predictive => new SkillPredictiveSetting
                    {
                        StartTime = CalcDiretionStartTime(master,predictive.startTime,type),
                        DurationTime = predictive.durationTime,
                        OffsetX = predictive.offsetX,
                        OffsetZ = predictive.offsetZ,
                        Angle = predictive.angle,
                        ScrollSpeed = predictive.scrollSpeed,
                        Tracking = predictive.tracking,
                        UseFlash = predictive.useFlash,
                        HitShape = GetHitShape(master.skillHitShapes, predictive.predictiveShapeId)
                    })
                    .ToArray(),
                Cameras = master
                    .skillCameras.Where(x => x.directionId == id)
                    .Select(camera => new SkillCameraSetting
                    {
                        StartTime = CalcDiretionStartTime(master,camera.startTime,type),
                        DurationTime = camera.durationTime,
                        CountX = camera.countX,
                        CountY = camera.countY,
                        StrengthX = camera.strengthX,
                        StrengthY = camera.strengthY,
                        IsOtherShake = camera.isOtherShake
                    })
                    .ToArray(),
                RotationControls = master
                    .skillRotationControls.Where(x => x.directionId == id)
                    .Select(rotation => new SkillRotationControlSetting
                    {
                        StartTime = CalcDiretionStartTime(master,rotation.startTime,type),
                        DurationTime = rotation.durationTime,
                        RotationAngle = rotation.rotationAngle
                    })
                    .ToArray()
            };
        }

        /// <summary>
        /// Circles are checked first, so an id present in both lists resolves to a circle. Every
        /// other id is looked up among the rectangles. Called both for attack hit shapes and for
        /// predictive shapes.
        /// </summary>
        private SkillHitShapeSetting GetHitShape(HitShapes master, string id)
        {
            if (master.circleHitShapes.Any(x => x.id == id))
            {
                var target = master.circleHitShapes.First(x => x.id == id);
                return new SkillCircleSetting
                {
                    ID = target.id,
                    HalfAngle = target.halfAngle,
                    Radius = target.radius
                };
            }
            else
                {
                // First throws InvalidOperationException when the id is in neither list.
                var target = master.rectangleHitShapes.First(x => x.id == id);
                return new SkillRectangleSetting
                {
                    ID = target.id,
                    HalfLength = target.halfLength,
                    HalfWidth = target.halfWidth
                };
            }
        }

        /// <summary>
        /// Root shape of one parsed record. Items in the lists are joined to each other by string
        /// ids rather than by nesting.
        /// </summary>
        [System.Serializable]
        private struct Skill
        {
            /// <summary>
            /// Skill-level values: cooldowns, cut scene name and the stand-alone flag.
            /// </summary>
            public Master    skill;
            public Timeline  skillTimeline;
            /// <summary>
            /// Pool of actions; only those named in skillTimeline.actionIds are used, in that
            /// order.
            /// </summary>
            public SkillAction[] skillActions;
            public AttackTypes   skillAttackTypes;
            /// <summary>
            /// The lists from here to skillRotationControls are flat pools of direction items, each
            /// assigned to a phase by its directionId.
            /// </summary>
            public Motion[]  skillMotions;
            public Effect[]  skillEffects;
            public StraightMoving[] skillStraightMovings;
            public CurveMoving[]    skillCurveMovings;
            public Predictive[]     skillPredictives;
            public Camera[]         skillCameras;
            public Rotation[]       skillRotationControls;
            /// <summary>
            /// Shared pool of shapes for both attack types and predictives.
            /// </summary>
            public HitShapes        skillHitShapes;
        }

        /// <summary>
        /// Skill-level block of the record. launchStyleId is parsed but not copied into
        /// SkillSetting.
        /// </summary>
        [System.Serializable]
        private struct Master
        {
            public string id;
            public float cooldownTime;
            public float cooldownTimeMaximal;
            public string cutSceneName;
            public string launchStyleId;
            public bool isStandAloneSkill;
        }

        /// <summary>
        /// Describes the three phases as pairs of a direction id and a phase length, plus the
        /// action list and aura and cancellation values.
        /// </summary>
        [System.Serializable]
        private struct Timeline
        {
            public string id;

            public string directionId;
            /// <summary>
            /// Length of the main phase; added to follow-through start times.
            /// </summary>
            public float timelineLimitTime;

            public string anticipationDirectionId;
            /// <summary>
            /// Length of the first phase; added to start times in both later phases.
            /// </summary>
            public float anticipationLimitTime;

            public string followThroughDirectionId;
            public float followThroughLimitTime;

            public int aura;
            public int auraMaximal;

            public bool cancellation;
            public float cancellationTime;
            public float operationLimitTime;

            /// <summary>
            /// Ordered ids into skillActions; duplicates are kept.
            /// </summary>
            public string[] actionIds;
        }

        /// <summary>
        /// One action entry, resolved from Timeline.actionIds by id.
        /// </summary>
        [System.Serializable]
        private struct SkillAction
        {
            public string id;
            public float startTime;
            public float durationTime;
            /// <summary>
            /// category and target are strings converted to enums by the Deserializer helpers.
            /// </summary>
            public string category;
            public string target;
            public float offsetX;
            public float offsetZ;
            public float angle;
            public bool  hitShapeTracking;
            /// <summary>
            /// Resolved by GetAttackType across all six attack-type lists.
            /// </summary>
            public string attackTypeId;
            public string hitEffectId;
            /// <summary>
            /// Only the id of each enchant is read when building settings.
            /// </summary>
            public Enchant[] enchants;
        }

        [System.Serializable]
        private struct Enchant
        {
            public string id;
            public float probability;
            public int invokableSkillLevel;
        }

        /// <summary>
        /// The four lists of SimpleAttack share one shape; which list an entry sits in is what sets
        /// its SkillAttackType category.
        /// </summary>
        [System.Serializable]
        private struct AttackTypes
        {
            public SimpleAttack[]    simpleAttackTypes;
            public SimpleAttack[]    tackleAttackTypes;
            public SimpleAttack[]    sideStepAttackTypes;
            public SimpleAttack[]    globalAttackTypes;
            public BallisticAttack[] ballisticAttackTypes;
            public PlacementAttack[] placementAttackTypes;
        }

        /// <summary>
        /// Shape shared by simple, tackle, side-step and global attacks.
        /// </summary>
        [System.Serializable]
        private struct SimpleAttack
        {
            public string id;
            public string hitShapeId;
            /// <summary>
            /// Parsed but not copied into any setting.
            /// </summary>
            public string derivativeCondition;
            public string conditionAttainmentSkillId;
            public string conditionFailureSkillId;
        }

        /// <summary>
        /// Attack that adds travel length, vertical offset, moving duration and an effect to the
        /// common fields.
        /// </summary>
        [System.Serializable]
        private struct BallisticAttack
        {
            public string id;
            public string hitShapeId;
            public string derivativeCondition;
            public string conditionAttainmentSkillId;
            public string conditionFailureSkillId;
            public float offsetY;
            public float length;
            public float ballisticMovingDuration;
            public string ballisticEffectId;
        }

        /// <summary>
        /// Attack that adds only an effect id to the common fields.
        /// </summary>
        [System.Serializable]
        private struct PlacementAttack
        {
            public string id;
            public string hitShapeId;
            public string derivativeCondition;
            public string conditionAttainmentSkillId;
            public string conditionFailureSkillId;
            public string effectId;
        }


        /// <summary>
        /// Animation cue of one phase; playTime becomes the setting's DurationTime.
        /// </summary>
        [System.Serializable]
        private struct Motion
        {
            /// <summary>
            /// Phase the item belongs to; compared with the three direction ids of Timeline.
            /// </summary>
            public string directionId;
            /// <summary>
            /// Relative to the start of its own phase; CalcDiretionStartTime adds the earlier phase
            /// lengths.
            /// </summary>
            public float startTime;
            public float playTime;
            public string motionName;
            public float playSpeed;
            public float transitionTime;
            public float shiftStartTime;
        }

        /// <summary>
        /// Effect cue of one phase. tracking is a string converted to an enum when building the
        /// setting.
        /// </summary>
        [System.Serializable]
        private struct Effect
        {
            public string directionId;
            public float startTime;
            public float durationTime;
            public string launchEffectId;
            public float offsetX;
            public float offsetY;
            public float offsetZ;
            public string tracking;
            public bool keepAfterLogoutOrDown;
            public bool keepAfterSkillDerivation;
            public bool allArea;
        }

        /// <summary>
        /// Straight move of one phase. contactBehaviour is a string converted to an enum.
        /// </summary>
        [System.Serializable]
        private struct StraightMoving
        {
            public string directionId;
            public float startTime;
            public float durationTime;
            public float distance;
            public float angle;
            public float correctingAngle;
            public string contactBehaviour;
            public bool isAllyPenetration;
        }

        /// <summary>
        /// Curved move of one phase.
        /// </summary>
        [System.Serializable]
        private struct CurveMoving
        {
            public string directionId;
            public float startTime;
            public float durationTime;
            public float distance;
            public float centralAngle;
            public float correctingAngle;
            public bool isThrough;
        }

        /// <summary>
        /// Predictive cue of one phase.
        /// </summary>
        [System.Serializable]
        private struct Predictive
        {
            public string directionId;
            public float startTime;
            public float durationTime;
            /// <summary>
            /// Looked up with GetHitShape in the same pool as attack hit shapes.
            /// </summary>
            public string predictiveShapeId;
            public float offsetX;
            public float offsetZ;
            public float scrollSpeed;
            public float angle;
            public bool useFlash;
            public bool tracking;
        }

        /// <summary>
        /// Shake cue of one phase, with separate X and Y strength and count.
        /// </summary>
        [System.Serializable]
        private struct Camera
        {
            public string directionId;
            public float startTime;
            public float durationTime;
            public bool isOtherShake;
            public float strengthX;
            public float strengthY;
            public float countX;
            public float countY;
        }

        /// <summary>
        /// Rotation cue of one phase.
        /// </summary>
        [System.Serializable]
        private struct Rotation
        {
            public string directionId;
            public float startTime;
            public float durationTime;
            public float rotationAngle;
        }

        /// <summary>
        /// Two pools that a single hit-shape id is searched across.
        /// </summary>
        [System.Serializable]
        private struct HitShapes
        {
            public CircleHitShape[]    circleHitShapes;
            public RectangleHitShape[] rectangleHitShapes;
        }

        /// <summary>
        /// Circle shape given by radius and half angle.
        /// </summary>
        [System.Serializable]
        private struct CircleHitShape
        {
            public string id;
            public float  radius;
            public float  halfAngle;
        }

        /// <summary>
        /// Rectangle shape given by half width and half length.
        /// </summary>
        [System.Serializable]
        private struct RectangleHitShape
        {
            public string id;
            public float  halfWidth;
            public float  halfLength;
        }
    }
}
