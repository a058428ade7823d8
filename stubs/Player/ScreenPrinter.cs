// Part of the start (stubs/Player): prints what the screen shows: the active UI objects with their texts, input
// fields, toggles and buttons, under each root; a web page window's browser shows its URL, a video player its video.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class ScreenPrinter
    {
        public static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (var root in Object.FindObjectsOfType<Transform>())
            {
                if (root.parent != null) continue;
                foreach (var go in Walk(root)) yield return go;
            }
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) yield break;
            yield return t.gameObject;
            for (int i = 0; i < t.childCount; i++)
                foreach (var go in Walk(t.GetChild(i))) yield return go;
        }

        public static string PathOf(GameObject go)
        {
            var path = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        public static void Print(TextWriter output)
        {
            output.WriteLine("== screen ==");
            foreach (var go in ActiveObjects())
            {
                string line = Describe(go);
                if (line != null) output.WriteLine(PathOf(go) + "  " + line);
            }
            foreach (var control in UnityEngine.StandIn.GUIDriver.Drawn) output.WriteLine("[gui] " + control);
            output.WriteLine("== end ==");
        }

        static string Describe(GameObject go)
        {
            var input = go.GetComponent<InputField>();
            if (input != null) return "[input] \"" + input.text + "\"";
            var slider = go.GetComponent<Slider>();
            if (slider != null) return "[slider " + slider.normalizedValue.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) + "]";
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) return "[toggle " + (toggle.isOn ? "on" : "off") + "]";
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text) && go.GetComponentInParent<InputField>() == null)
                return "\"" + text.text.Replace("\n", "\\n") + "\"";
            var browser = go.GetComponent<ZenFulcrum.EmbeddedBrowser.Browser>();
            if (browser != null) return "[browser] " + browser.Url;
            var video = go.GetComponent<RenderHeads.Media.AVProVideo.MediaPlayer>();
            if (video != null && !string.IsNullOrEmpty(video.m_VideoPath))
                return "[video " + (video.Control.IsPlaying() ? "playing" : "paused") + "] " + video.m_VideoPath;
            var selectable = go.GetComponent<Selectable>();
            if (selectable != null) return "[" + (selectable.IsInteractable() ? "button" : "disabled") + "]";
            var clickable = go.GetComponent<UnityEngine.EventSystems.IPointerClickHandler>();
            if (clickable != null) return "[button]";
            return null;
        }
    }
}
