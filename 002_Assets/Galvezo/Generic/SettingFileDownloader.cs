/*
 * Downloads a batch of setting files through SingleRequestSender and passes each received body to
 * subscribers registered by key. GetObservable registers a key before loading. Publish then
 * matches each downloaded path against every key by ordinal prefix, so a folder key like "xxx/"
 * receives every file under it. StartLoadAsync reports progress as a countdown of outstanding
 * files and records in HasError whether any file finished without a body.
 */
namespace Galvezo.Generic {
    using Galvezo.Network.CacheServer;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using UniRx;

    /// <summary>
    /// キャッシュサーバから設定ファイル (settings/{path}) をまとめてダウンロードする
    /// </summary>
    public class SettingFileDownloader {
        string baseUri;
        // 設定キー (ファイルのパス、またはフォルダ "xxx/") ごとの通知先
        Dictionary<string, Subject<KeyValuePair<string, string>>> subjects = new Dictionary<string, Subject<KeyValuePair<string, string>>> ();

        public SettingFileDownloader (string baseUri) {
            SetBaseUri (baseUri);
        }

        /// <summary>
        /// 直近のロードで取得に失敗したファイルがあったか
        /// </summary>
        public bool HasError { get; private set; }

        public void SetBaseUri(string baseUri) {
            this.baseUri = baseUri;
        }

        /// <summary>
        /// key に該当するファイルが届くたびに (パス, 本文) を通知する
        /// </summary>
        public IObservable<KeyValuePair<string, string>> GetObservable(string key) {
            Subject<KeyValuePair<string, string>> subject;
            // Repeated calls with the same key share one subject, so all subscribers see the same
            // notifications.
            if (!subjects.TryGetValue (key, out subject)) {
                subject = new Subject<KeyValuePair<string, string>> ();
                subjects.Add (key, subject);
            }
            return subject;
        }

        /// <summary>
        /// paths のファイルをダウンロードし、1件終わるごとに残り件数を通知する (0 で完了)
        /// </summary>
        public IObservable<int> StartLoadAsync(string[] paths) {
            // Nothing is sent until the result is subscribed, and each subscription sends the
            // whole batch again and resets HasError.
            return Observable.Create<int> (observer => {
                // Duplicates are dropped first, so ["a", "b", "a"] sends two requests and emits 1,
                // then 0, then completes.
                var requests = paths.Distinct ().ToArray ();
                var remaining = requests.Length;
                HasError = false;

                if (remaining == 0) {
                    observer.OnNext (0);
                    observer.OnCompleted ();
                    return Disposable.Empty;
                }

                var disposables = new CompositeDisposable ();
                foreach (var path in requests) {
                    // Each path has its own flag; a request that completes without delivering a
                    // body counts as a failure but still lowers the count.
                    var received = false;
                    new SingleRequestSender (baseUri, path)
                        .Send ()
                        .Subscribe (body => {
                            received = true;
                            Publish (path, body);
                        }, () => {
                            if (!received) {
                                HasError = true;
                            }
                            remaining--;
                            observer.OnNext (remaining);
                            if (remaining == 0) {
                                observer.OnCompleted ();
                            }
                        }).AddTo (disposables);
                }
                // Disposing the subscription disposes every per-file subscription.
                return disposables;
            });
        }

        void Publish(string path, string body) {
            var pair = new KeyValuePair<string, string> (path, body);
            foreach (var subject in subjects) {
                // A file reaches every key it starts with, so one file can be published to several
                // subscribers.
                if (path.StartsWith (subject.Key, StringComparison.Ordinal)) {
                    subject.Value.OnNext (pair);
                }
            }
        }
    }
}
