/*
 * Runs the timed hand-over between two characters of a player's deck, driven by an observable of
 * elapsed time. A leave step crossfades a motion and, once its duration has passed, hides the
 * outgoing model. A parallel direction step keeps the mover stopped until its wait ends, then
 * shows the incoming model and runs a completion callback. Both characters stay bound, and the
 * player stays flagged as exchanging, from the start of the leave until Unbind runs.
 * SetNextCharacter must be called first so that currentCharacter and nextCharacter name the
 * outgoing and incoming characters.
 */
using Galvezo.Character.Player;
using System;
using System.Linq;
using UniRx;

namespace Galvezo.Scene.Action.Character
{
    using Action = System.Action;

    public class CharacterExchanger
    {
        private PlayerCharacter player;

        /// <summary>
        /// Motion lengths for the leave, knockdown and entry steps. The knockdown path shows the
        /// new character after DownSeconds and unbinds after DownSeconds plus EntrySeconds, which
        /// is 1.68 seconds.
        /// </summary>
        public static readonly TimeSpan LeaveSeconds = TimeSpan.FromSeconds(0.5);
        public static readonly TimeSpan DownSeconds = TimeSpan.FromSeconds(1.18);
        public static readonly TimeSpan EntrySeconds = TimeSpan.FromSeconds(0.5);

        private int currentCharacter;
        private int nextCharacter;

        private IDisposable leavingCharacter;
        private IDisposable enteringCharacter;

        private Action onLeaveCharacter;
        private Action onCompleted;

        private CompositeDisposable exchangeDirection = new CompositeDisposable();

        public CharacterExchanger(PlayerCharacter player, int currentCharacter)
        {
            this.player = player;
            this.currentCharacter = currentCharacter;
            this.nextCharacter = currentCharacter;
        }

        /// <summary>
        /// The previous target becomes the current one. Built with 2, SetNextCharacter(4) gives
        /// current 2 and next 4; a later SetNextCharacter(1) then gives current 4 and next 1.
        /// </summary>
        public void SetNextCharacter(int number)
        {
            currentCharacter = nextCharacter;
            nextCharacter = number;
        }

        public void SetNextCharacter(SolteRex.CharacterInstanceId characterId)
        {
            SetNextCharacter(ConvertToNumber(characterId));
        }

        public int ConvertToNumber(SolteRex.CharacterInstanceId characterId)
        {
            // Maps an instance id to its deck key. First throws if no character in the deck has
            // that id.
            return player.CharacterDeck.Characters.First(x => x.Value.Id == characterId).Key;
        }

        public void ExchangeWithSkill(SkillTimelineSetting timeline, System.IObserver<SkillTimelineSetting> startNotifier, IObservable<TimeSpan> updatable)
        {
            LeaveCharacter(updatable, "player_motion_leave", LeaveSeconds, null);

            // When the new character is shown, the bind is lifted and the skill timeline is passed
            // on as a single value, followed by completion.
            StartExchangeDirection(updatable, EntrySeconds, () =>
            {
                Unbind();
                startNotifier.OnNext(timeline);
                startNotifier.OnCompleted();
            });
        }

        public void ExchangeLeavingCharacter(IObservable<TimeSpan> updatable)
        {
            LeaveCharacter(updatable, "player_motion_leave", LeaveSeconds, null);

            StartExchangeDirection(updatable, EntrySeconds, () =>
            {
                Unbind();
            });
        }

        public void ExchangeDownCharacter(IObservable<TimeSpan> updatable)
        {
            // 戦闘不能の吹っ飛び時、攻撃を中断しチャージングを開始した時にキャラクターが消えるバグがある。
            // 入力中断と攻撃中断のパケットを同時に送ると攻撃に対してキャンセルが起こるので
            // ここでは保険として入力のリセットだけは行っておく。
            // ネットワークが原因でジャストドッジが発動すればこの問題は起こらない。
            if (player.IsMyself)
            {
                (player.Controller as Galvezo.Character.Avatar.OwnController).AttackControl.Reset();
                player.battleBroadcaster.CancelSkill(player.PlayerID.Value, SolteRex.SkillCancelReason.KnockDown);
            }

            LeaveCharacter(updatable, "motion_blow", DownSeconds, () =>
            {
                var effect = Effect.Generator.Generate("fx_EnemyEmerge", player.Controller.transform);
                if (effect != null)
                {
                    UnityEngine.Object.Destroy(effect.gameObject, 1.0f);
                }
            });

            StartExchangeDirection(updatable, DownSeconds, () =>
            {
                player.Controller.Motion.CrossFade("player_motion_entry", EntrySeconds, TimeSpan.FromSeconds(0), 1.0f);

                // Unbind waits for the entry motion. It runs once elapsed time reaches 1.18 + 0.5
                // = 1.68 seconds.
                enteringCharacter = updatable.SkipWhile(t => t < DownSeconds + EntrySeconds).Subscribe(_ =>
                {
                    Unbind();

                    if (enteringCharacter != null)
                    {
                        enteringCharacter.Dispose();
                        enteringCharacter = null;
                    }
                });
            });
        }


