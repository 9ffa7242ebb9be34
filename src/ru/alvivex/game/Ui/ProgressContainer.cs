/*
 * Shows the player's progress through areas, based on the attempt count. Every ProgressStepsCount
 * attempts make up one area, and both the current area and the current step come from
 * AttemptsCount minus one. Start fills in the current and next area icons and numbers and marks
 * the steps already completed. StartAnimation then slides the bar one step forward, and
 * AnimateNextStep lights up the step just reached, or the next-level marker when the area is
 * finished.
 */
using UnityEngine;
using DG.Tweening;
using ru.alvivex.core.Managers;
using ru.alvivex.core.Utils;
using TMPro;
using UnityEngine.UI;

namespace ru.alvivex.game.Ui
{
    public class ProgressContainer : MonoBehaviour
    {
        private void Start()
        {
            var currentLevelIndex = GetCurrentProgress();
            var nextLevelIndex = currentLevelIndex + 1;
            transform.FindDescendentTransformByPath("CurrentLevel.Icon").GetComponent<Image>().sprite = SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GetAreaConfig(currentLevelIndex).Icon;
            transform.FindDescendentTransformByPath("NextLevel.Icon").GetComponent<Image>().sprite = SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GetAreaConfig(nextLevelIndex).Icon;
            transform.FindDescendentTransformByPath("CurrentLevel.Text").GetComponent<TextMeshProUGUI>().text = (currentLevelIndex + 1).ToString();
            transform.FindDescendentTransformByPath("NextLevel.Text").GetComponent<TextMeshProUGUI>().text = (nextLevelIndex + 1).ToString();

            var currentStep = GetCurrentStep();
            // Steps are numbered from 1 in the hierarchy, so Step_1 through Step_currentStep must
            // exist.
            for (var i = 1; i <= currentStep; i++)
            {
                transform.FindDescendentTransformByPath($"StepsContainer.Step_{i}").GetComponent<ProgressStep>().Activate();
            }
            
            StartAnimation();
        }
        
        private int GetStepsCount()
        {
            return SingletonBehaviour<GameManager>.instance.GetManager<GameStaticDataContainer>().GameParams.ProgressStepsCount;
        }
        
        private int GetCurrentProgress()
        {
            // With AttemptsCount 7 and 5 steps this gives floor(6 / 5) = 1, shown as area 2 with
            // area 3 next; AttemptsCount is expected to be at least 1.
            return Mathf.FloorToInt((SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount - 1) / (float) GetStepsCount());
        }

        private int GetCurrentStep()
        {
            // Same example: 6 % 5 = 1, so Step_1 is marked completed in Start and Step_2 is
            // animated next.
            return (SingletonBehaviour<GameManager>.instance.GetManager<GameDynamicDataContainer>().God.AttemptsCount - 1) % GetStepsCount();
        }

        public void StartAnimation()
        {
            float delay = 1;
            float animateTime = 1;
            float nextStepAnimateTime = 0.5f;
            var currentIndex = GetCurrentStep();
            var nextIndex = currentIndex + 1;
            
            // The slider moves from currentIndex/count to nextIndex/count after a one-second
            // delay, from 1/5 to 2/5 in the example.
            transform.FindDescendentTransform("Slider").GetComponent<Slider>().DOValue((float)nextIndex / (float) GetStepsCount(), animateTime)
                .SetDelay(delay)
                .From((float)currentIndex / (float) GetStepsCount())
                .OnPlay(() =>
                {
                    // Invoke looks the method up by name, and nameof keeps that name in step with
                    // renames.
                    Invoke(nameof(AnimateNextStep), nextStepAnimateTime);
                });
        }

        private void AnimateNextStep()
        {
            var index = GetCurrentStep() + 1;
            // When the step reached equals the step count (step 4 of 5 gives index 5), the
            // NextLevel object is animated instead, so it must carry a ProgressStep component.
            if (index < GetStepsCount())
            {
                transform.FindDescendentTransformByPath($"StepsContainer.Step_{index}").GetComponent<ProgressStep>().Activate(true);
            }
            else
            {
                transform.FindDescendentTransformByPath($"NextLevel").GetComponent<ProgressStep>().Activate(true);
            }
        }
    }
}
