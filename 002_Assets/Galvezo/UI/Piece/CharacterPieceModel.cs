/*
 * Builds and keeps the sorted list of character piece entries for the piece screen. The
 * constructor pairs each character master setting with its piece response, or makes an empty piece
 * whose release state and awaken level come from the owned character list, then sorts everything
 * by a priority weight. UpdatePiece, UpdateUniversalPieceCount and UpdateCharacter change stored
 * state without sorting again. GetFilteringData applies the release and rarity filters and returns
 * a freshly sorted array. The awaken maximum is a static field set by the constructor, so a model
 * must be built before any Item's MaxLevel or weight is read.
 */
using SolteRex;
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Network.Rpc;
using Galvezo.Utility;

namespace Galvezo.UI.Piece
{
    using Character = Galvezo.Network.Rpc.Character;
    /// <summary>
    /// キャラ欠片モデル
    /// </summary>
    class CharacterPieceModel
    {
        /// <summary>
        /// ユーザーの覚醒レベル最大値
        /// </summary>
        static int AwakenMaxLevel;

        /// <summary>
        /// キャラクターマスタ設定
        /// </summary>
        public struct Item
        {
            /// <summary>
            /// キャラクターマスターID
            /// </summary>
            public string masterId;

            /// <summary>
            /// アイコンID
            /// </summary>
            public IconID iconId;

            /// <summary>
            /// レアリティ
            /// </summary>
            public CharacterRarity rarity;

            /// <summary>
            /// 属性
            /// </summary>
            public JankenAttribute janekn;

            /// <summary>
            /// 念タイプ
            /// </summary>
            public NenAttribute nen;

            // 欠片
            public ResponseCharacterPiece piece;

            /// <summary>
            /// Reads the static field, so every Item sees the value set by the most recently
            /// constructed model.
            /// </summary>
            public int MaxLevel => AwakenMaxLevel;

            /// <summary>
            /// 次の覚醒に必要な欠片の数
            /// </summary>
            public int NextRequiredCount
            {
                get
                {
                    // A piece with no level looks up level 0, the release cost, and a level 2
                    // piece looks up level 3; the clamp keeps a piece at the limit on the last
                    // level's setting instead of going past it.
                    var nextLevel = piece.AwakenLevel.HasValue ? (piece.AwakenLevel.Value + 1) : 0;
                    nextLevel = Math.Min(nextLevel, MaxLevel);

                    var setting = Singleton<Locator>.Instance.Awaken.GetOrDefault(nextLevel);

                    return setting.needPieceNum;
                }
            }

            /// <summary>
            /// ソート時のキャラクター欠片の重み計算
            /// </summary>
            /// <param name="universalPieceCount">共通欠片所持数</param>
            public int CalcSortWeight(int universalPieceCount)
            {
                // キャラクター欠片プライオリティ（ソートで使用する重み）
                // 1. 合成可能　かつ　未解放
                // 2. 解放可能　かつ　解放済
                // 3. 獲得中　かつ　解放済
                // 4. 獲得中　かつ　未解放
                // 5. 覚醒限界到達

                // 5. 覚醒限界到達かどうか
                if (piece.AwakenLevel >= AwakenMaxLevel)
                {
                    // Only reached when AwakenLevel has a value; a null level makes the lifted
                    // comparison false, so pieces without a level go on to the other checks.
                    return 5;
                }

                // 次の必要な欠片数
                var nextRequiredCount = NextRequiredCount;

                // 4. 獲得中　かつ　未解放
                if (!piece.IsReleased && piece.Count < nextRequiredCount)
                {
                    // Lower weights sort first, so pieces still being collected come after the
                    // ones that can act now.
                    return 4;
                }

                // 3. 獲得中　かつ　解放済
                if (piece.IsReleased && piece.Count < nextRequiredCount)
                {
                    // Released but still short on its own pieces, even if universal pieces would
                    // cover the gap.
                    return 3;
                }

                // 2. 解放可能　かつ　解放済
                if (piece.IsReleased && (piece.Count + universalPieceCount) >= nextRequiredCount)
                {
                    // A released piece reaching this check already holds enough pieces of its own,
                    // so with a non-negative universal count this weight also covers pieces that
                    // need no universal pieces.
                    return 2;
                }

                // 1. 合成可能　かつ　未解放
                if (!piece.IsReleased && piece.Count >= nextRequiredCount)
                {
                    // An unreleased piece reaching here always has Count at least
                    // nextRequiredCount, because the weight 4 check returned otherwise.
                    return 1;
                }

                // Fallback; given the checks above, only a released piece whose count plus a
                // negative universal count falls short can get here.
                return 10;
            }
        }

        /// <summary>
        /// キャラクターマスタ設定一覧
        /// </summary>
        List<Item> models = new List<Item>();

        /// <summary>
        /// 個人所持キャラ一覧
        /// </summary>
        readonly List<Character> ownCharacters;


