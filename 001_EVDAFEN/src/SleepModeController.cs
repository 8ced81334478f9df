using UnityEngine;

public class SleepModeController : MonoBehaviour
{
    private static SleepModeController _instance;
        
    public static SleepModeController Instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = new GameObject().AddComponent<SleepModeController>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// If sleeping is disallowed, the device is kept from sleeping. When sleeping is allowed again,
    /// the sleep mode setting is left to the player to decide after twenty seconds.
    /// </summary>
    public bool IsSleepingAllowed
    {
        get
        {
            return _sleepModeAllowed;
        }
        set
        {
            if ( _sleepModeAllowed && !value )
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                this.CancelInvokeRealtime("AllowSleeping");
            }
            else
            {
                if ( !_sleepModeAllowed && value )
                {
                    this.InvokeRealtime("AllowSleeping", 20f);
                }
            }
            _sleepModeAllowed = value;
        }
    }
    
    private bool _sleepModeAllowed = true;

    private void AllowSleeping()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
}
