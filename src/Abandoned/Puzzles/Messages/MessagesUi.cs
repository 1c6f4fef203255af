/*
 * Drives a modal message panel whose next, previous and close controls are AbstractValue
 * components polled each frame rather than events. Listen stores the callbacks. Open shows the
 * panel and fades a dark overlay in, and Close fades it out and deactivates the object when that
 * fade completes. Control input is ignored while the overlay is tweening.
 */
using System;
using Abandoned.Cola;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Abandoned.Puzzles.Messages {
  public class MessagesUi : AbstractValue {
    [SerializeField]
    [Header("Elements")]
    SpriteRenderer _overlay;
    [SerializeField] TextMeshPro _message;
    [Header("Controls")]
    [SerializeField]
    AbstractValue _next;
    [SerializeField] AbstractValue _previous;
    [SerializeField] AbstractValue _close;
    [Header("Common sounds")]
    [SerializeField]
    AudioSource _soundOpen;
    [SerializeField] AudioSource _soundClose;
    [SerializeField] AudioSource soundClick;
    [Header("Animation")]
    [SerializeField]
    float _duration = 0.5f;
    double _value;
    public override double Value {
      get { return _value; }
      // Each assignment is passed to SaveValue.Fire along with this component.
      set {
        _value = value;
        SaveValue.Fire(this);
      }
    }
    Action _onClose;
    Action _onNext;
    Action _onPrevious;
    public void Listen(Action onNext, Action onPrevious, Action onClose) {
      _onClose = onClose;
      _onNext = onNext;
      _onPrevious = onPrevious;
    }
    public void Open() {
      gameObject.SetActive(true);
      // Clears any close press left over from the last session so Update does not close the panel
      // right after it opens.
      _close.Value = 0;
      _overlay.color = new Color(0, 0, 0, 0);
      // The overlay starts fully transparent and reaches 40 percent black over 90 percent of the
      // animation duration.
      _overlay.DOColor(new Color(0, 0, 0, 0.4f), _duration * 0.9f);
      if (_soundOpen != null) {
        _soundOpen.Play();
      }
    }
    public void Set(string text) {
      _message.SetText(text);
    }
    public void Close() {
      var delay = _duration * 0.5f;
      // Fades over half the animation duration, and Deactivate runs only when that fade completes.
      _overlay.DOColor(new Color(0, 0, 0, 0), delay).OnComplete(Deactivate);
      _close.Value = 0;
      _soundClose.Play();
    }
    public void SetPrevious(bool state) {
      _previous.gameObject.SetActive(state);
      soundClick.Play();
    }
    public void SetNext(bool state) {
      _next.gameObject.SetActive(state);
      soundClick.Play();
    }
    void Deactivate() {
      gameObject.SetActive(false);
    }
    void Update() {
      if (DOTween.IsTweening(_overlay)) {
        return;
      }
      // A control counts as pressed when its value is within 0.1 of 1, and it is set back to 0
      // after the callback so one press fires once. Listen must run before the close control can
      // reach 1, since _onClose is called directly.
      if (Math.Abs(_close.Value - 1) < 0.1f) {
        _onClose();
        _close.Value = 0;
      }
      if (_onNext != null && Math.Abs(_next.Value - 1) < 0.1f) {
        _onNext();
        _next.Value = 0;
      }
      if (_onPrevious != null && Math.Abs(_previous.Value - 1) < 0.1f) {
        _onPrevious();
        _previous.Value = 0;
      }
    }
  }
}
