/*
 * Loads Spine SkeletonGraphic components for skill cut-ins and keeps them in caches, reached
 * through a lazily created Instance. LoadAsync picks one of two paths by name. Names starting with
 * "scp_" load one prefab into the skill-card cache. Any other name loads foreground, character and
 * background prefabs into three caches, all keyed by the requested name. Each prefab comes from
 * bundle "cutin/skill/<asset>" as symbolic asset "<asset>.prefab". The GetOrDefault methods only
 * read the caches, so they see a component once the matching LoadAsync has emitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Spine.Unity;
using UnityEngine;

namespace Galvezo.Asset {
    public class CutInLoader
    {
        private static CutInLoader instance;
        
        private Loader<GameObject> loader = new Loader<GameObject>();

        private Dictionary<string, SkeletonGraphic> foregroundCache = new Dictionary<string, SkeletonGraphic>();
        private Dictionary<string, SkeletonGraphic> backgroundCache = new Dictionary<string, SkeletonGraphic>();
        private Dictionary<string, SkeletonGraphic> characterCache = new Dictionary<string, SkeletonGraphic>();

        private Dictionary<string, SkeletonGraphic> skillcardCache = new Dictionary<string, SkeletonGraphic>();

        public CutInLoader()
        { }
        
        /// <summary>
        /// Created on first access. The public constructor still allows separate instances, each
        /// with its own caches.
        /// </summary>
        public static CutInLoader Instance {
            get {
                if(null == instance) {
                    instance = new CutInLoader();
                }
                return instance;
            }
        }

        static readonly string BackgroundCutFormat = "Cut_0000_BG_{0}010";
        static readonly string ForegroundCutFormat = "{0}_moji";
        static readonly string CharacterCutFormat  = "{0}_chara";
        public static readonly string SkillCardCutHeader = "scp_";
        
        static readonly string assetBundleNameFormat = "cutin/skill/{0}";
        static readonly string extentionFormat       = "{0}.prefab";
        
        /// <summary>
        /// Empties only the foreground and character caches. Background and skill-card entries
        /// remain, so later LoadAsync calls do not reload them.
        /// </summary>
        public void Clear() {
            foregroundCache.Clear();
            characterCache.Clear();
        }

        public SkeletonGraphic GetOrDefault(string name) {
            return characterCache.GetOrDefault(name);
        }

        public SkeletonGraphic GetOrDefaultForeground(string name) {
            return foregroundCache.GetOrDefault(name);
        }

        public SkeletonGraphic GetOrDefaultBackground(string name) {
            return backgroundCache.GetOrDefault(name);
        }

        public SkeletonGraphic GetOrDefaultSkillCard(string name)
        {
            return skillcardCache.GetOrDefault(name);
        }

        /// <summary>
        /// A null or empty name completes at once with one Unit. Otherwise only the parts whose
        /// cache lacks the name are requested, and the result signals when they have all been
        /// stored.
        /// </summary>
        public IObservable<Unit> LoadAsync(string name) {
            if(string.IsNullOrEmpty(name)) {
                return Observable.ReturnUnit();
            }
            var tasks = name.StartsWith(SkillCardCutHeader) ? LoadSkillCardSkill(name) : LoadCharacterSkill(name);

            return Observable.WhenAll(tasks);
        }

        private List<IObservable<Unit>> LoadCharacterSkill(string name)
        {
            var tasks = new List<IObservable<Unit>>();
            if (foregroundCache.ContainsKey(name) == false) {
                tasks.Add( LoadInternal(name, string.Format(ForegroundCutFormat, name), foregroundCache));
            }
            if (characterCache.ContainsKey(name) == false) {
                tasks.Add( LoadInternal(name, string.Format(CharacterCutFormat, name), characterCache));
            }
            if (backgroundCache.ContainsKey(name) == false) {
                // The background is chosen by the first character of the fourth '_'-separated part
                // of the name. For "a_b_c_X9" the part is "X9", the character is 'X', and the
                // asset is "Cut_0000_BG_X010". A name with fewer than four parts, or an empty
                // fourth part, throws here.
                var characterElement = name.Split('_')[3][0];
                var background = string.Format(BackgroundCutFormat, characterElement);
                tasks.Add(LoadInternal(name, background, backgroundCache));
            }
            return tasks;
        }
        private List<IObservable<Unit>> LoadSkillCardSkill(string name)
        {
            var tasks = new List<IObservable<Unit>>();
            if (skillcardCache.ContainsKey(name) == false) {
                tasks.Add( LoadInternal(name, name, skillcardCache));
            }
            return tasks;
        }
        
        
        /// <summary>
        /// The component is stored under key, not under the bundle name, so all three character
        /// caches share the requested name as key. The indexer overwrites an existing entry. If the
        /// prefab has no SkeletonGraphic, the cache holds null.
        /// </summary>
        private IObservable<Unit> LoadInternal(string key, string assetBundleName, Dictionary<string, SkeletonGraphic> cache) {
            return loader.LoadAsync(new AssetBundlePath(string.Format(assetBundleNameFormat, assetBundleName))
                                    , new AssetPath(string.Format(extentionFormat, assetBundleName), isSymbol: true))
                                    .Select(obj => {
                                        cache[key] = obj.GetComponent<SkeletonGraphic>();
                                        return Unit.Default;
                                    });
        }
    }
}