        /// <summary>
        /// Swaps at once without waiting. Unbind still decrements the binds, so this expects a
        /// leave already begun by one of the exchange methods.
        /// </summary>
        public void ExchangeImmidiate()
        {
            HideCharacter();
            EnterCharater();

            Unbind();

            if (enteringCharacter != null)
            {
                enteringCharacter.Dispose();
                enteringCharacter = null;
            }
        }

        private void Bind()
        {
            player.IsExchanging = true;
            // Each increment here must be matched by exactly one DecrementAllBind in Unbind.
            player.CharacterDeck.Characters[currentCharacter].State.IncrementAllBind();
            player.CharacterDeck.Characters[nextCharacter].State.IncrementAllBind();
        }

        private void BindMover(TimeSpan _)
        {
            // Runs on every tick before the wait ends, which keeps the player in place during the
            // swap.
            player.Controller.Mover.StopWithSkill();
        }

        private void Unbind()
        {
            player.CharacterDeck.Characters[currentCharacter].State.DecrementAllBind();
            player.CharacterDeck.Characters[nextCharacter].State.DecrementAllBind();
            player.IsExchanging = false;

            // Unbind can run from inside an exchangeDirection subscriber through onCompleted.
            // Setting the field to null lets EnterCharater's own dispose check skip it afterwards.
            if (exchangeDirection != null)
            {
                exchangeDirection.Dispose();
                exchangeDirection = null;
            }
        }

        private void LeaveCharacter(IObservable<TimeSpan> updatable, string motionName, TimeSpan duration, Action onLeaveCharacter = null)
        {
            Bind();
            this.onLeaveCharacter = onLeaveCharacter;

            player.Controller.Motion.CrossFade(motionName, duration, TimeSpan.FromSeconds(0), 1.0f);

            leavingCharacter = updatable.SkipWhile(t => t < duration).Subscribe(_ =>
            {
                HideCharacter();
            });
        }

        private void HideCharacter()
        {
            // The callback is cleared after one call, so it runs at most once per leave.
            if(onLeaveCharacter != null)
            {
                onLeaveCharacter();
                onLeaveCharacter = null;
            }

            player.CharacterModelSet.HideCharacterModel(currentCharacter);

            if (leavingCharacter != null)
            {
                // Disposing here stops the leave subscription after its first firing, so the model
                // is hidden only once.
                leavingCharacter.Dispose();
                leavingCharacter = null;
            }
        }

        private void StartExchangeDirection(IObservable<TimeSpan> updatable, TimeSpan waitDuration, Action onCompleted = null)
        {
            this.onCompleted = onCompleted;
            exchangeDirection = new CompositeDisposable();

            // TakeWhile and SkipWhile split the time stream at waitDuration. Ticks before it stop
            // the mover; ticks from then on show the new character.
            updatable
                .TakeWhile(t => t < waitDuration)
                .Subscribe(BindMover)
                .AddTo(exchangeDirection);

            updatable
                .SkipWhile(t => t < waitDuration)
                .Subscribe(_ =>
                {
                    EnterCharater();
                })
                .AddTo(exchangeDirection);
        }

        private void EnterCharater()
        {
            player.CharacterModelSet.ShowCharacterModel(nextCharacter);
                        
            if (onCompleted != null)
            {
                onCompleted();
                onCompleted = null;
            }

            if (exchangeDirection != null && !exchangeDirection.IsDisposed)
            {
                exchangeDirection.Dispose();
                exchangeDirection = null;
            }
        }
    }
}
