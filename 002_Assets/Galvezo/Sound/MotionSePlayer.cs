/*
 * Plays sound effects tied to a character's motions, with cue names built from characterId, which
 * callers set before use. Motions ending in "_move" start footsteps that repeat every motion
 * length until another motion or Dispose stops them. Other motions first stop footsteps, then play
 * a one-shot effect for a matching suffix, or play nothing. onPlayFootSteps guards the timer
 * subscription, so at most one footstep loop runs.
 */
using System;
using System.Collections.Generic;
using Galvezo.Utility;
using UniRx;
using UnityEngine;

namespace Galvezo.Sound
{
    public class MotionSePlayer
    {
        public string characterId = string.Empty;
        private uint footstepPlaybackId;
        private IDisposable disposable;
        private bool onPlayFootSteps;
        
        private static readonly Dictionary<string, string> commonMotionSeNameFormatPairs = new Dictionary<string, string>(){
            {"blow_down","{0}_Down"},
            {"change_attack","{0}_Landing"},
        };
        
        private static readonly string footstepSeFormat = "{0}_Fs";
        
        public MotionSePlayer()
        {}
        
        public void PlayMotionSe(string motionName, float motionLength)
        {
            // Checked before the footstep stop, so a new move motion restarts the loop through
            // StartFootsteps with the new interval.
            if(motionName.EndsWith("_move"))
            {
                StartFootsteps(motionLength);
                return;
            }
            
            if(onPlayFootSteps)
            {
                StopFootsteps();
            }
            
            // Example: motion "x_blow_down" with characterId "abc" plays "abc_Down".
            foreach(var motionSuffix in commonMotionSeNameFormatPairs.Keys)
            {
                if(motionName.EndsWith(motionSuffix))
                {
                    SoundManager.Instance.PlayGameSe(string.Format(commonMotionSeNameFormatPairs[motionSuffix], characterId));
                    return;
                }
            }
        }
        
        public void Dispose()
        {
            if(onPlayFootSteps)
            {
                StopFootsteps();
            }
        }
        
        private void StartFootsteps(float playSec)
        {
            if (onPlayFootSteps)
            {
                StopFootsteps();
            }

            var footstepsFileName = string.Format(footstepSeFormat, characterId);
            // A playback id of 0 means the character's cue did not play. The shared footstep cue
            // is then used, both now and for every repeat.
            footstepPlaybackId = SoundManager.Instance.PlayGameSe(string.Format(footstepSeFormat, characterId));
            
            if (footstepPlaybackId == 0)
            {
                footstepPlaybackId = SoundManager.Instance.PlayGameSe("se_sys_common_Fs");
                footstepsFileName = "se_sys_common_Fs";
            }

            // Interval first fires after playSec, so the first step plays immediately above and
            // each repeat follows one period later.
            disposable = Observable.Interval(TimeSpan.FromSeconds(playSec))
                .Subscribe(_ =>
                {
                    // Only the latest repeat's id is kept, so StopFootsteps stops just that one
                    // playback.
                    footstepPlaybackId = SoundManager.Instance.PlayGameSe(footstepsFileName);
                });

            onPlayFootSteps = true;
        }
        
        private void StopFootsteps()
        {
            disposable.Dispose();
            disposable = null;
            
            SoundManager.Instance.Stop(footstepPlaybackId);
            
            footstepPlaybackId = 0;
            onPlayFootSteps = false;
        }
    }
}
