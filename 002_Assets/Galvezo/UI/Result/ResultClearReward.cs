/*
 * Runs the clear-reward part of the result screen. It shows the gold earned and builds up to three
 * character icons whose experience gauges start at their pre-battle values. After half a second it
 * animates each gauge through every level gained. StartLevelUpDirection calls itself once per
 * gained level: it fills the gauge to 1, plays the level-up effects and resets the gauge, and its
 * last pass stops at the final fraction. Characters that level up are gathered in a dictionary,
 * and FixedUpdate empties it on a later physics step to play a single level-up voice, choosing the
 * character in current use when it is there.
 */
using Galvezo.Character.Player;
using Galvezo.Icon;
using Galvezo.Network.Rpc;
using Galvezo.Scene.Action;
using Galvezo.Sound;
using Galvezo.Utility;
using Spine.Unity;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Result {
    /// <summary>
    /// リザルト画面クリア報酬演出部分
    /// </summary>
    public class ResultClearReward : MonoBehaviour {
        [SerializeField] private CharacterIcon characterIconPrefab = null; // キャラ（ ... /Prefab/Character/CharacterIcon
        [SerializeField] private SpineUIController levelUpBack = null; // リザルト画面のレベルアップ時エフェクト ... /Prefab/Common/SpineUIController
        [SerializeField] private SpineUIController levelUpFront = null; // リザルト画面のレベルアップ時エフェクト ... /Prefab/Common/SpineUIController
        [SerializeField] private SyncText obtainGoldText = null; // 獲得ゴールド量（ ... /Prefab/Result/ResultButtonりザルト画面
        [SerializeField] private Transform[] characterIconSlots = null; 
        [SerializeField] private Image[] gaugeImages = null; 

        /// <summary>
        /// Zero means no counting sound has started. The first gauge pass starts the sound and
        /// stores its id here.
        /// </summary>
        private uint addExpSePlayId;
        // アイコンはキャラ数分を保持している
        List<CharacterIcon> characterIcons = new List<CharacterIcon>();
        // アイコンとキャラクター位置を結びつける為の辞書 リザルト時の経験値位置
        Dictionary<int, string> levelUpCharacters = new Dictionary<int, string>();

        /// <summary>
        /// Once true, further level-ups are no longer added to levelUpCharacters, which maps deck
        /// position to master id.
        /// </summary>
        bool isPlayedLevelUpVoice = false;
        /// <summary>
        /// Deck position of the character in current use. It is read in Set and decides whose voice
        /// plays.
        /// </summary>
        int currentCharacterNumber;

        public void Set(PlayerCharacter playerCharacter, int obtainGold, List<CharacterChange> characterChange) {


            // The format {0:#,0} adds group separators: 12345 shows as 12,345, and 0 shows as 0.
            obtainGoldText.text = string.Format("{0:#,0}", obtainGold);
            // Icons from an earlier Set are destroyed so that repeated calls do not stack icons in
            // the slots.
            characterIcons.ForEach(x => { if (x != null) Destroy(x.gameObject); });
            characterIcons.Clear();
            currentCharacterNumber = playerCharacter.CurrentNumber.Value;
            // Three deck positions are handled, matched to gaugeImages and characterIconSlots by
            // index.
            for (int i = 0; i < 3; i++) {
                // キャラクターがいない場合
                var character = playerCharacter.CharacterDeck.Characters.ContainsKey(i) ? playerCharacter.CharacterDeck.Characters[i] : null;
                if (character == null) {
                    // An empty position hides the gauge and its parent. The null entry keeps the
                    // icon list aligned with deck positions.
                    gaugeImages[i].transform.parent.gameObject.SetActive(false);
                    gaugeImages[i].gameObject.SetActive(false);
                    characterIcons.Add(null);
                }
                else {
                    var master = Singleton<Locator>.Instance.Character.GetOrDefaultMaster(playerCharacter.CharacterDeck.Characters[i].MasterId);
                    // The change record is matched by character id, and the icon starts at the
                    // level from before the battle.
                    var item = characterChange.FirstOrDefault(x => x.Id == character.Id.Value);
                    // 限界突破に則ったその時点でのレベル上限
                    var maxLevel = Singleton<Locator>.Instance.LimitLevel.GetLimitLevel(character.LimitBreakLevel);
                    var icon = Instantiate(characterIconPrefab, characterIconSlots[i], false);
                    icon.Set(character.Id.Value, master.iconId, item.BeforeLevel, character.LimitBreakLevel, master.rarity, master.jankenAttribute);
                    characterIcons.Add(icon);
                    // 現在のレベルが限界見たらゲージはfull
                    if (maxLevel <= item.BeforeLevel) {
                        // At or above the level cap the gauge shows full; for example, a cap of 40
                        // with a before-level of 40 gives 1.
                        gaugeImages[i].fillAmount = 1f;
                    }
                    else {
                        // For example, a before-exp of 150 against 200 needed for the next level
                        // gives 0.75.
                        gaugeImages[i].fillAmount = CalculateExpFractionRatio(item.BeforeLevel, item.BeforeExp);
                    }
                }
            }

            // 少し待ってから演出開始
            Observable.Timer(System.TimeSpan.FromSeconds(0.5f)).Subscribe(_ => {
                // Only occupied deck entries are visited, so kv.Key indexes the matching icon and
                // gauge.
                foreach (var kv in playerCharacter.CharacterDeck.Characters) {
                    var character = kv.Value;
                    var item = characterChange.FirstOrDefault(x => x.Id == character.Id.Value);
                    // 限界突破に則ったその時点でのレベル上限
                    var maxLevel = Singleton<Locator>.Instance.LimitLevel.GetLimitLevel(character.LimitBreakLevel);
                    // 終了時の経験値ゲージ
                    var endGaugeExp = maxLevel == item.AfterLevel ? 1f : CalculateExpFractionRatio(item.AfterLevel, item.AfterExp);
                    // This is the number of levels gained: before 5 and after 7 gives 2. When the
                    // after-level is at the cap, the end fraction above is 1; otherwise it is the
                    // after-exp ratio.
                    var loopCount = (item.AfterLevel - item.BeforeLevel);
                    // Characters that were already at the cap before the battle get no animation.
                    if (maxLevel > item.BeforeLevel) {
                        StartLevelUpDirection(characterIcons[kv.Key], gaugeImages[kv.Key], item.BeforeLevel, loopCount, endGaugeExp, character.LimitBreakLevel, 0, kv.Key, kv.Value.MasterId);
                    }
                }
            }).AddTo(gameObject);
        }

        private void StartLevelUpDirection(CharacterIcon icon, Image gauge, int current, int loopCount, float endExp, int limitBreakLevel, int index, int characterNum, string charaId) {
            // Each pass starts from the gauge's current fill: the pre-battle fraction on pass 0,
            // and 0 on later passes because the previous pass reset it. Passes before the last
            // fill to 1, and the last pass, where index equals loopCount, stops at endExp. With a
            // loopCount of 2 the passes go to 1, 1, then endExp.
            var startExp = gauge.fillAmount;
            // レベルは1に対して 経験値を 0.0 ~ 1.0 で表すので 1に達したら終わり よって endExp は 1
            // ただしレベル上限に達してる場合は、演出をせず1にする
            var end = (loopCount == index) ? endExp : 1;
            // The counting sound is started only while the stored id is 0.
            if(addExpSePlayId == 0) {
                addExpSePlayId = SoundManager.Instance.PlaySystemSe("se_result_count");
            }
            // Each pass lasts 0.3 seconds. When it completes with a full gauge and index below
            // loopCount, the icon's level becomes current + index + 1: from level 5, pass 0 shows
            // 6 and pass 1 shows 7.
            LeanTween.value(gauge.gameObject, val => { gauge.fillAmount = val; }, startExp, end, 0.3f)
                .setOnComplete(() => {
                    // 経験値が1の時＝レベルアップ
                    if (end >= 1 && loopCount > index) {
                        // 直近のレベルを加算してレベルアップ表示
                        icon.SetLevel((current + index + 1), limitBreakLevel);
                        // デフォルトのサイズで生成する
                        var back = Instantiate(levelUpBack, icon.transform, false);
                        // The back effect goes behind the icon and the front effect in front of
                        // it. Each one is destroyed when its playback ends.
                        back.transform.SetAsFirstSibling();
                        back.Play(() => Destroy(back));

                        var front = Instantiate(levelUpFront, icon.transform, false);
                        front.transform.SetAsLastSibling();
                        front.PlayRandom(() => Destroy(front));
                        SoundManager.Instance.PlaySystemSe("jingle_result_levelup");
                        // Level-ups are recorded only until the first voice has played.
                        if (!isPlayedLevelUpVoice) {
                            levelUpCharacters.Add(characterNum, charaId);
                        }
                    }
                    // 経験値1のまま ゲージは戻す
                    if (loopCount > index) {
                        // Resets the gauge and runs the next pass with index + 1. The chain ends
                        // on the pass where index equals loopCount.
                        gauge.fillAmount = 0;
                        // レベルアップを反映して再度ループ
                        StartLevelUpDirection(icon, gauge, current, loopCount, endExp, limitBreakLevel, index + 1, characterNum, charaId);
                    }

                    // 終了時に加算SEを止める
                    if (addExpSePlayId != 0) {
                        // Runs at the end of each pass with the stored id.
                        SoundManager.Instance.Stop(addExpSePlayId);
                    }
                });
        }

        /// <summary>
        /// 現在の経験値、現在の経験値から経験値割合を割り出す（ 現在のレベル -> 次のレベルの割合
        /// </summary>
        /// <returns>The exp fraction ratio.</returns>
        private float CalculateExpFractionRatio(int level, float exp) {
            // This is the experience needed for the next level. exp divided by it is clamped to
            // 0..1: 150 of 200 gives 0.75, and 250 of 200 gives 1.
            var nextLvExp = Singleton<Locator>.Instance.ExperiencePoint.CalculateNeedCharacterExperiencePoint(level + 1);
            return Mathf.Clamp01(exp / nextLvExp);
        }

        // キャラクター拡大演出が見栄え的にうるさいので
        // 1回目のレベルアップ時に表示したキャラのボイスを再生するようにした
        private void FixedUpdate() {
            // Nothing happens until a level-up has been recorded.
            if (levelUpCharacters.Count == 0) return;

            // Prefers the character in current use; otherwise takes the first entry in the
            // dictionary.
            if(levelUpCharacters.ContainsKey(currentCharacterNumber)) {
                PlayLevelUpVoice(levelUpCharacters[currentCharacterNumber]);
            }
            else {
                PlayLevelUpVoice(levelUpCharacters.First().Value);
            }

            // Clearing the dictionary and setting the flag means one voice plays per result.
            levelUpCharacters.Clear();
            isPlayedLevelUpVoice = true;
        }

        void PlayLevelUpVoice(string id) {
            // レベルアップボイス再生
            CharacterVoicePlayer.PlayCharacterCommonVoiceWithMasterId(id, CharacterVoicePlayer.CommonCharacterVoiceCategory.LevelUp);
        }
    }
}