        /// <summary>
        /// The universal piece count and owned list must be stored before the loop and the sort,
        /// because FindCharacter and the sort weights read them.
        /// </summary>
        public CharacterPieceModel(CharacterMasterSetting[] settings, List<ResponseCharacterPiece> pieceList, List<Character> ownCharacters, int universalPieceCount)
        {
            // 覚醒MAXレベル
            AwakenMaxLevel = Singleton<Locator>.Instance.Awaken.MaxLevel;

            // 共通欠片所持数
            UniversalPieceCount = universalPieceCount;

            // 所持キャラ一覧
            this.ownCharacters = ownCharacters;

            // キャラクターマスタ設定を一覧に積む
            for (var i = 0; i < settings.Length; i++)
            {
                // 欠片を検索
                var piece = pieceList.SingleOrDefault(x => x.Id == settings[i].id);

                // キャラクターマスタ設定
                var model = new Item
                {
                    masterId = settings[i].id,
                    iconId = settings[i].iconId,
                    rarity = settings[i].rarity,
                    janekn = settings[i].jankenAttribute,
                    nen = settings[i].nenType
                };

                // 欠片所持有無
                if (piece != null)
                {
                    // The response piece is used as is when its Id equals the master ID;
                    // SingleOrDefault above throws if two pieces share that ID.
                    model.piece = piece;
                }
                // 欠片を持っていない
                else
                {
                    // 解放済みかどうか
                    var character = FindCharacter(settings[i].id);

                    // With no response piece, the entry starts with zero pieces, counts as
                    // released only if the character is owned, and copies the owned character's
                    // awaken level or leaves it null.
                    model.piece = new ResponseCharacterPiece
                    {
                        Id = settings[i].id,  // 欠片マスターID
                        Count = 0,  // 所持数
                        IsReleased = character != null, // 解放状態
                        AwakenLevel = character != null ? character.AwakenLevel : (int?)null,   // 覚醒レベル
                    };
                }

                models.Add(model);
            }

            // Sorted once after all entries are added; later updates keep this order until
            // GetFilteringData sorts a copy.
            models = Sort(models).ToList();
        }

        /// <summary>
        /// 要素リスト受け渡し用プロパティ
        /// </summary>
        public List<Item> Data { get { return models; } }

        /// <summary>
        /// 共通欠片所持数
        /// </summary>
        public int UniversalPieceCount { get; private set; }

        /// <summary>
        /// 欠片情報を更新
        /// </summary>
        /// <param name="piece"></param>
        public void UpdatePiece(ResponseCharacterPiece piece)
        {
            // 更新対象のindex
            var updateIndex = models.FindIndex(x => x.piece.Id == piece.Id);

            // キャラクターマスタ設定
            var model = models[updateIndex];
            // Item is a struct, so the entry is copied, changed and written back; without the next
            // line the change would be lost. If no entry has this Id, FindIndex gives -1 and the
            // indexer throws.
            model.piece = piece;   // 所持数を更新
            models[updateIndex] = model;
        }

        /// <summary>
        /// 共通欠片の所持数を更新
        /// </summary>
        /// <param name="count"></param>
        public void UpdateUniversalPieceCount(int count)
        {
            // Does not sort again; the new count only affects weights in the next GetFilteringData
            // call.
            UniversalPieceCount = count;
        }

        /// <summary>
        /// 所持キャラ情報を取得
        /// </summary>
        /// <param name="masterId"></param>
        /// <returns></returns>
        public Character FindCharacter(string masterId)
        {
            // Matches on MasterId and returns null when the character is not owned, which the
            // constructor treats as unreleased.
            return ownCharacters.FirstOrDefault(x => x.MasterId == masterId);
        }

        /// <summary>
        /// 所持キャラ情報を更新（≒追加）
        /// ※ character.Id = piece.Id であることを前提にしている
        /// </summary>
        /// <param name="character"></param>
        public void UpdateCharacter(Character character)
        {
            // 対象が存在したら消す
            var model = ownCharacters.FirstOrDefault(x => x.Id == character.Id);
            // An existing entry with the same Id is removed and the new one appended, so the list
            // keeps at most one per Id; entries already built from it are not changed.
            if (model != null)
            {
                ownCharacters.Remove(model);
            }

            ownCharacters.Add(character);
        }

        /// <summary>
        /// ソート処理
        /// </summary>
        IEnumerable<Item> Sort(IEnumerable<Item> list)
        {
            // Orders by weight, then by NextRequiredCount divided by Count in integer division,
            // descending (10 needed with 3 owned gives 3, with 6 owned gives 1, so the first comes
            // first), then higher rarity, then master ID; a zero count yields 0 and avoids
            // dividing by zero.
            return list
                .OrderBy(x => x.CalcSortWeight(UniversalPieceCount))
                .ThenByDescending(x => x.piece.Count == 0 ? 0 : x.NextRequiredCount / x.piece.Count)
                .ThenByDescending(x => x.rarity)
                .ThenBy(x => x.masterId);
        }

        // フィルターされたアイテムを返す
        public Item[] GetFilteringData(bool released, bool notYet, bool rarity)
        {
            // The two flags are combined with OR: both true keeps every entry and both false keeps
            // none.
            var list = models.Where(x =>
            {
                var result = false;

                if (released)
                {
                    result |= x.piece.IsReleased;
                }
                if (notYet)
                {
                    result |= !x.piece.IsReleased;
                }

                return result;
            });

            if (!rarity)
            {
                // When the flag is off, five-star characters are left out.
                list = list.Where(x => x.rarity < CharacterRarity.FIVE_STAR);
            }

            // Where is lazy, so filtering and sorting run here with the current universal piece
            // count, and ToArray returns an array detached from models.
            return Sort(list).ToArray();
        }
    }
}
