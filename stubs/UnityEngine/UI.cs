// Stand-in for Unity's engine: UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems (no layout, no drawing).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        [SerializeField] float m_FillAmount = 1;
        Sprite m_OverrideSprite;
        public Sprite overrideSprite { get { return m_OverrideSprite ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp(value, 0, 1); } }
        public void SetNativeSize() { }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }

    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode verticalFit;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // Runtime listeners only; they are not serialized, so a clone starts with none.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c.Equals(call)); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public class PointerEventData { }
}
