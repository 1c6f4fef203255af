/*
 * Shows one digit sprite on a UI Image and fades it in and out with DOTween. The colour found on
 * the Image at Awake is kept as the visible colour, and each fade targets either that colour or
 * the same colour with zero alpha.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Abandoned.Puzzles {
  public class DigitDisplay : MonoBehaviour {
    [SerializeField]
    DigitSettings _settings;
    Image _image;
    int _current;
    Color _color;
    void Awake() {
      _image = GetComponent<Image>();
      _color = _image.color;
      var color = _color;
      color.a = 0f;
      _image.color = color;
    }
    public void Set(int value) {
      // The sprite index wraps by the sprite count, so with ten sprites a value of 12 shows sprite
      // 2.
      _image.sprite = _settings.Numbers[value % _settings.Numbers.Length];
      _image.SetNativeSize();
      _image.DOColor(_color, 0.25f);
    }
    public void Clear(bool now = false) {
      var color = _color;
      color.a = 0f;
      if (now) {
        _image.color = color;
      } else {
        _image.DOColor(color, 0.25f);
      }
    }
    public void Wrong(Sequence sequence) {
      var clear = _color;
      clear.a = 0f;
      // Stops fades started by Set or Clear so they cannot fight the blink. The blinks fade out at
      // 0, 0.4 and 0.8 seconds and back in 0.2 seconds later, then a 0.1 second fade-out is
      // appended after the 1.2 second blink.
      _image.DOKill();
      for (var i = 0; i < 3; i++) {
        sequence.Insert(0.4f * i, _image.DOColor(clear, 0.2f));
        sequence.Insert(0.4f * i + 0.2f, _image.DOColor(_color, 0.2f));
      }
      sequence.Append(_image.DOColor(clear, 0.1f));
      sequence.Play();
    }
  }
}
