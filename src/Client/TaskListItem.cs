using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// One task in the life panel's task list: its name, description and lives reward. Its button
    /// shares or reviews through the panel for those two tasks.
    /// </summary>
    public class TaskListItem : MonoBehaviour
    {
        public Text taskName;
        public Text taskDes;
        public Text rewardText;
        public UIButtonExtension button;

        private TaskItemData m_Data;
        private LifeInfoPanel m_Owner;

        public void SetItemData(TaskItemData data, int index, LifeInfoPanel owner)
        {
            m_Data = data;
            m_Owner = owner;
            taskName.text = data.taskName;
            taskDes.text = data.taskDes;
            rewardText.text = StringUtils.GetJointAndXText(data.rewardHeart);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            switch (m_Data.taskType)
            {
                case TASKTYPE.SHARE:
                    m_Owner.OnShareClick();
                    break;
                case TASKTYPE.EVALUATE:
                    m_Owner.OnEvaluationClick();
                    break;
            }
        }
    }
}
