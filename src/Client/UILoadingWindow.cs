/*
 * Covers the screen during scene loading and closes only when both the scene-loaded flag and the
 * network flag are true. Show resets both flags and runs the callback passed as the window
 * parameter. loading_end sets the scene flag. loading_wait_net_end sets the network flag, which
 * Show starts at true.
 */
using Client.Messaging;
using Client.UI;
using Spine.Unity;
using System;
using UnityEngine;

namespace Client
{
	public class UILoadingWindow : WWindow
	{
		private bool m_SceneLoadEnd;
		private bool m_WaitNetEnd;

		protected override void Init()
		{
			base.Init();
			mspine = transform.Find("SpineBg/spine").GetComponent<SkeletonGraphic>();
			Subcribe<int>("loading_end", (messageKey, action) =>
			{
				m_SceneLoadEnd = true;
				OnLoadEnd();
			});

			Subcribe<float>("loading_progress", (messageKey, progress) =>
			{
			});
			Subcribe<bool>("loading_wait_net_end", (messageKey, waitNet) =>
			{
				m_WaitNetEnd = waitNet;
				OnLoadEnd();
			});
		}

		private void OnLoadEnd()
		{
			if(m_SceneLoadEnd && m_WaitNetEnd)
			{
				ToBack();
			}
		}

		SkeletonGraphic mspine;
		public override void Show()
		{
			m_SceneLoadEnd = false;
			// Starting at true means loading_end alone closes the window, unless a false network
			// flag arrives first.
			m_WaitNetEnd = true;
			mspine.AnimationState.SetAnimation(0, "animation", false);
			// The window parameter must be an Action or null. A null parameter means there is
			// nothing to run after showing.
			Action callBack = (Action)m_Param_;

			base.Show();
			if(callBack == null)
			{
				return;
			}
			callBack.Invoke();
		}

		public override void ToBack()
		{
			// Tracks are cleared, so the spine animation restarts from the beginning on the next
			// Show.
			mspine.AnimationState.ClearTracks();
			base.ToBack();
		}

		protected override void OnDestroy()
		{
			Unsubscribe<int>("loading_end");
			Unsubscribe<float>("loading_progress");
			base.OnDestroy();
		}
	}
}
