/*
 * Turns incoming server messages, each made of an integer id and a byte buffer, into typed
 * notifications. Dispatch looks the id up in a static table that maps it to a static wrapper and
 * decodes the buffer with MsgPackDecoder. The wrapper fills its typed message through the matching
 * Boxers helper, raises the public event if anyone has subscribed, and then calls a protected
 * virtual hook that subclasses can override. The class keeps no state between messages, so related
 * notifications such as spawn and destroy, or start and finish, are paired only by whoever listens
 * to them.
 */
namespace SolteRex.Action
{
using System;
using System.Collections.Generic;

    /// <summary>
    /// Consumers can react in two ways: subscribe to a public OnRecv event from outside, or derive
    /// from this class and override the matching protected virtual recv hook. Both see the same
    /// unboxed message for one Dispatch call, subscribers first. Instances hold only their event
    /// delegates, while the routing table is static and shared by every instance and every
    /// subclass.
    /// </summary>
    public class ActionServerSessionReceiver : IReceiver {

	    // 魔法エンチャント変更通知
        public event DelegateTypeChangeAura OnRecvChangeAura;
	    // キャラクター通常攻撃速度変更通知
        public event DelegateTypeCharacterNormalAttackSpeedChanged OnRecvCharacterNormalAttackSpeedChanged;
	    // キャラクター移動速度変更通知
        public event DelegateTypeCharacterRunSpeedChanged OnRecvCharacterRunSpeedChanged;
	    // キャラクターダメージ無効変更通知
        public event DelegateTypeCharacterImmune OnRecvCharacterImmune;
	    // 回復値通知
        public event DelegateTypeShowApDamageText OnRecvShowApDamageText;
	    // ダメージ値通知
        public event DelegateTypeShowDamageText OnRecvShowDamageText;
	    // 自分キャラクター座標送
        public event DelegateTypeSyncMyCharacter OnRecvSyncMyCharacter;
	    // 先着他キャラクター
        public event DelegateTypeEarlierOtherCharacters OnRecvEarlierOtherCharacters;
	    // 新規他キャラクター
        public event DelegateTypeNewCharacter OnRecvNewCharacter;
	    // 他キャラクターが移動している
        public event DelegateTypeOtherMoving OnRecvOtherMoving;
	    // デバッグコマンド返答
        public event DelegateTypeReplyDebugCommand OnRecvReplyDebugCommand;
	    // エラーメッセージ
        public event DelegateTypeErrorMessage OnRecvErrorMessage;
	    // [遠隔][敵モブ] ロックオン
        public event DelegateTypeVisibleEnemyTarget OnRecvVisibleEnemyTarget;
	    // バリア変更通知
        public event DelegateTypeBarrierHpChanged OnRecvBarrierHpChanged;
	    // エンチャント開始
        public event DelegateTypeStartingEnchant OnRecvStartingEnchant;
	    // エンチャント発動
        public event DelegateTypeActivateEnchant OnRecvActivateEnchant;
	    // エンチャント無効化
        public event DelegateTypeInactivateEnchant OnRecvInactivateEnchant;
	    // エンチャント終了
        public event DelegateTypeFinishingEnchant OnRecvFinishingEnchant;
	    // エンチャント存在通知
        public event DelegateTypeExistingEnchants OnRecvExistingEnchants;
	    // 魔法の特殊ヒット演出通知
        public event DelegateTypeSpecialHitEffect OnRecvSpecialHitEffect;
	    // エンチャントリアクション演出通知
        public event DelegateTypeEnchantReactionEffect OnRecvEnchantReactionEffect;
	    // 状態変化抗体表示開始通知
        public event DelegateTypeStartFullResistible OnRecvStartFullResistible;
	    // 状態変化抗体表示終了通知
        public event DelegateTypeEndFullResistible OnRecvEndFullResistible;
	    // 期間制限型エンチャント存在数テーブル通知
        public event DelegateTypeTimeLimitEnchantCount OnRecvTimeLimitEnchantCount;
	    // [モブ] 敵モブ出現通知
        public event DelegateTypeEnemySpawned OnRecvEnemySpawned;
	    // [モブ] 敵モブ移動通知
        public event DelegateTypeEnemyMoved OnRecvEnemyMoved;
	    // [モブ] 敵モブ撃破通知
        public event DelegateTypeEnemyKilled OnRecvEnemyKilled;
	    // モブ攻撃キャラヒット通知
        public event DelegateTypeHitPlayerSkill OnRecvHitPlayerSkill;
	    // [モブ] 敵モブCT変更通知
        public event DelegateTypeChangeEnemyHitPoint OnRecvChangeEnemyHitPoint;
	    // [モブ] 敵モブ攻撃標的変更通知
        public event DelegateTypeChangeEnemyTargets OnRecvChangeEnemyTargets;
	    // [演出] バトルスキット再生
        public event DelegateTypePlayBattleSkit OnRecvPlayBattleSkit;
	    // [演出] バトルスキット再生取り消し
        public event DelegateTypeCancelBattleSkit OnRecvCancelBattleSkit;
	    // [演出] BGM変更
        public event DelegateTypeChangeBgm OnRecvChangeBgm;
	    // [演出][遠隔] 演出カメラ起動通知
        public event DelegateTypePresentationCameraActivation OnRecvPresentationCameraActivation;
	    // [演出][遠隔] ステージカメラ設定通知
        public event DelegateTypeStageCameraSetting OnRecvStageCameraSetting;
	    // [演出][遠隔] 会話カウントダウンアイテム配置通知
        public event DelegateTypeCountDownObjectNotification OnRecvCountDownObjectNotification;
	    // [演出] ムービー再生
        public event DelegateTypePlayDirection OnRecvPlayDirection;
	    // [遠隔] ドロップ配置通知
        public event DelegateTypeDropNotification OnRecvDropNotification;
	    // [遠隔] 次の方向を示すガイドの有効化通知
        public event DelegateTypeEnableWayPoint OnRecvEnableWayPoint;
	    // [遠隔] 次の方向を示すガイドの移動通知
        public event DelegateTypeNextWayPoint OnRecvNextWayPoint;
	    // [遠隔] 次の方向を示すガイドの非表示通知
        public event DelegateTypeDisableWayPoint OnRecvDisableWayPoint;
        // クエスト開始前の演出進行通知
        public event DelegateTypeQuestStartPerformanceNotification OnRecvQuestStartPerformanceNotification;
	    // [遠隔] イベント用シーン遷移通知
        public event DelegateTypeSceneTranslationNotification OnRecvSceneTranslationNotification;
	    // [遠隔] 残時間表示オブジェクト配置通知
        public event DelegateTypeDisplayTimerObjectNotification OnRecvDisplayTimerObjectNotification;
	    // [遠隔] ポインティングアイコンの有効化通知
        public event DelegateTypeEnableUiPointing OnRecvEnableUiPointing;
	    // [遠隔] ポインティングアイコンの非表示通知
        public event DelegateTypeDisableUiPointing OnRecvDisableUiPointing;
	    // [遠隔][障害物] 出現通知
        public event DelegateTypeObstacleSpawned OnRecvObstacleSpawned;
	    // [遠隔][障害物] 体力値変更通知
        public event DelegateTypeChangeObstacleHitPoint OnRecvChangeObstacleHitPoint;
	    // [遠隔][障害物] 破壊通知
        public event DelegateTypeObstacleDestroyed OnRecvObstacleDestroyed;
	    // 魔法技をキャンセルした通知
        public event DelegateTypeCancelPlayerWaza OnRecvCancelPlayerWaza;
	    // キャラクター体力値変更報告応答
        public event DelegateTypeChangeHitPoint OnRecvChangeHitPoint;
	    // キャラクター通常攻撃変更通知
        public event DelegateTypeChangeNormalAttack OnRecvChangeNormalAttack;
	    // 他キャラクター見た目情報
        public event DelegateTypeSyncOtherPlayerCharacter OnRecvSyncOtherPlayerCharacter;
	    // キャラクター魔法クールダウン変更通知
        public event DelegateTypeChangeSkillCoolDown OnRecvChangeSkillCoolDown;
	    // キャラクター必殺技ゲージ変更要求応答
        public event DelegateTypeChangeSpecialSkill OnRecvChangeSpecialSkill;
	    // キャラクター拍動ゲージ変更通知
        public event DelegateTypeChangeWaitingRecovery OnRecvChangeWaitingRecovery;
	    // 敵モブ魔法がキャラクターに命中した
        public event DelegateTypeHitEnemySkill OnRecvHitEnemySkill;
	    // ログイン結果通知
        public event DelegateTypeLoginResult OnRecvLoginResult;
	    // キャラクタ離脱通知
        public event DelegateTypeLogoutCharacter OnRecvLogoutCharacter;
	    // プレイヤー視点:キャラクター攻撃通知
        public event DelegateTypeSyncPlayerAttack OnRecvSyncPlayerAttack;
	    // キャラクター戦闘不能通知
        public event DelegateTypePlayerCharacterDown OnRecvPlayerCharacterDown;
	    // キャラクター戦闘不能復帰通知
        public event DelegateTypePlayerReturnToBattle OnRecvPlayerReturnToBattle;
	    // ワープ結果通知
        public event DelegateTypeWarp OnRecvWarp;
	    // キャラクター魔法使用通知
        public event DelegateTypeSyncPlayerWaza OnRecvSyncPlayerWaza;
	    // プレイヤーIDごとのPvP終了通知
        public event DelegateTypePvPFinished OnRecvPvPFinished;
	    // プレイヤーIDごとのPvP開始通知
        public event DelegateTypePvPStart OnRecvPvPStart;
	    // クエストリザルト通知
        public event DelegateTypeQuestFinishNotification OnRecvQuestFinishNotification;
        // クエスト結果の計算完了を通知するプロトコル
        public event DelegateTypeCompleteToCalculateQuestResult OnRecvCompleteToCalculateQuestResult;
	    // クエスト経過表示のタイマー始動
        public event DelegateTypeStartQuestTimer OnRecvStartQuestTimer;
	    // クエスト経過時間同期
        public event DelegateTypeSyncQuestElapsedTime OnRecvSyncQuestElapsedTime;
	    // 実体コントロール追加
        public event DelegateTypeSyncBlow OnRecvSyncBlow;
	    // 実体コントロール終了
        public event DelegateTypeCancelBlow OnRecvCancelBlow;
	    // クエスト中の敵モブが使用した魔法を取り消した
        public event DelegateTypeCancelEnemySkill OnRecvCancelEnemySkill;
	    // サービス中のキャラクター魔法を取り消した
        public event DelegateTypeCancelSkillService OnRecvCancelSkillService;
	    // 発生型スキル実行予告
        public event DelegateTypeFluctuatingCooldownNotification OnRecvFluctuatingCooldownNotification;
	    // ヒットストップ表示
        public event DelegateTypeHitStopNotification OnRecvHitStopNotification;
	    // 画面ダメージアクション
        public event DelegateTypeImpactShakeNotification OnRecvImpactShakeNotification;
	    // 残留体 発射前予告戒告表示
        public event DelegateTypeShowPredictive OnRecvShowPredictive;
	    // 直線移動実体相手座標停止
        public event DelegateTypeStayingStraightMoving OnRecvStayingStraightMoving;
	    // （キャラクター）エモーションスタンプ表示通知
        public event DelegateTypeSyncEmojiStamp OnRecvSyncEmojiStamp;
	    // （ギミック）エモーションスタンプ表示通知
        public event DelegateTypeSyncObstacleEmojiStamp OnRecvSyncObstacleEmojiStamp;
	    // （モブ）エモーションスタンプ表示通知
        public event DelegateTypeSyncEnemyEmojiStamp OnRecvSyncEnemyEmojiStamp;
	    // テロップ表示通知
        public event DelegateTypeTelopMessage OnRecvTelopMessage;

