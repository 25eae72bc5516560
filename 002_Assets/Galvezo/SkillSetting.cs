using System;
using System.Linq;
using SolteRex;
using MsgPack.Serialization;
using MsgPackType = MsgPack.MessagePackObjectDictionary;
using MsgPackHandler = System.Func<MsgPack.MessagePackObject, object>;

namespace Galvezo
{
    /// <summary>
    /// スキル辞書 1スキル分の設定情報。
    /// </summary>
    public class SkillSetting
    {
        /// <summary>
        /// スキルID
        /// </summary>
        public SkillID ID;

        /// <summary>
        /// スキルクールタイム
        /// </summary>
        public float CooldownTime;

        /// <summary>
        /// スキルクールタイム最大値
        /// </summary>
        public float CooldownTimeMaximal;

        /// <summary>
        /// 使用カットシーン名
        /// </summary>
        public string CutSceneName;

        /// <summary>
        /// 単体発動スキルかどうか
        /// </summary>
        public bool IsStandAloneSkill;

        /// <summary>
        /// スキル挙動情報
        /// </summary>
        public SkillTimelineSetting Timeline;

    }

    /// <summary>
    /// スキル挙動情報
    /// </summary>
    public class SkillTimelineSetting
    {
        /// <summary>
        /// スキル挙動情報ID
        /// </summary>
        public SkillTimelineID ID;

        /// <summary>
        /// 行動キャンセル可能か
        /// </summary>
        public bool Cancellation;

        /// <summary>
        /// 行動キャンセル操作可能時間
        /// </summary>
        public float CancellationTime;

        /// <summary>
        /// 通常スキル時の操作可能時間
        /// </summary>
        public float OperationLimitTime;

        /// <summary>
        /// ダッシュスキル時の制限時間
        /// </summary>
        public float[] limitTimes;

        /// <summary>
        /// 本能ボーダー（動作中に使用不可になる）
        /// </summary>
        public int Aura;

        /// <summary>
        /// オーラ消費MAX値(発動OK値)
        /// </summary>
        public int AuraMaximal;

        /// <summary>
        /// アクション情報
        /// </summary>
        public SkillActionSetting[] Actions;

        /// <summary>
        /// 演出情報
        /// </summary>
        public SkillDirectionSetting[] Directions;

        /// <summary>
        /// 拘束時間(計算から求める値なので保存しない)
        /// </summary>
        public float BindingTime { get { return limitTimes.Sum(); } }

    }

    /// <summary>
    /// スキルアクション情報
    /// </summary>
    public class SkillActionSetting
    {
        /// <summary>
        /// スキルアクションID
        /// </summary>
        public SkillActionID ID;

        /// <summary>
        /// 開始時間/ミリ秒
        /// </summary>
        public float StartTime;

        /// <summary>
        /// 持続時間/ミリ秒
        /// </summary>
        public float DurationTime;

        /// <summary>
        /// スキルが影響を及ぼすエンチャント
        /// </summary>
        public EnchantID[] EnchantIds;

        /// <summary>
        /// スキルの範囲
        /// </summary> 
        public SkillCategory Category;

        /// <summary>
        /// ターゲットが敵か
        /// </summary>
        public SkillTarget Target;

        /// <summary>
        /// X方向オフセット
        /// </summary>
        public float OffsetX;

        /// <summary>
        /// Z方向オフセット
        /// </summary>
        public float OffsetZ;

        /// <summary>
        /// アクションの方向
        /// </summary>
        public float Angle;

        /// <summary>
        /// 当たり判定のスクロール
        /// </summary>
        public bool HitShapeTracking;

        /// <summary>
        /// スキルが影響を及ぼす範囲。
        /// アクション1つに対し0~1個。
        /// </summary>
        public SkillAttackTypeSetting AttackType;

        /// <summary>
        /// ヒットエフェクト。
        /// </summary>
        public string HitEffectID;
    }

    /// <summary>
    /// アクション攻撃タイプ
    /// </summary>
    public class SkillAttackTypeSetting
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID;

        /// <summary>
        /// 当たり判定情報
        /// </summary>
        public SkillHitShapeSetting HitShape;

        /// <summary>
        /// 派生スキルID：スキル発動条件OK/スキル発動条件OK後ターゲットがタイムゾーンAの場合
        /// </summary>
        public SkillID ConditionAttainmentSkillId;

        /// <summary>
        /// 派生スキルID：スキル発動条件OK後ターゲットがタイムゾーンBの場合
        /// </summary>
        public SkillID ConditionFailureSkillId;

        /// <summary>
        /// 攻撃タイプ
        /// </summary>
        public SkillAttackType Type { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">攻撃タイプ</param>
        public SkillAttackTypeSetting(SkillAttackType type)
        {
            // Type has a private setter and is set only here, so it stays fixed for the object's
            // lifetime. Each subclass passes its own kind.
            Type = type;
        }
    }

