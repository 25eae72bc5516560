/*
 * Enums and one request contract shared by network code. IWebAPIRequest describes a request as a
 * Uri, a Get or Post method and an already serialized byte body. Every enum here numbers from 0 in
 * declaration order, so its first member is the default.
 */
namespace Galvezo.Network.Rpc
{
    /// <summary>
    /// None is 3, after the three named members, so a default-initialized field reads Gu rather
    /// than None.
    /// </summary>
    public enum CharacterJankenAttribute
    {
        Gu,
        Choki,
        Pa,
        None
    }

    /// <summary>
    /// None is last at 6; a default value reads Enhancement.
    /// </summary>
    public enum CharacterNenType
    {
        Enhancement,
        Emission,
        Manipulation,
        Transmutation,
        Conjuration,
        Specialization,
        None
    }

    /// <summary>
    /// Seventeen categories, numbered from DefenseUp 0 to CounterStun 16.
    /// </summary>
    public enum EnchantCategory
    {
        DefenseUp,
        Flinch,
        FlinchImmunity,
        FixedAttackHateChange,
        BlowImmunity,
        Inbincibility,
        AttackUp,
        RatioAttackUp,
        ReceivedDamageRatio,
        Stun,
        StunImmunity,
        RunSpeedChange,
        Shield,
        InvokeSkill,
        FluctuatingCooldown,
        ChangeNormalAttackSpeed,
        CounterStun
    }

    public enum EnchantCondition
    {
        Attacked,
        Attacking,
        HitDirectionFront,
        HitDirectionBack,
        HitDirectionLeft,
        HitDirectionRight
    }

    /// <summary>
    /// And is 0, so an unset operator defaults to And.
    /// </summary>
    public enum EnchantConditionOperator
    {
        And,
        Or
    }

    public enum HTTPMethod
    {
        Get,
        Post
    }

    public interface IWebAPIRequest
    {
        string Uri { get; }
        HTTPMethod Method { get; }
        byte[] Serialized { get; }
    }

    /// <summary>
    /// Values rise from Started 0 to Finished 6, so integer comparison follows declaration order,
    /// e.g. GashaCasted 4 is greater than SecondSkitFinished 3.
    /// </summary>
    public enum TutorialProgress
    {
        Started,
        FirstSkitFinished,
        TutorialBattleFinished,
        SecondSkitFinished,
        GashaCasted,
        TeamUpdateFinished,
        Finished
    }
}