        /// <summary>
        /// Maps each message id to its wrapper. The collection initializer calls Add for each
        /// entry, so a repeated key throws ArgumentException while this static field is
        /// initialized, and that surfaces as a TypeInitializationException the first time the class
        /// is used. Entry order has no effect on routing. Adding a message needs four matching
        /// parts: an event or delegate field, a virtual hook, a static wrapper, and an entry here.
        /// Deleting only the entry makes Dispatch reject that id even though the methods remain.
        /// </summary>
        protected static readonly Dictionary<int, CProtocol> m_dicRecvProtocol = new Dictionary<int, CProtocol>(){
            { -2093983519 , new CProtocol( -2093983519 , recvChangeAura , "recvChangeAura" ) },
            { 724485993 , new CProtocol( 724485993 , recvCharacterNormalAttackSpeedChanged , "recvCharacterNormalAttackSpeedChanged" ) },
            { 1264926067 , new CProtocol( 1264926067 , recvCharacterRunSpeedChanged , "recvCharacterRunSpeedChanged" ) },
            { -374286111 , new CProtocol( -374286111 , recvCharacterImmune , "recvCharacterImmune" ) },
            { 1616574689 , new CProtocol( 1616574689 , recvShowApDamageText , "recvShowApDamageText" ) },
            { -1206380319 , new CProtocol( -1206380319 , recvShowDamageText , "recvShowDamageText" ) },
            { -314559263 , new CProtocol( -314559263 , recvSyncMyCharacter , "recvSyncMyCharacter" ) },
            { 1382777984 , new CProtocol( 1382777984 , recvEarlierOtherCharacters , "recvEarlierOtherCharacters" ) },
            { -1918369055 , new CProtocol( -1918369055 , recvNewCharacter , "recvNewCharacter" ) },
            { -2036487967 , new CProtocol( -2036487967 , recvOtherMoving , "recvOtherMoving" ) },
            { 1404027717 , new CProtocol( 1404027717 , recvReplyDebugCommand , "recvReplyDebugCommand" ) },
            { -1933148959 , new CProtocol( -1933148959 , recvErrorMessage , "recvErrorMessage" ) },
            { 1356063790 , new CProtocol( 1356063790 , recvVisibleEnemyTarget , "recvVisibleEnemyTarget" ) },
            { 1240515297 , new CProtocol( 1240515297 , recvBarrierHpChanged , "recvBarrierHpChanged" ) },
            { -296875807 , new CProtocol( -296875807 , recvStartingEnchant , "recvStartingEnchant" ) },
            { -296949535 , new CProtocol( -296949535 , recvActivateEnchant , "recvActivateEnchant" ) },
            { 1362423125 , new CProtocol( 1362423125 , recvInactivateEnchant , "recvInactivateEnchant" ) },
            { 1553578721 , new CProtocol( 1553578721 , recvFinishingEnchant , "recvFinishingEnchant" ) },
            { 1632521441 , new CProtocol( 1632521441 , recvExistingEnchants , "recvExistingEnchants" ) },
            { 1465501921 , new CProtocol( 1465501921 , recvSpecialHitEffect , "recvSpecialHitEffect" ) },
            { 843461119 , new CProtocol( 843461119 , recvEnchantReactionEffect , "recvEnchantReactionEffect" ) },
            { 1512819631 , new CProtocol( 1512819631 , recvStartFullResistible , "recvStartFullResistible" ) },
            { 1401556294 , new CProtocol( 1401556294 , recvEndFullResistible , "recvEndFullResistible" ) },
            { 1554775174 , new CProtocol( 1554775174 , recvTimeLimitEnchantCount , "recvTimeLimitEnchantCount" ) },
            { 856053277 , new CProtocol( 856053277 , recvFinishTimeLimitEnchant , "recvFinishTimeLimitEnchant" ) },
            { -1932016415 , new CProtocol( -1932016415 , recvEnemySpawned , "recvEnemySpawned" ) },
            { -2093562655 , new CProtocol( -2093562655 , recvEnemyMoved , "recvEnemyMoved" ) },
            { -2040838943 , new CProtocol( -2040838943 , recvEnemyKilled , "recvEnemyKilled" ) },
            { -1251295519 , new CProtocol( -1251295519 , recvHitPlayerSkill , "recvHitPlayerSkill" ) },
            { 1286167542 , new CProtocol( 1286167542 , recvChangeEnemyHitPoint , "recvChangeEnemyHitPoint" ) },
            { 1298750011 , new CProtocol( 1298750011 , recvChangeEnemyTargets , "recvChangeEnemyTargets" ) },
            { -1229974815 , new CProtocol( -1229974815 , recvPlayBattleSkit , "recvPlayBattleSkit" ) },
            { 1522398433 , new CProtocol( 1522398433 , recvCancelBattleSkit , "recvCancelBattleSkit" ) },
            { -2120951583 , new CProtocol( -2120951583 , recvChangeBgm , "recvChangeBgm" ) },
            { 1239114897 , new CProtocol( 1239114897 , recvPresentationCameraActivation , "recvPresentationCameraActivation" ) },
            { 1479637533 , new CProtocol( 1479637533 , recvStageCameraSetting , "recvStageCameraSetting" ) },
            { 973528892 , new CProtocol( 973528892 , recvCountDownObjectNotification , "recvCountDownObjectNotification" ) },
            { -1688448287 , new CProtocol( -1688448287 , recvPlayDirection , "recvPlayDirection" ) },
            { 1521349345 , new CProtocol( 1521349345 , recvDropNotification , "recvDropNotification" ) },
            { -1212590879 , new CProtocol( -1212590879 , recvEnableWayPoint , "recvEnableWayPoint" ) },
            { -1913685279 , new CProtocol( -1913685279 , recvNextWayPoint , "recvNextWayPoint" ) },
            { -277659935 , new CProtocol( -277659935 , recvDisableWayPoint , "recvDisableWayPoint" ) },
            { 1322834482 , new CProtocol( 1322834482 , recvChangeJoiningLimit , "recvChangeJoiningLimit" ) },
            { 1584031152 , new CProtocol( 1584031152 , recvQuestStartPerformanceNotification , "recvQuestStartPerformanceNotification" ) },
            { 1529305573 , new CProtocol( 1529305573 , recvSceneTranslationNotification , "recvSceneTranslationNotification" ) },
            { 1242367036 , new CProtocol( 1242367036 , recvDisplayTimerObjectNotification , "recvDisplayTimerObjectNotification" ) },
            { 1409963233 , new CProtocol( 1409963233 , recvEnableUiPointing , "recvEnableUiPointing" ) },
            { 1511341896 , new CProtocol( 1511341896 , recvDisableUiPointing , "recvDisableUiPointing" ) },
            { -424965919 , new CProtocol( -424965919 , recvObstacleSpawned , "recvObstacleSpawned" ) },
            { 1080718425 , new CProtocol( 1080718425 , recvChangeObstacleHitPoint , "recvChangeObstacleHitPoint" ) },
            { 1497467205 , new CProtocol( 1497467205 , recvObstacleDestroyed , "recvObstacleDestroyed" ) },
            { 1322644705 , new CProtocol( 1322644705 , recvCancelPlayerWaza , "recvCancelPlayerWaza" ) },
            { -1213212447 , new CProtocol( -1213212447 , recvChangeHitPoint , "recvChangeHitPoint" ) },
            { 1296620058 , new CProtocol( 1296620058 , recvChangeNormalAttack , "recvChangeNormalAttack" ) },
            { 817963467 , new CProtocol( 817963467 , recvSyncOtherPlayerCharacter , "recvSyncOtherPlayerCharacter" ) },
            { 779705334 , new CProtocol( 779705334 , recvChangeSkillCoolDown , "recvChangeSkillCoolDown" ) },
            { 1295669797 , new CProtocol( 1295669797 , recvChangeSpecialSkill , "recvChangeSpecialSkill" ) },
            { 1147758320 , new CProtocol( 1147758320 , recvChangeWaitingRecovery , "recvChangeWaitingRecovery" ) },
            { -1699000607 , new CProtocol( -1699000607 , recvHitEnemySkill , "recvHitEnemySkill" ) },
            { -2029091103 , new CProtocol( -2029091103 , recvLoginResult , "recvLoginResult" ) },
            { -314292511 , new CProtocol( -314292511 , recvLogoutCharacter , "recvLogoutCharacter" ) },
            { 1378743252 , new CProtocol( 1378743252 , recvMultipleLoginDetection , "recvMultipleLoginDetection" ) },
            { 1341478113 , new CProtocol( 1341478113 , recvSyncPlayerAttack , "recvSyncPlayerAttack" ) },
            { 826422774 , new CProtocol( 826422774 , recvPlayerCharacterDown , "recvPlayerCharacterDown" ) },
            { 1294292259 , new CProtocol( 1294292259 , recvSyncPlayerChargeB , "recvSyncPlayerChargeB" ) },
            { 1294344243 , new CProtocol( 1294344243 , recvSyncPlayerChargeBFinished , "recvSyncPlayerChargeBFinished" ) },
            { 909162773 , new CProtocol( 909162773 , recvPlayerReturnToBattle , "recvPlayerReturnToBattle" ) },
            { -2146603807 , new CProtocol( -2146603807 , recvWarp , "recvWarp" ) },
            { -1279961887 , new CProtocol( -1279961887 , recvSyncPlayerWaza , "recvSyncPlayerWaza" ) },
            { 1484609068 , new CProtocol( 1484609068 , recvSyncPlayerPosition , "recvSyncPlayerPosition" ) },
            { -2040651039 , new CProtocol( -2040651039 , recvPvPFinished , "recvPvPFinished" ) },
            { -2132897055 , new CProtocol( -2132897055 , recvPvPStart , "recvPvPStart" ) },
            { 1357786916 , new CProtocol( 1357786916 , recvQuestFinishNotification , "recvQuestFinishNotification" ) },
            { 1480283382 , new CProtocol( 1480283382 , recvCompleteToCalculateQuestResult , "recvCompleteToCalculateQuestResult" ) },
            { -325744415 , new CProtocol( -325744415 , recvStartQuestTimer , "recvStartQuestTimer" ) },
            { 1300609763 , new CProtocol( 1300609763 , recvSyncQuestElapsedTime , "recvSyncQuestElapsedTime" ) },
            { -2132896543 , new CProtocol( -2132896543 , recvSyncBlow , "recvSyncBlow" ) },
            { -2089093919 , new CProtocol( -2089093919 , recvCancelBlow , "recvCancelBlow" ) },
            { 1440380129 , new CProtocol( 1440380129 , recvCancelEnemySkill , "recvCancelEnemySkill" ) },
            { 1492809230 , new CProtocol( 1492809230 , recvCancelSkillService , "recvCancelSkillService" ) },
            { 1319479830 , new CProtocol( 1319479830 , recvFluctuatingCooldownNotification , "recvFluctuatingCooldownNotification" ) },
            { 1467085280 , new CProtocol( 1467085280 , recvHitStopNotification , "recvHitStopNotification" ) },
            { 1352505124 , new CProtocol( 1352505124 , recvImpactShakeNotification , "recvImpactShakeNotification" ) },
            { -1252468511 , new CProtocol( -1252468511 , recvShowPredictive , "recvShowPredictive" ) },
            { 988079552 , new CProtocol( 988079552 , recvStayingStraightMoving , "recvStayingStraightMoving" ) },
            { -1237306143 , new CProtocol( -1237306143 , recvSyncEmojiStamp , "recvSyncEmojiStamp" ) },
            { 1379585944 , new CProtocol( 1379585944 , recvSyncObstacleEmojiStamp , "recvSyncObstacleEmojiStamp" ) },
            { 1378777052 , new CProtocol( 1378777052 , recvSyncEnemyEmojiStamp , "recvSyncEnemyEmojiStamp" ) },
            { -1933183263 , new CProtocol( -1933183263 , recvTelopMessage , "recvTelopMessage" ) },
        };
        /// <summary>
        /// Entry point for one received message: type selects the handler and buf holds its encoded
        /// body. The call runs synchronously on the caller's thread, so the event and the virtual
        /// hook both finish before it returns, and anything they throw leaves this method too. The
        /// int the handler returns is discarded here.
        /// </summary>
        public void Dispatch(int type, byte[] buf){
            CProtocol prot;
            // The lookup happens before decoding, so the buffer of a message with an unknown id is
            // never decoded at all.
            if (m_dicRecvProtocol.TryGetValue(type, out prot)) {
                // The whole buffer is decoded once into an IDecoded tree here, and the wrapper
                // then reads its fields from that tree rather than from the raw bytes. Example:
                // for id 1264926067 the table yields recvCharacterRunSpeedChanged, which receives
                // this receiver as self and the decoded tree as v.
                prot.recv(this, MsgPackDecoder.Decode(buf));
            } else {
                // An id with no table entry is treated as an error, not skipped. A message sent
                // under an id that has no entry therefore ends the caller's receive path for that
                // message unless the caller catches IllegalMessageIdException.
                throw new IllegalMessageIdException(type);
            }
        }
        /// <summary>
        /// One routing entry: the id, the static wrapper to call, and a readable name. Instances
        /// are built only in the static table and are shared by all receivers, so they must not
        /// hold anything specific to one receiver.
        /// </summary>
        protected class CProtocol {
            /// <summary>
            /// Copy of the dictionary key. Dispatch routes by the key and never reads this field,
            /// so the two values must be kept equal by hand.
            /// </summary>
            public int type;
            /// <summary>
            /// Points at a private static wrapper. Dispatch passes the receiver itself as the first
            /// argument, which lets one shared table serve every instance.
            /// </summary>
            public protocolRecv recv;
            /// <summary>
            /// Written as a string literal rather than with nameof, so renaming a wrapper leaves
            /// this text unchanged. Dispatch does not read it.
            /// </summary>
            public string name;
            /// <summary>
            /// Wrappers are static so that the table can be static; the receiver arrives as self
            /// instead of this. The int result is whatever the virtual hook returns, which is 0
            /// unless a subclass overrides the hook.
            /// </summary>
            public delegate int protocolRecv(ActionServerSessionReceiver self, IDecoded v);   // 受信
            /// <summary>
            /// Stores its arguments without checks. A null recv would fail only later, with a
            /// NullReferenceException when Dispatch invokes it.
            /// </summary>
            public CProtocol(int type, protocolRecv recv, string name) {
                this.type = type;
                this.recv = recv;
                this.name = name;
            }
        }
    #region recv methods
            /// <summary>
            /// Hook for subclasses. It runs after the event subscribers, and its return value goes
            /// back through the wrapper to Dispatch, which ignores it. The base version does
            /// nothing and returns 0, so an override does not need to call it.
            /// </summary>
            protected virtual int recvChangeAura(ChangeAura param) { return 0; }
            /// <summary>
            /// Shares its name with the hook above and differs only in parameters. In the table
            /// initializer the method group converts to protocolRecv, and that delegate's signature
            /// selects this static overload.
            /// </summary>
            private static int recvChangeAura(ActionServerSessionReceiver self, IDecoded v) {
                // Unboxing comes first because both the event and the hook take the typed message.
                // If this call throws, neither of them runs and the exception leaves Dispatch.
                Boxers.Unbox_ChangeAura(out ChangeAura param, v);
                // The null-conditional call reads the event field once. With no subscribers
                // nothing is raised, and a handler removed on another thread between the check and
                // the call cannot cause a NullReferenceException.
                self.OnRecvChangeAura?.Invoke(param);
                // Calling through self with a typed argument picks the instance virtual overload,
                // so a subclass override is reached even though this method is static.
                return self.recvChangeAura(param);
            }

