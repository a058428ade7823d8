using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Client.Game
{
    /// <summary>
    /// 编程场景的相机控制，挂在主相机上
    /// The map shows in the part of the screen right of the code panel. While a program runs the
    /// camera follows followTrans (the executing player) but never looks past the map's edges; a
    /// map that fits in that part of the screen stays centred in it. The map covers world (0,0) to
    /// (width,height), one unit per cell.
    /// </summary>
    public class CodingCameraControl : MonoBehaviour
    {
        /// <summary>
        /// 跟随速度
        /// </summary>
        public float followSpeed = 5f;
        /// <summary>
        /// 镜头移动到目标及返回的时间(秒)
        /// </summary>
        public float moveTime = 1f;
        /// <summary>
        /// 镜头在目标处停留的时间(秒)
        /// </summary>
        public float stayTime = 1f;
        /// <summary>
        /// 胜利时镜头拉近的比例
        /// </summary>
        public float zoomRate = 0.6f;
        public float zoomTime = 0.5f;

        private Camera m_Camera;
        private float m_CameraSize;
        private Transform m_FollowTrans;
        private bool m_IsBegin;
        private Vector2 m_MapSize;
        // 代码面板占去的屏幕宽度换算成的世界宽度的一半，相机向左偏移这么多
        private float m_OffsetX;
        private Coroutine m_MoveCoroutine;
        private Tween m_ZoomTween;

        /// <summary>
        /// 跟随的物体
        /// </summary>
        public Transform followTrans
        {
            get { return m_FollowTrans; }
            set { m_FollowTrans = value; }
        }

        /// <summary>
        /// 代码是否在执行，执行时镜头跟随
        /// </summary>
        public bool isBegin
        {
            get { return m_IsBegin; }
            set { m_IsBegin = value; }
        }

        void Awake()
        {
            m_Camera = GetComponent<Camera>();
            m_CameraSize = m_Camera.orthographicSize;
        }

        /// <summary>
        /// 初始化相机; undoes a zoom. A camera move in progress goes on and ends at the player.
        /// </summary>
        /// <param name="width">代码面板在屏幕上的宽度(像素)</param>
        /// <param name="player">跟随的角色</param>
        /// <param name="mapSize">地图格子数</param>
        public void InitCamera(float width, Transform player, Vector2 mapSize)
        {
            KillZoom();
            m_Camera.orthographicSize = m_CameraSize;
            m_MapSize = mapSize;
            m_OffsetX = Screen.width > 0 ? width / Screen.width * m_CameraSize * m_Camera.aspect : 0;
            m_FollowTrans = player;

            if (m_MoveCoroutine == null)
            {
                Vector3 target = player != null ? player.position : new Vector3(mapSize.x * 0.5f, mapSize.y * 0.5f, 0);
                transform.position = FitCameraPosition(target);
            }
        }

        /// <summary>
        /// 胜利时镜头拉近到跟随的角色
        /// </summary>
        public void CameraZoom()
        {
            KillZoom();
            Sequence sequence = DOTween.Sequence();
            sequence.Append(DOTween.To(() => m_Camera.orthographicSize, (x) => m_Camera.orthographicSize = x, m_CameraSize * zoomRate, zoomTime));
            if (m_FollowTrans != null)
            {
                Vector3 target = m_FollowTrans.position;
                target.x -= m_OffsetX * zoomRate;
                target.z = transform.position.z;
                sequence.Join(transform.DOMove(target, zoomTime));
            }
            m_ZoomTween = sequence;
        }

        /// <summary>
        /// 镜头移到目标，停留后回到跟随的角色，然后调用finish. The positions are taken each
        /// frame, so an InitCamera during the move is followed.
        /// </summary>
        public void MoveCamera(Vector3 target, Action finish)
        {
            if (m_MoveCoroutine != null)
            {
                StopCoroutine(m_MoveCoroutine);
            }
            m_MoveCoroutine = StartCoroutine(DoMoveCamera(target, finish));
        }

        private IEnumerator DoMoveCamera(Vector3 target, Action finish)
        {
            yield return MoveTo(() => FitCameraPosition(target));
            yield return new WaitForSeconds(stayTime);
            if (m_FollowTrans != null)
            {
                yield return MoveTo(() => FitCameraPosition(m_FollowTrans.position));
            }
            m_MoveCoroutine = null;
            if (finish != null)
            {
                finish();
            }
        }

        private IEnumerator MoveTo(Func<Vector3> target)
        {
            Vector3 from = transform.position;
            float time = 0;
            while (time < moveTime)
            {
                time += Time.deltaTime;
                transform.position = Vector3.Lerp(from, target(), Mathf.Clamp01(time / moveTime));
                yield return null;
            }
            transform.position = target();
        }

        void LateUpdate()
        {
            if (!m_IsBegin || m_FollowTrans == null || m_MoveCoroutine != null || m_ZoomTween != null)
            {
                return;
            }
            Vector3 target = FitCameraPosition(m_FollowTrans.position);
            transform.position = Vector3.Lerp(transform.position, target, Mathf.Clamp01(followSpeed * Time.deltaTime));
        }

        /// <summary>
        /// 让world point显示在地图区域中间，并限制在地图范围内
        /// </summary>
        private Vector3 FitCameraPosition(Vector3 point)
        {
            float halfHeight = m_CameraSize;
            float halfWidth = m_CameraSize * m_Camera.aspect - m_OffsetX;
            Vector3 pos = transform.position;
            pos.x = FitAxis(point.x, halfWidth, m_MapSize.x) - m_OffsetX;
            pos.y = FitAxis(point.y, halfHeight, m_MapSize.y);
            return pos;
        }

        // 地图比可见区域小时居中，否则不超出地图边缘
        private static float FitAxis(float value, float halfView, float mapLength)
        {
            if (mapLength <= halfView * 2)
            {
                return mapLength * 0.5f;
            }
            return Mathf.Clamp(value, halfView, mapLength - halfView);
        }

        private void KillZoom()
        {
            if (m_ZoomTween != null)
            {
                m_ZoomTween.Kill();
                m_ZoomTween = null;
            }
        }

        void OnDestroy()
        {
            KillZoom();
        }
    }
}
