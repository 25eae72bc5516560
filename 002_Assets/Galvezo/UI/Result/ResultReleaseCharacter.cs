/*
 * Finds which characters a set of jewel-piece rewards has just pushed over the piece count needed
 * for release, releases them on the server and plays a release cut-in for each. Play fetches
 * current piece counts and sends one release request per qualifying character in turn. It then
 * loads their voices, then the cut-in prefab, and shows the cut-ins one after another. onFinish is
 * called when the sequence ends, and also when nothing qualifies or loading fails; the Darken
 * overlay is pushed and popped around each server wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Api;
using Galvezo.Asset;
using Galvezo.Asset.AssetBundle;
using Galvezo.Generic;
using Galvezo.Network.Rpc;
using Galvezo.UI.Piece;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.UI.Result
{
    class ResultReleaseCharacter {

        /// <summary>
        /// A null reward leaves getPieces empty, so Play finishes at once.
        /// </summary>
        public ResultReleaseCharacter(RewardSetting reward) {
            if(reward == null) return;
            this.getPieces.Add(reward.id, reward.number);
        }
        public ResultReleaseCharacter(IEnumerable<Galvezo.Network.Rpc.Reward> rewards, RewardSetting ignoreReward) {
            // Keeps only jewel-piece rewards and sums their counts per ID, so rewards of 2 and 3
            // pieces for one ID give 5.
            this.getPieces = rewards
                .Where(x => Deserializer.ToRewardType(x.Type) == RewardType.JewelPiece)
                .GroupBy(x => x.Id)
                .ToDictionary(k => new RewardID(k.Key), v => v.Sum(x => x.Count));
            
            // Play subtracts this reward's pieces from the server count for its ID before the
            // threshold test.
            if(ignoreReward != null) {
                this.ignorePiece = new KeyValuePair<RewardID, int>(ignoreReward.id, ignoreReward.number);
            }
        }

        public void Play(Action onFinish) {
            this.onFinish = onFinish ?? (() => {});
            if(!this.getPieces.Any()) {
                this.onFinish();
                return;
            }

            // The release threshold is needPieceNum of the entry GetOrDefault(0) returns from the
            // awaken settings.
            var releaseNum = Locator.Instance.Awaken.GetOrDefault(0).needPieceNum;

            Darken.Instance.Push();
            Requester.Send(new GetCharacterPiecesRequest(), (res) => {
                Darken.Instance.Pop();
                // releases is a lazy query over the response and is evaluated again each time it
                // is used below.
                var releases = this.getPieces.Keys
                        .Where(id => {
                            var p = res.response.CharacterPieces.FirstOrDefault(x => x.Id == id.Value);
                            if(p == null || p.IsReleased) return false;
                            var count = p.Count;

                            if(this.ignorePiece.Key != null && this.ignorePiece.Key == id) {
                                count -= this.ignorePiece.Value;
                            }
                            // A character qualifies when it was below the threshold before these
                            // pieces and is at or above it now. With a threshold of 10, 12 held
                            // and 3 gained, 9 < 10 and 12 >= 10, so it is released; unknown or
                            // already released characters are skipped.
                            return count - this.getPieces[id] < releaseNum &&
                                count >= releaseNum;
                        })
                        .Select(x => x.Value);

                if(!releases.Any()) {
                    this.onFinish();
                    return;
                }


                Darken.Instance.Push();
                // Requests go one at a time, and the stack pops them in reverse order of the
                // query.
                this.SendReleaseRequest(new Stack<string>(releases), () => {
                    // 開放に失敗したものは除外しておく
                    releases = releases.Where(x => !errorList.Contains(x));
                    if(!releases.Any()) {
                        Darken.Instance.Pop();
                        this.onFinish();
                        return;
                    }
                    // On a load error no cut-in plays and onFinish runs.
                    this.LoadAsyncSoundResources(releases)
                    .ContinueWith(_ => this.LoadAsyncReleaseDirectionPrefab(_))
                    .Subscribe(prefab => {
                        Darken.Instance.Pop();
                        this.PlayInternal(prefab, new Stack<string>(releases));
                    }, e => {
                        Darken.Instance.Pop();
                        this.onFinish();
                    });
                });
            });
        }

        private IObservable<UniRx.Unit> LoadAsyncSoundResources(IEnumerable<string> ids) {
            return Galvezo.Asset.SoundLoader.LoadCharacterVoice(ids.Select(x => new CharacterMasterId(x)), SoundPurpose.CharacterStrength);
        }


        private IObservable<GameObject> LoadAsyncReleaseDirectionPrefab(UniRx.Unit a) {
            return Loader.LoadAsync<UnityEngine.GameObject>(new AssetBundlePath("cutin/release"), new AssetPath("Kaihou.prefab"), null, null);
        }

        /// <summary>
        /// Pops one ID per call and recurses from the response callback, so requests never overlap;
        /// a failed ID goes into errorList and the chain carries on.
        /// </summary>
        private void SendReleaseRequest(Stack<string> releases, Action onComplete) {
            if(!releases.Any()) {
                onComplete();
                return;
            }

            var id = releases.Pop();
            Requester.Send(new ReleaseCharacterRequest() { CharacterId = id }, (res) => {
                this.SendReleaseRequest(releases, onComplete);
            }, (e) => {
                errorList.Add(id);
                this.SendReleaseRequest(releases, onComplete);
            });
        }
        /// <summary>
        /// Opens one release window per popped ID and recurses when it finishes, calling onFinish
        /// after the last.
        /// </summary>
        private void PlayInternal(GameObject prefab, Stack<string> releases) {
            if(releases.Count == 0) {
                this.onFinish();
                return;
            }

            var id = releases.Pop();
            var setting = Locator.Instance.Character.GetOrDefaultMaster(id);
            var name = Locator.Instance.Message.GetNameOrDefault(id);
            var window = Controller.Instance.AddWindow<CharacterReleaseDirection>(WindowType.PieceCharacterReleaseDirection, Layer.FrontBack, false);
            window.Play(prefab, name, setting.iconId, setting.rarity, setting.id, () => {
                this.PlayInternal(prefab, releases);
            });
        }

        private Dictionary<RewardID, int> getPieces = new Dictionary<RewardID, int>();
        private List<string> errorList = new List<string>();
        private Action onFinish = () => {};
        private KeyValuePair<RewardID, int> ignorePiece;
    }
}
