using UnityEngine;

/// <summary>
/// The level's interface buttons (pause, settings, daily quest) and the settings group with its
/// music, sound and record toggles.
/// </summary>
public class InterfaceButtons : MonoBehaviour
{
    public GameObject interfaceButtonPause;
    public GameObject interfaceButtonSettings;
    public GameObject interfaceButtonDaily;
    public GameObject interfaceButtonSettingsGroup;
    public GameObject interfaceButtonSettingsMusicOn;
    public GameObject interfaceButtonSettingsMusicOff;
    public GameObject interfaceButtonSettingsSoundOn;
    public GameObject interfaceButtonSettingsSoundOff;
    public GameObject interfaceButtonSettingsRecordOn;
    public GameObject interfaceButtonSettingsRecordOff;

    public void InterfaceButtonSettingsGroupShow()
    {
        interfaceButtonSettingsGroup.SetActive(true);
        interfaceButtonSettingsGroup.GetComponent<Animator>().SetTrigger("show");
    }

    // The group's hide end event deactivates it.
    public void InterfaceButtonSettingsGroupHide()
    {
        interfaceButtonSettingsGroup.GetComponent<Animator>().SetTrigger("hide");
    }
}
