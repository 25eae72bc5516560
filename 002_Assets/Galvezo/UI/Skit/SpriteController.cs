/*
 * Turns skit command events from the shared SkitSubjects hub into UI sprites under separate roots:
 * titles, characters, icons anchored to other sprites, scenes, and one background that is reused.
 * Each shown sprite is registered in usingSprites under its command Number, and its resting
 * position is recorded in cachedPositions. Later commands (out, change, move, shake) find sprites
 * by that number. Cancel handlers stop the running animation and snap the sprite to its cached
 * position, with a cancelled move counted as done. Start must run before any command arrives,
 * because it creates both dictionaries and the subscriptions that OnDestroy releases.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Galvezo.Skit.Component;
using Galvezo.Utility;

namespace Galvezo.UI.Skit
{
    public class SpriteController : MonoBehaviour
    {
        /// <summary>
        /// Used only to tag log messages so a warning or error can be traced to its skit.
        /// </summary>
        public string SkitId { get; set; }

        //描画可能の画像が描かれる場所
        [SerializeField]
        private RectTransform backgroundRoot;
        [SerializeField]
        private RectTransform characterRoot;
        [SerializeField]
        private RectTransform manpuRoot;
        [SerializeField]
        private RectTransform sceneRoot;
        [SerializeField]
        private RectTransform titleRoot;

        [SerializeField]
        private Manpu manpuPrefab;

        //描かれている画像を表す
        private Dictionary<int, ISprite> usingSprites;


        //自身orペアレンツの移動が効くと座標(相対座標)が狂うので キャッシュしておく
        private Dictionary<ISprite, Vector2> cachedPositions;

        /// <summary>
        /// Owns the command subscriptions, which are disposed together in OnDestroy.
        /// </summary>
        private CompositeDisposable disposable;

        //背景　再利用する
        BackgroundImage backGround;

        void Start()
        {
            usingSprites = new Dictionary<int, ISprite>();
            cachedPositions = new Dictionary<ISprite, Vector2>();
            disposable = new CompositeDisposable();

            // Subscribing here, after the dictionaries exist, ensures no handler can run against
            // null collections.
            SkitSubjects subjects = Singleton<SkitSubjects>.Instance;
            SubscribeExecutedBehaviours(subjects);
            SubscribeCanceledBehaviours(subjects);
        }

        /// <summary>
        /// 破棄するときに購読を解除
        /// </summary>
        void OnDestroy()
        {
            disposable.Dispose();
        }

        #region Skyit Events

        /// <summary>
        /// Each Execution&lt;T&gt; stream delivers commands of one type to the matching handler
        /// below.
        /// </summary>
        private void SubscribeExecutedBehaviours(SkitSubjects subjects)
        {
            subjects.Execution<PopTitle>().Subscribe(CreateTitleImage).AddTo(disposable);
            subjects.Execution<PopImage>().Subscribe(CreateCharacter).AddTo(disposable);
            subjects.Execution<PopIcon>().Subscribe(CreateManpu).AddTo(disposable);
            subjects.Execution<PopBackground>().Subscribe(ChangeBackground).AddTo(disposable);
            subjects.Execution<PopScene>().Subscribe(CreateScene).AddTo(disposable);

            subjects.Execution<OutImage>().Subscribe(RemoveSprite).AddTo(disposable);
            subjects.Execution<ChangeImage>().Subscribe(ChangeSprite).AddTo(disposable);
            subjects.Execution<Move>().Subscribe(MoveSprite).AddTo(disposable);
            subjects.Execution<Shake>().Subscribe(ShakeSprite).AddTo(disposable);

            //複合コマンドが始まるタイミングでキャッシュ更新
            subjects.Execution<CompositeStart>().Subscribe(_ =>
            {
                // Rebuilding the cache from live positions at the start of each composite command
                // gives Move and Shake cancellations a fresh baseline to work from.
                CacheSpritePositions();
            }).AddTo(gameObject);
        }
        private void SubscribeCanceledBehaviours(SkitSubjects subjects)
        {
            // Cancelling an appearance stops only the entrance animation; the sprite stays
            // registered and on screen.
            subjects.Cancellation<PopImage>().Subscribe((PopImage pop) =>
            {
                //キャンセル時である
                if (!usingSprites.ContainsKey(pop.Number))
                {
                    //もう表示されていない場合
                    return;
                }

                ISprite sprite = usingSprites[pop.Number];
                CharacterSprite character = sprite as CharacterSprite;

                //出現アニメーションだけを中止(プレーンアニメーションの完了通知だけはとらない)
                character.CancelAppearanceAnimation();

            }).AddTo(disposable);

            subjects.Cancellation<PopScene>().Subscribe((PopScene pop) =>
            {
                //キャンセル時である
                if (!usingSprites.ContainsKey(pop.Number))
                {
                    //もう表示されていない場合
                    return;
                }

                ISprite sprite = usingSprites[pop.Number];
                SceneSprite scene = sprite as SceneSprite;

                //出現アニメーションだけを中止(プレーンアニメーションの完了通知だけはとらない)
                scene.CancelAppearanceAnimation();

            }).AddTo(disposable);

            // Works only while the sprite is still registered, which RemoveSprite allows because
            // it unregisters in the Leave callback, after the leaving animation.
            subjects.Cancellation<OutImage>().Subscribe((OutImage outImage) =>
            {
                //キャンセル時である
                if (!usingSprites.ContainsKey(outImage.Number))
                {
                    //もう表示されていない場合
                    return;
                }

                ISprite sprite = usingSprites[outImage.Number];

                //退場アニメーションを中止
                sprite.CancelLeaving();
            }).AddTo(disposable);

            subjects.Cancellation<Move>().Subscribe((Move move) =>
            {
                if (!usingSprites.ContainsKey(move.Number))
                {
                    Debug.LogWarningFormat("SkitId : {0} / 存在しないスプライトをMoveさせようとしました。\n指定された番号：{1}", SkitId, move.Number);
                    return;
                }

                // A cancelled move must still end where the full move would have ended.
                ISprite sprite = usingSprites[move.Number];

                //登録している位置にしておく
                Vector2 cachedPosition = cachedPositions[sprite] + move.Displacement;
                sprite.CancelMoving(cachedPosition);

                //キャンセルした分、位置を足しておく
                cachedPositions[sprite] = cachedPosition;
            }).AddTo(disposable);

            subjects.Cancellation<Shake>().Subscribe((Shake shake) =>
            {
                if (!usingSprites.ContainsKey(shake.Number))
                {
                    Debug.LogWarningFormat("SkitId : {0} / 存在しないスプライトをShakeさせようとしました。\n指定された番号：{1}", SkitId, shake.Number);
                    return;
                }

                ISprite sprite = usingSprites[shake.Number];

                // A shake leaves the resting position unchanged, so the sprite snaps back to the
                // cached position with no displacement added.
                Vector2 cachedPosition = cachedPositions[sprite];
                sprite.CancelMoving(cachedPosition);
            }).AddTo(disposable);
        }
        #endregion

        #region Create and Add Sprites

        /// <summary>
        /// Creates an inactive GameObject with a RectTransform under root. SetParent with false
        /// keeps local layout values, SetAsLastSibling draws it above earlier siblings, and it
        /// starts at anchored zero on the given layer. The caller or the added component must
        /// activate it.
        /// </summary>
        private static GameObject PrepareSpriteObject(Transform root, int layer, string name = null)
        {
            GameObject gameObject = new GameObject();
            if (!string.IsNullOrEmpty(name))
            {
                gameObject.name = name;
            }

            RectTransform rectTransform = gameObject.AddComponent<RectTransform>();
            rectTransform.SetParent(root, false);
            rectTransform.SetAsLastSibling();
            rectTransform.anchoredPosition = Vector2.zero;

            gameObject.SetActive(false);
            gameObject.layer = layer;

            return gameObject;
        }

        /// <summary>
        /// タイトル画像生成
        /// </summary>
        /// <param name="popTitle"></param>
        private void CreateTitleImage(PopTitle popTitle)
        {
            GameObject titleObject = PrepareSpriteObject(titleRoot, gameObject.layer, "Title");
            // Unlike the other sprites, the title object is activated here rather than by its
            // component.
            titleObject.SetActive(true);

            TitleImage title = titleObject.AddComponent<TitleImage>();
            title.Set(popTitle.Name, popTitle.Layer, popTitle.Duration, popTitle.Stretch);
            // The position is applied after Set, so the value cached below already includes it.
            title.transform.localPosition = new Vector3(popTitle.Position.x, popTitle.Position.y, 0);

            usingSprites[popTitle.Number] = title;
            cachedPositions[title] = title.Position;
        }

        private void ChangeBackground(PopBackground background)
        {
            // Unity's null check also catches a background object that has been destroyed, which
            // makes the next PopBackground build a new one.
            if (backGround == null)
            {
                //背景はやりたいサイズがバラバラなので仕方なくここで初期化　(アンチパターン)
                GameObject backG = PrepareSpriteObject(backgroundRoot, gameObject.layer, "back_ground");
                backGround = backG.AddComponent<BackgroundImage>();
            }

            backGround.Set(background.Name, true);
        }

        /// <summary>
        /// キャラクター画像生成
        /// </summary>
        /// <param name="popImage"></param>
        private void CreateCharacter(PopImage popImage)
        {
            // A taken number is logged and ignored, so the sprite already on screen keeps that
            // number.
            if (usingSprites.ContainsKey(popImage.Number))
            {
                Debug.LogErrorFormat("SkitId : {0} / Name : {1} / 既に使用中の番号だよ！: {2}", SkitId, popImage.Name, popImage.Number);
                return;
            }

            GameObject character = PrepareSpriteObject(characterRoot, gameObject.layer, popImage.Name);

            CharacterSprite sprite = character.AddComponent<CharacterSprite>();
            sprite.Set(popImage, true);

            //登録
            usingSprites[popImage.Number] = sprite;
            cachedPositions[sprite] = sprite.Position;
        }

        /// <summary>
        /// 漫符生成
        /// </summary>   
        private void CreateManpu(PopIcon icon)
        {
            if (usingSprites.ContainsKey(icon.Number))
            {
                Debug.LogErrorFormat("SkitId : {0} / Name : {1} / 既に使用中の番号だよ！: {2}", SkitId, icon.AnimationName, icon.Number);
                return;
            }

            // The icon's position comes from the referenced sprite, so that sprite must already be
            // registered.
            if (!usingSprites.ContainsKey(icon.Reference))
            {
                Debug.LogErrorFormat("SkitId : {0} / Name : {1} / 参照番号が使用されてないよ！: {2}", SkitId, icon.AnimationName, icon.Reference);
                return;
            }

            // Instantiated from the prefab under manpuRoot, rather than through
            // PrepareSpriteObject like the other sprites.
            Manpu manpu = Instantiate(manpuPrefab, manpuRoot);

            //参照画像の座標を取得し、
            //指定のオフセットを足した座標にする
            ISprite referencedSprite = usingSprites[icon.Reference];

            // Position is the reference position plus the offset; for example, a reference at
            // (200, 300) with offset (40, 80) places the icon at (240, 380). In the finish
            // callback, a non-looping icon leaves with zero duration and is then unregistered,
            // while icon.Complete runs at once either way, without waiting for the leave.
            manpu.Set(icon.AnimationName, referencedSprite.Position + icon.Offset, icon.Layer, icon.Invert, () =>
            {
                if (!manpu.Loop)
                {
                    manpu.Leave(0f, () =>
                    {
                        usingSprites.Remove(icon.Number);
                    });
                }
                icon.Complete();
            });

            //登録
            usingSprites[icon.Number] = manpu;
            cachedPositions[manpu] = manpu.Position;
        }

        /// <summary>
        /// シーン画像生成
        /// </summary>
        private void CreateScene(PopScene scene)
        {
            if (usingSprites.ContainsKey(scene.Number))
            {
                Debug.LogErrorFormat("SkitId : {0} / Name : {1} / 既に使用中の番号だよ！: {2}", SkitId, scene.Name, scene.Number);
                return;
            }

            GameObject go = PrepareSpriteObject(sceneRoot, gameObject.layer, scene.Name);

            SceneSprite sprite = go.AddComponent<SceneSprite>();
            sprite.Set(scene);

            //登録
            usingSprites[scene.Number] = sprite;
            cachedPositions[sprite] = sprite.Position;
        }
        #endregion

        /// <summary>
        /// 指定した番号のスプライトを退場アニメーションを通してから破棄する
        /// </summary>
        private void RemoveSprite(OutImage outImage)
        {
            // A missing number is logged and the command is dropped; Complete is not called for
            // it.
            if (!usingSprites.ContainsKey(outImage.Number))
            {
                Debug.LogErrorFormat("SkitId : {0} / 参照番号が使用されてないよ！: {1}", SkitId, outImage.Number);
                return;
            }

            ISprite referencedSprite = usingSprites[outImage.Number];

            // The sprite stays registered until the leave animation calls back, so an OutImage
            // cancellation can still find it meanwhile.
            referencedSprite.Leave(outImage.Duration, () =>
            {
                //破棄
                cachedPositions.Remove(referencedSprite);
                usingSprites.Remove(outImage.Number);
                outImage.Complete();
            });
        }

        /// <summary>
        /// 指定した番号のスプライトを指定した名前のスプライトに変更
        /// </summary>
        private void ChangeSprite(ChangeImage changeImage)
        {
            if (!usingSprites.ContainsKey(changeImage.Number))
            {
                Debug.LogErrorFormat("SkitId : {0} / Name : {1} / 参照番号が使用されてないよ！: {2}", SkitId, changeImage.Name, changeImage.Number);
                return;
            }

            ISprite referencedSprite = usingSprites[changeImage.Number];
            // Only characters can swap images; any other sprite type falls through to the error
            // log below.
            if (referencedSprite is CharacterSprite)
            {
                CharacterSprite character = referencedSprite as CharacterSprite;

                // A temporary child Image named "fade" is handed to Change. Its callback destroys
                // that child, applies the new layer, and re-sorts the siblings under characterRoot
                // so the draw order matches the new layer.
                GameObject child = PrepareSpriteObject(character.transform, character.gameObject.layer, "fade");
                UnityEngine.UI.Image image = child.AddComponent<UnityEngine.UI.Image>();
                image.raycastTarget = false;

                character.Change(changeImage.Duration, changeImage.Name, image, () =>
                {
                    Destroy(child);

                    //Layerを変更
                    character.Layer = changeImage.Layer;
                    AbstractSprite.SortingSpritesByLayerParameter(characterRoot);
                });
                return;
            }
            Debug.LogErrorFormat("SkitId : {0} / Name : {1} / スプライト変更はキャラクターにしかできないよ！", SkitId, changeImage.Name);
        }

        /// <summary>
        /// 現在のスプライトの座標をキャッシュ
        /// </summary>
        private void CacheSpritePositions()
        {
            // Clearing first also drops cache entries left by sprites that are no longer
            // registered.
            cachedPositions.Clear();

            foreach (ISprite sprite in usingSprites.Values)
            {
                cachedPositions[sprite] = sprite.Position;
            }
        }

        /// <summary>
        /// 座標移動アニメーション
        /// </summary>
        private void MoveSprite(Move move)
        {
            if (!usingSprites.ContainsKey(move.Number))
            {
                Debug.LogErrorFormat("SKitId {0} / 参照番号が使用されてないよ！: {1}", SkitId, move.Number);
                return;
            }

            ISprite referencedSprite = usingSprites[move.Number];

            // The displacement is added to the cache only when the move finishes, so the cache
            // keeps the resting position; the command is completed first.
            referencedSprite.Move(move.Displacement, move.Duration, () =>
            {
                move.Complete();

                //終了時にキャッシュ更新
                cachedPositions[referencedSprite] += move.Displacement;
            });
        }

        /// <summary>
        /// 振動アニメーション
        /// </summary>
        private void ShakeSprite(Shake shake)
        {
            if (!usingSprites.ContainsKey(shake.Number))
            {
                Debug.LogErrorFormat("SKitId : {0} / 参照番号が使用されてないよ！: {1}", SkitId, shake.Number);
                return;
            }

            ISprite referencedSprite = usingSprites[shake.Number];
            // A Jump is a Shake, so it arrives through this handler and is sent to the sprite's
            // Jump animation instead.
            if (shake is Jump)
            {
                referencedSprite.Jump(shake.Amplitude, shake.Repeat, shake.Duration, shake.Complete);
            }
            else
            {
                referencedSprite.Shake(shake.Amplitude, shake.Repeat, shake.Duration, shake.Complete);
            }
        }
    }
}
