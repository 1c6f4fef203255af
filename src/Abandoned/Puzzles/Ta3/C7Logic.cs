/*
 * Runs a scripted dialogue contest with Lilit. Main phrases from lilitDialog appear one at a time,
 * and a phrase with questions waits for one of two choices. A choice can push a loop dialog that
 * plays before the main script resumes, and choices flagged isWin add to currentWinCount. When the
 * main script runs out, reaching winCount plays lilitLoseDialog and marks the player's win;
 * otherwise the death screen runs and deathTransition is triggered. phraseAddingActive and the
 * visible questions group stop NextPhrase from starting a phrase while one is pending.
 */
using Abandoned.Ta3;
using Abandoned.Cola;
using Abandoned.Cola.Components;
using SmartLocalization;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Abandoned.Puzzles.Ta3 {
  public class C7Logic : MonoBehaviour {
    [Header("Dialog")] public LilitDialog lilitDialog;
    public LilitDialog lilitLoseDialog;
    public AbstractValue isLocationStarted;
    public AbstractValue puzzleOpen;
    public AbstractValue puzzlePlayerWin;
    public AbstractValue puzzlePlayerWinRound;
    public AbstractValue puzzleLilitWin;
    [Header("UI")] public GameObject dialogScreen;
    public GameObject questionsGroup;
    public TextMeshProUGUI question1;
    public TextMeshProUGUI question2;
    public GameObject phrasesContainer;
    public GameObject phraseLilitPrefab;
    public GameObject phrasePlayerPrefab;
    public Scrollbar phrasesScrollBar;
    public GameObject disableLayer;
    [Header("Audio")] public SoundPlay dialoguePhraseLilit;
    public SoundPlay dialoguePhraseHero;
    public SoundPlay dialogueStart;
    public SoundPlay dialogueWin;
    public SoundPlay dialogueDeath;
    [Header("Death")] public GameObject deathScreen;
    public Transition deathTransition;
    public float startLocationDelay = 1f;
    public float startDialogDelay = 2f;
    public float nextPhraseDelay = 0.5f;
    public float puzzleSolvedDelay = 1.5f;
    [Header("Win")] public int winCount = 3;
    public float deathScreenDuration = 2f;

    bool isDialogueActive = false;
    /// <summary>
    /// Index into lilitDialog.phrases, set to -1 before the first phrase.
    /// </summary>
    int phraseId = 0;
    bool phraseAddingActive = false;
    ContentSizeFitter phrasesContainerFitter;
    LilitDialog.Question lastQuestion;
    /// <summary>
    /// A side dialog queued by a chosen question. loopDialogId is its current index, and NextPhrase
    /// plays it through before moving on in the main script.
    /// </summary>
    LilitDialog loopDialog;
    int loopDialogId;
    bool isLoseDialogActive = false;
    int currentWinCount;

    void Start() {
      phrasesContainerFitter =
          phrasesContainer.transform.GetComponent<ContentSizeFitter>();
      HideDialog();

      deathScreen.SetActive(false);
    }
    void Update() { }
    void OnEnable() {
      isLocationStarted.Value = 0;
      // A player already marked as winner only gets interaction re-enabled; otherwise the whole
      // contest restarts.
      if (puzzlePlayerWin.Value == 1) {
        disableLayer.SetActive(false);
      } else {
        StartCoroutine(StartDialog());
      }
    }
    bool IsQuestionsActive => questionsGroup.activeSelf;
    void ShowQuestions() {
      // Assumes the current phrase has at least two questions. The texts are localization keys
      // resolved here.
      question1.text = LanguageManager.Instance.GetTextValue(lilitDialog
          .phrases[phraseId].questions[0].text);
      question2.text = LanguageManager.Instance.GetTextValue(lilitDialog
          .phrases[phraseId].questions[1].text);
      questionsGroup.SetActive(true);
    }
    void HideQuestions() {
      questionsGroup.SetActive(false);
    }
    void AddPhrase(bool ownerLilit, string text) {
      if (ownerLilit) {
        dialoguePhraseLilit.ForcePlay();
      } else {
        dialoguePhraseHero.ForcePlay();
      }
      var phrase = Instantiate(
          ownerLilit ? phraseLilitPrefab : phrasePlayerPrefab,
          phrasesContainer.transform);
      var phraseComponent = phrase.GetComponent<TextMeshProUGUI>();
      phraseComponent.text = LanguageManager.Instance.GetTextValue(text);
    }
    void ClearPhrases() {
      // Destroy is deferred to the end of the frame, so the old phrases are still children during
      // the current frame.
      foreach (Transform phrase in phrasesContainer.transform) {
        Destroy(phrase.gameObject);
      }
    }
    IEnumerator ShowDeathScreen() {
      dialogueDeath.ForcePlay();
      deathScreen.SetActive(true);
      yield return new WaitForSeconds(deathScreenDuration);
      HideDialog();
      deathScreen.SetActive(false);
      deathTransition.Interact();
    }
    void HideDialog() {
      puzzleOpen.Value = 0;
      dialogScreen.SetActive(false);
    }
    bool IsPuzzleSolved => currentWinCount >= winCount || isLoseDialogActive;
    IEnumerator StartDialog() {
      disableLayer.SetActive(true);
      puzzlePlayerWin.Value = 0;
      puzzlePlayerWinRound.Value = 0;
      puzzleLilitWin.Value = 0;
      isLoseDialogActive = false;
      currentWinCount = 0;
      lastQuestion = new LilitDialog.Question();
      // isLocationStarted becomes 1 only after startLocationDelay, and the dialog opens after a
      // further startDialogDelay.
      yield return new WaitForSeconds(startLocationDelay);
      isLocationStarted.Value = 1;
      yield return new WaitForSeconds(startDialogDelay);
      dialogueStart.ForcePlay();
      HideQuestions();
      ClearPhrases();
      dialogScreen.SetActive(true);
      // Starts at -1 so the first NextPhrase moves to phrase 0.
      phraseId = -1;
      isDialogueActive = true;
      NextPhrase();
    }
    public void NextPhrase() {
      phrasesScrollBar.value = 0;
      // Ignored while a phrase is being added, while the choices are shown, or after the script
      // has ended.
      if (phraseAddingActive || IsQuestionsActive || !isDialogueActive)
        return;
      if (loopDialog != null) {
        loopDialogId++;
        // When the loop dialog is finished it is dropped, and control falls through to the next
        // main phrase.
        if (loopDialogId >= loopDialog.phrases.Length)
          loopDialog = null;
        else {
          StartCoroutine(AddPhraseDelay(
              loopDialog.phrases[loopDialogId].ownerLilit,
              loopDialog.phrases[loopDialogId].text, nextPhraseDelay));
          return;
        }
      }
      if (loopDialog == null) {
        phraseId++;
        if (phraseId >= lilitDialog.phrases.Length) {
          // Steps back so phraseId stays a valid index; with three phrases, 2 becomes 3 and
          // returns to 2.
          phraseId--;
          isDialogueActive = false;
          if (IsPuzzleSolved) {
            StartCoroutine(PuzzleSolved());
          } else {
            StartCoroutine(PuzzleFailed());
          }
          return;
        }
      }
      if (lilitDialog.phrases[phraseId].questions.Length == 0) {
        StartCoroutine(AddPhraseDelay(lilitDialog.phrases[phraseId].ownerLilit,
            lilitDialog.phrases[phraseId].text, nextPhraseDelay));
      } else {
        ShowQuestions();
      }
    }
    IEnumerator AddPhraseDelay(bool ownerLilit, string text, float delay,
        bool checkResult = false) {
      phraseAddingActive = true;
      yield return new WaitForSeconds(delay);
      AddPhrase(ownerLilit, text);
      yield return new WaitForEndOfFrame();
      // Switching the fit mode away and back marks the fitter dirty, so the container resizes to
      // the new phrase once the frame's layout has run.
      phrasesContainerFitter.verticalFit =
          ContentSizeFitter.FitMode.MinSize;
      phrasesContainerFitter.verticalFit = ContentSizeFitter.FitMode
          .PreferredSize;
      phraseAddingActive = false;
      if (checkResult) {
        CheckResult();
      }
      // If the next main phrase holds questions, they are shown at once without waiting for player
      // input.
      if (loopDialog == null &&
          phraseId + 1 < lilitDialog.phrases.Length &&
          lilitDialog.phrases[phraseId + 1].questions.Length != 0) {
        NextPhrase();
      }
    }
    public void AskQuestion1() {
      lastQuestion = lilitDialog.phrases[phraseId].questions[0];
      AskQuestion(lastQuestion);
    }
    public void AskQuestion2() {
      lastQuestion = lilitDialog.phrases[phraseId].questions[1];
      AskQuestion(lastQuestion);
    }
    void AskQuestion(LilitDialog.Question question) {
      HideQuestions();
      if (question.loopDialog != null) {
        loopDialog = question.loopDialog;
        // Starts at -1 so the next NextPhrase plays loop phrase 0.
        loopDialogId = -1;
      }
      // The player's line appears at once. When there is no answer, the result is checked after
      // that line; otherwise it is checked after Lilit's answer, which waits three phrase delays.
      StartCoroutine(AddPhraseDelay(
          false, question.text, 0f, question.answer == string.Empty));
      if (question.answer != string.Empty) {
        StartCoroutine(AddPhraseDelay(true, question.answer,
            nextPhraseDelay * 3, true));
      }
    }
    void CheckResult() {
      // Runs once per chosen question, so each winning choice counts once.
      if (lastQuestion.isWin) {
        currentWinCount++;
        puzzlePlayerWinRound.Value = 1;
      }
    }
    IEnumerator PuzzleSolved() {
      for (var i = 0; i < lilitLoseDialog.phrases.Length; i++) {
        // Waiting on each nested coroutine plays the lose-dialog lines one after another, four
        // phrase delays apart.
        yield return StartCoroutine(AddPhraseDelay(
            lilitLoseDialog.phrases[i].ownerLilit,
            lilitLoseDialog.phrases[i].text,
            nextPhraseDelay * 4f));
      }
      dialogueWin.ForcePlay();
      yield return new WaitForSeconds(puzzleSolvedDelay);
      puzzleLilitWin
          .Value = 0f;
      puzzlePlayerWin
          .Value = 1f;

      disableLayer.SetActive(false);
      HideDialog();
    }
    IEnumerator PuzzleFailed() {
      isLoseDialogActive = true;
      yield return new WaitForSeconds(puzzleSolvedDelay);
      puzzleLilitWin
          .Value = 1f;
      puzzlePlayerWin
          .Value = 0f;

      // isLocationStarted is reset before the death screen, and the transition fires after
      // deathScreenDuration.
      isLocationStarted.Value = 0;
      yield return StartCoroutine(ShowDeathScreen());
      isLoseDialogActive = false;
    }
  }
}
