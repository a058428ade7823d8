using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// 数字跳动
    /// Counts the number shown in the Text on this object from one value to another over a short
    /// time, ending exactly on the target.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class JumpingNumberTextComponent : MonoBehaviour
    {
        [SerializeField]
        private float m_Duration = 1f;

        private Text m_Text;
        private Coroutine m_Coroutine;

        /// <summary>
        /// A new change stops the one still running.
        /// </summary>
        public void Change(int from, int to)
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<Text>();
            }
            if (m_Coroutine != null)
            {
                StopCoroutine(m_Coroutine);
                m_Coroutine = null;
            }
            if (!isActiveAndEnabled || m_Duration <= 0f)
            {
                m_Text.text = to.ToString();
                return;
            }
            m_Coroutine = StartCoroutine(Jump(from, to));
        }

        private IEnumerator Jump(int from, int to)
        {
            float time = 0f;
            while (time < m_Duration)
            {
                m_Text.text = Mathf.RoundToInt(Mathf.Lerp(from, to, time / m_Duration)).ToString();
                yield return null;
                time += Time.deltaTime;
            }
            m_Text.text = to.ToString();
            m_Coroutine = null;
        }
    }
}
