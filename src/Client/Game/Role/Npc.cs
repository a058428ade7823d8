/*
 * Wraps the scene GameObject of a map actor. Show and Hide toggle its active state, and a
 * "hide_object" message hides it. Restore runs the base restore and then, unless m_RestoreEnable
 * is false, re-shows the object and snaps its transform to the grid position and to the rotation
 * for its direction. Destroy destroys the GameObject and drops the reference.
 */
using Client.Game.Map;
using Client.Resource;
using UnityEngine;

namespace Client.Game.Role
{
    public class Npc : Actor
    {
        private GameObject m_GameObject;
        private Transform m_Transform;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }

        /// <summary>
        /// The transform is cached on the first read after a GameObject is set, and the getter
        /// returns null before that. Assigning gameObject later does not clear this cache.
        /// </summary>
        protected Transform transform
        {
            get
            {
                if (m_Transform == null)
                {
                    if (m_GameObject != null)
                    {
                        m_Transform = m_GameObject.transform;
                    }
                }
                return m_Transform;
            }
        }

        public Npc()
        {
            // Subclasses OR their own flags onto this Npc value in their constructors.
            m_ObstaclesType = ObstaclesType.Npc;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key,message);
            if (key == "hide_object")
            {
                Hide();
            }
        }

        public virtual void Show()
        {
            if (m_GameObject != null)
            {
                m_GameObject.SetActive(true);
            }
        }

        public virtual void Hide()
        {
            if (m_GameObject != null)
            {
                m_GameObject.SetActive(false);
            }
        }

        public override void Restore()
        {
            base.Restore();

            // The base restore always runs. Only the visual reset below is skipped.
            if (m_RestoreEnable == false)
            {
                return;
            }
            Show();
            if (transform != null)
            {
                transform.position = mapGridData.GetPosition();
                transform.rotation = MapHelper.RotateObject((int)direction);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            // The null guard and the reset let Destroy be called more than once.
            if (m_GameObject != null)
            {
                GameObject.Destroy(m_GameObject);
                m_GameObject = null;
            }
        }
    }
}
