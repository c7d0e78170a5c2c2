using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings panel. Each toggle shows its saved switch when the panel opens, and a change flips that
/// switch in SaveDataManager, which saves it.
/// </summary>
public class UISettingPanel : UIPanel
{
    public Toggle MusicToggle;
    public Toggle SoundToggle;
    public Toggle PushToggle;
    public Toggle DragToggle;

    private void Awake()
    {
        // The saved states are shown before the listeners are added, so opening the panel
        // switches nothing.
        MusicToggle.isOn = SaveDataManager.Instance.MusicOn;
        SoundToggle.isOn = SaveDataManager.Instance.SoundOn;
        PushToggle.isOn = SaveDataManager.Instance.PushOn;
        DragToggle.isOn = SaveDataManager.Instance.RoleCenterOn;

        MusicToggle.onValueChanged.AddListener(OnMusicChanged);
        SoundToggle.onValueChanged.AddListener(OnSoundChanged);
        PushToggle.onValueChanged.AddListener(OnPushChanged);
        DragToggle.onValueChanged.AddListener(OnDragChanged);
    }

    private void OnMusicChanged(bool isOn)
    {
        SaveDataManager.Instance.SwitchMusic();
    }

    private void OnSoundChanged(bool isOn)
    {
        SaveDataManager.Instance.SwitchSound();
    }

    private void OnPushChanged(bool isOn)
    {
        SaveDataManager.Instance.SwitchPush();
    }

    private void OnDragChanged(bool isOn)
    {
        SaveDataManager.Instance.SwitchDrag();
    }
}
