/*
 * Runs the steps needed before the purchase window can open, as one observable chain: set up the
 * purchase link, restore earlier purchases, check that purchasing is allowed, then check the age
 * setting. It then opens one of three windows depending on the age result. Each step wraps a
 * callback-based LinkPurchase call in a micro coroutine. The coroutine checks a local waiting flag
 * once per frame and emits a single result once the callback clears that flag. An OnError from the
 * setup, setting or age step stops the chain and goes to the error handler in StartPurchase. The
 * only state kept between calls is whether setup has already succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuateMex;
using Galvezo.UI;
using SolteRex;
using System.Linq;
using Galvezo.Models.Player;
using Galvezo.Utility;
using UniRx;
using UnityEngine;

namespace Galvezo.Purchase
{
    public class Controller
    {
        /// <summary>
        /// Set from the setup callback's success flag, so after one successful setup later calls
        /// skip that step, and a failed setup is tried again next time.
        /// </summary>
        private bool initializedLinkPurchase;

        public Controller()
        {
        }

        /// <summary>
        /// The optional callback runs once the age check has produced a result, just before a
        /// window is added.
        /// </summary>
        public void StartPurchase(global::System.Action onCompletedStartPurchase = null)
        {
            // Each SelectMany ignores the previous value and starts the next step only after it
            // emits, so the steps run strictly in this order. Only the age result reaches
            // Subscribe.
            CreateInitializeObservable()
                .SelectMany(_ => CreateRestoreProductsObservable())
                .SelectMany(_ => CreateCheckSettingAvailableObservable())
                .SelectMany(_ => CreateCheckAgeAvailableObservable())
                .Subscribe(ageAvailableResult =>
                {
                    onCompletedStartPurchase?.Invoke();
                    // Unregistered is tested first, so an unregistered result opens the
                    // age-checking window even when IsChild is also true.
                    if (ageAvailableResult.Unregistered)
                    {
                        SingletonMonoBehaviour<UI.Controller>.Instance.AddWindow(
                            WindowType.PurchaseAgeChecking, Layer.FrontBack, true);
                    }
                    else if (ageAvailableResult.IsChild)
                    {
                        SingletonMonoBehaviour<UI.Controller>.Instance.AddWindow(
                            WindowType.PurchaseParentalConsenting, Layer.FrontBack, true);
                    }
                    else
                    {
                        SingletonMonoBehaviour<UI.Controller>.Instance.AddWindow(
                            WindowType.Purchase, Layer.FrontBack, true);
                    }
                }, _ =>
                {
                    // Any OnError raised by a step ends up here and shows the common error message
                    // instead of a purchase window.
                    ControllerExtension.ShowTextErrorDialog(SingletonMonoBehaviour<UI.Controller>.Instance,
                        new MessageId("Msg_Common_5080"), null);
                });
        }

        IObservable<LinkResult> CreateInitializeObservable()
        {
            // When setup has already succeeded, this emits a success at once, so the restore step
            // starts without calling the link again.
            if (initializedLinkPurchase)
                return Observable.Return(LinkResult.Success());

            return
                Observable
                    .FromMicroCoroutine<LinkResult>(observer => PurchaseInitialize(observer));
        }

        IObservable<LinkPurchaseResult> CreateRestoreProductsObservable()
        {
            return
                Observable
                    .FromMicroCoroutine<LinkPurchaseResult>(observer => RestoreProducts(observer));
        }

        IObservable<LinkPurchaseSettingAvailableResult> CreateCheckSettingAvailableObservable()
        {
            return
                Observable
                    .FromMicroCoroutine<LinkPurchaseSettingAvailableResult>(observer =>
                        CheckSettingAvailable(observer));
        }

        IObservable<PurchaseAgeAvailableResult> CreateCheckAgeAvailableObservable()
        {
            return
                Observable
                    .FromMicroCoroutine<PurchaseAgeAvailableResult>(observer => CheckAgeAvailable(observer));
        }

        IEnumerator PurchaseInitialize(IObserver<LinkResult> observer)
        {
            var waiting = true;
            // Starts as a failure and is replaced by the callback's result. It is emitted only
            // after a successful callback clears the waiting flag.
            var linkResult = LinkResult.Failure(null);
            LinkPurchase.PurchaseInitialize(result =>
            {
                initializedLinkPurchase = result.IsSuccess;
                linkResult = result;
                if (result.IsSuccess)
                {
                    waiting = false;
                }
                else
                {
                    // On failure the waiting flag stays true, so the coroutine never reaches
                    // OnNext, and the chain ends through OnError instead.
                    observer.OnError(null);
                }
            });
            // Yielding null resumes the coroutine on the next frame, so this waits for the
            // asynchronous callback without blocking.
            while (waiting)
            {
                yield return null;
            }

            observer.OnNext(linkResult);
        }

        IEnumerator RestoreProducts(IObserver<LinkPurchaseResult> observer)
        {
            var waiting = true;
            // Always a success, and the callback's result argument is never read, so the restore
            // step cannot stop the chain.
            var linkResult = LinkPurchaseResult.Success();
            LinkPurchase.RestoreProducts((result, restoreSuccessPurchases, restoreFailedPurchase, restoreDetails) =>
            {
                // Player data is refreshed only when at least one purchase was restored. A null or
                // empty array releases the wait at once.
                if (restoreSuccessPurchases != null && restoreSuccessPurchases.Length > 0)
                {
                    // Waiting ends only when the player update emits, so the setting check sees
                    // the refreshed player data.
                    Player.Instance.Update().Subscribe(_ => { waiting = false; });
                }
                else
                {
                    waiting = false;
                }
            });
            while (waiting)
            {
                yield return null;
            }

            observer.OnNext(linkResult);
        }

        IEnumerator CheckSettingAvailable(IObserver<LinkPurchaseSettingAvailableResult> observer)
        {
            var waiting = true;
            // Always emitted as success. A failed check leaves through OnError and never reaches
            // the OnNext below.
            var linkResult = LinkPurchaseSettingAvailableResult.Success();
            LinkPurchase.CheckSettingAvailable(result =>
            {
                if (result.IsSuccess)
                {
                    waiting = false;
                }
                else
                {
                    observer.OnError(null);
                }
            });
            while (waiting)
            {
                yield return null;
            }

            observer.OnNext(linkResult);
        }

        IEnumerator CheckAgeAvailable(IObserver<PurchaseAgeAvailableResult> observer)
        {
            var waiting = true;
            var ageAvailableResult = new PurchaseAgeAvailableResult();
            LinkPurchase.CheckAgeAvailable((result, isChild) =>
            {
                // An unregistered age is treated like success, so the flow can open the
                // age-checking window instead of the error dialog.
                var unregistered = result.Code == LinkPurchaseAgeAvailableResultCode.Unregistered; //未登録判定
                if (result.IsSuccess || unregistered)
                {
                    waiting = false;
                    ageAvailableResult.IsChild = isChild;
                    ageAvailableResult.Unregistered = result.Code == LinkPurchaseAgeAvailableResultCode.Unregistered;
                }
                else
                {
                    observer.OnError(null);
                }
            });
            while (waiting)
            {
                yield return null;
            }

            // IsChild and Unregistered hold the values copied in the callback before waiting was
            // cleared.
            observer.OnNext(ageAvailableResult);
        }
    }
}
