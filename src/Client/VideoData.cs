/*
 * Carries the video address handed to the playback panel.
 */
using UnityEngine;

namespace Client
{
    public class VideoData
    {
        public string Url;
    }
}
