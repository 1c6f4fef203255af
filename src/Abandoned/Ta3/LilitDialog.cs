using System;
using UnityEngine;

namespace Abandoned.Ta3 {
  /// <summary>
  /// A dialogue with Lilit: phrases in order; a phrase with questions waits for the player's choice.
  /// Texts are localization keys.
  /// </summary>
  [CreateAssetMenu(menuName = "Abandoned/Lilit Dialog", fileName = "LilitDialog")]
  public class LilitDialog : ScriptableObject {
    public Phrase[] phrases;

    [Serializable]
    public class Phrase {
      public bool ownerLilit;
      public string text;
      public Question[] questions;
    }

    [Serializable]
    public class Question {
      public string text;
      public string answer = string.Empty;
      public bool isWin;
      public LilitDialog loopDialog;
    }
  }
}
