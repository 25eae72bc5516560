/*
 * Animates a targeting marker's material with a sliding band whose _InProgress wraps every
 * progressWidth, an optional blink in the last flashTime seconds, an alpha setter, and Finish,
 * which zeroes the flash and extra alpha. The constructor picks the slide speed from the duration,
 * and Update must then run each frame, which TargetingArea.LateUpdate does.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetingAreaShaderAnimationProcess
{
    static Dictionary<string, int> propertyToID = new Dictionary<string, int>();
    static int PropertyToID(string property)
    {
        if (!propertyToID.ContainsKey(property))
        {
            propertyToID.Add(property, Shader.PropertyToID(property));
        }
        return propertyToID[property];
    }

    const string _MainTex = "_MainTex";
    const string _InTex = "_InTex";
    const string _Offset = "_Offset";
    const string _Alpha = "_Alpha";
    const string _InOffset = "_InOffset";
    const string _InWidth = "_InWidth";
    const string _InProgress = "_InProgress";
    const string _FlashAlpha = "_FlashAlpha";
    const string _InAlphaEx = "_InAlphaEx";

    const float flashTime = 1f;
    Material targetMaterial;
    float progressWidth;
    float slideSpeed;
    float timer;
    float wholeTime;
    bool useFlash;
    public TargetingAreaShaderAnimationProcess(Material target, float length, float time, float progressWidth, float speed, bool isRect, bool useFlash)
    {
        if (isRect)
        {
            // For rectangles, a speed of 0 sets _InOffset 1 and _InWidth 0.5; any other speed sets
            // 0 and 1.
            target.SetFloat(PropertyToID(_InOffset), (speed == 0) ? 1 : 0);
            target.SetFloat(PropertyToID(_InWidth), speed == 0 ? 0.5f : 1);
        }
        // The flash second is taken off the slide time, e.g. time 3 leaves 2, and any time below 1
        // leaves 0.
        float usableTime = useFlash ? Mathf.Max(0, time - flashTime) : time;
        const float offsetAutoTangent = 0.45f;
        const float minSpeed = 0.3f;
        const float maxSpeed = 1.0f;
        const float minTime = 1.0f;
        const float maxTime = 3.0f;
        float speedByTime = Mathf.InverseLerp(minTime, maxTime, usableTime);
        float progressSpeed = Mathf.Lerp(minSpeed, maxSpeed, speedByTime);
        // Short times get slower passes, truncated to a whole count. E.g. time 3 with flash gives
        // usable 2, speedByTime 0.5, progressSpeed 0.65, days 3 and slideSpeed 1.5 for
        // progressWidth 1, so three full passes. Without flash it gives progressSpeed 1, days 2.55
        // and slideSpeed 0.85.
        float days = Mathf.Max(1, (int)(usableTime / progressSpeed)) - (useFlash?0:offsetAutoTangent);
        this.targetMaterial = target;
        this.progressWidth = progressWidth;
        this.slideSpeed = progressWidth * days / usableTime;
        this.timer = 0.0f;
        this.useFlash = useFlash;
        this.wholeTime = time;
    }
    public void Update()
    {
        timer += Time.deltaTime;
        UpdateSlide();
        if (useFlash)
        {
            UpdateCountdownFlash();
        }
    }
    void UpdateSlide()
    {
        // E.g. timer 1.2 with slideSpeed 1.5 and progressWidth 1 gives 1.8 % 1 = 0.8.
        float progress = (timer * slideSpeed) % progressWidth;
        targetMaterial.SetFloat(PropertyToID(_InProgress), progress);
    }
    void UpdateCountdownFlash()
    {
        float remainTime = wholeTime - timer;
        //フラッシュの時間
        if (remainTime > flashTime)
        {
            return;
        }
        const float flashSpeed = 0.15f;
        const float offsetAutoTangent = 0.5f;
        // The period is 1/5.5 s, about 0.18 s: alpha is 1 for the first half and 0 for the second.
        // It is timed from the start of the animation rather than from the start of the flash, and
        // it keeps blinking past wholeTime while Update runs.
        float days = Mathf.Max(2, (int)(1 / flashSpeed)) - offsetAutoTangent;
        float slideCircle = 1 / days;
        float timeInCircle = timer % slideCircle;
        float flashAlpha = timeInCircle > slideCircle * 0.5f ? 0 : 1;
        targetMaterial.SetFloat(PropertyToID(_FlashAlpha), flashAlpha);
    }
    /// <summary>
    /// キャラクターの攻撃終了時に使う
    /// </summary>
    public void Finish()
    {
        targetMaterial.SetFloat(PropertyToID(_FlashAlpha), 0);
        targetMaterial.SetFloat(PropertyToID(_InAlphaEx), 0);
    }
    public void UpdateAlpha(float alpha)
    {
        targetMaterial.SetFloat(PropertyToID(_Alpha), alpha);
    }
}
