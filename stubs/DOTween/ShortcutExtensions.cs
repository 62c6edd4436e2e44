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

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            DOShakePosition(target, duration, Flat(strength), vibrato, randomness, snapping, fadeOut);

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Shake(() => target.position, v => target.position = v, duration, strength, vibrato, randomness, snapping, fadeOut);

        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            target.transform.DOShakePosition(duration, strength, vibrato, randomness, snapping, fadeOut);

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) =>
            Shake(() => target.localScale, v => target.localScale = v, duration, Flat(strength), vibrato, randomness, false, fadeOut);

        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Shake(() => target.anchoredPosition, v => target.anchoredPosition = v, duration,
                Flat(strength), vibrato, randomness, snapping, fadeOut);

        // Offsets around the start value: zero, then random directions (each turned about half a circle,
        // give or take `randomness` degrees) shrinking when fadeOut, then zero again at the end.
        static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength,
            int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            int n = Mathf.Max(2, Mathf.RoundToInt(vibrato * duration));
            Vector3[] offsets = new Vector3[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                float size = fadeOut ? (n - i) / (float)(n - 1) : 1f;
                float rad = angle * Mathf.Deg2Rad;
                offsets[i] = new Vector3(Mathf.Cos(rad) * strength.x, Mathf.Sin(rad) * strength.y, 0) * size;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness) / 2f;
            }
            Vector3 start = Vector3.zero;
            return DOTween.Add(new Tweener(duration, () => start = getter(), p =>
            {
                if (p == 1f) { setter(start); return; }
                float f = Mathf.Clamp01(p) * n;
                int i = Mathf.Min(Mathf.FloorToInt(f), n - 1);
                Vector3 v = start + offsets[i] + (offsets[i + 1] - offsets[i]) * (f - i);
                if (snapping) v = new Vector3(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
                setter(v);
            })).SetEase(Ease.Linear);
        }
    }
}
