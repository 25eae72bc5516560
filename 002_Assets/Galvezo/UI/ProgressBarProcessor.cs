/*
 * Holds progress as a fraction and pushes it to an optional ProgressBar view after every change;
 * the value still accumulates while no view is assigned.
 */
using UnityEngine;

namespace Galvezo.UI
{
    /// <summary>
    /// プログレスバー処理クラス
    /// </summary>
    public class ProgressBarProcessor
    {
        /// <summary>
        /// プログレスバー本体
        /// </summary>
        public ProgressBar progressBarView { private get; set; }

        /// <summary>
        /// パーセントの値
        /// </summary>
        private float percentage;

        /// <summary>
        /// プログレスバーの値の増加
        /// </summary>
        /// <param name="upPersent">増加量</param>
        public void AddPercentage( float upPersent = 0.1f )
        {
            // The stored value is not clamped. ProgressBar.ChangePeasentage clamps it to 0–1 for
            // display, so ten default steps show "100%", and SetPercentage(50) shows "100%" as
            // well.
            percentage += upPersent;

            if ( progressBarView != null )
            {
                progressBarView.ChangePeasentage(percentage);
            }
        }

        /// <summary>
        /// パーセント設定
        /// </summary>
        /// <param name="persent">パーセント</param>
        public void SetPercentage( float persent )
        {
            percentage = persent;

            if ( progressBarView != null )
            {
                progressBarView.ChangePeasentage(percentage);
            }
        }
    }
}
