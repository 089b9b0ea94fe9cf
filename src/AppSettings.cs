/*
 * Holds the vibration setting. On Awake the vibration manager takes the saved flag, and the setter
 * updates the manager and the saved flag and saves at once.
 */
using UnityEngine;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Vibration;

public class AppSettings : UniqueInstance<AppSettings>
{
    [SerializeField]
    public SavedDataController savedDataController;

    protected override void AwakeInstance()
    {
        VibrationManager.Enabled = VibrationsEnabled;
    }

    public bool VibrationsEnabled
    {
        get => savedDataController.SavedData.vibrationEnabled;
        set
        {
            VibrationManager.Enabled = value;
            savedDataController.SavedData.vibrationEnabled = value;
            savedDataController.SaveData();
        }
    }
}