    /// <summary>
    /// アクションアタック弾道情報
    /// </summary>
    public class BallisticAttackType : SkillAttackTypeSetting
    {
        /// <summary>
        /// シューティングの初期Y方向のオフセット
        /// </summary>
        public float OffsetY;

        /// <summary>
        /// 飛翔体の飛翔距離
        /// </summary>
        public float Length;

        /// <summary>
        /// 飛翔の秒数
        /// </summary>
        public float BallisticMovingDuration;

        /// <summary>
        /// 飛翔体のエフェクト。
        /// </summary>
        public string BallisticEffectID;

        /// <summary>
        /// Fixes Type to Ballistic, so a Type check on this class always agrees with its runtime
        /// class.
        /// </summary>
        public BallisticAttackType() : base(SkillAttackType.Ballistic)
        {

        }
    }

    /// <summary>
    /// アクション配置攻撃タイプ
    /// </summary>
    public class PlacementAttackType : SkillAttackTypeSetting
    {
        /// <summary>
        /// エフェクトID
        /// </summary>
        public string EffectID;

        /// <summary>
        /// Fixes Type to Placement, so a Type check on this class always agrees with its runtime
        /// class.
        /// </summary>
        public PlacementAttackType() : base(SkillAttackType.Placement)
        {

        }
    }

    /// <summary>
    /// アクション当たり判定情報
    /// </summary>
    public abstract class SkillHitShapeSetting
    {
        /// <summary>
        /// 当たり判定情報
        /// </summary>
        public string ID;

        /// <summary>
        /// 当たり判定種別
        /// </summary>
        public SkillHitShapeType Type { get; private set; }

        /// <summary>
        /// 当たり判定情報のデータ変換 コンストラクタ
        /// </summary>
        /// <param name="type">情報の種別</param>
        public SkillHitShapeSetting(SkillHitShapeType type)
        {
            // The shape kind is fixed at construction. The rectangle and circle subclasses each
            // pass their own value, and it never changes afterwards.
            Type = type;
        }
    }

    /// <summary>
    /// 形状が矩形
    /// </summary>
    public class SkillRectangleSetting : SkillHitShapeSetting
    {
        /// <summary>
        /// 矩形の横幅の半分
        /// </summary>
        public float HalfWidth;

        /// <summary>
        /// 矩形の縦幅の半分
        /// </summary>
        public float HalfLength;

        /// <summary>
        /// 矩形情報
        /// </summary>
        public SkillRectangleSetting() : base(SkillHitShapeType.Rectangle)
        {

        }
    }

    /// <summary>
    /// 形状が扇形
    /// </summary>
    public class SkillCircleSetting : SkillHitShapeSetting
    {
        /// <summary>
        /// 扇の半径の長さ
        /// </summary>
        public float Radius;

        /// <summary>
        /// 扇の角度の1/2
        /// </summary>
        public float HalfAngle;

        /// <summary>
        /// 扇形情報
        /// </summary>
        public SkillCircleSetting() : base(SkillHitShapeType.Circle)
        {

        }
    }

    /// <summary>
    /// 演出情報 1スキルごとの演出情報（メモ：演出によって終了時間が違う）
    /// </summary>
    public class SkillDirectionSetting
    {
        /// <summary>
        /// 演出ID
        /// </summary>
        public SkillDirectionID ID;

        /// <summary>
        /// エフェクト演出情報
        /// </summary>
        public SkillEffectSetting[] Effects;

        /// <summary>
        /// モーション演出情報
        /// </summary>
        public SkillMotionSetting[] Motions;

        /// <summary>
        /// ストレート移動演出情報
        /// </summary>
        public SkillStraightMovingSetting[] StraightMovings;

        /// <summary>
        /// カーブ移動演出情報
        /// </summary>
        public SkillCurveMovingSetting[] CurveMovings;

        /// <summary>
        /// 予測演出情報
        /// </summary>
        public SkillPredictiveSetting[] Predictive;

        /// <summary>
        /// カメラ演出情報
        /// </summary>
        public SkillCameraSetting[] Cameras;

        /// <summary>
        /// 回転制御情報
        /// </summary>
        public SkillRotationControlSetting[] RotationControls;
    }

    /// <summary>
    /// 開始時間と再生時間のみの基底情報
    /// </summary>
    public abstract class SkillBaseDirectionSetting
    {
        /// <summary>
        /// 開始時間
        /// </summary>
        public float StartTime;

        /// <summary>
        /// 再生時間
        /// </summary>
        public float DurationTime;
    }

