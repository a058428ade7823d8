/*
 * Animates a player piece for game actions. Each On...Action call sets a PlayerStatus, which
 * drives the Animator's "status" integer and "reset" trigger, then runs a DOTween move, rotation
 * or delay and calls the supplied action at the end through BehaviorFinish. m_AniTweener holds the
 * current motion tween and m_WaitTimer the current delayed call. The move, turn, push and attack
 * actions kill the old motion tween first, and Restore kills both. Init must run first: it loads
 * tuning values, calls OnStart, builds rotateAxis and sets the facing, and subclasses hook in
 * through OnStart, UpdateToStatus and PlayerStatusSound.
 */
using Client.Game.Code;
using Client.Resource;
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

namespace Client.Game.Vision {
    public class VisionPlayer : MonoBehaviour, Role.IPlayer {
        /// <summary>
        /// Starts at Count so the first UpdateToStatus with a real status is never taken as
        /// unchanged.
        /// </summary>
        protected PlayerStatus curStatus = PlayerStatus.Count;
        protected float moveSpeed = 0.7f;
        protected float rotateSpeed = 0.3f;
        protected float pushSpeed = 2f;
        protected float pressDelayTime = 0.43f;
        protected float m_MoveStep = 0.3f;
        protected float m_AngleAxis = -15f;
        /// <summary>
        /// Heading as two ints from -1 to 1, set by UpdateTowards and read by
        /// ForwardPositionForStep.
        /// </summary>
        protected int m_MoveTowardsX;
        protected int m_MoveTowardsY;
        protected Tweener m_AniTweener;
        protected Tween m_WaitTimer;
        protected bool m_IsInit;

        private Animator _animator;
        public Animator animator {
            get {
                if (_animator == null) {
                    _animator = gameObject.GetComponentInChildren<Animator>();
                }

                return _animator;
            }
        }

        protected Transform m_Fllower;
        protected Vector3 rotateAxis;

        #region Unity Callback
        void LateUpdate() {
            if (m_Fllower == null) return;

            // Follows only in x and y; the piece keeps its own z.
            transform.position = new Vector3(m_Fllower.position.x, m_Fllower.position.y, transform.position.z);
        }
        #endregion

        #region Init
        public void Init(int direct, int status, int objectId) {
            // Loaded first so the asset's angleAxis is in place before rotateAxis is built below.
            InitDataAsset(objectId);

            OnStart();

            // All turns happen about this axis: world up tilted by m_AngleAxis degrees about X,
            // -15 by default.
            rotateAxis = Quaternion.AngleAxis(m_AngleAxis, new Vector3(1, 0, 0)) * Vector3.up;

            if (status > 0) {
                UpdateToStatus((PlayerStatus)status);
            } else {
                UpdateToStatus(PlayerStatus.Idle);
            }

            m_IsInit = true;

            int degree = MapHelper.GetDegreeForDircet(direct);
            transform.rotation = Quaternion.AngleAxis(degree, rotateAxis);
            // The heading is read back from the resulting rotation rather than taken from direct.
            UpdateTowards(transform.localRotation.eulerAngles.y);
        }

        private void InitDataAsset(int objectId) {
            var asset = TSingleton<RDataAsset>.Singleton.Load("VisionPlayerDataAsset") as Game.DataAsset.VisionPlayerDataAsset;
            if (asset != null) {
                var vo = asset.GetData(objectId);
                if (vo != null) {
                    moveSpeed = vo.moveSpeed;
                    rotateSpeed = vo.rotateSpeed;
                    pushSpeed = vo.pushSpeed;
                    pressDelayTime = vo.pressDelayTime;

                    m_MoveStep = vo.moveStep;
                    m_AngleAxis = vo.angleAxis;
                }
            }
        }

        public float GetPushSpeed() {
            return pushSpeed;
        }
        #endregion
        #region Interface

        protected virtual void OnStart() {
            UpdateTowards(transform.rotation.eulerAngles.y);
        }

        protected virtual void OnNotArriveTarget() {
            UpdateToStatus(PlayerStatus.Lose);
        }

        public void BehaviorFinish(Action action) {
            if (action != null) {
                action();
            }
        }

        public void UpdateToStatus(int status) {
            UpdateToStatus((PlayerStatus)status);
        }

        public virtual void UpdateToStatus(PlayerStatus status) {
            PlayerStatusSound(status);

            // The sound hook runs even when the status is unchanged and before curStatus is
            // updated, so overrides can compare against the previous status.
            if (curStatus == status) return;
            // Switching between two non-Idle statuses fires reset before the new status integer is
            // set; entering Idle fires it after.
            if (curStatus != PlayerStatus.Idle && status != PlayerStatus.Idle) {
                animator.SetTrigger("reset");
            }

            curStatus = status;

            animator.SetInteger("status", (int)status);
            if (status == PlayerStatus.Idle) {
                animator.SetTrigger("reset");
            }
        }
        #endregion

