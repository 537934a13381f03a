/*
 * Keeps the music setting in the profile settings as the value the base switcher toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicSwitcher : BaseSwitcher 
{
    protected override bool Value
    {
        get
        {
            return SingletonGameObject<ProfilePrefs.Profile>.Instance.Settings.MusicEnabled;
        }

        set
        {
            SingletonGameObject<ProfilePrefs.Profile>.Instance.Settings.MusicEnabled = value;
        }
    }
}
