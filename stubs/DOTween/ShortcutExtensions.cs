// Stand-in for DOTween's shortcut extensions (DG.Tweening: Transform, RectTransform, CanvasGroup, Graphic, Image,
// Text), written for this project to run the game under .NET. Each tween's target is the component it moves.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static T On<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            return tween;
        }

        // ---- Transform ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.position, v => target.position = v, endValue, duration), target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.position.x, v => { Vector3 p = target.position; p.x = v; target.position = p; }, endValue, duration), target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.position.y, v => { Vector3 p = target.position; p.y = v; target.position = p; }, endValue, duration), target);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.position.z, v => { Vector3 p = target.position; p.z = v; target.position = p; }, endValue, duration), target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration), target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.localPosition.x, v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration), target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration), target);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.localPosition.z, v => { Vector3 p = target.localPosition; p.z = v; target.localPosition = p; }, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return On(DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration), target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.localScale.x, v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration), target);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration), target);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return On(DOTween.To(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration), target);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return On(DOTween.To(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration), target);
        }

        /// <summary>
        /// Swings the scale by punch and back, dying out over the duration.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return On(DOTween.Custom(() => target.localScale, v => target.localScale = v, duration, (start, t) => start + punch * Punch(t, vibrato)), target);
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return On(DOTween.Custom(() => target.localPosition, v => target.localPosition = v, duration, (start, t) => start + punch * Punch(t, vibrato)), target);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return On(DOTween.Custom(() => target.localEulerAngles, v => target.localEulerAngles = v, duration, (start, t) => start + punch * Punch(t, vibrato)), target);
        }

        /// <summary>
        /// Shakes the position by up to strength in x and y, dying out and ending where it started.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return DOShakePosition(target, duration, new Vector3(strength, strength, 0f), vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return On(DOTween.Custom(() => target.localPosition, v => target.localPosition = v, duration, (start, t) => start + Shake(strength, t, vibrato, fadeOut)), target);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 s = new Vector3(strength, strength, strength);
            return On(DOTween.Custom(() => target.localScale, v => target.localScale = v, duration, (start, t) => start + Shake(s, t, vibrato, fadeOut)), target);
        }

        static float Punch(float t, int vibrato)
        {
            if (t >= 1f)
                return 0f;
            return (float)(Math.Sin(t * Math.PI * Math.Max(1, vibrato)) * (1f - t));
        }

        static Vector3 Shake(Vector3 strength, float t, int vibrato, bool fadeOut)
        {
            if (t >= 1f)
                return Vector3.zero;
            float damp = fadeOut ? 1f - t : 1f;
            double phase = t * Math.PI * 2 * Math.Max(1, vibrato);
            return new Vector3(strength.x * (float)Math.Sin(phase) * damp, strength.y * (float)Math.Cos(phase * 1.3) * damp, strength.z * (float)Math.Sin(phase * 0.7) * damp);
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration), target);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.anchoredPosition.x, v => { Vector2 p = target.anchoredPosition; p.x = v; target.anchoredPosition = p; }, endValue, duration), target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.anchoredPosition.y, v => { Vector2 p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; }, endValue, duration), target);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return On(DOTween.To(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration), target);
        }

        // ---- UI ----

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.alpha, v => target.alpha = v, endValue, duration), target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return On(DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration), target);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return On(DOTween.To(() => target.color, c => target.color = c, endValue, duration), target);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return On(DOTween.To(() => target.fillAmount, v => target.fillAmount = v, endValue, duration), target);
        }

        /// <summary>
        /// Writes endValue one character at a time.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            string text = endValue ?? "";
            return On(DOTween.Custom(() => target.text, v => target.text = v, duration, (start, t) => text.Substring(0, (int)Math.Round(text.Length * Math.Min(1f, t)))), target);
        }

        // ---- control by target ----

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }

        public static int DOPause(this Component target)
        {
            return DOTween.Pause(target);
        }

        public static int DOPlay(this Component target)
        {
            return DOTween.Play(target);
        }

        public static int DORestart(this Component target, bool includeDelay = true)
        {
            return DOTween.Restart(target, includeDelay);
        }
    }
}