        protected void UpdateTowards(float degree) {
            // Rounding snaps the facing to an axis: 90 degrees gives sin 1 and cos about 0, so (1,
            // 0); 180 gives (0, -1).
            degree = degree * Mathf.PI / 180f;
            m_MoveTowardsX = Mathf.RoundToInt(Mathf.Sin(degree));
            m_MoveTowardsY = Mathf.RoundToInt(Mathf.Cos(degree));
        }

        public Vector3 ForwardPositionForStep(float step) {
            // Moves in the X-Y plane along the heading and leaves z as is; heading (0, -1) with
            // step 0.3 lowers y by 0.3.
            return transform.position + new Vector3(Math.Sign(m_MoveTowardsX) * step, Math.Sign(m_MoveTowardsY) * step, 0);
        }

        public virtual void PlayerStatusSound(PlayerStatus status) { }

        #region Game Action

        #region Error Action
        public void OnError(Action action) {
            StartCoroutine(SyncOnError(action));
        }

        public IEnumerator SyncOnError(Action action) {
            yield return new WaitForSeconds(0.3f);

            BehaviorFinish(action);
        }
        #endregion

        #region On Move Action
        /// <summary>
        /// The move runs along the current heading for the distance to target, not straight at it.
        /// With distance 3 and moveSpeed 0.7 it lasts 2.1 s, and leaveAction fires after 0.7 s, one
        /// unit's time. On completion Finish gives Idle, ArriveTarget gives Win, codes above
        /// WaitAction give Crash, and any other code leaves Moving.
        /// </summary>
        public void OnMoveAction(Vector3 target, ErrorCode code, Action leaveAction, Action action) {
            if (m_AniTweener != null) {
                m_AniTweener.Kill();
            }

            UpdateToStatus(PlayerStatus.Moving);

            float distance = Mathf.Abs(Vector3.Distance(transform.position, target));
            m_WaitTimer = DOVirtual.DelayedCall(moveSpeed, () => {
                if (leaveAction != null) {
                    leaveAction();
                }

                m_WaitTimer = null;
            });

            MoveForward(distance, moveSpeed, () => {
                if (code == ErrorCode.Finish) {
                    UpdateToStatus(PlayerStatus.Idle);
                } else if (code == ErrorCode.ArriveTarget) {
                    UpdateToStatus(PlayerStatus.Win);
                } else if (code > ErrorCode.WaitAction) {
                    UpdateToStatus(PlayerStatus.Crash);
                }

                BehaviorFinish(action);
            });
        }
        #endregion

        #region On Turn Action
        public void OnTurnAction(int degree, Action action) {
            if (m_AniTweener != null) {
                m_AniTweener.Kill();
            }

            UpdateToStatus(PlayerStatus.Rotation);

            // degree counts quarter turns with a sign: -2 becomes -180 degrees over 2 ×
            // rotateSpeed, 0.6 s by default.
            float time = Mathf.Abs(degree) * rotateSpeed;

            degree *= 90;
            // The turn is applied on top of the current rotation, about rotateAxis.
            var endRotation = Quaternion.AngleAxis(degree, rotateAxis) * transform.rotation;
            m_AniTweener = transform.DORotateQuaternion(endRotation, time).SetEase(Ease.Linear).OnComplete(() => {
                // The heading changes only when the turn completes, so forward moves during the
                // turn use the old one.
                UpdateTowards(endRotation.eulerAngles.y);
                BehaviorFinish(action);
            });
        }
        #endregion

        #region On Push Action
        /// <summary>
        /// Approaches by m_MoveStep (0.5 when direction is 3), then on PushError shows Lose and
        /// finishes. Otherwise it shows Push, calls onPush, goes 1 unit on at pushSpeed seconds per
        /// unit and steps back by the approach distance, for a net gain of 1 unit.
        /// </summary>
        public void OnPushAction(Action onPush, ErrorCode code, int direction, Action action) {
            if (m_AniTweener != null) {
                m_AniTweener.Kill();
            }

            UpdateToStatus(PlayerStatus.Moving);

            float moveStep = (direction == 3) ? 0.5f : m_MoveStep;
            MoveForward(moveStep, moveSpeed, () => {
                if (code == ErrorCode.PushError) {
                    UpdateToStatus(PlayerStatus.Lose);
                    BehaviorFinish(action);
                    return;
                }
                
                UpdateToStatus(PlayerStatus.Push);
                if (onPush != null) {
                    onPush();
                }

                MoveForward(1f, pushSpeed, () => {

                    UpdateToStatus(PlayerStatus.Moving);
                    MoveForward(-moveStep, moveSpeed, () => {

                        UpdateToStatus(PlayerStatus.Idle);
                        BehaviorFinish(action);
                    });
                });
            });
        }
        #endregion

