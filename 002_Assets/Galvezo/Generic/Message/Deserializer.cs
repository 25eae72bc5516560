/*
 * Loads message texts and word-filter tables, and checks or masks user text against those tables.
 * Message settings from several JSON files are merged into one cache keyed by MessageId, and the
 * file names are kept so callers can ask whether a file was loaded. Clear reloads the embedded
 * message resource. The NG-word and safe-word tables map a word length to a set of hashes, and
 * text is matched by hashing each substring of each stored length with Hasher. WordFilter
 * normalizes the text, masks safe words with '*' and then looks for NG words in what remains, so
 * an NG word found only inside a safe word is not reported.
 */
using SolteRex;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Galvezo.Generic.Message
{
    public class FilteringWordDeserializer : IDeserializer<Dictionary<int, HashSet<uint>>>
    {

        public Dictionary<int, HashSet<uint>> Deserialize(string text)
        {
            var words = new Dictionary<int, HashSet<uint>>();
            List<WordsSetting> settings = JsonHelper.FromJson<WordsSetting>(text).ToList();

            foreach (var setting in settings)
            {
                // Dictionary.Add throws ArgumentException if two records share a size, so each
                // word length must appear once. The set holds hashes, not words.
                words.Add(setting.size, new HashSet<uint>(setting.words.ToList()));
            }

            return words;
        }
    }

    /// <summary>
    /// デシリアライザ
    /// </summary>
    public class Deserializer : IDeserializer<Dictionary<MessageId, string>>
    {

        public Dictionary<MessageId, string> Deserialize(string text)
        {
            Message[] keyValues = (Message[])JsonHelper.FromJson<Message>(text);
            // ToDictionary throws on a repeated id, so ids must be unique within one file. Repeats
            // across files are resolved in Add instead.
            return keyValues.ToDictionary(k => new MessageId(k.id), v => v.message);
        }

        /// <summary>
        /// レコード<br/>
        /// Jsonデシリアライズ用
        /// </summary>
        [System.Serializable]
        private struct Message
        {
            public string id;
            public string message;
        }
    }

    /// <summary>
    /// メッセージ設定を保持するクラス
    /// </summary>
    public class SettingHolder : AbstractKeyValueSettingHolder<MessageId, string>
    {
        /// <summary>
        /// 名前のフォーマット
        /// </summary>
        private readonly string NameFormat = "Name_{0}";

        /// <summary>
        /// 説明のフォーマット
        /// </summary>
        private readonly string DescFormat = "Desc_{0}";

        /// <summary>
        /// ルビのフォーマット
        /// </summary>
        private readonly string RubyFormat = "Ruby_{0}";

        /// <summary>
        /// Names passed to Add, read by IsLoaded; a name added twice is stored twice.
        /// </summary>
        private List<string> loadedFile = new List<string>();

        public SettingHolder(string key) : base(key, new Deserializer())
        {
        }

        /// <summary>
        /// The cache and the file list are emptied first and the embedded messages are then loaded
        /// again. After Clear the holder still answers for embedded ids, and IsLoaded("embedded")
        /// is true.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            loadedFile.Clear();
            LoadEmbeddedSetting();
        }

        public void LoadEmbeddedSetting()
        {
            // Resources.Load returns null when the asset is missing, in which case message.text
            // throws.
            var message = UnityEngine.Resources.Load<UnityEngine.TextAsset>("EmbeddedMessage");
            Add("embedded", message.text);
        }

        public override bool IsLoaded(string id)
        {
            return loadedFile.Contains(id);
        }

        public override void Add(string jsonNem, string body)
        {
            loadedFile.Add(jsonNem);
            // Entries are written through the indexer, so for the same MessageId a later file
            // overrides an earlier one instead of throwing.
            foreach (var item in deserializer.Deserialize(body))
            {
                Cache[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// メッセージを取得
        /// </summary>
        /// <param name="id">メッセージID</param>
        /// <returns>メッセージ</returns>
        public string GetOrDefault(MessageId id)
        {
            // Null, empty and unknown ids all yield string.Empty, never null, so callers can show
            // the result directly.
            if (id == null || string.IsNullOrEmpty(id.Value))
            {
                return string.Empty;
            }

            if (!Cache.ContainsKey(id))
            {
                return string.Empty;
            }
            return Cache[id];
        }

        /// <summary>
        /// メッセージの名前部分を取得
        /// </summary>
        /// <param name="id">メッセージの名前ID</param>
        /// <returns>名前</returns>
        public string GetNameOrDefault(string id)
        {
            // Builds the key from NameFormat; for example, id "100" looks up MessageId "Name_100".
            // The Desc and Ruby getters below work the same way with their own prefixes.
            return GetOrDefault(new MessageId(string.Format(NameFormat, id)));
        }

        /// <summary>
        /// メッセージの説明部分を取得
        /// </summary>
        /// <param name="id">メッセージの名前ID</param>
        /// <returns>説明</returns>
        public string GetDescOrDefault(string id)
        {
            return GetOrDefault(new MessageId(string.Format(DescFormat, id)));
        }

        /// <summary>
        /// メッセージのルビ部分を取得
        /// </summary>
        /// <param name="id">メッセージの名前ID</param>
        /// <returns>ルビ</returns>
        public string GetRubyOrDefault(string id)
        {
            return GetOrDefault(new MessageId(string.Format(RubyFormat, id)));
        }
    }

    public class NgWordSettingHolder : AbstractKeyValueSettingHolder<int, HashSet<uint>>
    {
        public NgWordSettingHolder(string key) : base(key, new FilteringWordDeserializer())
        {
        }

        /// <summary>
        /// For each length in the table, slides a window of that length across value and tests the
        /// hash of each substring. For example, value "ABC" with length 2 hashes "AB" and "BC", and
        /// i = 2 is skipped because 2 + 2 &gt; 3. Returns true at the first hit. Matching is by
        /// hash only, so any substring whose hash equals a stored hash counts.
        /// </summary>
        public bool Contains(string value)
        {
            foreach (var item in Cache)
            {
                // A stored length longer than the text cannot match.
                if (item.Key > value.Length)
                {
                    continue;
                }
                var size = item.Key;
                for (int i = 0; i < value.Length; i++)
                {
                    if (i + size > value.Length)
                    {
                        continue;
                    }

                    if (item.Value.Contains(Hasher.GetHash(value.Substring(i, size))))
                    {
                        return true;
                    }

                }
            }
            return false;
        }
    }

    class Hasher
    {
        private static uint P = 257;

        /// <summary>
        /// Computes the sum of value[i] * 257^(n-1-i) in uint arithmetic, which wraps on overflow
        /// in the default unchecked context. For example, "AB" gives 65 * 257 + 66 = 16771. The
        /// stored tables must be built with the same formula for lookups to match.
        /// </summary>
        public static uint GetHash(string value)
        {
            uint result = 0;

            for (int i = 0; i < value.Length; i++)
            {
                result += value[i] * Pow(P, (uint)(value.Length - i - 1));
            }

            return result;
        }

        /// <summary>
        /// Raises val to the power num by repeated multiplication, wrapping like GetHash; num 0
        /// gives 1.
        /// </summary>
        private static uint Pow(uint val, uint num)
        {
            uint result = 1;

            for (int i = 0; i < num; i++)
            {
                result *= val;
            }
            return result;
        }

    }

    public class SafeWordSettingHolder : AbstractKeyValueSettingHolder<int, HashSet<uint>>
    {

        public SafeWordSettingHolder(string key) : base(key, new FilteringWordDeserializer())
        {
        }

        /// <summary>
        /// Runs the same window scan as NgWordSettingHolder.Contains, but replaces each matching
        /// span with the same number of '*' instead of stopping. Matching reads the untouched value
        /// while masking writes to result, so overlapping matches are all masked. Lengths never
        /// change, so indices stay aligned. For example, if "AB" is a safe word, "XABY" becomes
        /// "X**Y".
        /// </summary>
        public string ToSafeFilterFormat(string value)
        {
            var result = value;

            foreach (var item in Cache)
            {
                if (item.Key > value.Length)
                {
                    continue;
                }
                var size = item.Key;
                for (int i = 0; i < value.Length; i++)
                {
                    if (i + size > value.Length)
                    {
                        continue;
                    }

                    if (item.Value.Contains(Hasher.GetHash(value.Substring(i, size))))
                    {
                        result = ToMosaicFormat(result, i, size);
                    }

                }
            }
            return result;
        }

        private string ToMosaicFormat(string word, int startIndex, int length)
        {
            return word.Remove(startIndex, length).Insert(startIndex, new string('*', length));
        }
    }



    public class WordFilter
    {

        private NgWordSettingHolder ngWord;
        private SafeWordSettingHolder safeWord;


        public WordFilter(NgWordSettingHolder ngWord, SafeWordSettingHolder safeWord)
        {
            this.ngWord = ngWord;
            this.safeWord = safeWord;
        }

        public void Clear()
        {
            ngWord.Clear();
            safeWord.Clear();
        }

        /// <summary>
        /// Runs Contains on the thread pool and delivers its bool on the main thread, keeping the
        /// substring scans off the main thread.
        /// </summary>
        public System.IObservable<bool> CreateFilterObservable(string value)
        {
            return
                UniRx.Observable.Start(() =>
                {
                    return Contains(value);
                }, UniRx.Scheduler.ThreadPool)
                .ObserveOnMainThread();

        }

        /// <summary>
        /// The order matters: normalizing first gives both tables the same canonical text, then
        /// safe words are masked, then NG words are searched for in the masked string.
        /// </summary>
        public bool Contains(string value)
        {
            var hashFormat = WordConverter.GetHashFormat(value);
            var safeWord = this.safeWord.ToSafeFilterFormat(hashFormat);
            return ngWord.Contains(safeWord);
        }


        /// <summary>
        /// Emits false once and completes, giving callers an observable of the same shape when no
        /// filtering is wanted.
        /// </summary>
        public System.IObservable<bool> CreateNonFilterObservable()
        {
            return
                UniRx.Observable.Create<bool>(observer =>
                {
                    observer.OnNext(false);
                    observer.OnCompleted();
                    return UniRx.Disposable.Empty;
                });
        }

        static class WordConverter
        {
            /// <summary>
            /// Upper-cases the word, maps full-width digits and Latin letters to ASCII, hiragana to
            /// katakana and the full-width voicing marks to half-width forms, then applies NFKC.
            /// For example, "ｎｇ１" becomes "ＮＧ１" after ToUpper and then "NG1".
            /// </summary>
            public static string GetHashFormat(string word)
            {
                return System.Text.RegularExpressions.Regex.Replace(
                    word.ToUpper(),
                    "[０-９Ａ-Ｚ゛-゜ぁ-ゖ]",
                    p =>
                    {
                        char c = p.Value[0];
                        // Each mapping shifts the character by the offset between two parallel
                        // ranges; for example, 'ぃ' - 'ぁ' + 'ァ' gives 'ィ'.
                        return c >= 'ぁ' && c <= 'ゖ' ? ((char)(c - 'ぁ' + 'ァ')).ToString() :
                               c >= '０' && c <= '９' ? ((char)(c - '０' + '0')).ToString() :
                               c >= 'Ａ' && c <= 'Ｚ' ? ((char)(c - 'Ａ' + 'A')).ToString() :
                               c >= '゛' && c <= '゜' ? ((char)(c - '゛' + 'ﾞ')).ToString() :
                                                 c.ToString();
                    }
                ).Normalize(System.Text.NormalizationForm.FormKC);
            }
        }
    }
}
