/*
 * A loading overlay that plays a Spine animation scaled to the screen. Each web_Loading_update
 * message sets the animation to play and a callback to run when it completes. A timer started on
 * each Show switches to the "open" animation, and the completion of that animation closes the
 * window. The completion handler is added in Init, re-added once in Show and removed in OnDestroy.
 */
using UnityEngine;
using Client;
using Client.UI;
using System;
using Spine.Unity;

namespace Client
{
	/// <summary>
	/// Name is the animation to play, and CallBack runs when that animation completes.
	/// </summary>
	public class WebLoadingParam
	{
		public Action CallBack;
		public string Name;

	}

	public class UIWebLoadingWindow : WWindow
	{
		private float ReferenceResolutionx= 1334;
		private float ReferenceResolutiony = 750;
		private SkeletonGraphic mspine;
		private string mAniName;
		private Action mCallBack;
		private TimeLine mTimeline;
		protected override void Init()
		{
			// Pads wider than 16:9 use a reference height of 1000, while all other screens use
			// 750.
			if (Platform.IsPad())
			{
				// Width over height as a float ratio, compared against 16:9.
				float pwidth = (float)Screen.width / Screen.height;
				if (pwidth > 1.7777778f)
				{
					ReferenceResolutionx = 1334f;
					ReferenceResolutiony = 1000;
				}
				else
				{
					ReferenceResolutionx = 1334f;
					ReferenceResolutiony = 750;
				}
			}
			else
			{
				ReferenceResolutionx = 1334f;
				ReferenceResolutiony = 750;
			}

			mspine = this.transform.Find("spine").GetComponent<SkeletonGraphic>();

			Vector2 screenSize = new Vector2(Screen.width, Screen.height);
			// Lerp with t of 1 returns LogHeight, so Scale is the screen height over the reference
			// height, divided by the canvas scale factor. For example, a height of 1500 against
			// 750 gives 2 before the division.
			float LogWidth = Mathf.Log(screenSize.x / ReferenceResolutionx, 2);
			float LogHeight = Mathf.Log(screenSize.y / ReferenceResolutiony, 2);
			float LogWeightedAverage = Mathf.Lerp(LogWidth, LogHeight, 1);
			float Scale = Mathf.Pow(2, LogWeightedAverage) / WindowRoot.s_Current.canvas.scaleFactor;
			mspine.transform.localScale = new Vector3(Scale, Scale, 0);

			base.Init();
			mspine.AnimationState.Complete += OnAnimationComplete;
			this.Subcribe<WebLoadingParam>("web_Loading_update").OnMessagesReceived +=
				delegate (string key, WebLoadingParam param)
				{
					if (key == "web_Loading_update")
					{
						mAniName = param.Name;
						mCallBack = param.CallBack;
						mspine.AnimationState.SetAnimation(0, mAniName, false);
					}
				};
		}


		public override void Show()
		{
			// Removing before adding leaves a single subscription of the handler even though Init
			// already added it.
			mspine.AnimationState.Complete -= OnAnimationComplete;
			mspine.AnimationState.Complete += OnAnimationComplete;
			base.Show();
			// Any timer from an earlier Show is unregistered, so only one is pending at a time.
			if (mTimeline != null)
			{
				TimerManager.UnRegister(mTimeline);
			}
			// When the timer fires, the stored callback is dropped and "open" plays, so the window
			// closes after it whether or not the requested animation finished.
			mTimeline = TimerManager.Register(3, (time) => {
				mAniName = "open";
				mCallBack = null;
				mspine.AnimationState.SetAnimation(0, mAniName, false);
			});
		}

		/// <summary>
		/// Runs on each animation completion. "open" closes the window, and any other name runs the
		/// stored callback if one is set.
		/// </summary>
		public void OnAnimationComplete(Spine.TrackEntry trackEntry)
		{
			if (mAniName == "open")
			{
				this.ToBack();
				return;
			}
			if(mCallBack!=null)mCallBack();
		}

		public override void ToBack()
		{
			// Clearing the tracks stops the current animation before the window goes back.
			mspine.AnimationState.ClearTracks();
			base.ToBack();
		}

		protected override void OnDestroy()
		{
			if (mspine != null)
			{
				mspine.AnimationState.Complete -= OnAnimationComplete;
			}
			this.Unsubscribe<WebLoadingParam>("web_Loading_update");
			base.OnDestroy();
		}
	}
}
