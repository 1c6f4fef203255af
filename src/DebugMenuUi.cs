/*
 * Debug overlay that shows the current location name, grid coordinate and frame rate from the
 * injected TransitionManager, and has buttons that toggle the panel and step to a neighbouring
 * location.
 */
using Abandoned;
using Abandoned.Controllers;
using UnityEngine;
using UnityEngine.UI;

public class DebugMenuUI : MonoBehaviour
{
    public GameObject view;
    public UnityEngine.UI.Text locationText;
    public UnityEngine.UI.Text fpsText;
    public UnityEngine.UI.Text coordsText;
    
    [Zenject.Inject]
    private TransitionManager transitionManager;

    private void Start()
    {
        this.view.SetActive(false);
        UpdateUI();
    }

    private void Update()
    {
        // Frames per second from unscaled time, floored and capped at 60: a 0.025 s frame shows
        // 40, and a 0.01 s frame would give 100 but shows 60.
        this.fpsText.text = Mathf.FloorToInt(Mathf.Min(1f / Time.unscaledDeltaTime, 60f)).ToString();
    }

    // Отрисовываем отладочное меню
    private void FixedUpdate()
    {
        UpdateUI();
    }

    // Обновляем отладочное меню
    private void UpdateUI()
    {
        // With no current location yet, the texts are left as they are.
        if (transitionManager.Current == null)
        {
            return;
        }
        
        locationText.text = transitionManager.LocationName;
        coordsText.text = transitionManager.Coordinate.x.ToString() + "/" + transitionManager.Coordinate.y.ToString();
    }

    public void Toggle()
    {
        if (view.activeSelf)
        {
            view.SetActive(false);   
        }
        else
        {
            view.SetActive(true);
        }
    }

    /// <summary>
    /// Each direction button asks the transition manager for the matching neighbour.
    /// </summary>
    public void Up()
    {
        transitionManager.Translate(TransitionType.Top);
    }

    public void Down()
    {
        transitionManager.Translate(TransitionType.Bottom);
    }

    public void Left()
    {
        transitionManager.Translate(TransitionType.Left);
    }

    public void Right()
    {
        transitionManager.Translate(TransitionType.Right);
    }    
}
