using UnityEngine;

/// <summary>
/// Runs the registered back event once, on the device's back key (Escape).
/// </summary>
public class BackButton : MonoBehaviour
{
    public static BackButton Instance { get; private set; }

    private System.Action tempBackEvent;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void RegisterTempBackEvent(System.Action backEvent)
    {
        tempBackEvent = backEvent;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && tempBackEvent != null)
        {
            System.Action backEvent = tempBackEvent;
            tempBackEvent = null;
            backEvent();
        }
    }
}
