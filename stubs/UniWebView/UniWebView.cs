// Stands in for UniWebView: no web view here; it records the page it loads and logs it.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public RectTransform ReferenceRectTransform { get; set; }
    public string Url { get; private set; }

    public void Load(string url)
    {
        Url = url;
        Debug.Log("UniWebView Load " + url);
    }

    public void Show()
    {
        Debug.Log("UniWebView Show " + Url);
    }
}
