using System.Reflection;
using Client;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // DOTween moves run by the game's windows on the simulated clock.
    public class TweenTests
    {
        static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        [Fact]
        public void CoursePanelClosesOnlyWhenItsShrinkTweenHasFinished()
        {
            Vector3 oldHudButton = Global.hudBtnV3;
            Global.hudBtnV3 = new Vector3(4f, 2f, 0f);
            var go = new GameObject("UICoursePanel", typeof(RectTransform));
            go.SetActive(false);
            var parent = new GameObject("Parent", typeof(RectTransform)).transform;
            parent.SetParent(go.transform, false);
            var rawImage = new GameObject("RawImage", typeof(RectTransform), typeof(RawImage)).GetComponent<RawImage>();
            rawImage.transform.SetParent(go.transform, false);
            var panel = go.AddComponent<UICoursePanel>();
            SetField(panel, "parent", parent);
            SetField(panel, "rawImage", rawImage);
            go.SetActive(true);
            try
            {
                panel.ToBack();

                Engine.RunSeconds(0.15f);
                Assert.True(go.activeSelf);
                Assert.InRange(parent.localScale.x, 0.25f, 0.95f);

                Engine.RunSeconds(0.2f);
                Assert.False(go.activeSelf);
                Assert.Equal(0.2f, parent.localScale.x, 3);
                Assert.Equal(4f, parent.position.x, 3);
                Assert.Equal(2f, parent.position.y, 3);
            }
            finally
            {
                Object.DestroyImmediate(go);
                Global.hudBtnV3 = oldHudButton;
            }
        }
    }
}
