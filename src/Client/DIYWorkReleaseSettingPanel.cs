/*
 * Fills three input fields from a work fetched by its id, then sends them back in an update
 * request that keeps every other field of the work as loaded. The loaded HomeworkData is the state
 * shared between steps: Show clears it and the fields, the fetch callback sets it, and release
 * requires it.
 */
using Client.Framework;
using Client.UI;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// Publish settings of a work (Prefabs/UI/Main/DIYClass/DIYWorkReleaseSettingPanel), shown
    /// with a WorkReleaseSetting. Show loads the work's name and briefs; Release saves what was
    /// typed with the work shown (showState 1), then runs ReleaseCallBack; Close runs
    /// CloseCallBack.
    /// </summary>
    public class DIYWorkReleaseSettingPanel : WWindow
    {
        public InputField workNameInput;
        public InputField worksBriefInput;
        public InputField operationBriefInput;

        private WorkReleaseSetting m_Setting;
        private HomeworkData m_Homework;

        public override void Show()
        {
            base.Show();
            m_Setting = m_Param_ as WorkReleaseSetting;
            m_Homework = null;
            workNameInput.text = "";
            worksBriefInput.text = "";
            operationBriefInput.text = "";
            if (m_Setting == null)
            {
                return;
            }
            // WorkId is a string parsed here; a non-numeric id throws from int.Parse before any
            // request is sent.
            GetHomeworkReq req = new GetHomeworkReq(int.Parse(m_Setting.WorkId));
            req.callback = (sender) =>
            {
                // On failure or an empty reply the fields stay blank and m_Homework stays null, so
                // Release does nothing.
                if (!sender.recevieSuccess || req.receiver.data == null)
                {
                    return;
                }
                m_Homework = req.receiver.data;
                workNameInput.text = m_Homework.workName;
                worksBriefInput.text = m_Homework.worksBrief;
                operationBriefInput.text = m_Homework.operationBrief;
            };
            NLoader.Send(req);
        }

        /// <summary>
        /// Does nothing until the work has loaded.
        /// </summary>
        public void OnReleaseClick()
        {
            if (m_Setting == null || m_Homework == null)
            {
                return;
            }
            // Kept in a local so the reply uses this click's setting even if Show runs again with
            // another one first.
            WorkReleaseSetting setting = m_Setting;
            // Only the three typed texts and the show state change; the comment, image, keyboard
            // type and category go back as loaded.
            UpdateWorkReq req = new UpdateWorkReq(m_Homework.workId, operationBriefInput.text, worksBriefInput.text, m_Homework.comment,
                workNameInput.text, m_Homework.worksImage, 1, m_Homework.keyboardType, m_Homework.worksCategory);
            req.callback = (sender) =>
            {
                if (!sender.recevieSuccess)
                {
                    return;
                }
                // The panel closes only on success, before the callback, so a failed save leaves
                // it open.
                ToBack();
                if (setting.ReleaseCallBack != null)
                {
                    setting.ReleaseCallBack();
                }
            };
            NLoader.Send(req);
        }

        public void OnCloseClick()
        {
            WorkReleaseSetting setting = m_Setting;
            ToBack();
            if (setting != null && setting.CloseCallBack != null)
            {
                setting.CloseCallBack();
            }
        }
    }
}
