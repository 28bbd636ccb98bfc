/*
 * Global pause switch: pausing sets Time.timeScale to 0 and unpausing restores 1, each raising
 * stateChangedEvent with the new state. Start resets to unpaused, so a scene loaded during a pause
 * runs at normal speed.
 */
using UnityEngine;

public class PauseMan : MonoBehaviour
{
    public static PauseMan inst;

    private bool paused;

    public event System.Action<bool> stateChangedEvent;

    private void Awake()
    {
        inst = this;
    }

    private void Start()
    {
        paused = false;
        Time.timeScale = 1;
    }

    public void pause()
    {
        paused = true;
        Time.timeScale = 0;

        if (stateChangedEvent != null)
            stateChangedEvent.Invoke(true);
    }

    public void unpause()
    {
        paused = false;
        Time.timeScale = 1;

        if (stateChangedEvent != null)
            stateChangedEvent.Invoke(false);
    }

    public bool IsPaused { get { return paused; } }
}
