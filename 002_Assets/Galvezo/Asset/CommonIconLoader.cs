/*
 * Supplies shared UI icon sprites from one sprite atlas loaded with Resources from
 * "Icon/GeneralIcon", plus one card-effect prefab. Each public getter maps its argument through a
 * fixed name table to a sprite name and goes through GetSprite. GetSprite reloads the atlas when
 * it is missing or the requested sprite has no texture, then looks the sprite up once the reload
 * has emitted. The atlas and the prefab are held per instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.U2D;

using SolteRex;

namespace Galvezo.Asset {
    public class CommonIconLoader : IDisposable {
        static readonly string CommonIconAtlasPath = "Icon/GeneralIcon";
        static readonly string CommonItemFrame = "CommonIcon_ItemFrame_Nomal";
        static readonly string CommonItemBackground = "CommonIcon_ItemBg_Nomal";

        /// <summary>
        /// These tables are read with the indexer, so an enum value that has no entry throws
        /// KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<CharacterRarity, string> CharacterRarityFrame = new Dictionary<CharacterRarity, string>() {
            { CharacterRarity.Normal, "CommonIcon_rarity_frame_1" },
            { CharacterRarity.Advanced, "CommonIcon_rarity_frame_2" },
            { CharacterRarity.Super, "CommonIcon_rarity_frame_3" },
            { CharacterRarity.Hyper, "CommonIcon_rarity_frame_4" },
            { CharacterRarity.Extreme, "CommonIcon_rarity_frame_5" },
        };

        static readonly string CharacterKakeraFrame = "CommonIcon_rarity_frame_Kakera";
        static readonly string CharacterBackground = "CommonIcon_rarity_frameBg";

        static readonly Dictionary<SkillCardRarity, string> CardRarityFrame = new Dictionary<SkillCardRarity, string>() {
            { SkillCardRarity.Bronze, "Team_Card_Frame_B" },
            { SkillCardRarity.Silver, "Team_Card_Frame_A" },
            { SkillCardRarity.Gold, "Team_Card_Frame_S" },
        };

        /// <summary>
        /// NONE maps to an empty name, which GetSprite turns into a null sprite without touching
        /// the atlas.
        /// </summary>
        static readonly Dictionary<JankenAttribute, string> JankenIcon = new Dictionary<JankenAttribute, string>() {
            { JankenAttribute.STONE, "CommonIcon_at_gu" },
            { JankenAttribute.SCISSORS, "CommonIcon_at_tyo" },
            { JankenAttribute.PAPER, "CommonIcon_at_pa" },
            { JankenAttribute.NONE, string.Empty },
        };

        static readonly Dictionary<NenAttribute, string> NenIcon = new Dictionary<NenAttribute, string>() {
            { NenAttribute.BALANCE, "CommonIcon_nen_mu" },
            { NenAttribute.ATTACK, "CommonIcon_nen_kyou" },
            { NenAttribute.DEFENSE, "CommonIcon_nen_hou" },
            { NenAttribute.SOUL, "CommonIcon_nen_sou" },
            { NenAttribute.TRANSFORM, "CommonIcon_nen_hen" },
            { NenAttribute.STRENGTH, "CommonIcon_nen_gu" },
            { NenAttribute.TECHNIC, "CommonIcon_nen_toku" },
        };

        /// <summary>
        /// Null until a first reload finishes; each later reload replaces it.
        /// </summary>
        SpriteAtlas commonIconAtlas = null;

        GameObject cardEffectPrefab = null;

        public CommonIconLoader() {

        }

        /// <summary>
        /// Unloads the atlas asset with Resources.UnloadAsset.
        /// </summary>
        public void Dispose() {
            Resources.UnloadAsset(commonIconAtlas);
        }

        IObservable<Unit> ReloadAtlasAsync() {
            return Observable.FromCoroutine<Unit>(observer => ReloadAtlasAsync(observer));
        }
        /// <summary>
        /// This coroutine waits for the asynchronous Resources load and stores the result, which is
        /// null if the asset is not a SpriteAtlas. It then emits one Unit and completes, so
        /// anything chained after it sees the new atlas.
        /// </summary>
        IEnumerator ReloadAtlasAsync(IObserver<Unit> observer) {
            var req = Resources.LoadAsync<SpriteAtlas>(CommonIconAtlasPath);
            yield return req;

            commonIconAtlas = req.asset as SpriteAtlas;
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        /// <summary>
        /// An empty name gives a null sprite at once. If the atlas is present and the sprite has a
        /// texture, ReturnUnit emits immediately; otherwise the atlas is reloaded first. The final
        /// lookup runs inside Select, after any reload, so it reads the newly stored atlas. A name
        /// absent from the atlas also triggers a reload and still yields null.
        /// </summary>
        IObservable<Sprite> GetSprite(string name) {
            if (string.IsNullOrEmpty(name)) return Observable.Return<Sprite>(null);

            var task = Observable.ReturnUnit();

            if((null == commonIconAtlas)) {
                task = ReloadAtlasAsync();
            } else {
                var sprite = commonIconAtlas.GetSprite(name);
                // A sprite whose texture is null is treated like a missing atlas and forces a
                // reload.
                if(null == sprite || null == sprite.texture) { 
                    task = ReloadAtlasAsync();
                }
            }

            return task.Select(_ => { return commonIconAtlas.GetSprite(name); });
        }

        public IObservable<Sprite> GetCommonItemFrameAsync() {
            return GetSprite(CommonItemFrame);
        }

        public IObservable<Sprite> GetCommonItemBackgroundAsync() {
            return GetSprite(CommonItemBackground);
        }

        public IObservable<Sprite> GetCharacterFrameAsync(CharacterRarity rarity) {
            return GetSprite(CharacterRarityFrame[rarity]);
        }

        public IObservable<Sprite> GetCharacterPieceFrameAsync() {
            return GetSprite(CharacterKakeraFrame);
        }

        public IObservable<Sprite> GetCharacterBackgroundAsync() {
            return GetSprite(CharacterBackground);
        }

        public IObservable<Sprite> GetSkillCardFrameAsync(SkillCardRarity rarity) {
            return GetSprite(CardRarityFrame[rarity]);
        }

        public IObservable<Sprite> GetJankenIconAsync(JankenAttribute attribute) {
            return GetSprite(JankenIcon[attribute]);
        }

        public IObservable<Sprite> GetNenIconAsync(NenAttribute attribute) {
            return GetSprite(NenIcon[attribute]);
        }


        /// <summary>
        /// This is a coroutine, not an observable, so it does nothing until the caller runs it. The
        /// prefab from "Icon/IconEffect" is loaded once and then reused. If the asset is not a
        /// GameObject, onLoadCompleted gets null and the next call tries again.
        /// </summary>
        public IEnumerator GetCardEffectAsync(Action<GameObject> onLoadCompleted) {
            if (cardEffectPrefab == null) {
                var req = Resources.LoadAsync<GameObject>("Icon/IconEffect");
                yield return req;
                cardEffectPrefab = req.asset as GameObject;
            }
            onLoadCompleted(cardEffectPrefab);
        }
    }
}
