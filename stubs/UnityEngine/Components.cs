// Stand-in for the Unity engine's built-in components and assets, with state only (nothing is
// drawn or heard): UI (Image, RawImage, Text, Button, Toggle, InputField, Outline,
// VerticalLayoutGroup), EventSystem, SpriteRenderer, AudioSource, BoxCollider2D, legacy
// Animation with its clips and their curves (not played back), Sprite and textures.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public byte[] data = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Stores the bytes and returns true without decoding them: width and height stay as
        /// constructed, whereas Unity decodes PNG or JPG data, takes the image's size and returns
        /// false on data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            return true;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>Adds a key in time order and returns its index.</summary>
        public int AddKey(float time, float value)
        {
            // A key at a time that is already present is inserted as a second key here, whereas
            // Unity adds none and returns -1.
            List<Keyframe> list = new List<Keyframe>(keys);
            int index = list.FindIndex(k => k.time > time);
            if (index < 0) index = list.Count;
            list.Insert(index, new Keyframe(time, value));
            keys = list.ToArray();
            return index;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }

    public class AnimationClip : Object
    {
        public bool legacy;
        public readonly Dictionary<string, AnimationCurve> curves = new Dictionary<string, AnimationCurve>();

        /// <summary>A second curve on the same property replaces the first.</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // relativePath and type are ignored, so one property name on two different paths or
            // types keeps only the last curve, whereas Unity keeps them apart.
            curves[propertyName] = curve;
        }
    }

    /// <summary>Keeps its clips; curves are not played back.</summary>
    public class Animation : Behaviour
    {
        public readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public void AddClip(AnimationClip clip, string newName)
        {
            clips[newName] = clip;
        }

        public bool Play(string animation)
        {
            return clips.ContainsKey(animation);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment;
    }

    public class Outline : Behaviour
    {
    }

    public class VerticalLayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        public GameObject currentSelectedGameObject;
        public bool pointerOverUI;

        public bool IsPointerOverGameObject()
        {
            return pointerOverUI;
        }
    }
}
