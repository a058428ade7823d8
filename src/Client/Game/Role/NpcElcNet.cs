/*
 * Net obstacle with a blood counter shown by an HP child sprite. Each "elc_be_countdowm" lowers
 * blood by one and swaps the sprite. At 1 the HP and main sprites start pulsing, and at 0 or below
 * the net is hidden and stops being an obstacle. Restore, when enabled, refills blood from
 * actorInfo, stops the pulse and shows the net again.
 */
using Client.Game.Map;
using Client.Resource;
using DG.Tweening;
using UnityEngine;

namespace Client.Game.Role
{
    public class NpcElcNet : Npc
    {
        private int m_Blood;
        private SpriteRenderer m_Hp;
        private SpriteRenderer m_Main;
        /// <summary>
        /// Blood is appended to this prefix, so blood 3 loads "Prefabs/LevelMap/5/Texture/delay3".
        /// </summary>
        public const string DELAY_IMAGE_PATH = "Prefabs/LevelMap/5/Texture/delay";

        public NpcElcNet()
        {
            m_Blood = 0;
            m_ObstaclesType |= ObstaclesType.BeTrigger;
        }

        public override void OnReceiveMessage(string key, object message)
        {
            base.OnReceiveMessage(key, message);
            if (key == "elc_be_countdowm")
            {
                this.CountDown();
            }
        }

        public override void Init()
        {
            base.Init();
            m_Blood = actorInfo.blood;
            m_Main = this.gameObject.GetComponent<SpriteRenderer>();
            InitBloodView();
        }

        protected void InitBloodView() {
            // If the child is missing, m_Hp stays null and every sprite and fade update on it is
            // skipped.
            Transform hp = transform.Find("HP");
            if (hp == null) {
                LogManager.LogError("not find NpcElcNet HP trans!");
                return;
            }
            m_Hp = hp.GetComponent<SpriteRenderer>();
            ResetBloodView();
        }

        protected void ResetBloodView() {
            if (m_Hp == null) {
                return;
            }
            m_Hp.sprite = RTexture.Singleton.LoadSprite(DELAY_IMAGE_PATH + m_Blood);
        }

        private void CountDown() {
            m_Blood--;
            ResetBloodView();
            // Example with blood 3: messages take it to 2, then to 1 (the pulse starts), then to 0
            // (Dead).
            if (m_Blood == 1) {
                WillDead();
            }
            if (m_Blood <= 0) {
                m_Blood = 0;
                Dead();
            }
        }

        private void WillDead() {
            if (m_Hp != null) {
                // Fades to half alpha over 0.2 s and back, looping forever (-1) until ResetFade
                // kills it.
                m_Hp.DOFade(0.5f, 0.2f).SetLoops(-1, LoopType.Yoyo);
            }
            if (m_Main != null) {
                m_Main.DOFade(0.5f, 0.2f).SetLoops(-1, LoopType.Yoyo);
            }
        }

        private void ResetFade() {
            if (m_Hp != null) {
                // Killing first stops the endless loop before the fade back to full alpha.
                m_Hp.DOKill(false);
                m_Hp.DOFade(1f, 0.01f);
            }
            if (m_Main != null) {
                m_Main.DOKill(false);
                m_Main.DOFade(1f, 0.01f);
            }
        }

        public override void Restore()
        {
            base.Restore();
            if (m_RestoreEnable == false)
            {
                return;
            }
            m_Blood = actorInfo.blood;
            ResetBloodView();
            ResetFade();
            if (gameObject != null)
            {
                this.gameObject.SetActive(true);
            }
        }

        public void Dead() {
            isObstacle = false;
            if (gameObject != null)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
