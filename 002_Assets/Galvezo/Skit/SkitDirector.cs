/*
 * Runs one skit from loading to teardown. Prepare fades out, loads the skit setting when given
 * only an ID, and then loads every asset its commands name. Play must come after Prepare: it wires
 * clicks, sound and input subscriptions into the shared CompositeDisposable, fades in, and starts
 * the first composite. Each click or skip then advances nextCompositeIndex through the composed
 * list, and choice labels and merge points can move that index forward. FinishProcess fades out
 * once, reports whether BGM should carry on, and tears everything down through Dispose.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SolteRex;
using UnityEngine.EventSystems;

namespace Galvezo.Skit
{
    using Utility;
    using Sound;
    using Asset;
    using UI;
    using Skit.Component;
    using UI.Skit;
    using UniRx;
    using UniRx.Triggers;

    /// <summary>
    /// スキットの流れを管理するクラス。
    /// </summary>
    public class SkitDirector
	{
        /// <summary>
        /// スキットに用いられるキャラクターやBGMなどはここに登録しています。
        /// </summary>
        private Galvezo.UI.Skit.SkitMainWindow skitMainWindow;

        /// <summary>
        /// フェード処理
        /// </summary>
        private Fader fader;

        /// <summary>
        /// Stored by Prepare(SkitSetting, Action) and read by Play, so one of the Prepare overloads
        /// must complete before Play is called.
        /// </summary>
        private SkitSetting setting;

        /// <summary>
        /// 次に再生する CompositeCommand クラスのポインタ
        /// </summary>
        private int nextCompositeIndex;

        /// <summary>
        /// 再生しているスキットのそれぞれ CompositeCommand。
        /// 空白行など要素がないものも含まれているので先頭には必ず EMPTY を追加してください。
        /// </summary>
        private List<CompositeCommand> playingSetting;

        /// <summary>
        /// 再生中の CompositeCommand
        /// </summary>
        private CompositeCommand playingComposite;
		/// <summary>
		/// Created in the constructor, so Prepare can add its load subscriptions before Play.
		/// Dispose releases every subscription with one call.
		/// </summary>
		CompositeDisposable disposable;

		/// <summary>
		/// Set at the end of FinishProcess; after that, further FinishProcess calls return at once.
		/// </summary>
		bool isFinished;
		/// <summary>
		/// Stored by Play and invoked from the fade-out callback in FinishProcess with the
		/// BGM-continuation flag.
		/// </summary>
		Action<bool> onFinish;

        /// <summary>
        /// fader.FadeOut -> ... -> FinishFadeIn と移行するが、
        /// FinishFadeIn をスキップする。スキットを重複再生さえない場合に利用する。
        /// </summary>
        private bool dontFinishFadeIn;

        /// <summary>
        /// 再生するスキット。
        /// </summary>
        public SkitID SkitId { get; private set; }

        /// <summary>
        /// メッセージ送り中かどうか
        /// </summary>
        public bool IsSkipping { get; private set; }

        /// <summary>
        /// クリック中を無視するかどうか
        /// </summary>
        public bool IgnoreClick { get; set; }

        /// <summary>
        /// チュートリアルスキット再生中かどうか
        /// </summary>
        public bool InTutorial { get; private set; }

        /// <summary>
        /// プレーヤー名をスキット再生中に正規表現処理で受け取ったプレーヤー名文字列を格納しているプロパティ
        /// </summary>
        public string EnteredPlayerName { get; set; }

        /// <summary>
        /// The fader may be null; FadeIn and FadeOut then call their callbacks immediately instead
        /// of animating.
        /// </summary>
        public SkitDirector(SkitID skitId, Fader fader)
		{
			SkitId = skitId;
            this.fader = fader;
			disposable = new CompositeDisposable ();
		}

        /// <summary>
        /// BGM, SE のイベントを購読する。
        /// </summary>
        void SubscribeSounds()
		{
            // BGM
			Singleton<SkitSubjects>.Instance.Execution<PlayBgm> ()
				.Subscribe (bgm => SoundManager.Instance.PlayBgm (bgm.Name))
				.AddTo (disposable);

            // SE
			Singleton<SkitSubjects>.Instance.Execution<PlaySe> ()
				.Subscribe (se => SoundManager.Instance.PlaySystemSe (se.Name))
				.AddTo (disposable);
			// Cancellation streams undo a command's effect: a cancelled PlaySe or PlayVoice stops
			// the SE or voice.
			Singleton<SkitSubjects>.Instance.Cancellation<PlaySe> ()
				.Subscribe (_ => SoundManager.Instance.StopSe ())
				.AddTo (disposable);

			Singleton<SkitSubjects>.Instance.Execution<PlayVoice> ()
				.Subscribe (voice => SoundManager.Instance.PlaySkitVoice (voice.Name))
				.AddTo (disposable);
			Singleton<SkitSubjects>.Instance.Cancellation<PlayVoice> ()
				.Subscribe (_ => SoundManager.Instance.StopVoice ())
				.AddTo (disposable);

			// An Invalid command sets IgnoreClick, which the click handler in Play checks. Clicks
			// stay ignored until a SyncAction or SyncMerge command executes and clears the flag.
			Singleton<SkitSubjects>.Instance.Execution<Invalid>()
				.Subscribe (StartInputInvalidation)
				.AddTo (disposable);
			Singleton<SkitSubjects>.Instance.Execution<SyncAction>()
				.Subscribe (EndInputInvalidation)
				.AddTo (disposable);
			Singleton<SkitSubjects>.Instance.Execution<SyncMerge>()
				.Subscribe (EndInputInvalidation)
				.AddTo (disposable);
		}

        /// <summary>
        /// スキットを終了する場合に呼ばれる。
        /// </summary>
        void Dispose()
        {
            // Closes the window and releases skit voice sounds and loader data before disposing
            // the subscriptions, which include the click and sound handlers.
            skitMainWindow.CloseWindow();
            SoundLoader.ReleasePurpose(SoundPurpose.SkitVoice);
            SkitLoader.Clear();
            disposable.Dispose();
        }

        /// <summary>
        /// 明転処理を行ってから、スキットの再生を開始する。
        /// </summary>
        /// <param name="onFinish">明転処理を終えたら呼ばれるコールバック処理。</param>
        void FadeIn(Action onFinish)
        {
            // Without a fader the callback runs synchronously, so any code following a FadeIn or
            // FadeOut call already sees its effects.
            if (fader == null)
            {
                onFinish();
                return;
            }
            fader.FadeIn(onFinish);
        }

        /// <summary>
        /// 暗転処理を行ってから、渡された処理を実行する。
        /// </summary>
        /// <param name="onFinish">暗転処理を終えたら呼ばれるコールバック処理。</param>
        void FadeOut(Action onFinish)
        {
            if (fader == null)
            {
                onFinish();
                return;
            }
            fader.FadeOut(onFinish);
        }

        /// <summary>
        /// SkitId に基づいてスキットの設定を読み込む。
        /// </summary>
        /// <param name="onComplete">スクリプトの解釈が完了した後に呼ばれるコールバック</param>
        public void Prepare(Action onComplete)
        {
            FadeOut(() =>
            {
				// Loads the quest skit settings and looks up SkitId once loading ends, then hands
				// off to the other overload. That overload requests a second FadeOut before
				// loading assets.
				Singleton<Locator>.Instance.SettingLoader.RegisterQuestSkit(SkitId).StartLoadAsync()
					.Select(_ => Singleton<Locator> .Instance.QuestSkit.GetOrDefault(SkitId))
					.Subscribe(setting => Prepare(setting, onComplete))
					.AddTo(disposable);;
            });
        }

        /// <summary>
        /// 事前に読み込んだ SkitSetting クラスを利用する。
        /// </summary>
        public void Prepare(SkitSetting setting, Action onComplete)
        {
            this.setting = setting;
            FadeOut(() =>
            {
                // ResourcesLoadAsync emits once every loader has finished; only then is BGM
                // stopped and onComplete called.
                ResourcesLoadAsync(setting)
                    .Subscribe(_ =>
                    {
                        SoundManager.Instance.StopBgm();
                        onComplete();
                    })
                    .AddTo(disposable);
            });
        }

        /// <summary>
        /// 明転処理を行ってからスキットの再生を開始する。
        /// </summary>
        /// <param name="skitMainWindow">スキットを描画する MainWindow クラス。</param>
        /// <param name="onFinish"> スキットが終わったあとに呼ばれるコールバック。コールバックの引数は、おんがく続行かどうか。 </param>
        /// <param name="dontFinishFadeIn">明転処理を行わない場合は true</param>
        /// <param name="inTutorial">チュートリアル中かどうか</param>
        public void Play(SkitMainWindow skitMainWindow, Action<bool> onFinish, bool dontFinishFadeIn = false, bool inTutorial = false)
        {
            // State is stored before any subscription, because clicks and FinishProcess read
            // onFinish, the window and dontFinishFadeIn.
            this.onFinish = onFinish;
            this.skitMainWindow = skitMainWindow;
            this.dontFinishFadeIn = dontFinishFadeIn;
            InTutorial = inTutorial;

            skitMainWindow.RegisterDirector(this);
            // Clicks are dropped while the event data has a selected object, so UI selections
            // don't advance the skit. ThrottleFirst keeps only the first click in each 200 ms
            // window, and IgnoreClick is checked when the click arrives.
            var clickTrigger = skitMainWindow.gameObject.AddComponent<ObservablePointerClickTrigger>();
            clickTrigger.OnPointerClickAsObservable()
                .Where(data => data.selectedObject == null)
                .ThrottleFirst(TimeSpan.FromMilliseconds(200))
                .Subscribe(_ => {
                    if(IgnoreClick == false)
                    PlayNextComposite();
                })
                .AddTo(disposable);

            SubscribeSounds();
            // The fade-in is not awaited: PlayInternal starts the first composite while the screen
            // is still brightening.
            FadeIn(() => { });
            PlayInternal(setting);
        }
        
        /// <summary>
        /// キャラクター、背景、シーン、Bgm、Seを非同期で全て読み込む
        /// </summary>
        IObservable<UniRx.Unit> ResourcesLoadAsync(SkitSetting setting)
        {
            // Each query picks commands of one type and projects their asset names; duplicates are
            // passed on as they are.
            var backAssets = setting.commands.Where(x => x is PopBackground).Select(x => ((PopBackground)x).Name);
            var charaAssets = setting.commands.Where(x => x is PopImage).Select(x => ((PopImage)x).Name);
            var sceneAssets = setting.commands.Where(x => x is PopScene).Select(x => ((PopScene)x).Name);
            var bgmAssets = setting.commands.Where(i => i is PlayBgm).Select(i => ((PlayBgm)i).Name);
            // Voice names are trimmed at their last underscore, so a hypothetical "v01_005" loads
            // "v01". Every voice name must contain '_', because LastIndexOf returns -1 otherwise
            // and Remove(-1) throws.
            var voiceAssets = setting.commands.Where(i => i is PlayVoice).Select(i => ((PlayVoice)i).Name.Remove(((PlayVoice)i).Name.LastIndexOf('_')));

            return Observable.WhenAll(
                SkitLoader.LoadBackgroundAsync(backAssets),
                SkitLoader.LoadCharacterAsync(charaAssets),
                SkitLoader.LoadSceneAsync(sceneAssets),
                SkitLoader.LoadBgmAsync(bgmAssets),
                SkitLoader.LoadVoiceAsync(voiceAssets)
            );
        }

        /// <summary>
        /// 読み込み終了後に最初の一個だけ再生を開始する。
        /// </summary>
        void PlayInternal(SkitSetting setting)
        {
            // Groups the flat command list into composites; playback then walks this list by
            // index.
            playingSetting = SkitCommandComposer.ComposeCommands(setting.commands);

            PlayNextComposite();
        }

        /// <summary>
        /// これからのスキットをスキップする
        /// </summary>
        public void SkipProcess(Action SkipNowEvent)
        {
            // A skip jumps to the end of the skit unless some composite not yet played holds a
            // SkipStop.
            var remainder = playingSetting.Skip(nextCompositeIndex); // これからのスキット
            var existsSkipStop = remainder.Any(x => x.HasSkipStop()); // 未来のスキットに SkipStop が含まれるか

            if (!existsSkipStop)
            {
                FinishProcess();
                return;
            }

            // IsSkipping is passed into each Run call and makes PlayNextComposite auto-pick choice
            // A. It is reset once the loop ends.
            IsSkipping = true;
            SkipNowEvent();
            // The loop checks the composite just started, then advances. If nextCompositeIndex is
            // 5 and composite 7 holds the SkipStop, it plays 5, 6 and 7, then stops because 7 is
            // playing. Reaching the list end inside PlayNextComposite ends the skit.
            while (nextCompositeIndex < playingSetting.Count)
            {
                if (playingComposite.HasSkipStop())
                { // 未来が SkipStop を含むので止める
                    break;
                }
                PlayNextComposite();
            }
            IsSkipping = false;
        }

        /// <summary>
        /// 最後の BGM 等を計算して終了する。
        /// </summary>
        public void FinishProcess()
        {
            // Clicks, skips and composite completion can all call this, so the guard keeps the
            // finish fade-out from being requested twice.
            if (isFinished)
            {
                return; // 終了イベントは皆無ではないので 1 度限り呼び出されるようにする。
            }

            FadeOut(
                () =>
                {
                    // 進行途中に再生していたチュートリアルスキットが最後にかかっていたらスキップ中に再生したBGMを次のBGMに継続させないようにする処理
                    onFinish(CheckWhetherToContinuePlayingBgm());
                    // Dispose runs after onFinish, because CheckWhetherToContinuePlayingBgm still
                    // reads playingSetting.
                    Dispose();
                    // When dontFinishFadeIn is true, the screen stays dark and the caller must
                    // fade it back in.
                    if (!dontFinishFadeIn)
                    {
                        FadeIn(() => { });
                    }
                }
            );
            isFinished = true;
        }

        /// <summary>
        /// 次の文字節を描画する。これには次の 3 パターンがある。
        /// - 写真・背景・コマンド実行。メッセージウィンドウは非表示。
        /// - BGM、SE、立ち絵変化。メッセージウィンドウが最後に表示されたテキストで固定される。
        /// - メッセージウィンドウの更新。
        /// </summary>
        public void PlayNextComposite()
        {
            // Null until Play has composed the commands.
            if (playingSetting == null)
            {
                return;
            }

            // Moving past the last composite ends the skit.
            if (playingSetting.Count <= nextCompositeIndex)
            { // 終了
                FinishProcess();
                return;
            }

            if (playingComposite != null)
            {
                // スキット中/スキップ中に選択肢が出てきたときの処理
                // 現状は選択肢=A固定で読み込む。
                if (playingComposite.HasChoice() && IsSkipping)
                {
                    // While skipping, a choice always takes branch A, and the jump happens instead
                    // of a normal advance.
                    OnChoicedLabelA();
                    return;
                }

                // 選択肢からの分岐中にユーザーが操作しても、skipNowを呼ばずに分岐しない。
                // クリックスキップ時はこのif文はスルーされる。
                // このif文が存在することで、skipNowとクリックスキップが共存できる。
                if (playingComposite.HasChoice())
                {
                    // Without skipping, a showing choice blocks advancing; only OnChoicedLabelA or
                    // OnChoicedLabelB moves on.
                    return;
                }

                // 古い方をキャンセルする。
                playingComposite.Cancel();

                // After a composite with SyncMerge, playback jumps to the nearest merge point at
                // or after nextCompositeIndex, passing over the rest of the branch. If none is
                // found, it continues in order.
                if (playingComposite.HasSyncMerge())
                {
                    var index = FindIndexImmediateMergePoint();

                    if (index != -1)
                    {
                        nextCompositeIndex = index;
                    }
                }
            }

            // The post-increment keeps nextCompositeIndex one past the composite now playing; the
            // methods below rely on this.
            playingComposite = playingSetting[nextCompositeIndex++];

            // 次が区切り
            if (playingComposite.GetAbstractCommandList().Last().IsDelimiter())
            {
                // A composite ending in a delimiter is run without a completion callback, so the
                // next click advances the skit.
                playingComposite.Run(IsSkipping);
            }
            else
            {
                // Otherwise FinishProcess is handed to Run, so this composite can end the skit
                // itself.
                playingComposite.Run(IsSkipping, FinishProcess);
            }

            skitMainWindow.DisableToNextIcon();
        }

        public bool AreSharedCurrentComposite(params AbstractCommand[] commands)
        {
            // The current composite is the one just before nextCompositeIndex. With
            // nextCompositeIndex 3 this checks index 2; at 0 nothing has played yet, so index 0 is
            // used.
            var currentComposite = nextCompositeIndex > 0 ? nextCompositeIndex - 1 : nextCompositeIndex;
            return playingSetting[currentComposite].AreShared(commands);
        }

        /// <summary>
        /// 選択肢で A ボタンを選んだらこの関数を呼ぶ。
        /// </summary>
        public void OnChoicedLabelA()
        {
            RunLabeledComposite("A"); // 以後の文字列は SELECT_A になる。
        }

        /// <summary>
        /// 選択肢で B ボタンを選んだらこの関数を呼ぶ。
        /// </summary>
        public void OnChoicedLabelB()
        {
            RunLabeledComposite("B"); // 以後の文字列は SELECT_B になる。
        }

        /// <summary>
        /// ラベルが指定したスキットを再生する。
        /// </summary>
        /// <param name="label">再生するスキットのラベル文字列。</param>
        void RunLabeledComposite(string label)
        {
            // The search starts at nextCompositeIndex, so only labels after the current composite
            // can be reached.
            var index = FindIndexImmediateLabeledComposite(label);
            if (index == -1)
            {
                UnityEngine.Debug.LogErrorFormat("POP_CHOICE から分岐する SELECT_{0} が見つからないよ！", label);
                return;
            }

            // The choice composite is cancelled before the jump. The labelled composite then runs
            // without a completion callback, and nextCompositeIndex ends one past it.
            playingComposite.Cancel();

            nextCompositeIndex = index;
            playingComposite = playingSetting[nextCompositeIndex++];
            playingComposite.Run(IsSkipping);
        }

        /// <summary>
        /// 最も近い SELECT_A を検索し、添字番号を返す。もちろん A は変更可能。
        /// </summary>
        /// <param name="label">検索するラベル文字列。</param>
        /// <returns>ラベルのコマンドが格納されている添字番号。見つからない場合は -1 を返す。</returns>
        int FindIndexImmediateLabeledComposite(string label)
        {
            // Matches on the composite's labelName field, so "A" finds the composite labelled A.
            return FindIndexImmediate(x => x.labelName == label);
        }

        int FindIndexImmediateMergePoint()
        {
            return FindIndexImmediate(x => x.HasMergePoint());
        }

        int FindIndexImmediate(Predicate<CompositeCommand> match)
        {
            // An index below 1 means no composite has started yet.
            if (nextCompositeIndex < 1)
            {
                return -1; // あり得ないが。
            }

            // A linear forward scan returning the first match, so the nearest label or merge point
            // wins.
            for (int i = nextCompositeIndex; i < playingSetting.Count; ++i)
            {
                if ( match(playingSetting[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The parameter is unused; the signature only has to fit the Execution&lt;Invalid&gt;
        /// subscription.
        /// </summary>
        void StartInputInvalidation(Invalid invalid)
        {
            IgnoreClick = true;
        }

        /// <summary>
        /// Shared by the SyncAction and SyncMerge subscriptions, so it takes the base command type.
        /// </summary>
        void EndInputInvalidation(AbstractCommand command)
        {
            IgnoreClick = false;
        }

        /// <summary>
        /// スキットの途中に入っているチュートリアルスキットが最後にかかっていたらスキップ中に再生したBGMを次のBGMに継続させない処理
        /// </summary>
        bool CheckWhetherToContinuePlayingBgm()
        {
            // Flattens every composite in the skit, played or not, so the last PlayBgm in the
            // script decides the result.
            var allCommandList = playingSetting.SelectMany(i => i.GetAbstractCommandList()).ToList();
            var playBgmCommand = allCommandList.LastOrDefault(i => i is PlayBgm);

            // With no PlayBgm anywhere, the caller is told not to continue the BGM.
            if (playBgmCommand == null)
            { // 早く通す。
                return false;
            }

            return ((PlayBgm)playBgmCommand).ToContinuePlaying;
        }

        public bool ExistUnplayedText()
        {
            // Delegates to the current composite, so this needs Play to have started one.
            return playingComposite.ExistUnplayedText();
        }
    }
}