            /// <summary>
            /// Like every hook, it receives the same param object that the event subscribers got.
            /// If the message type is a reference type, any change a subscriber makes to it is
            /// visible here.
            /// </summary>
            protected virtual int recvCharacterNormalAttackSpeedChanged(CharacterNormalAttackSpeedChanged param) { return 0; }
            private static int recvCharacterNormalAttackSpeedChanged(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_CharacterNormalAttackSpeedChanged(out CharacterNormalAttackSpeedChanged param, v);
                // All subscribers run in the order they were added. If one throws, the later
                // subscribers, the hook and the rest of Dispatch are skipped.
                self.OnRecvCharacterNormalAttackSpeedChanged?.Invoke(param);
                return self.recvCharacterNormalAttackSpeedChanged(param);
            }

            protected virtual int recvCharacterRunSpeedChanged(CharacterRunSpeedChanged param) { return 0; }
            private static int recvCharacterRunSpeedChanged(ActionServerSessionReceiver self, IDecoded v) {
                // Each wrapper picks its Boxers helper by its own name, so the table id decides
                // which shape the decoded tree is read as. An id must therefore lead to the
                // wrapper for the payload that is sent under that id.
                Boxers.Unbox_CharacterRunSpeedChanged(out CharacterRunSpeedChanged param, v);
                self.OnRecvCharacterRunSpeedChanged?.Invoke(param);
                return self.recvCharacterRunSpeedChanged(param);
            }

