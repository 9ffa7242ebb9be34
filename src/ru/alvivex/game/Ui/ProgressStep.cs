/*
 * Marks one progress step as done by showing its Completed child and hiding Incompleted, and can
 * pop it in by scaling from 0 to 1 with an elastic ease over one second.
 */
using DG.Tweening;
using ru.alvivex.core.Utils;
using UnityEngine;

namespace ru.alvivex.game.Ui
{
    public class ProgressStep : MonoBehaviour
    {
        public void Activate(bool animate = false)
        {
            transform.FindDescendentTransform("Completed").gameObject.SetActive(true);
            transform.FindDescendentTransform("Incompleted").gameObject.SetActive(false);
            if (animate)
            {
                transform.DOScale(1f, 1f).SetEase(Ease.OutElastic).From(0);
            }
        }
    }
}
