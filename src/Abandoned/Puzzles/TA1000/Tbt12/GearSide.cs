/*
 * Cycles sprite frames at eight per second. After 2.6 seconds the counter is 20.8, so with six
 * frames index 20 % 6 = 2 is shown.
 */
using UnityEngine;

namespace Abandoned.Puzzles.TA1000.Tbt12 {
  public class GearSide : MonoBehaviour {
    [SerializeField] Sprite[] _frames;
    SpriteRenderer _renderer;
    float _frame;
    void Awake() {
      _renderer = GetComponent<SpriteRenderer>();
    }
    void Update() {
      _frame += Time.deltaTime * 8f;
      _renderer.sprite = _frames[Mathf.FloorToInt(_frame) % _frames.Length];
    }
  }
}
