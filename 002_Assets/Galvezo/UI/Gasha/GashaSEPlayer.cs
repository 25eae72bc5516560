/*
 * Plays sound effects for the gasha direction steps, keyed by GashaDirectionWindow.DirectionType.
 * PlaySpineStartSe plays the start effect for a step. For the three open-rarity steps it also
 * starts a coroutine that plays a card-open effect after cardOpenDirectionPlayTime seconds, and
 * SkipDirection cuts that wait short. The id of every effect played is kept, so Dispose, run from
 * OnDestroy, can stop them and halt a pending coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Galvezo.Sound;
using Galvezo.Utility;
using UnityEngine;

namespace Galvezo.UI.Gasha
{
    /// <summary>ガシャの演出のSE再生</summary>
    public class GashaSEPlayer : MonoBehaviour
    {
        /// <summary>演出開始時SEリスト</summary>
        private static readonly Dictionary<GashaDirectionWindow.DirectionType, string> directionStartSeList =
            new Dictionary<GashaDirectionWindow.DirectionType, string>()
            {
                { GashaDirectionWindow.DirectionType.None, string.Empty },
                { GashaDirectionWindow.DirectionType.TapStart, "se_sys_gacha_intro" },
                { GashaDirectionWindow.DirectionType.TapWait, string.Empty },
                { GashaDirectionWindow.DirectionType.DoorRarity3, "se_sys_gacha_door_normal" },
                { GashaDirectionWindow.DirectionType.DoorRarity4, "se_sys_gacha_door_rare4" },
                { GashaDirectionWindow.DirectionType.DoorRarity5, "se_sys_gacha_door_rare5"},
                { GashaDirectionWindow.DirectionType.OpenRarity3, "se_sys_gacha_effect_normal" },
                { GashaDirectionWindow.DirectionType.OpenRarity4, "se_sys_gacha_effect_rare4" },
                { GashaDirectionWindow.DirectionType.OpenRarity5, string.Empty },
                { GashaDirectionWindow.DirectionType.OepnRarity5Alert, "se_sys_gacha_effect_rare5" },
                { GashaDirectionWindow.DirectionType.Kakera, string.Empty},
            };

        /// <summary>カードオープン時SEリスト</summary>
        private static readonly Dictionary<GashaDirectionWindow.DirectionType, string> cardOpenSeList =
            new Dictionary<GashaDirectionWindow.DirectionType, string>()
            {
                { GashaDirectionWindow.DirectionType.OpenRarity3, "se_sys_gacha_normal" },
                { GashaDirectionWindow.DirectionType.OpenRarity4, "se_sys_gacha_rare4" },
                { GashaDirectionWindow.DirectionType.OpenRarity5, "se_sys_gacha_rare5" },
            };


        /// <summary>タップSE</summary>
        private static readonly string tapSeName = "se_sys_gacha_tap";

        /// <summary>カード出現演出のSE再生のコルーチン</summary>
        Coroutine openSeCoroutine = null;

        /// <summary>カード出現演出のSE再生までの残り時間</summary>
        private float openSeRemainingTime = 0.0f;

        /// <summary>再生したSEのIDリスト</summary>
        private List<uint> playSeList = new List<uint>();

        /// <summary>カードが登場して再生SEを変える開始タイミング</summary>
        [SerializeField]
        private float cardOpenDirectionPlayTime = 1.3f;


        private void OnDestroy()
        {
            Dispose();
        }


        /// <summary>スパイン演出開始時のSE再生</summary>
        public void PlaySpineStartSe( GashaDirectionWindow.DirectionType directionType )
        {
            // A type missing from directionStartSeList plays nothing and schedules nothing, even
            // if cardOpenSeList has an entry for it.
            if ( !directionStartSeList.ContainsKey(directionType) )
            {
                return;
            }

            // An empty string means no start effect. OpenRarity5 has none, but it still schedules
            // its card-open effect below, because the two tables are checked separately.
            if (!string.IsNullOrEmpty(directionStartSeList[directionType]))
            {
                PlaySe(directionStartSeList[directionType]);
            }

            if ( cardOpenSeList.ContainsKey(directionType) )
            {
                // Only OpenRarity3, OpenRarity4 and OpenRarity5 are in cardOpenSeList, so only
                // those steps get the delayed effect.
                openSeCoroutine = StartCoroutine(PlayOpenSeCoroutine(directionType));
            }
        }

        /// <summary>ドア演出中のタップSEの再生</summary>
        public void PlayTapSe()
        {
            PlaySe(tapSeName);
        }

        /// <summary>演出の強制スキップ時の処理</summary>
        public void SkipDirection()
        {
            // With the countdown at zero, the coroutine's loop ends at its next check, so the
            // card-open effect plays on the next frame instead of after the full delay.
            openSeRemainingTime = 0.0f;
        }

        /// <summary>資源の廃棄</summary>
        private void Dispose()
        {
            if (openSeCoroutine != null)
            {
                StopCoroutine(openSeCoroutine);
                openSeCoroutine = null;
            }

            // Stops every effect started through PlaySe, using the ids the sound manager returned
            // for them.
            playSeList.ForEach(x => SingletonMonoBehaviour<SoundManager>.Instance.Stop(x));
        }

        /// <summary>カード出現演出のSE再生のコルーチン</summary>
        private IEnumerator PlayOpenSeCoroutine(GashaDirectionWindow.DirectionType currentDirectionType)
        {
            // The countdown lives in a field so SkipDirection can shorten it; at 60 frames per
            // second the default of 1.3 seconds takes about 78 passes.
            openSeRemainingTime = cardOpenDirectionPlayTime;

            while (openSeRemainingTime > 0.0f)
            {
                // Subtracting deltaTime on each pass keeps the wait measured in seconds, whatever
                // the frame rate.
                openSeRemainingTime -= Time.deltaTime;
                yield return new WaitForSeconds(0.0f);
            }

            PlaySe(cardOpenSeList[currentDirectionType]);
            // Clearing the handle marks that no card-open effect is pending, so Dispose does not
            // try to stop a finished coroutine.
            openSeCoroutine = null;
        }

        /// <summary>SEの再生</summary>
        private void PlaySe(string seName)
        {
            // Keeps the id returned by PlaySystemSe so Dispose can stop this sound later.
            playSeList.Add( SingletonMonoBehaviour<SoundManager>.Instance.PlaySystemSe(seName) );
        }
    }
}