            /// <summary>
            /// An override of this hook cannot stop OnRecvCharacterImmune from firing, because
            /// subscribers have already run by the time it is called; it can only add behaviour
            /// after them.
            /// </summary>
            protected virtual int recvCharacterImmune(CharacterImmune param) { return 0; }
            private static int recvCharacterImmune(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_CharacterImmune(out CharacterImmune param, v);
                self.OnRecvCharacterImmune?.Invoke(param);
                return self.recvCharacterImmune(param);
            }

            protected virtual int recvShowApDamageText(ShowApDamageText param) { return 0; }
            private static int recvShowApDamageText(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ShowApDamageText(out ShowApDamageText param, v);
                self.OnRecvShowApDamageText?.Invoke(param);
                return self.recvShowApDamageText(param);
            }

            /// <summary>
            /// Damage text and recovery text use separate ids, wrappers and events, so listening to
            /// one of them never delivers the other.
            /// </summary>
            protected virtual int recvShowDamageText(ShowDamageText param) { return 0; }
            private static int recvShowDamageText(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ShowDamageText(out ShowDamageText param, v);
                self.OnRecvShowDamageText?.Invoke(param);
                return self.recvShowDamageText(param);
            }

            /// <summary>
            /// A subscriber that calls Dispatch from inside this event runs the nested message to
            /// completion before this wrapper reaches its hook, since nothing here queues messages.
            /// </summary>
            protected virtual int recvSyncMyCharacter(SyncMyCharacter param) { return 0; }
            private static int recvSyncMyCharacter(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncMyCharacter(out SyncMyCharacter param, v);
                self.OnRecvSyncMyCharacter?.Invoke(param);
                return self.recvSyncMyCharacter(param);
            }

            /// <summary>
            /// The receiver keeps no list of characters. A character that is reported here and
            /// again in a recvNewCharacter message reaches subscribers both times, so any
            /// deduplication belongs to them.
            /// </summary>
            protected virtual int recvEarlierOtherCharacters(EarlierOtherCharacters param) { return 0; }
            private static int recvEarlierOtherCharacters(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_EarlierOtherCharacters(out EarlierOtherCharacters param, v);
                self.OnRecvEarlierOtherCharacters?.Invoke(param);
                return self.recvEarlierOtherCharacters(param);
            }

            /// <summary>
            /// Arrives through its own table entry, independent of recvEarlierOtherCharacters
            /// above. The two can come in any order the caller dispatches them.
            /// </summary>
            protected virtual int recvNewCharacter(NewCharacter param) { return 0; }
            private static int recvNewCharacter(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_NewCharacter(out NewCharacter param, v);
                self.OnRecvNewCharacter?.Invoke(param);
                return self.recvNewCharacter(param);
            }

            /// <summary>
            /// Movement of other characters is passed on as it comes. No earlier position is stored
            /// here, so each message stands alone for its subscribers.
            /// </summary>
            protected virtual int recvOtherMoving(OtherMoving param) { return 0; }
            private static int recvOtherMoving(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_OtherMoving(out OtherMoving param, v);
                self.OnRecvOtherMoving?.Invoke(param);
                return self.recvOtherMoving(param);
            }

            /// <summary>
            /// Routed like any other message: nothing in this class checks what kind of command is
            /// being answered before raising the event.
            /// </summary>
            protected virtual int recvReplyDebugCommand(ReplyDebugCommand param) { return 0; }
            private static int recvReplyDebugCommand(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ReplyDebugCommand(out ReplyDebugCommand param, v);
                self.OnRecvReplyDebugCommand?.Invoke(param);
                return self.recvReplyDebugCommand(param);
            }

            /// <summary>
            /// A server error message is delivered as an ordinary notification. This class neither
            /// throws nor changes any state in response, so all handling is left to the event or
            /// the override.
            /// </summary>
            protected virtual int recvErrorMessage(ErrorMessage param) { return 0; }
            private static int recvErrorMessage(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ErrorMessage(out ErrorMessage param, v);
                self.OnRecvErrorMessage?.Invoke(param);
                return self.recvErrorMessage(param);
            }