        #region On Press Action
        /// <summary>
        /// Three chained pressDelayTime delays: onPress after the first, Idle and onPressed after
        /// the second, and the action after the third, 1.29 s in all with the default 0.43.
        /// </summary>
        public void OnPressAction(Action onPress, Action onPressed, Action action) {
            UpdateToStatus(PlayerStatus.Press);
            m_WaitTimer = DOVirtual.DelayedCall(pressDelayTime, () => {

                if (onPress != null) {
                    onPress();
                }

                m_WaitTimer = DOVirtual.DelayedCall(pressDelayTime, () => {

                    UpdateToStatus(PlayerStatus.Idle);

                    if (onPressed != null) {
                        onPressed();
                    }

                    m_WaitTimer = DOVirtual.DelayedCall(pressDelayTime, () => {

                        BehaviorFinish(action);
                    }, true);
                }, true);
            });
        }
        #endregion

        /// <summary>
        /// Duration is |step| × secondsPerUnit.
        /// </summary>
        protected Tweener MoveForward(float step, float secondsPerUnit, Action action) {
            m_AniTweener = transform.DOMove(ForwardPositionForStep(step), Mathf.Abs(step) * secondsPerUnit).SetEase(Ease.Linear).OnComplete(() => {
                if (action != null) {
                    action();
                }
            });

            return m_AniTweener;
        }

        /// <summary>
        /// step becomes an absolute Y before the duration is computed, so the duration works out to
        /// |step| × secondsPerUnit as in MoveForward.
        /// </summary>
        protected Tweener MoveY(float step, float secondsPerUnit, Action action) {
            step += transform.position.y;
            m_AniTweener = transform.DOMoveY(step, Mathf.Abs(step - transform.position.y) * secondsPerUnit).SetEase(Ease.Linear).OnComplete(() => {
                if (action != null) {
                    action();
                }
            });

            return m_AniTweener;
        }

        #region On Attack Action
        /// <summary>
        /// Approaches by m_MoveStep; on AttackError shows Lose and finishes. Otherwise it shows
        /// Attack, calls onAttack, holds 1 s, switches to Moving as the return starts and steps
        /// back before going Idle.
        /// </summary>
        public void OnAttackAction(Action onAttack, ErrorCode code, Action action) {
            if (m_AniTweener != null) {
                m_AniTweener.Kill();
            }

            UpdateToStatus(PlayerStatus.Moving);

            MoveForward(m_MoveStep, moveSpeed, () => {

                if (code == ErrorCode.AttackError) {
                    UpdateToStatus(PlayerStatus.Lose);
                    BehaviorFinish(action);
                    return;
                }

                UpdateToStatus(PlayerStatus.Attack);
                if (onAttack != null) {
                    onAttack();
                }

                float delay = 1f;
                MoveForward(-m_MoveStep, moveSpeed, () => {

                    UpdateToStatus(PlayerStatus.Idle);
                    BehaviorFinish(action);
                }).SetDelay(delay).OnStart(() => {
                    UpdateToStatus(PlayerStatus.Moving);
                });
            });
        }
        #endregion

        #region On Wait Action
        public void OnWaitAction(int time, Action action) {
            UpdateToStatus(PlayerStatus.Wait);
            // time is whole seconds and 0.1 s is added, so a time of 2 waits 2.1 s.
            m_WaitTimer = DOVirtual.DelayedCall(time + 0.1f, () => {

                BehaviorFinish(action);
                m_WaitTimer = null;
            });
        }
        #endregion
        #endregion

        #region Process - Restore
        public void SetFllow(Transform trans) {
            m_Fllower = trans;
        }

        /// <summary>
        /// Killing without completing means pending leaveAction, action and onPress callbacks never
        /// run. The follow target is dropped before the position is set so LateUpdate does not move
        /// the piece back.
        /// </summary>
        public void Restore(Vector3 position, int direction, int status) {
            
            if (m_AniTweener != null) {
                m_AniTweener.Kill();
            }

            if (m_WaitTimer != null) {
                m_WaitTimer.Kill(false);
                m_WaitTimer = null;
            }

            m_Fllower = null;

            transform.position = position;

            if (status > 0) {
                UpdateToStatus((PlayerStatus)status);
            } else {
                UpdateToStatus(PlayerStatus.Idle);
            }

            int degree = MapHelper.GetDegreeForDircet(direction);
            transform.rotation = Quaternion.AngleAxis(degree, rotateAxis);
            UpdateTowards(transform.localRotation.eulerAngles.y);
        }
        #endregion

        public void Destroy() {
            // Destroys the whole GameObject, not just this component.
            Destroy(gameObject);
        }
    }
}
