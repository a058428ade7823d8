/*
 * Drives an NPC monster's visuals: its facing, an Animator state chosen by an integer status
 * parameter plus a reset trigger, and a delayed hit reaction. BeAttack plays the Beat state after
 * a short delay and then optionally runs a death check. Restore cancels those delays and returns
 * to Idle.
 */
using System.Collections;
using UnityEngine;

namespace Client.Game.Vision
{
    public class VisionNpcMonster : MonoBehaviour
    {
        private const string PARAM_STATUS = "status";
        private const string PARAM_RESET = "reset";
        private const string STATUS_IDLE = "Idle";
        private const string STATUS_MOVE = "Move";
        private const string STATUS_BEAT = "Beat";

        private Animator m_Animator;
        private NpcAnimStatus m_CurStatus;
        private Coroutine m_CurDelayCoroutine;
        private const float DELAY_BEAT = 0.7f;
        private const float DELAY_DIE = 0.7f;

        private void Awake()
        {
            // The Animator may be absent, and status is still tracked without it. Because tracking
            // starts at Idle, Init with Idle status sends nothing to the Animator.
            m_Animator = gameObject.GetComponentInChildren<Animator>();
            m_CurStatus = NpcAnimStatus.Idle;
        }

        public virtual void Init(int direct, int status)
        {
            Rotate(direct);
            UpdateToStatus((NpcAnimStatus) status);
        }

        /// <summary>
        /// Needs a child named HP. In game, the root turns to the direction's angle and HP is
        /// turned back by the same angle so it keeps its facing. In editor mode both are zeroed,
        /// and only the model child, when present, is rotated.
        /// </summary>
        public virtual void Rotate(int direct, bool isEditor = false)
        {
            int degree;
            Vector3 eulerAngle;
            Quaternion quaternion;
            if (!isEditor)
            {
                degree = MapHelper.GetDegreeForDircet(direct);
                quaternion = transform.localRotation;
                eulerAngle = quaternion.eulerAngles;
                transform.localRotation = Quaternion.Euler(new Vector3(eulerAngle.x, degree, eulerAngle.z));

                quaternion = transform.Find("HP").localRotation;
                eulerAngle = quaternion.eulerAngles;
                transform.Find("HP").localRotation = Quaternion.Euler(new Vector3(eulerAngle.x, -degree, eulerAngle.z));
            }
            else
            {
                quaternion = transform.localRotation;
                Vector3 eulerAngle1 = quaternion.eulerAngles;
                transform.localRotation = Quaternion.Euler(new Vector3(eulerAngle1.x, 0, eulerAngle1.z));

                quaternion = transform.Find("HP").localRotation;
                Vector3 eulerAngle2 = quaternion.eulerAngles;
                transform.Find("HP").localRotation = Quaternion.Euler(new Vector3(eulerAngle2.x, 0, eulerAngle2.z));
                Transform t = transform.Find("model");
                if (t != null)
                {
                    t.localRotation = MapHelper.RotateObject(direct);
                }
            }
        }

        /// <summary>
        /// Reset fires when switching between two non-idle states, such as Move to Beat, and again
        /// after the status is set when going to Idle. Idle to Move sets only the integer.
        /// </summary>
        public virtual void UpdateToStatus(NpcAnimStatus status)
        {
            if (m_CurStatus == status)
            {
                return;
            }

            if (m_CurStatus != NpcAnimStatus.Idle && status != NpcAnimStatus.Idle && m_Animator != null)
            {
                m_Animator.SetTrigger(PARAM_RESET);
            }

            m_CurStatus = status;
            if (m_Animator != null)
            {
                m_Animator.SetInteger(PARAM_STATUS, (int) status);
                if (status == NpcAnimStatus.Idle)
                {
                    m_Animator.SetTrigger(PARAM_RESET);
                }
            }
        }

        public void BeAttack(System.Action onAttacked, System.Action checkDead = null)
        {
            // Dropping to Idle first lets the later switch to Beat go through, since
            // UpdateToStatus ignores a repeat of the current status.
            if (m_CurStatus == NpcAnimStatus.Beat)
            {
                UpdateToStatus(NpcAnimStatus.Idle);
            }

            // Only one delayed hit runs at a time; a new hit cancels the pending one along with
            // its death check.
            if (m_CurDelayCoroutine != null)
            {
                StopCoroutine(m_CurDelayCoroutine);
            }

            m_CurDelayCoroutine = StartCoroutine(DelayAttacked(onAttacked, checkDead));
        }

        /// <summary>
        /// Beat and onAttacked come after 0.7 seconds. If checkDead is given, it runs 0.7 seconds
        /// later, 1.4 seconds after the hit.
        /// </summary>
        private IEnumerator DelayAttacked(System.Action onAttacked, System.Action checkDead = null)
        {
            yield return new WaitForSeconds(DELAY_BEAT);
            UpdateToStatus(NpcAnimStatus.Beat);
            if (onAttacked != null)
            {
                onAttacked();
            }

            if (checkDead != null)
            {
                yield return new WaitForSeconds(DELAY_DIE);
                checkDead();
            }
        }

        public void Restore()
        {
            // Cancels any pending hit or death check before resetting the Animator.
            StopAllCoroutines();
            if (m_Animator != null)
            {
                m_Animator.SetTrigger(PARAM_RESET);
            }

            UpdateToStatus(NpcAnimStatus.Idle);
        }
    }
}
