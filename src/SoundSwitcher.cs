/*
 * Keeps the sound setting in the profile settings as the value the base switcher toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSwitcher : BaseSwitcher 
{
    protected override bool Value
    {
        get
        {
            return SingletonGameObject<ProfilePrefs.Profile>.Instance.Settings.SoundsEnabled;
        }

        set
        {
            SingletonGameObject<ProfilePrefs.Profile>.Instance.Settings.SoundsEnabled = value;
        }
    }
}
