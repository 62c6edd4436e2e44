// Small replacement for the DOTween tween library, written from this game's calls: the shortcut tweens.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Colour alpha of Text and Image (both Graphic) and SpriteRenderer.
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.To(() => target.color.a, a => target.color = Alpha(target.color, a), endValue, duration);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.To(() => target.color.a, a => target.color = Alpha(target.color, a), endValue, duration);

        static Color Alpha(Color c, float a) { c.a = a; return c; }
        static Vector3 Flat(float s) { return new Vector3(s, s, 0); }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOTween.ToVector(() => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.y,
                y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration);
        }

        public static Tweener DOAnchorMax(this RectTransform target, Vector2 endValue, float duration) =>
            DOTween.ToVector(() => target.anchorMax, v => target.anchorMax = v, endValue, duration);

        public static Tweener DOAnchorMin(this RectTransform target, Vector2 endValue, float duration) =>
            DOTween.ToVector(() => target.anchorMin, v => target.anchorMin = v, endValue, duration);

        // Every shake the scripts ask for fades out.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut) =>
            Shake(() => target.position, v => target.position = v, duration, Flat(strength), vibrato, randomness, snapping);

        /// <summary>
        /// Both DOShakePosition overloads in this stub read and write the world position; DOTween
        /// shakes the transform's localPosition, which gives a different result for an object whose
        /// parent moves, turns or is scaled.
        /// </summary>
        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato,
            float randomness, bool snapping) =>
            Shake(() => target.transform.position, v => target.transform.position = v, duration, strength, vibrato, randomness, snapping);

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato = 10,
            float randomness = 90) =>
            Shake(() => target.localScale, v => target.localScale = v, duration, Flat(strength), vibrato, randomness, false);

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength, int vibrato) =>
            Shake(() => target.anchoredPosition, v => target.anchoredPosition = v, duration, Flat(strength), vibrato, 90, false);

        // Offsets around the start value: zero, then random directions (each turned about half a circle,
        // give or take `randomness` degrees) shrinking to nothing, then zero again at the end.
        static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength,
            int vibrato, float randomness, bool snapping)
        {
            int n = System.Math.Max(2, Mathf.RoundToInt(vibrato * duration));
            Vector3[] offsets = new Vector3[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                float size = (n - i) / (float)(n - 1);
                float rad = angle * Mathf.Deg2Rad;
                offsets[i] = new Vector3(Mathf.Cos(rad) * strength.x, Mathf.Sin(rad) * strength.y, 0) * size;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness) / 2f;
            }
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(duration, () => start = getter(), p =>
            {
                if (p == 1f) { setter(start); return; }
                float f = Mathf.Clamp01(p) * n;
                int i = System.Math.Min((int)System.Math.Floor(f), n - 1);
                Vector3 v = start + offsets[i] + (offsets[i + 1] - offsets[i]) * (f - i);
                if (snapping) v = new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
                setter(v);
            })).SetEase(Ease.Linear);
        }
    }
}
