/*
 * Asset that lists, per language, which TextMeshPro font to use in place of another.
 */
using System;
using TMPro;
using UnityEngine;

namespace FenleZo.Abandoned.Settings {
  [CreateAssetMenu(fileName = "FontSettings", menuName = "Settings/FontSettings")]
  public class FontSettings : ScriptableObject {
    [Serializable]
    public struct ReplaceFonts {
      public TMP_FontAsset originFont;
      public TMP_FontAsset replaceFont; 
    }
    [Serializable]
    public struct LangFonts {
      public string lang;
      public ReplaceFonts[] replaceFonts;
    }
    /// <summary>
    /// Several entries may share a language, and all of them are searched.
    /// </summary>
    public LangFonts[] langFonts;

    public TMP_FontAsset GetLangFont(string currentLang, TMP_FontAsset currentFont) {
      for(int i = 0; i < langFonts.Length; i++) {
        if(langFonts[i].lang == currentLang) {
          for(int j = 0; j < langFonts[i].replaceFonts.Length; j++) {
            // Fonts are matched by name, not by reference. The first match in any entry for the
            // language wins, and null means there is no replacement.
            if(langFonts[i].replaceFonts[j].originFont.name == currentFont.name)
              return langFonts[i].replaceFonts[j].replaceFont;
          }
        }
      }
      return null;
    }
  }
}