            /// <summary>
            /// The unboxed lock-on message goes to subscribers unchanged; this class keeps no
            /// target, so consecutive messages do not replace anything here.
            /// </summary>
            protected virtual int recvVisibleEnemyTarget(VisibleEnemyTarget param) { return 0; }
            private static int recvVisibleEnemyTarget(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_VisibleEnemyTarget(out VisibleEnemyTarget param, v);
                self.OnRecvVisibleEnemyTarget?.Invoke(param);
                return self.recvVisibleEnemyTarget(param);
            }

            /// <summary>
            /// Barrier changes have their own event, separate from recvChangeHitPoint, so a
            /// listener that tracks both values must subscribe to both.
            /// </summary>
            protected virtual int recvBarrierHpChanged(BarrierHpChanged param) { return 0; }
            private static int recvBarrierHpChanged(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_BarrierHpChanged(out BarrierHpChanged param, v);
                self.OnRecvBarrierHpChanged?.Invoke(param);
                return self.recvBarrierHpChanged(param);
            }

            /// <summary>
            /// The starting, activating, inactivating and finishing enchant notifications are
            /// independent entries. Nothing here links them, so they reach listeners in exactly the
            /// order Dispatch is called.
            /// </summary>
            protected virtual int recvStartingEnchant(StartingEnchant param) { return 0; }
            private static int recvStartingEnchant(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_StartingEnchant(out StartingEnchant param, v);
                self.OnRecvStartingEnchant?.Invoke(param);
                return self.recvStartingEnchant(param);
            }

            protected virtual int recvActivateEnchant(ActivateEnchant param) { return 0; }
            private static int recvActivateEnchant(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ActivateEnchant(out ActivateEnchant param, v);
                self.OnRecvActivateEnchant?.Invoke(param);
                return self.recvActivateEnchant(param);
            }

            protected virtual int recvInactivateEnchant(InactivateEnchant param) { return 0; }
            private static int recvInactivateEnchant(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_InactivateEnchant(out InactivateEnchant param, v);
                self.OnRecvInactivateEnchant?.Invoke(param);
                return self.recvInactivateEnchant(param);
            }

            /// <summary>
            /// A finishing notice for an enchant that was never reported as started still raises
            /// OnRecvFinishingEnchant, because no record of active enchants is kept.
            /// </summary>
            protected virtual int recvFinishingEnchant(FinishingEnchant param) { return 0; }
            private static int recvFinishingEnchant(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_FinishingEnchant(out FinishingEnchant param, v);
                self.OnRecvFinishingEnchant?.Invoke(param);
                return self.recvFinishingEnchant(param);
            }

            /// <summary>
            /// Carries the enchants that already exist, as one message. It is unboxed and raised in
            /// a single call like any other entry and merges with nothing from earlier messages.
            /// </summary>
            protected virtual int recvExistingEnchants(ExistingEnchants param) { return 0; }
            private static int recvExistingEnchants(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ExistingEnchants(out ExistingEnchants param, v);
                self.OnRecvExistingEnchants?.Invoke(param);
                return self.recvExistingEnchants(param);
            }

            protected virtual int recvSpecialHitEffect(SpecialHitEffect param) { return 0; }
            private static int recvSpecialHitEffect(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SpecialHitEffect(out SpecialHitEffect param, v);
                self.OnRecvSpecialHitEffect?.Invoke(param);
                return self.recvSpecialHitEffect(param);
            }

            protected virtual int recvEnchantReactionEffect(EnchantReactionEffect param) { return 0; }
            private static int recvEnchantReactionEffect(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_EnchantReactionEffect(out EnchantReactionEffect param, v);
                self.OnRecvEnchantReactionEffect?.Invoke(param);
                return self.recvEnchantReactionEffect(param);
            }

            /// <summary>
            /// Start and end of the full-resist display are separate entries, so a listener that
            /// shows and hides something must pair them itself.
            /// </summary>
            protected virtual int recvStartFullResistible(StartFullResistible param) { return 0; }
            private static int recvStartFullResistible(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_StartFullResistible(out StartFullResistible param, v);
                self.OnRecvStartFullResistible?.Invoke(param);
                return self.recvStartFullResistible(param);
            }

            protected virtual int recvEndFullResistible(EndFullResistible param) { return 0; }
            private static int recvEndFullResistible(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_EndFullResistible(out EndFullResistible param, v);
                self.OnRecvEndFullResistible?.Invoke(param);
                return self.recvEndFullResistible(param);
            }

            /// <summary>
            /// The count table is delivered as one message. Each arrival raises the event again
            /// with the new values, and nothing from earlier messages is merged here.
            /// </summary>
            protected virtual int recvTimeLimitEnchantCount(TimeLimitEnchantCount param) { return 0; }
            private static int recvTimeLimitEnchantCount(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_TimeLimitEnchantCount(out TimeLimitEnchantCount param, v);
                self.OnRecvTimeLimitEnchantCount?.Invoke(param);
                return self.recvTimeLimitEnchantCount(param);
            }

            /// <summary>
            /// Declared as a private delegate field rather than a public event, so code outside
            /// this class cannot subscribe to it and subclasses cannot reach it either. A subclass
            /// gets this message only by overriding recvFinishTimeLimitEnchant.
            /// </summary>
            private DelegateTypeFinishTimeLimitEnchant OnRecvFinishTimeLimitEnchant;
            protected virtual int recvFinishTimeLimitEnchant(FinishTimeLimitEnchant param) { return 0; }
            private static int recvFinishTimeLimitEnchant(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_FinishTimeLimitEnchant(out FinishTimeLimitEnchant param, v);
                // Raised the same way as the public events: the null-conditional call skips it
                // when the field holds no delegate.
                self.OnRecvFinishTimeLimitEnchant?.Invoke(param);
                return self.recvFinishTimeLimitEnchant(param);
            }

            /// <summary>
            /// Enemy spawn, move and kill arrive as separate messages. This class keeps no table of
            /// enemies, so a move or kill for an enemy never announced here still reaches
            /// subscribers unchanged.
            /// </summary>
            protected virtual int recvEnemySpawned(EnemySpawned param) { return 0; }
            private static int recvEnemySpawned(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_EnemySpawned(out EnemySpawned param, v);
                self.OnRecvEnemySpawned?.Invoke(param);
                return self.recvEnemySpawned(param);
            }

            protected virtual int recvEnemyMoved(EnemyMoved param) { return 0; }
            private static int recvEnemyMoved(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_EnemyMoved(out EnemyMoved param, v);
                self.OnRecvEnemyMoved?.Invoke(param);
                return self.recvEnemyMoved(param);
            }

            protected virtual int recvEnemyKilled(EnemyKilled param) { return 0; }
            private static int recvEnemyKilled(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_EnemyKilled(out EnemyKilled param, v);
                self.OnRecvEnemyKilled?.Invoke(param);
                return self.recvEnemyKilled(param);
            }

            /// <summary>
            /// The hit of an enemy attack on a character and the hit of an enemy skill,
            /// recvHitEnemySkill, are distinct ids with distinct events, so a listener for one does
            /// not see the other.
            /// </summary>
            protected virtual int recvHitPlayerSkill(HitPlayerSkill param) { return 0; }
            private static int recvHitPlayerSkill(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_HitPlayerSkill(out HitPlayerSkill param, v);
                self.OnRecvHitPlayerSkill?.Invoke(param);
                return self.recvHitPlayerSkill(param);
            }

            /// <summary>
            /// The new value is forwarded as sent. This receiver does not compare it with a
            /// previous value, so repeated identical messages each raise the event.
            /// </summary>
            protected virtual int recvChangeEnemyHitPoint(ChangeEnemyHitPoint param) { return 0; }
            private static int recvChangeEnemyHitPoint(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ChangeEnemyHitPoint(out ChangeEnemyHitPoint param, v);
                self.OnRecvChangeEnemyHitPoint?.Invoke(param);
                return self.recvChangeEnemyHitPoint(param);
            }

            /// <summary>
            /// Target changes for an enemy are passed on per message; listeners get no earlier
            /// target list from this class.
            /// </summary>
            protected virtual int recvChangeEnemyTargets(ChangeEnemyTargets param) { return 0; }
            private static int recvChangeEnemyTargets(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ChangeEnemyTargets(out ChangeEnemyTargets param, v);
                self.OnRecvChangeEnemyTargets?.Invoke(param);
                return self.recvChangeEnemyTargets(param);
            }

