/*
 * Builds DOTween tweens that move a GameObject along a curved path, scale it, or fade a
 * LineRenderer's colors. Both jump methods use a two-point CatmullRom path: a midpoint between
 * start and destination pushed one world unit to a random side, then the destination itself.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public class TweenUtils
    {
        public static Tweener JumpToUI(GameObject target, GameObject to, float duration)
        {
            var toPos = to.transform.position;
            
            // Depth in front of Camera.main at which the screen point is placed in world space.
            var addZ = 5f;
            
            var cam = Camera.main;
            // The target's x and y are read as screen pixels and turned into a world point 5 units
            // in front of the camera.
            var toF = cam.ScreenToWorldPoint(new Vector3(toPos.x, toPos.y, addZ));

            var middle = Vector3.Lerp(toF, target.transform.position, 0.5f);

            // Perpendicular to both the midpoint's position vector and the camera's view
            // direction; if the two are parallel or the midpoint is the origin, the cross is zero
            // and the path does not bow.
            var normal = Vector3.Cross(middle, cam.transform.forward).normalized;
            // Random.value > 0.5 picks the side, so the arc bends left or right by chance on each
            // call.
            var tweenPath = new[] {middle + normal * (Random.value > 0.5 ? 1 : -1), toF};

            // SetOptions(false) keeps the path open, so it ends at the destination rather than
            // looping back.
            return target.transform.DOPath(tweenPath, duration, PathType.CatmullRom)
                .SetEase(Ease.OutSine)
                .SetOptions(false)
                .SetLoops(0);
        }
        
        public static Tweener JumpTo(GameObject target, GameObject to, float duration)
        {
            var toF = to.transform.position;

            var cam = Camera.main;
            
            var middle = Vector3.Lerp(toF, target.transform.position, 0.5f);
            var normal = Vector3.Cross(middle, cam.transform.forward).normalized;
            var tweenPath = new[] {middle + normal * (Random.value > 0.5 ? 1 : -1), toF};
            
            return target.transform.DOPath(tweenPath, duration, PathType.CatmullRom)
                .SetEase(Ease.OutSine)
                .SetOptions(false)
                .SetLoops(0);
        }
        
        public static Tweener ScaleTo(GameObject target, float scale, float duration)
        {
            return target.transform.DOScale(
                scale, duration)
                .SetEase(Ease.InOutSine)
                .SetLoops(0);
        }

        /// <summary>
        /// Keeps the RGB of both line colors and tweens only their alpha, from the current values
        /// to the given one.
        /// </summary>
        public static Tweener FadeToAlpha(LineRenderer lineRenderer, float alpha, float duration)
        {
            var previuousStartColor = lineRenderer.startColor;
            var previuousEndColor = lineRenderer.endColor;
            
            var newStartColor = new Color(previuousStartColor.r, previuousStartColor.g, previuousStartColor.b, alpha);
            var newEndColor = new Color(previuousEndColor.r, previuousEndColor.g, previuousEndColor.b, alpha);

            return lineRenderer.DOColor(new Color2(previuousStartColor, previuousEndColor), new Color2(newStartColor, newEndColor), duration);
        }
    }
}
