/*
 * Moves a cursor over a grid from 0..maxX by 0..maxY, wrapping at both edges, and writes the
 * pending position to the pre values. FinalizeXYMove copies the pending values to the committed
 * ones. The combined value is y * 100 + x, so x 1 and y 2 give 201.
 */
using Abandoned.Cola;
using UnityEngine;

namespace Abandoned.Ta3.Puzzles {
  public class ElShLogic : MonoBehaviour {
    public AbstractValue preXValue;
    public AbstractValue preYValue;
    public AbstractValue preXyValue;
    public AbstractValue xValue;
    public AbstractValue yValue;
    public AbstractValue xyValue;

    [Header("Coordinates")]
    public int x;
    public int y;

    [Header("Setup")]
    public int maxX = 2;
    public int maxY = 2;


    void Start() {
      // Only the coordinates are reset; the pre and committed values keep what they held.
      x = y = 0;
    }
    void AddX(int deltaX) {
      x += deltaX;
      // With maxX 2, x 0 minus 1 becomes 2, and x 2 plus 1 becomes 3 % 3 = 0.
      if (x < 0) {
        x = maxX;
      }
      x %= maxX + 1;
      preXValue.Value = x;
      preXyValue.Value = y * 100 + x;
    }
    void AddY(int deltaY) {
      y += deltaY;
      if (y < 0) {
        y = maxY;
      }
      y %= maxY + 1;
      preYValue.Value = y;
      preXyValue.Value = y * 100 + x;
    }
    public void AddX() {
      AddX(1);
    }
    public void SubX() {
      AddX(-1);
    }
    public void AddY() {
      AddY(1);
    }
    public void SubY() {
      AddY(-1);
    }
    public void FinalizeXYMove() {
      xValue.Value = preXValue.Value;
      yValue.Value = preYValue.Value;
      xyValue.Value = preXyValue.Value;
    }
  }
}