            /// <summary>
            /// Play and cancel of a battle skit are separate entries. A cancel that arrives without
            /// a matching play is still raised as OnRecvCancelBattleSkit.
            /// </summary>
            protected virtual int recvPlayBattleSkit(PlayBattleSkit param) { return 0; }
            private static int recvPlayBattleSkit(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_PlayBattleSkit(out PlayBattleSkit param, v);
                self.OnRecvPlayBattleSkit?.Invoke(param);
                return self.recvPlayBattleSkit(param);
            }

            protected virtual int recvCancelBattleSkit(CancelBattleSkit param) { return 0; }
            private static int recvCancelBattleSkit(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_CancelBattleSkit(out CancelBattleSkit param, v);
                self.OnRecvCancelBattleSkit?.Invoke(param);
                return self.recvCancelBattleSkit(param);
            }

            /// <summary>
            /// Forwarded as one notification per message; no current track is remembered here.
            /// </summary>
            protected virtual int recvChangeBgm(ChangeBgm param) { return 0; }
            private static int recvChangeBgm(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ChangeBgm(out ChangeBgm param, v);
                self.OnRecvChangeBgm?.Invoke(param);
                return self.recvChangeBgm(param);
            }

            /// <summary>
            /// The camera-related messages here and in recvStageCameraSetting are independent, so
            /// their relative order depends only on the order of Dispatch calls.
            /// </summary>
            protected virtual int recvPresentationCameraActivation(PresentationCameraActivation param) { return 0; }
            private static int recvPresentationCameraActivation(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_PresentationCameraActivation(out PresentationCameraActivation param, v);
                self.OnRecvPresentationCameraActivation?.Invoke(param);
                return self.recvPresentationCameraActivation(param);
            }

            protected virtual int recvStageCameraSetting(StageCameraSetting param) { return 0; }
            private static int recvStageCameraSetting(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_StageCameraSetting(out StageCameraSetting param, v);
                self.OnRecvStageCameraSetting?.Invoke(param);
                return self.recvStageCameraSetting(param);
            }

            /// <summary>
            /// The countdown object's placement arrives as one message; any timing of the countdown
            /// happens in listeners, not in this class.
            /// </summary>
            protected virtual int recvCountDownObjectNotification(CountDownObjectNotification param) { return 0; }
            private static int recvCountDownObjectNotification(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_CountDownObjectNotification(out CountDownObjectNotification param, v);
                self.OnRecvCountDownObjectNotification?.Invoke(param);
                return self.recvCountDownObjectNotification(param);
            }

            /// <summary>
            /// Each play request raises the event once, with nothing recorded here about whether a
            /// movie is already running.
            /// </summary>
            protected virtual int recvPlayDirection(PlayDirection param) { return 0; }
            private static int recvPlayDirection(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_PlayDirection(out PlayDirection param, v);
                self.OnRecvPlayDirection?.Invoke(param);
                return self.recvPlayDirection(param);
            }

            /// <summary>
            /// Drop placements are forwarded one message at a time; the receiver builds no list of
            /// drops.
            /// </summary>
            protected virtual int recvDropNotification(DropNotification param) { return 0; }
            private static int recvDropNotification(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_DropNotification(out DropNotification param, v);
                self.OnRecvDropNotification?.Invoke(param);
                return self.recvDropNotification(param);
            }

            /// <summary>
            /// Enable, next and disable for the way-point guide are three unrelated table entries,
            /// so a next or disable without a prior enable is passed on just as it comes.
            /// </summary>
            protected virtual int recvEnableWayPoint(EnableWayPoint param) { return 0; }
            private static int recvEnableWayPoint(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_EnableWayPoint(out EnableWayPoint param, v);
                self.OnRecvEnableWayPoint?.Invoke(param);
                return self.recvEnableWayPoint(param);
            }

            protected virtual int recvNextWayPoint(NextWayPoint param) { return 0; }
            private static int recvNextWayPoint(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_NextWayPoint(out NextWayPoint param, v);
                self.OnRecvNextWayPoint?.Invoke(param);
                return self.recvNextWayPoint(param);
            }

            protected virtual int recvDisableWayPoint(DisableWayPoint param) { return 0; }
            private static int recvDisableWayPoint(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_DisableWayPoint(out DisableWayPoint param, v);
                self.OnRecvDisableWayPoint?.Invoke(param);
                return self.recvDisableWayPoint(param);
            }

            /// <summary>
            /// Private delegate field, not a public event: code outside this class cannot attach a
            /// handler, and subclasses react to the message only through the recvChangeJoiningLimit
            /// override.
            /// </summary>
            private DelegateTypeChangeJoiningLimit OnRecvChangeJoiningLimit;
            protected virtual int recvChangeJoiningLimit(ChangeJoiningLimit param) { return 0; }
            private static int recvChangeJoiningLimit(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ChangeJoiningLimit(out ChangeJoiningLimit param, v);
                self.OnRecvChangeJoiningLimit?.Invoke(param);
                return self.recvChangeJoiningLimit(param);
            }

            /// <summary>
            /// Each progress notice before quest start is a separate dispatch; this class does not
            /// check that they arrive in sequence.
            /// </summary>
            protected virtual int recvQuestStartPerformanceNotification(QuestStartPerformanceNotification param) { return 0; }
            private static int recvQuestStartPerformanceNotification(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_QuestStartPerformanceNotification(out QuestStartPerformanceNotification param, v);
                self.OnRecvQuestStartPerformanceNotification?.Invoke(param);
                return self.recvQuestStartPerformanceNotification(param);
            }

            /// <summary>
            /// The scene transition is only announced here; the switch itself is left to whoever
            /// handles the event or the override.
            /// </summary>
            protected virtual int recvSceneTranslationNotification(SceneTranslationNotification param) { return 0; }
            private static int recvSceneTranslationNotification(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SceneTranslationNotification(out SceneTranslationNotification param, v);
                self.OnRecvSceneTranslationNotification?.Invoke(param);
                return self.recvSceneTranslationNotification(param);
            }

            /// <summary>
            /// Timer object placement is forwarded as is; no timer runs inside this class.
            /// </summary>
            protected virtual int recvDisplayTimerObjectNotification(DisplayTimerObjectNotification param) { return 0; }
            private static int recvDisplayTimerObjectNotification(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_DisplayTimerObjectNotification(out DisplayTimerObjectNotification param, v);
                self.OnRecvDisplayTimerObjectNotification?.Invoke(param);
                return self.recvDisplayTimerObjectNotification(param);
            }

            /// <summary>
            /// Enabling and disabling the pointing icon are separate entries, so the shown or
            /// hidden state is kept only by listeners.
            /// </summary>
            protected virtual int recvEnableUiPointing(EnableUiPointing param) { return 0; }
            private static int recvEnableUiPointing(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_EnableUiPointing(out EnableUiPointing param, v);
                self.OnRecvEnableUiPointing?.Invoke(param);
                return self.recvEnableUiPointing(param);
            }

            protected virtual int recvDisableUiPointing(DisableUiPointing param) { return 0; }
            private static int recvDisableUiPointing(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_DisableUiPointing(out DisableUiPointing param, v);
                self.OnRecvDisableUiPointing?.Invoke(param);
                return self.recvDisableUiPointing(param);
            }

            /// <summary>
            /// Obstacle spawn, hit point change and destruction arrive separately, and no record of
            /// obstacles is kept here between them.
            /// </summary>
            protected virtual int recvObstacleSpawned(ObstacleSpawned param) { return 0; }
            private static int recvObstacleSpawned(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ObstacleSpawned(out ObstacleSpawned param, v);
                self.OnRecvObstacleSpawned?.Invoke(param);
                return self.recvObstacleSpawned(param);
            }

            protected virtual int recvChangeObstacleHitPoint(ChangeObstacleHitPoint param) { return 0; }
            private static int recvChangeObstacleHitPoint(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ChangeObstacleHitPoint(out ChangeObstacleHitPoint param, v);
                self.OnRecvChangeObstacleHitPoint?.Invoke(param);
                return self.recvChangeObstacleHitPoint(param);
            }

            /// <summary>
            /// A destruction notice is raised even for an obstacle this receiver never saw spawn,
            /// since nothing is checked before raising.
            /// </summary>
            protected virtual int recvObstacleDestroyed(ObstacleDestroyed param) { return 0; }
            private static int recvObstacleDestroyed(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ObstacleDestroyed(out ObstacleDestroyed param, v);
                self.OnRecvObstacleDestroyed?.Invoke(param);
                return self.recvObstacleDestroyed(param);
            }

