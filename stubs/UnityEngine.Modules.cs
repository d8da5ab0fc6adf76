// Stand-ins for the Unity engine's modules that the scripts use: UnityEngine.UI, UnityEngine.Video
// (a plain stand-in of a decoder), UnityEngine.Events, UnityEngine.SceneManagement, and TextMesh
// Pro's text (TMPro).
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class RawImage : Component
    {
        public Texture texture;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Component
    {
        public VideoClip clip;
        public bool isPlaying;
        /// <summary>Game seconds that preparing takes.</summary>
        public float prepareSeconds;
        float preparedAt = float.MaxValue;
        Texture prepared;
        public bool isPrepared => Time.time >= preparedAt;
        public Texture texture => isPrepared ? prepared : null;

        /// <summary>Ready after prepareSeconds, with a texture named after the clip.</summary>
        public void Prepare()
        {
            prepared = new Texture { name = clip?.name };
            preparedAt = Time.time + prepareSeconds;
        }

        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
    }
}
