/*
 * Runs the character release animation window. Play creates the animation prefab under the window,
 * fills in the character icon, a scaled piece icon and a name text that follows a Spine bone and
 * slot, starts the release sound, and picks the animation set by rarity. Tapping the back
 * animation, or pressing back while the close button is hidden, speeds every skeleton up a
 * hundredfold and stops the sounds. When the star animation ends, OnComplete plays the character
 * voice, shows the close button and loops the back animation. Closing the window runs the callback
 * given to Play.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Galvezo.Utility;
using SolteRex;
using Galvezo.Icon;
using Galvezo.Sound;

namespace Galvezo.UI.Piece
{
    /// <summary>
    /// キャラクター解放演出ウィンドウ
    /// </summary>
    class CharacterReleaseDirection : Window
    {
        /// <summary>
        /// 演出再生パラメーター
        /// </summary>
        [Serializable]
        public struct PlayParameter
        {
            /// <summary>
            /// 前面演出名
            /// </summary>
            public string front;

            /// <summary>
            /// 背面演出名
            /// </summary>
            public string back;

            /// <summary>
            /// エフェクト演出名
            /// </summary>
            public string star;
        }

        // レア3用パラメーター
        [Header("レア3")]
        [SerializeField]
        private PlayParameter rarity3Parameter;

        // レア4用パラメーター
        [Header("レア4")]
        [SerializeField]
        private PlayParameter rarity4Parameter;

        // レア5用パラメーター
        [Header("レア5")]
        [SerializeField]
        private PlayParameter rarity5Parameter;

        // 欠片アイコンのプレハブ
        [SerializeField]
        private PieceIcon pieceIconPrefab;

        // 欠片アイコンサイズ
        [SerializeField]
        private float iconScale = 1.6f;

        // 閉じるボタン
        [SerializeField]
        private Button closeButton;

        // 5スターエフェクトが再生開始されるまでの秒数
        [SerializeField]
        private float fivestarEffectPlaySec = 2.8f;

        // 追加されたオブジェクト
        private GameObject root;

        // 背面演出用制御オブジェクト
        private SpineUIController backSpine;

        // 前面演出用制御オブジェクト
        private SpineUIController frontSpine;

        // 星エフェクト用制御オブジェクト
        private SpineUIController starSpine;

        // 背面用アニメーション名
        private string backAnimation;

        // 背面操作ボタン
        private UnityEngine.UI.Button backButton;

        // 再生キャラID
        private string characterId;

        // 終了時に呼ばれるコールバック
        private Action onClose;

        // キャラ解放再生SE
        private uint releaseSe;

        // 5スターエフェクトのSE再生コルーチン
        private Coroutine fiveStarEffectSeCoroutine;

        /// <summary>
        /// The close button stays hidden until OnComplete, and OnBackKey uses its active state to
        /// choose between skipping and closing.
        /// </summary>
        public override void OnOpen()
        {
            base.OnOpen();

            closeButton.gameObject.SetActive(false);
            closeButton.onClick.AddListener(CloseWindow);
        }

        /// <summary>
        /// The callback runs before the base close logic.
        /// </summary>
        public override void OnClose()
        {
            // 終了コールバック
            if (onClose != null)
            {
                onClose();
            }

            base.OnClose();
        }

        /// <summary>
        /// Returns true in both branches, so the back key is always treated as handled here.
        /// </summary>
        public override bool OnBackKey()
        {
            // 待機アニメーションに移行していない場合、スキップ
            if (!closeButton.gameObject.activeSelf)
            {
                OnSkip();
            }
            // 待機アニメーションに移行している場合、ウィンドウを閉じる
            else
            {
                CloseWindow();
            }

            return true;
        }

        /// <summary>
        /// ウィンドウを表示する。
        /// </summary>
        /// <param name="characterName">キャラ名</param>
        /// <param name="iconId">キャラアイコンのID</param>
        /// <param name="rarity">レアリティ</param>
        /// <param name="characterId">キャラクターID</param>
        /// <param name="onClose">ウィンドウ終了時に呼ばれるデリゲート</param>
        public void Play(GameObject prefab, string characterName, IconID iconId, CharacterRarity rarity, string characterId, Action onClose = null)
        {
            // Stored first so the early close for an unsupported rarity still runs the callback.
            this.onClose = onClose;
            // Must come before the lookups below, because it sets root and the back and front
            // controllers.
            AddDirectionObject(prefab);

            // キャラアイコン
            var iconImage = root.transform.Find("CharacterIcon").GetComponent<IconImage>();
            iconImage.Set(IconType.PLANT, iconId, true);

            var iconRoot = root.transform.Find("KakeraRoot");
            var kakeraIcon = Instantiate(pieceIconPrefab, iconRoot, false);
            kakeraIcon.Set(iconId, rarity, 0);
            kakeraIcon.SetActiveCountText(false);

            // With the default scale of 1.6, the icon becomes 1.6 times its size on every axis.
            kakeraIcon.transform.localScale = Vector3.one * iconScale;

            frontSpine = root.transform.Find("Front").GetComponent<SpineUIController>();
            // starSpine is set only here, and the private Play below uses it, so this line must
            // run before that call.
            starSpine = root.transform.Find("FrontStar").GetComponent<SpineUIController>();


            // The name text is found under the window itself, not the prefab root; the followers
            // below make it track the animation.
            var characterNameTransform = transform.Find("NameText");
            // テキスト
            characterNameTransform.GetComponent<SyncText>().text = characterName;
            // テキストをボーンに追従
            var boneFollower = characterNameTransform.GetComponent<Spine.Unity.BoneFollowerGraphic>();
            // The bone and the slot share one name and both come from the front skeleton, so
            // position and colour follow the same part of the animation.
            boneFollower.boneName = "charactername";
            boneFollower.skeletonGraphic = frontSpine.Skeleton;
            // テキストの色をスロットに追従
            var colorFollower = characterNameTransform.GetComponent<SpineSlotColorFollower>();
            colorFollower.slotName = "charactername";
            colorFollower.SkeletonGraphic = frontSpine.Skeleton;

            // The returned handle is kept so OnSkip can stop this sound.
            releaseSe = SingletonMonoBehaviour<SoundManager>.Instance.PlaySystemSe("se_sys_unlock_char");
            PlayParameter parameter;
            switch (rarity)
            {
                case CharacterRarity.THREE_STAR:
                    parameter = rarity3Parameter;
                    break;
                case CharacterRarity.FOUR_STAR:
                    parameter = rarity4Parameter;
                    break;
                case CharacterRarity.FIVE_STAR:
                    // Only five-star releases start the delayed extra sound; the coroutine is kept
                    // so a skip can cancel it.
                    fiveStarEffectSeCoroutine = StartCoroutine(PlayFiveStarEffectSeCotoutine());
                    parameter = rarity5Parameter;
                    break;
                default:
                    // Any other rarity closes the window at once and returns before any animation,
                    // so characterId is never set.
                    CloseWindow();
                    return;
            }
            // Saved so OnComplete can start the matching loop animation.
            backAnimation = parameter.back;
            Play(parameter);

            // Read later by OnComplete to pick the character voice.
            this.characterId = characterId;
        }

        void AddDirectionObject(GameObject prefab)
        {
            // SetAsFirstSibling draws the animation behind the window's other children, such as
            // the close button and name text.
            root = Instantiate(prefab, this.transform, false);
            root.transform.SetAsFirstSibling();
            backSpine = root.transform.Find("Back").GetComponent<SpineUIController>();
            frontSpine = root.transform.Find("Front").GetComponent<SpineUIController>();
            // The button sits on the back skeleton, so tapping the animation area skips it.
            backButton = backSpine.GetComponent<UnityEngine.UI.Button>();
            backButton.onClick.AddListener(OnSkip);
        }

        /// <summary>
        /// 再生開始。
        /// </summary>
        void Play(PlayParameter param)
        {
            // Speeds are reset to normal in case an earlier skip left them at 100.
            backSpine.Skeleton.timeScale = 1.0f;
            frontSpine.Skeleton.timeScale = 1.0f;
            starSpine.Skeleton.timeScale = 1.0f;

            backButton.onClick.AddListener(OnSkip);
            backSpine.Play(param.back);
            frontSpine.Play(param.front);
            // The end of the star animation marks the end of the whole sequence: speeds go back to
            // normal for the loop, and the back button's listeners are removed so tapping no
            // longer skips.
            starSpine.Play(param.star, () =>
            {
                backSpine.Skeleton.timeScale = 1.0f;
                frontSpine.Skeleton.timeScale = 1.0f;
                starSpine.Skeleton.timeScale = 1.0f;

                backButton.onClick.RemoveAllListeners();
                OnComplete();
            });
        }

        /// <summary>
        /// スキップ。
        /// </summary>
        void OnSkip()
        {
            // At 100 times speed the animations finish almost at once, and the star completion
            // callback still runs OnComplete.
            backSpine.Skeleton.timeScale = 100f;
            frontSpine.Skeleton.timeScale = 100f;
            starSpine.Skeleton.timeScale = 100f;

            // 解放SEの停止
            SingletonMonoBehaviour<SoundManager>.Instance.Stop(releaseSe);

            // 5スターエフェクトのSE再生中止
            if (fiveStarEffectSeCoroutine != null)
            {
                // The coroutine exists only for five-star releases, and stopping it cancels the
                // rare sound if its delay has not run out yet.
                StopCoroutine(fiveStarEffectSeCoroutine);
            }
        }

        /// <summary>
        /// 演出再生終了時処理。
        /// </summary>
        void OnComplete()
        {
            // Plays the character's voice for getting a new character, using the ID stored by
            // Play.
            CharacterVoicePlayer.PlayCharacterCommonVoiceWithMasterId(characterId, CharacterVoicePlayer.CommonCharacterVoiceCategory.GetCharacter);

            closeButton.gameObject.SetActive(true);

            backSpine.Loop = true;
            // Loop is set before playing, and the name adds a suffix to the saved back animation,
            // so a back animation named intro would loop intro_loop.
            backSpine.Play(backAnimation + "_loop");
        }

        /// <summary>
        /// 5スターエフェクト再生SEコルーチン
        /// </summary>
        /// <returns></returns>
        private IEnumerator PlayFiveStarEffectSeCotoutine()
        {
            // The rare sound waits fivestarEffectPlaySec seconds, 2.8 by default, to line up with
            // the five-star effect.
            yield return new WaitForSeconds(fivestarEffectPlaySec);
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySystemSe("se_sys_unlock_char_rare");
        }
    }
}