            /// <summary>
            /// Cancelling a player skill is its own message, independent of recvCancelEnemySkill
            /// and recvCancelSkillService further down.
            /// </summary>
            protected virtual int recvCancelPlayerWaza(CancelPlayerWaza param) { return 0; }
            private static int recvCancelPlayerWaza(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_CancelPlayerWaza(out CancelPlayerWaza param, v);
                self.OnRecvCancelPlayerWaza?.Invoke(param);
                return self.recvCancelPlayerWaza(param);
            }

            /// <summary>
            /// An override may return any int, but Dispatch discards the result, so a non-zero
            /// value has no effect on routing or on later messages.
            /// </summary>
            protected virtual int recvChangeHitPoint(ChangeHitPoint param) { return 0; }
            private static int recvChangeHitPoint(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ChangeHitPoint(out ChangeHitPoint param, v);
                self.OnRecvChangeHitPoint?.Invoke(param);
                return self.recvChangeHitPoint(param);
            }

            protected virtual int recvChangeNormalAttack(ChangeNormalAttack param) { return 0; }
            private static int recvChangeNormalAttack(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ChangeNormalAttack(out ChangeNormalAttack param, v);
                self.OnRecvChangeNormalAttack?.Invoke(param);
                return self.recvChangeNormalAttack(param);
            }

            /// <summary>
            /// Appearance data of other players comes through this entry, separate from
            /// recvNewCharacter, so the two can arrive in either order.
            /// </summary>
            protected virtual int recvSyncOtherPlayerCharacter(SyncOtherPlayerCharacter param) { return 0; }
            private static int recvSyncOtherPlayerCharacter(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncOtherPlayerCharacter(out SyncOtherPlayerCharacter param, v);
                self.OnRecvSyncOtherPlayerCharacter?.Invoke(param);
                return self.recvSyncOtherPlayerCharacter(param);
            }

            /// <summary>
            /// Cooldown, special gauge and recovery gauge changes, here and in the two hooks below,
            /// are separate messages with separate events.
            /// </summary>
            protected virtual int recvChangeSkillCoolDown(ChangeSkillCoolDown param) { return 0; }
            private static int recvChangeSkillCoolDown(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ChangeSkillCoolDown(out ChangeSkillCoolDown param, v);
                self.OnRecvChangeSkillCoolDown?.Invoke(param);
                return self.recvChangeSkillCoolDown(param);
            }

            protected virtual int recvChangeSpecialSkill(ChangeSpecialSkill param) { return 0; }
            private static int recvChangeSpecialSkill(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ChangeSpecialSkill(out ChangeSpecialSkill param, v);
                self.OnRecvChangeSpecialSkill?.Invoke(param);
                return self.recvChangeSpecialSkill(param);
            }

            protected virtual int recvChangeWaitingRecovery(ChangeWaitingRecovery param) { return 0; }
            private static int recvChangeWaitingRecovery(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ChangeWaitingRecovery(out ChangeWaitingRecovery param, v);
                self.OnRecvChangeWaitingRecovery?.Invoke(param);
                return self.recvChangeWaitingRecovery(param);
            }

            protected virtual int recvHitEnemySkill(HitEnemySkill param) { return 0; }
            private static int recvHitEnemySkill(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_HitEnemySkill(out HitEnemySkill param, v);
                self.OnRecvHitEnemySkill?.Invoke(param);
                return self.recvHitEnemySkill(param);
            }

            /// <summary>
            /// Delivered like every other message. The receiver records nothing about login state,
            /// so later messages are dispatched the same way whether or not a login result has
            /// arrived.
            /// </summary>
            protected virtual int recvLoginResult(LoginResult param) { return 0; }
            private static int recvLoginResult(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_LoginResult(out LoginResult param, v);
                self.OnRecvLoginResult?.Invoke(param);
                return self.recvLoginResult(param);
            }

            /// <summary>
            /// A character leaving is announced only through this event and the hook; the receiver
            /// itself holds no character list to remove it from.
            /// </summary>
            protected virtual int recvLogoutCharacter(LogoutCharacter param) { return 0; }
            private static int recvLogoutCharacter(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_LogoutCharacter(out LogoutCharacter param, v);
                self.OnRecvLogoutCharacter?.Invoke(param);
                return self.recvLogoutCharacter(param);
            }

            /// <summary>
            /// Private delegate field rather than a public event, so only this class could assign
            /// it; a subclass sees this message by overriding recvMultipleLoginDetection.
            /// </summary>
            private DelegateTypeMultipleLoginDetection OnRecvMultipleLoginDetection;
            protected virtual int recvMultipleLoginDetection(MultipleLoginDetection param) { return 0; }
            private static int recvMultipleLoginDetection(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_MultipleLoginDetection(out MultipleLoginDetection param, v);
                self.OnRecvMultipleLoginDetection?.Invoke(param);
                return self.recvMultipleLoginDetection(param);
            }

            protected virtual int recvSyncPlayerAttack(SyncPlayerAttack param) { return 0; }
            private static int recvSyncPlayerAttack(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncPlayerAttack(out SyncPlayerAttack param, v);
                self.OnRecvSyncPlayerAttack?.Invoke(param);
                return self.recvSyncPlayerAttack(param);
            }

            /// <summary>
            /// Down and return to battle, recvPlayerReturnToBattle below, are separate entries, and
            /// this class keeps no flag between them.
            /// </summary>
            protected virtual int recvPlayerCharacterDown(PlayerCharacterDown param) { return 0; }
            private static int recvPlayerCharacterDown(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_PlayerCharacterDown(out PlayerCharacterDown param, v);
                self.OnRecvPlayerCharacterDown?.Invoke(param);
                return self.recvPlayerCharacterDown(param);
            }

            /// <summary>
            /// Private field, not an event: outside code cannot subscribe, so the
            /// recvSyncPlayerChargeB override is the only way a subclass reacts to this message.
            /// </summary>
            private DelegateTypeSyncPlayerChargeB OnRecvSyncPlayerChargeB;
            protected virtual int recvSyncPlayerChargeB(SyncPlayerChargeB param) { return 0; }
            private static int recvSyncPlayerChargeB(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncPlayerChargeB(out SyncPlayerChargeB param, v);
                self.OnRecvSyncPlayerChargeB?.Invoke(param);
                return self.recvSyncPlayerChargeB(param);
            }

            /// <summary>
            /// Likewise a private field; the charge start above and this finish notice are not
            /// paired here, and each reaches only its own override.
            /// </summary>
            private DelegateTypeSyncPlayerChargeBFinished OnRecvSyncPlayerChargeBFinished;
            protected virtual int recvSyncPlayerChargeBFinished(SyncPlayerChargeBFinished param) { return 0; }
            private static int recvSyncPlayerChargeBFinished(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncPlayerChargeBFinished(out SyncPlayerChargeBFinished param, v);
                self.OnRecvSyncPlayerChargeBFinished?.Invoke(param);
                return self.recvSyncPlayerChargeBFinished(param);
            }

            protected virtual int recvPlayerReturnToBattle(PlayerReturnToBattle param) { return 0; }
            private static int recvPlayerReturnToBattle(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_PlayerReturnToBattle(out PlayerReturnToBattle param, v);
                self.OnRecvPlayerReturnToBattle?.Invoke(param);
                return self.recvPlayerReturnToBattle(param);
            }

            /// <summary>
            /// The warp result is forwarded as one message; nothing here moves or updates a
            /// character.
            /// </summary>
            protected virtual int recvWarp(Warp param) { return 0; }
            private static int recvWarp(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_Warp(out Warp param, v);
                self.OnRecvWarp?.Invoke(param);
                return self.recvWarp(param);
            }

            protected virtual int recvSyncPlayerWaza(SyncPlayerWaza param) { return 0; }
            private static int recvSyncPlayerWaza(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncPlayerWaza(out SyncPlayerWaza param, v);
                self.OnRecvSyncPlayerWaza?.Invoke(param);
                return self.recvSyncPlayerWaza(param);
            }

