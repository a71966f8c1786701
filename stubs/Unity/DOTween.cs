// Stand-in for DOTween (DG.Tweening): nothing is animated. A panel's DOTweenAnimation shows its object
// on DOPlayForward and hides it on DOPlayBackwards, as the rewind does in the lobby scene.
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Yoyo }

    public class Tweener
    {
        public Tweener SetLoops(int loops, LoopType loopType) { return this; }
    }

    public class DOTweenAnimation : Component
    {
        public void DOPlayForward() { gameObject.SetActive(true); }
        public void DOPlayBackwards() { gameObject.SetActive(false); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) { return new Tweener(); }
        public static int DOKill(this Component target) { return 0; }
    }
}
