using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

namespace Client.Game
{
    /// <summary>
    /// Holds back the Spine animation on this object for a random part of a second, so that copies
    /// of one animation on the map do not move in step. Delays already given out are kept so that
    /// neighbours get different ones; ClearList forgets them when a level starts.
    /// </summary>
    public class SpineRandomStart : MonoBehaviour
    {
        private const float MAX_DELAY = 1f;
        private const int STEP_COUNT = 10;

        private static List<int> s_UsedSteps = new List<int>();

        private void Start()
        {
            SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
            if (skeletonAnimation != null)
            {
                StartCoroutine(DelayStart(skeletonAnimation));
            }
        }

        private IEnumerator DelayStart(SkeletonAnimation skeletonAnimation)
        {
            List<int> freeSteps = new List<int>();
            for (int i = 0; i < STEP_COUNT; i++)
            {
                if (!s_UsedSteps.Contains(i))
                {
                    freeSteps.Add(i);
                }
            }
            // Once every delay is taken they are handed out again at random.
            int step = freeSteps.Count > 0 ? freeSteps[Random.Range(0, freeSteps.Count)] : Random.Range(0, STEP_COUNT);
            s_UsedSteps.Add(step);

            skeletonAnimation.enabled = false;
            yield return new WaitForSeconds(step * MAX_DELAY / STEP_COUNT);
            skeletonAnimation.enabled = true;
        }

        public static void ClearList()
        {
            s_UsedSteps.Clear();
        }
    }
}