            /// <summary>
            /// Private delegate field, so outside code cannot subscribe; a subclass reacts to this
            /// position message only by overriding recvSyncPlayerPosition.
            /// </summary>
            private DelegateTypeSyncPlayerPosition OnRecvSyncPlayerPosition;
            protected virtual int recvSyncPlayerPosition(SyncPlayerPosition param) { return 0; }
            private static int recvSyncPlayerPosition(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncPlayerPosition(out SyncPlayerPosition param, v);
                self.OnRecvSyncPlayerPosition?.Invoke(param);
                return self.recvSyncPlayerPosition(param);
            }

            /// <summary>
            /// The PvP finish and start notices are separate entries, and a finish is raised even
            /// if no start was seen by this receiver.
            /// </summary>
            protected virtual int recvPvPFinished(PvPFinished param) { return 0; }
            private static int recvPvPFinished(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_PvPFinished(out PvPFinished param, v);
                self.OnRecvPvPFinished?.Invoke(param);
                return self.recvPvPFinished(param);
            }

            protected virtual int recvPvPStart(PvPStart param) { return 0; }
            private static int recvPvPStart(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_PvPStart(out PvPStart param, v);
                self.OnRecvPvPStart?.Invoke(param);
                return self.recvPvPStart(param);
            }

            /// <summary>
            /// The quest finish notice and recvCompleteToCalculateQuestResult below are distinct
            /// messages. This class does not wait for one before raising the other.
            /// </summary>
            protected virtual int recvQuestFinishNotification(QuestFinishNotification param) { return 0; }
            private static int recvQuestFinishNotification(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_QuestFinishNotification(out QuestFinishNotification param, v);
                self.OnRecvQuestFinishNotification?.Invoke(param);
                return self.recvQuestFinishNotification(param);
            }

            protected virtual int recvCompleteToCalculateQuestResult(CompleteToCalculateQuestResult param) { return 0; }
            private static int recvCompleteToCalculateQuestResult(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_CompleteToCalculateQuestResult(out CompleteToCalculateQuestResult param, v);
                self.OnRecvCompleteToCalculateQuestResult?.Invoke(param);
                return self.recvCompleteToCalculateQuestResult(param);
            }

            /// <summary>
            /// The timer start only raises the event and hook; no elapsed time is measured or
            /// stored by this class.
            /// </summary>
            protected virtual int recvStartQuestTimer(StartQuestTimer param) { return 0; }
            private static int recvStartQuestTimer(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_StartQuestTimer(out StartQuestTimer param, v);
                self.OnRecvStartQuestTimer?.Invoke(param);
                return self.recvStartQuestTimer(param);
            }

            /// <summary>
            /// Elapsed time arrives from the server with each message and is forwarded unchanged
            /// for listeners to apply.
            /// </summary>
            protected virtual int recvSyncQuestElapsedTime(SyncQuestElapsedTime param) { return 0; }
            private static int recvSyncQuestElapsedTime(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncQuestElapsedTime(out SyncQuestElapsedTime param, v);
                self.OnRecvSyncQuestElapsedTime?.Invoke(param);
                return self.recvSyncQuestElapsedTime(param);
            }

            /// <summary>
            /// Adding and ending control of an entity, here and in recvCancelBlow, are independent
            /// entries with no pairing done in this receiver.
            /// </summary>
            protected virtual int recvSyncBlow(SyncBlow param) { return 0; }
            private static int recvSyncBlow(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncBlow(out SyncBlow param, v);
                self.OnRecvSyncBlow?.Invoke(param);
                return self.recvSyncBlow(param);
            }

            protected virtual int recvCancelBlow(CancelBlow param) { return 0; }
            private static int recvCancelBlow(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_CancelBlow(out CancelBlow param, v);
                self.OnRecvCancelBlow?.Invoke(param);
                return self.recvCancelBlow(param);
            }

            /// <summary>
            /// Each cancel notice raises only its own event, so a listener for enemy skill cancels
            /// does not see service skill cancels.
            /// </summary>
            protected virtual int recvCancelEnemySkill(CancelEnemySkill param) { return 0; }
            private static int recvCancelEnemySkill(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_CancelEnemySkill(out CancelEnemySkill param, v);
                self.OnRecvCancelEnemySkill?.Invoke(param);
                return self.recvCancelEnemySkill(param);
            }

            protected virtual int recvCancelSkillService(CancelSkillService param) { return 0; }
            private static int recvCancelSkillService(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_CancelSkillService(out CancelSkillService param, v);
                self.OnRecvCancelSkillService?.Invoke(param);
                return self.recvCancelSkillService(param);
            }

            /// <summary>
            /// The notice is forwarded as soon as it is dispatched; any waiting for the announced
            /// execution happens in listeners.
            /// </summary>
            protected virtual int recvFluctuatingCooldownNotification(FluctuatingCooldownNotification param) { return 0; }
            private static int recvFluctuatingCooldownNotification(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_FluctuatingCooldownNotification(out FluctuatingCooldownNotification param, v);
                self.OnRecvFluctuatingCooldownNotification?.Invoke(param);
                return self.recvFluctuatingCooldownNotification(param);
            }

            /// <summary>
            /// Hit stop and screen shake, in the next hook, are separate messages with separate
            /// events, so an effect needing both must subscribe to both.
            /// </summary>
            protected virtual int recvHitStopNotification(HitStopNotification param) { return 0; }
            private static int recvHitStopNotification(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_HitStopNotification(out HitStopNotification param, v);
                self.OnRecvHitStopNotification?.Invoke(param);
                return self.recvHitStopNotification(param);
            }

            protected virtual int recvImpactShakeNotification(ImpactShakeNotification param) { return 0; }
            private static int recvImpactShakeNotification(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ImpactShakeNotification(out ImpactShakeNotification param, v);
                self.OnRecvImpactShakeNotification?.Invoke(param);
                return self.recvImpactShakeNotification(param);
            }

            /// <summary>
            /// Forwarded per message with no stored state, so a repeated notice raises the event
            /// again.
            /// </summary>
            protected virtual int recvShowPredictive(ShowPredictive param) { return 0; }
            private static int recvShowPredictive(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_ShowPredictive(out ShowPredictive param, v);
                self.OnRecvShowPredictive?.Invoke(param);
                return self.recvShowPredictive(param);
            }

            protected virtual int recvStayingStraightMoving(StayingStraightMoving param) { return 0; }
            private static int recvStayingStraightMoving(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_StayingStraightMoving(out StayingStraightMoving param, v);
                self.OnRecvStayingStraightMoving?.Invoke(param);
                return self.recvStayingStraightMoving(param);
            }

            /// <summary>
            /// Emoji stamps for characters, obstacles and enemies use three separate ids and
            /// events; a listener for character stamps receives none of the other two.
            /// </summary>
            protected virtual int recvSyncEmojiStamp(SyncEmojiStamp param) { return 0; }
            private static int recvSyncEmojiStamp(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncEmojiStamp(out SyncEmojiStamp param, v);
                self.OnRecvSyncEmojiStamp?.Invoke(param);
                return self.recvSyncEmojiStamp(param);
            }

            protected virtual int recvSyncObstacleEmojiStamp(SyncObstacleEmojiStamp param) { return 0; }
            private static int recvSyncObstacleEmojiStamp(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncObstacleEmojiStamp(out SyncObstacleEmojiStamp param, v);
                self.OnRecvSyncObstacleEmojiStamp?.Invoke(param);
                return self.recvSyncObstacleEmojiStamp(param);
            }

            protected virtual int recvSyncEnemyEmojiStamp(SyncEnemyEmojiStamp param) { return 0; }
            private static int recvSyncEnemyEmojiStamp(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_SyncEnemyEmojiStamp(out SyncEnemyEmojiStamp param, v);
                self.OnRecvSyncEnemyEmojiStamp?.Invoke(param);
                return self.recvSyncEnemyEmojiStamp(param);
            }

            /// <summary>
            /// The last handler in the table's set. A new message needs its own event or field,
            /// hook, wrapper and dictionary entry added alongside these; without the entry Dispatch
            /// throws for its id.
            /// </summary>
            protected virtual int recvTelopMessage(TelopMessage param) { return 0; }
            private static int recvTelopMessage(ActionServerSessionReceiver self, IDecoded v) {
                Boxers.Unbox_TelopMessage(out TelopMessage param, v);
                self.OnRecvTelopMessage?.Invoke(param);
                return self.recvTelopMessage(param);
            }

    #endregion
    }

}
