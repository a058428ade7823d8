/*
 * Reads audio.xml into AudioData rows keyed by their AUDIO_TYPE value. The table loads on first
 * use of the Singleton, and GetData(AUDIO_TYPE) casts the enum to its int id for the base lookup.
 */
using System.Security;

namespace Client
{
    /// <summary>
    /// 音效配置，audio.xml中的一行
    /// </summary>
    public class AudioData : BaseConfigData
    {
        /// <summary>
        /// 1 音效, 2 背景音乐
        /// </summary>
        public int type;
        /// <summary>
        /// Resources path of the clip
        /// </summary>
        public string path;
        /// <summary>
        /// Stays false when the row has no "loop" attribute, since Parse leaves the field
        /// untouched.
        /// </summary>
        public bool loop;
        /// <summary>
        /// 播放前停止同名声音
        /// </summary>
        public bool stopSame;
        /// <summary>
        /// 延迟播放（秒）
        /// </summary>
        public float delay;
    }

    /// <summary>
    /// 音效配置，以AUDIO_TYPE的值为id
    /// </summary>
    public class AudioConfig : BaseConfig<AudioConfig, AudioData>
    {
        private AudioConfig() : base()
        {
        }

        protected override string m_ConfigName
        {
            get { return "audio.xml"; }
        }

        protected override void OnLoad(AudioData data, SecurityElement node)
        {
            Parse(node, "type", ref data.type);
            Parse(node, "path", ref data.path);
            Parse(node, "loop", ref data.loop);
            Parse(node, "stopSame", ref data.stopSame);
            Parse(node, "delay", ref data.delay);
        }

        /// <summary>
        /// Returns null for any type without a row, so callers must check before playing.
        /// </summary>
        public AudioData GetData(AUDIO_TYPE type)
        {
            return GetData((int)type);
        }
    }
}