    /// <summary>
    /// エフェクト演出情報
    /// </summary>
    public class SkillEffectSetting : SkillBaseDirectionSetting
    {
        /// <summary>
        /// 発動エフェクトID
        /// </summary>
        public string LaunchEffectID;

        /// <summary>
        /// X方向オフセット
        /// </summary>
        public float OffsetX;

        /// <summary>
        /// Y方向オフセット
        /// </summary>
        public float OffsetY;

        /// <summary>
        /// Z方向オフセット
        /// </summary>
        public float OffsetZ;

        /// <summary>
        /// 追従
        /// </summary>
        public SkillEffectTracking Tracking;

        /// <summary>
        /// ログアウト・ダウン後も有効にするか
        /// </summary>
        public bool KeepAfterLogoutOrDown;

        /// <summary>
        /// スキルが派生しても残すかどうか
        /// </summary>
        public bool KeepAfterSkillDerivation;

        /// <summary>
        /// 全体に影響を及ぼすか
        /// </summary>
        public bool AllArea;
    }

    /// <summary>
    /// モーション演出情報
    /// </summary>
    public class SkillMotionSetting : SkillBaseDirectionSetting
    {
        /// <summary>
        /// 開始モーション名
        /// </summary>
        public string MotionName;

        /// <summary>
        /// 再生速度(倍率)
        /// </summary>
        public float PlaySpeed;

        /// <summary>
        /// アニメーション遷移時間
        /// </summary>
        public float TransitionTime;

        /// <summary>
        /// モーション開始時刻にずらしを与える
        /// </summary>
        public float ShiftStartTime;
    }


    /// <summary>
    /// ストレート移動演出情報
    /// </summary>
    public class SkillStraightMovingSetting : SkillBaseDirectionSetting
    {
        /// <summary>
        /// 距離
        /// </summary>
        public float Distance;

        /// <summary>
        /// 角度
        /// </summary>
        public float Angle;

        /// <summary>
        /// 真っ直ぐ進んでくる角度補正
        /// </summary>
        public float CorrectingAngle;

        /// <summary>
        /// 接触時　0:終了 1:くっつく
        /// </summary>
        public StraightMovingContactBehaviour ContactBehaviour;

        /// <summary>
        /// 相手をすり抜けるか（敵から味方の場合）
        /// </summary>
        public bool IsAllyPenetration;
    }

    /// <summary>
    /// カーブ移動演出情報
    /// </summary>
    public class SkillCurveMovingSetting : SkillBaseDirectionSetting
    {
        /// <summary>
        /// 距離
        /// </summary>
        public float Distance;

        /// <summary>
        /// 中心角
        /// </summary>
        public float CentralAngle;

        /// <summary>
        /// 真っ直ぐ進んでくる角度補正
        /// </summary>
        public float CorrectingAngle;

        /// <summary>
        /// カーブ後の向きで真っ直ぐ進む
        /// </summary>
        public bool IsThrough;
    }

    /// <summary>
    /// 予測演出情報
    /// </summary>
    public class SkillPredictiveSetting : SkillBaseDirectionSetting
    {
        /// <summary>
        /// スキルの当たり判定情報
        /// </summary>
        public SkillHitShapeSetting HitShape;

        /// <summary>
        /// X方向オフセット
        /// </summary>
        public float OffsetX;

        /// <summary>
        /// Z方向オフセット
        /// </summary>
        public float OffsetZ;

        /// <summary>
        /// スクロール速度：x/秒
        /// </summary>
        public float ScrollSpeed;

        /// <summary>
        /// 予測演出の向きの角度
        /// </summary>
        public float Angle;

        /// <summary>
        /// 派生でターゲットが変わった場合、フラッシュする
        /// </summary>
        public bool UseFlash;

        /// <summary>
        /// 追従するか
        /// </summary>
        public bool Tracking;

    }

    /// <summary>
    /// カメラ演出情報
    /// </summary>
    public class SkillCameraSetting : SkillBaseDirectionSetting
    {
        /// <summary>
        /// 他プレイヤーシェイクOK／NG
        /// </summary>
        public bool IsOtherShake;

        /// <summary>
        /// 強度X方向
        /// </summary>
        public float StrengthX;

        /// <summary>
        /// 強度Y方向
        /// </summary>
        public float StrengthY;

        /// <summary>
        /// 振動数x
        /// </summary>
        public float CountX;

        /// <summary>
        /// 振動数y
        /// </summary>
        public float CountY;
    }

    /// <summary>
    /// 回転制御情報
    /// </summary>
    public class SkillRotationControlSetting : SkillBaseDirectionSetting
    {
        /// <summary>
        /// 回転させる角度(必ず正の値で設定)
        /// </summary>
        public float RotationAngle;
    }
}
