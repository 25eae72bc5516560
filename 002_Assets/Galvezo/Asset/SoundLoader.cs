/*
 * Keeps loaded cue sheets (CriAtomExAcb) per resource category and frees them by reference
 * counting. SoundLoader is the static entry point: it picks a loader implementation and loads the
 * ACF. For each requested sheet name it either adds a reference to the cached sheet or loads the
 * sheet and stores it in its single SoundCache. Each SoundPurpose that asks for a sheet counts as
 * one reference. Releasing a purpose drops its references and disposes every sheet left at zero.
 * LoadTitleData or LoadCommonData must run first, because they set the loader that later loads go
 * through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Galvezo.Sound;

namespace Galvezo.Asset
{
	/// <summary>
	/// サウンドを再生するリソースの管理クラス
	/// </summary>
	public class SoundCache
	{
		/// <summary>
		/// Pairs a loaded sheet with the cue names it contains, read once from GetCueInfoList when
		/// the entry is built, and with the number of purposes currently holding it.
		/// </summary>
		private class CueSheetInfo
		{
			public CriAtomExAcb acb;
			public List<string> playList = new List<string>();
			public int reference;
			public CueSheetInfo(CriAtomExAcb acb)
			{
				this.acb = acb;
				reference = 0;
				foreach (var cueInfo in acb.GetCueInfoList())
				{
					playList.Add(cueInfo.name);
				}
			}

		}

		/// <summary>
		/// The outer key is the category and the inner key is the sheet name, so the same name
		/// under two categories makes two separate entries.
		/// </summary>
		private Dictionary<SoundLoader.ResourceCategory, Dictionary<string, CueSheetInfo>> loadedCueSheets = new Dictionary<SoundLoader.ResourceCategory, Dictionary<string, CueSheetInfo>>() {
			{SoundLoader.ResourceCategory.Bgm,new Dictionary<string,CueSheetInfo>()},
			{SoundLoader.ResourceCategory.Se,new Dictionary<string,CueSheetInfo>()},
			{SoundLoader.ResourceCategory.Voice,new Dictionary<string,CueSheetInfo>()},
		};

		/// <summary>
		/// Holds, for each purpose, the sheet names it references and their category. Every
		/// SoundPurpose value needs an entry here, because Dispose and
		/// SoundLoader.ReleaseWithoutCommon index this with every enum value and would throw
		/// KeyNotFoundException otherwise.
		/// </summary>
		private Dictionary<SoundPurpose, Dictionary<string, SoundLoader.ResourceCategory>> referenceList = new Dictionary<SoundPurpose, Dictionary<string, SoundLoader.ResourceCategory>>()
		{
			{SoundPurpose.CommonSe,new Dictionary<string,SoundLoader.ResourceCategory>()},
			{SoundPurpose.BGM,new Dictionary<string,SoundLoader.ResourceCategory>()},
			{SoundPurpose.DefaultSe,new Dictionary<string,SoundLoader.ResourceCategory>()},
			{SoundPurpose.DefaultVoice,new Dictionary<string,SoundLoader.ResourceCategory>()},
			{SoundPurpose.LobbyCharacterSe,new Dictionary<string,SoundLoader.ResourceCategory>()},
			{SoundPurpose.LobbyCharacterVoice,new Dictionary<string,SoundLoader.ResourceCategory>()},
			{SoundPurpose.EnviromentSe,new Dictionary<string,SoundLoader.ResourceCategory>()},
			{SoundPurpose.CharacterStrength,new Dictionary<string,SoundLoader.ResourceCategory>()},
			{SoundPurpose.SkitVoice,new Dictionary<string,SoundLoader.ResourceCategory>()},
		};

		/// <summary>
		/// 最大キャッシュ数
		/// 0は無制限。
		/// </summary>
		private static readonly Dictionary<SoundPurpose, int> purposeLoadLimit = new Dictionary<SoundPurpose, int>()
		{
			{SoundPurpose.CommonSe, 0},
			{SoundPurpose.BGM, 0},
			{SoundPurpose.DefaultSe, 0},
			{SoundPurpose.DefaultVoice, 0},
			{SoundPurpose.EnviromentSe, 0},
			{SoundPurpose.LobbyCharacterSe, 2},
			{SoundPurpose.LobbyCharacterVoice, 2},
			{SoundPurpose.CharacterStrength, 5},
			{SoundPurpose.SkitVoice, 0},
		};

		/// <summary>
		/// キャッシュの有無チェック
		/// </summary>
		public bool Contains(SoundLoader.ResourceCategory category, string key)
		{
			return loadedCueSheets[category].ContainsKey(key);
		}

		public bool Contains(SoundPurpose purpose, string key)
		{
			return referenceList[purpose].ContainsKey(key);
		}

		/// <summary>
		/// サウンドの追加
		/// </summary>
		public void Add(CriAtomExAcb acb, SoundLoader.ResourceCategory category, SoundPurpose purpose, string key)
		{
			// A sheet that is already cached keeps its existing CriAtomExAcb, and only the purpose
			// reference is added.
			if (Contains(category, key))
			{
				AddRefference(category, purpose, key);
				return;
			}
			loadedCueSheets[category].Add(key, new CueSheetInfo(acb));
			AddRefference(category, purpose, key);
		}

		/// <summary>
		/// サウンドの削除
		/// </summary>
		public void RemoveCueSheet(SoundLoader.ResourceCategory category, string name)
		{
			if (!loadedCueSheets[category].ContainsKey(name))
			{
				return;
			}
			loadedCueSheets[category][name].acb.Dispose();
			loadedCueSheets[category].Remove(name);
			
			// Dropping the name from every purpose keeps Contains(purpose, key) false, so a later
			// reload of the same sheet can count references again instead of being skipped by
			// AddRefference.
			foreach (var use in referenceList.Values)
			{
				if (use.ContainsKey(name))
				{
					use.Remove(name);
				}
			}
		}

		/// <summary>
		/// 参照者追加
		/// </summary>
		public void AddRefference(SoundLoader.ResourceCategory category, SoundPurpose purpose, string key)
		{
			// A purpose counts only once per sheet. Loading the same sheet twice for BGM leaves
			// reference at 1, so one ReleasePurpose(BGM) brings it back to 0. Keys that are not
			// cached are ignored.
			if (!Contains(category, key) || Contains(purpose, key))
			{
				return;
			}

			// 使用中にする
			loadedCueSheets[category][key].reference++;
			referenceList[purpose].Add(key, category);

			//キャッシュ数制限
			CheckSpecifiedPurposeLoadLimit(purpose);
		}

		/// <summary>
		///  名前から、該当するacbファイルを取得
		/// </summary>
		public CriAtomExAcb GetAcb(SoundLoader.ResourceCategory category, string name)
		{
			// Matches on cue name, not sheet name. If several sheets in the category contain the
			// cue, the first one enumerated wins, and null is returned when none has it.
			foreach (var acb in loadedCueSheets[category].Values)
			{
				if (acb.playList.Contains(name))
				{
					return acb.acb;
				}
			}
			return null;
		}

		/// <summary>
		/// 指定のカテゴリの再生可能なキュー名をすべて返す
		/// </summary>
		public List<string> GetAllCueNames(SoundLoader.ResourceCategory category)
		{
			// Concatenates the cue names of every loaded sheet in the category and keeps
			// duplicates that appear in more than one sheet.
			return loadedCueSheets[category].Values.SelectMany(cue => cue.playList).ToList();
		}

		/// <summary>
		/// acbファイルに含まれている名前の一覧取得
		/// </summary>
		public List<string> GetContentsList(SoundLoader.ResourceCategory resourceCategory, string acbFileName)
		{
			if (!loadedCueSheets[resourceCategory].ContainsKey(acbFileName))
			{
				return null;
			}
			// Returns the list stored in the cache entry itself, so changes to it change the
			// cache.
			return loadedCueSheets[resourceCategory][acbFileName].playList;
		}

		public void Dispose()
		{
			foreach (var loadedSheet in loadedCueSheets)
			{
				foreach (var acbInfo in loadedSheet.Value.Values)
				{
					acbInfo.acb.Dispose();
				}
				// Clearing an inner dictionary during the loop is allowed because the outer
				// dictionary being enumerated is not modified.
				loadedCueSheets[loadedSheet.Key].Clear();
			}

			foreach (SoundPurpose p in Enum.GetValues(typeof(SoundPurpose)))
			{
				referenceList[p].Clear();
			}
		}

		/// <summary>
		/// 指定した用途を未使用に設定
		/// 意図しない参照者がいなければ、
		/// たいていの場合未使用となりキャッシュから除外される
		/// </summary>
		/// <param name="purpose"></param>
		public void ReleasePurpose(SoundPurpose purpose)
		{
			var references = referenceList[purpose];
			// Each sheet this purpose holds loses one reference. A sheet still held by another
			// purpose stays above zero and survives ReleaseUnreferenceCue.
			foreach (var key in references.Keys)
			{
				var category = references[key];
				if (loadedCueSheets[category].ContainsKey(key))
				{
					loadedCueSheets[category][key].reference--;
				}
			}
			// The list is cleared only after the loop, because removing keys while enumerating
			// them would throw.
			referenceList[purpose].Clear();

			ReleaseUnreferenceCue();
		}

		public void ReleaseUnreferenceCue()
		{
			// 参照数が0以下なら、Acbファイルを破棄する
			foreach (var category in (SoundLoader.ResourceCategory[])Enum.GetValues(typeof(SoundLoader.ResourceCategory)))
			{
				// Keys are gathered first and removed afterwards, because removing from a
				// Dictionary while enumerating its Keys throws InvalidOperationException.
				var removekeys = new List<string>();
				foreach (var key in loadedCueSheets[category].Keys)
				{
					if (loadedCueSheets[category][key].reference <= 0)
					{
						removekeys.Add(key);
					}
				}
				foreach (var remove in removekeys)
				{
					loadedCueSheets[category][remove].acb.Dispose();
					loadedCueSheets[category].Remove(remove);
				}
			}
		}

		/// <summary>
		/// 特定の用途に対してキャッシュ数制限を適用
		/// </summary>
		public void CheckSpecifiedPurposeLoadLimit(SoundPurpose purpose)
		{
			var references = referenceList[purpose];

			// キャッシュ数制限を超えていれば、古いものから削除
			if (references.Count > purposeLoadLimit[purpose] && purposeLoadLimit[purpose] != 0)
			{
				// 用途からキー取得、
				var removeKey = references.First().Key;
				// キャッシュを減らし、リストから削除
				var removeCategory = references[removeKey];
				// Only one entry is trimmed per call, which is enough because AddRefference calls
				// this after each single addition. For example, LobbyCharacterVoice has limit 2,
				// so a third sheet makes Count 3 > 2. The first enumerated key then loses its
				// reference and leaves the list, bringing Count back to 2. That sheet is disposed
				// only later, when ReleaseUnreferenceCue finds it at zero.
				loadedCueSheets[removeCategory][removeKey].reference--;
				references.Remove(removeKey);
			}
		}
	}

	public static class SoundLoader
	{
		/// <summary>
		/// サウンドの種類
		/// </summary>
		public enum ResourceCategory
		{
			Bgm,
			Se,
			Voice,
		};

		/// <summary>
		/// Set by LoadTitleData for the embedded sheets or by LoadCommonData for the preview or
		/// regular loader. Every ACF and ACB load goes through it.
		/// </summary>
		private static SoundAssetLoaderBase loader;

		/// <summary>
		/// CriAtomExAcbのファイル種類
		/// </summary>
		private enum SoundType
		{
			OnMemory,
			Streaming,
		}

		/// <summary>
		/// Chooses the streaming flag that AddCueSheet passes to loader.LoadAcb. A purpose missing
		/// here would throw KeyNotFoundException there.
		/// </summary>
		private static readonly Dictionary<SoundPurpose, SoundType> purposeLoadType = new Dictionary<SoundPurpose, SoundType>
		{
			{SoundPurpose.CommonSe, SoundType.OnMemory},
			{SoundPurpose.BGM, SoundType.Streaming},
			{SoundPurpose.DefaultSe, SoundType.OnMemory},
			{SoundPurpose.DefaultVoice, SoundType.OnMemory},
			{SoundPurpose.EnviromentSe, SoundType.Streaming},
			{SoundPurpose.LobbyCharacterSe, SoundType.OnMemory},
			{SoundPurpose.LobbyCharacterVoice, SoundType.OnMemory},
			{SoundPurpose.CharacterStrength, SoundType.OnMemory},
			{SoundPurpose.SkitVoice , SoundType.Streaming},
		};
		
		/// <summary>
		/// プレイヤーカテゴリとリソースカテゴリの対応表
		/// </summary>
		private static readonly Dictionary<PlayerCategory, ResourceCategory> PlayerResourceCategoryList= new Dictionary<PlayerCategory, ResourceCategory> 
		{
			{PlayerCategory.Bgm, ResourceCategory.Bgm},
			{PlayerCategory.SystemSe, ResourceCategory.Se},
			{PlayerCategory.GameSe, ResourceCategory.Se},
			{PlayerCategory.EnviromentSe, ResourceCategory.Se},
			{PlayerCategory.Voice, ResourceCategory.Voice},
			{PlayerCategory.SkitVoice, ResourceCategory.Voice},
		};

		private static readonly string AcfName = "galvezo";
		private static readonly string CommonSe = "CommonSe";
		private static readonly string Jingle = "BGM_JINGLE";
		private static SoundCache soundCache = new SoundCache();

		/// <summary>
		/// Guards LoadAcfAsync and Dispose, so the ACF is unregistered only when one was loaded.
		/// </summary>
		private static bool isLoadedAcf = false;
		/// <summary>
		/// Makes LoadCommonData run only once, until LoadTitleData resets it.
		/// </summary>
		private static bool isLoadedCommons = false;

		/// <summary>
		/// Read by LoadCommonData to choose SoundAssetPreviewLoader over SoundAssetLoader, so it
		/// has to be set before that call.
		/// </summary>
		public static bool InGamePreview = false;

		#region Embedded
		private static readonly string embeddedAcfName = "galvezo";
		private static readonly string EmbeddedSeSheet = "SE";
		private static readonly string EmbeddedBGMSheet = "BGM";
		private static readonly string EmbeddedVoiceSheet = "VOICE";

		/// <summary>
		/// タイトル画面の初期化
		/// エディタ用。
		/// もしくは、初期化を行っていない状態で音を再生する可能性があるときに便利
		/// </summary>
		public static IObservable<Unit> LoadTitleData()
		{
			// Always swaps in the embedded loader and clears isLoadedCommons, so a later
			// LoadCommonData loads the common data again with the regular loader.
			loader = new EmbeddedSoundAssetLoader();
			isLoadedCommons = false;

			// Arguments run left to right, so LoadAcfAsync, which may dispose the whole cache,
			// runs before the three LoadAsync calls add entries.
			return Observable.WhenAll(
				LoadAcfAsync(embeddedAcfName),
				LoadAsync(ResourceCategory.Se, EmbeddedSeSheet, SoundPurpose.DefaultSe),
				LoadAsync(ResourceCategory.Voice, EmbeddedVoiceSheet, SoundPurpose.SkitVoice),
				LoadAsync(ResourceCategory.Bgm, EmbeddedBGMSheet, SoundPurpose.BGM)
			);
		}
		#endregion

		/// <summary>
		/// ゲームを通して共通となるデータを読み込む
		/// </summary>
		public static IObservable<Unit> LoadCommonData()
		{
			if (isLoadedCommons)
			{
				return Observable.ReturnUnit();
			}
			// The flag is set before the loads finish, so a second call returns at once even while
			// the first is still loading.
			isLoadedCommons = true;

			loader = (InGamePreview) ? new SoundAssetPreviewLoader() : new SoundAssetLoader();

			// Both common sheets are Se and share the CommonSe purpose, which has no cache limit
			// and is skipped by ReleaseWithoutCommon.
			return Observable.WhenAll(
				LoadAcfAsync(AcfName),
				LoadAsync(ResourceCategory.Se, CommonSe, SoundPurpose.CommonSe),
				LoadAsync(ResourceCategory.Se, Jingle, SoundPurpose.CommonSe)
			);
		}

		/// <summary>
		/// シーンの切り替わりで一度に開放するものの共通した初期化
		/// </summary>
		public static void ReleaseWithoutCommon()
		{
			// 共通サウンド以外を解放
			foreach (SoundPurpose p in Enum.GetValues(typeof(SoundPurpose)))
			{
				// Each release also disposes every sheet left at zero, while a sheet that CommonSe
				// still holds keeps a reference and stays loaded.
				if (p != SoundPurpose.CommonSe)
				{
					soundCache.ReleasePurpose(p);
				}
			}
		}

		/// <summary>
		/// 引数に指定された用途のサウンドを解放する
		/// </summary>
		public static void ReleasePurpose(SoundPurpose purpose)
		{
			soundCache.ReleasePurpose(purpose);
		}

		public static void CacheClear()
		{
			// loader is null until LoadTitleData or LoadCommonData has run.
			loader.CacheClear();
		}

		public static void Dispose()
		{
			// Disposes every cached sheet in all categories and clears every purpose list before
			// the ACF is unregistered.
			soundCache.Dispose();
			if (isLoadedAcf)
			{
				CriAtomEx.UnregisterAcf();
				isLoadedAcf = false;
			}
		}

		/// <summary>
		/// タイトルにあるリソースの読み込み
		/// </summary>
		private static IObservable<Unit> LoadAcfAsync(string acfName)
		{
			// A second ACF load first runs Dispose, which drops every cached sheet and purpose
			// reference, so anything loaded earlier has to be loaded again.
			if (isLoadedAcf)
			{
				Dispose();
			}
			// The flag is set before the load completes.
			isLoadedAcf = true;

			return loader.LoadAcf(acfName);
		}

		#region Load
		/// <summary>
		/// ユニットゲーム画面で使うキャラ毎SEの読み込み
		/// </summary>
		public static IObservable<Unit> LoadCharacterCommonSe(string modelName, SoundPurpose purpose)
		{
			// Uses the second '_'-separated part of the model name, so "m_101_x" gives sheet
			// "Chr_101". A name without '_' throws IndexOutOfRangeException.
			return LoadAsync(ResourceCategory.Se, string.Format("Chr_{0}", modelName.Split('_')[1]), purpose);
		}
		public static IObservable<Unit> LoadCharacterCommonSe(IEnumerable<string> modelNames, SoundPurpose purpose)
		{
			return LoadAsync(ResourceCategory.Se, modelNames.Select(x=>string.Format("Chr_{0}", x.Split('_')[1])), purpose);
		}
		/// <summary>
		/// ユニットゲーム画面で使うキャラ毎Voiceの読み込み
		/// </summary>
		public static IObservable<Unit> LoadCharacterCommonVoice(string modelName, SoundPurpose purpose)
		{
			// Uses the same parsing as the SE overload plus a "_Vo" suffix, so "m_101" gives
			// "Chr_101_Vo".
			return LoadAsync(ResourceCategory.Voice, string.Format("Chr_{0}_Vo", modelName.Split('_')[1]), purpose);
		}

		public static IObservable<Unit> LoadCharacterCommonVoice(IEnumerable<string> modelNames, SoundPurpose purpose)
		{
			return LoadAsync(ResourceCategory.Voice, modelNames.Select(x => string.Format("Chr_{0}_Vo", x.Split('_')[1])), purpose);
		}
		public static IObservable<Unit> LoadCardSkillSe(IEnumerable<SolteRex.SkillID> cardIds)
		{ 
				// Card skill SE sheets are always held under DefaultSe, whichever screen asks for
				// them. For example, ID "c_101" gives "Chr_101_Card_se".
				return LoadAsync(ResourceCategory.Se, cardIds.Select(x => string.Format("Chr_{0}_Card_se", x.Value.Split('_')[1])), SoundPurpose.DefaultSe);
		}
		public static IObservable<Unit> LoadCardSkillVoice(IEnumerable<SolteRex.SkillID> cardIds)
		{
			// Card voices are always held under DefaultVoice and share the "Chr_<n>_Vo" naming
			// with character voices, so both can reference the same cached sheet.
			return LoadAsync(ResourceCategory.Voice, cardIds.Select(x => string.Format("Chr_{0}_Vo", x.Value.Split('_')[1])), SoundPurpose.DefaultVoice);
		}

		/// <summary>
		/// タイトル移行からStart押す前くらいまで
		/// </summary>
		public static IObservable<Unit> LoadCharacterVoice(SolteRex.CharacterMasterId id, SoundPurpose purpose)
		{
			return LoadAsync(ResourceCategory.Voice, string.Format("Chr_{0}_Vo", id.Value.Split('_')[1]), purpose);
		}
		public static IObservable<Unit> LoadCharacterVoice(IEnumerable<SolteRex.CharacterMasterId> ids, SoundPurpose purpose)
		{
			return LoadAsync(ResourceCategory.Voice, ids.Select(x => string.Format("Chr_{0}_Vo", x.Value.Split('_')[1])), purpose);
		}

		/// <summary>
		/// 複数バンドル名のロード
		/// </summary>
		public static IObservable<Unit> LoadAsync(ResourceCategory category, IEnumerable<string> assetBundleNames, SoundPurpose purpose)
		{
			// Each name goes through the single-name overload, so names already cached only gain a
			// reference. The result completes when all of them have.
			return Observable.WhenAll(assetBundleNames.Select(x => LoadAsync(category, x, purpose)));
		}

		/// <summary>
		/// Loadして、値を返す。
		/// </summary>
		public static IObservable<Unit> LoadAsync(ResourceCategory category, string assetBundleName, SoundPurpose purpose)
		{
			// An empty or null name is skipped and completes at once.
			if (string.IsNullOrEmpty(assetBundleName))
			{
				return Observable.ReturnUnit();
			}

			// A cached sheet only gains a reference for this purpose, with no new load.
			if(soundCache.Contains(category, assetBundleName))
			{
				soundCache.AddRefference(category, purpose, assetBundleName);
				return Observable.ReturnUnit();
			}

			return AddCueSheet(category, assetBundleName, purpose);
		}
		#endregion

		/// <summary>
		/// 指定したアセットバンドルをキャッシュから削除する
		/// </summary>
		private static void RemoveCueSheet(ResourceCategory category, string name)
		{
			soundCache.RemoveCueSheet(category, name);
		}

		/// <summary>
		/// アセットバンドルをキャッシュに追加する
		/// </summary>
		private static IObservable<Unit> AddCueSheet(ResourceCategory category, string key, SoundPurpose purpose)
		{
			if (string.IsNullOrEmpty(key))
			{
				return Observable.ReturnUnit();
			}

			if (!soundCache.Contains(category, key))
			{
				soundCache.AddRefference(category, purpose, key);
				Observable.ReturnUnit();
			}

			// Whether the sheet streams or loads into memory depends on the purpose: BGM,
			// EnviromentSe and SkitVoice stream. A null ACB is dropped without caching or error,
			// so the caller still receives Unit.
			return loader.LoadAcb(key,purposeLoadType[purpose] == SoundType.Streaming)
				.Select(acb =>
				{
					if (acb == null)
					{
						return Unit.Default;
					}
					soundCache.Add(acb, category, purpose, key);
					return Unit.Default;
				});
		}

		public static CriAtomExAcb GetAcb(PlayerCategory category, string name)
		{
			// Maps the player category to its resource category before searching. For example,
			// GameSe, SystemSe and EnviromentSe all search the Se sheets.
			return soundCache.GetAcb(PlayerResourceCategoryList[category], name);
		}

		public static CriAtomExAcb GetAcb(ResourceCategory category, string name)
		{
			return soundCache.GetAcb(category, name);
		}

		/// <summary>
		/// acbの中身が参照するudimファイルや、autocriファイルの名前を取得する。
		/// サウンドを再生する前に残りDLファイルを用意しておく必要がある。
		/// </summary>
		public static List<string> GetContentsList(ResourceCategory resourceCategory, string acbFileName)
		{
			// Returns null when the sheet is not loaded in that category.
			return soundCache.GetContentsList(resourceCategory, acbFileName);
		}

		/// <summary>
		/// 指定のカテゴリの再生可能なキュー名をすべて返す
		/// </summary>
		public static List<string> GetAllCueNames(ResourceCategory category)
		{
			return soundCache.GetAllCueNames(category);
		}
	}
}
