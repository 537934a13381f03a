/*
 * Shows an on/off setting as an icon and flips it on request. Each subclass supplies where the
 * boolean `Value` is stored. `OnEnable` sets the icon from the stored value, so the icon matches
 * again every time the switcher is shown. `SwitchState` writes the inverted value and then updates
 * the icon.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base class for music and sound switcher
/// </summary>
public abstract class BaseSwitcher : MonoBehaviour 
{
    [SerializeField]
    private Image m_image;

    [SerializeField]
    private Sprite m_enabledImage;

    [SerializeField]
    private Sprite m_disabledImage;

    protected abstract bool Value {get; set;}

    private void OnEnable()
    {
        OnStateSwitched(Value);
    }

    public void SwitchState()
    {
        Value = !Value;
        OnStateSwitched(Value);
    }

    protected virtual void OnStateSwitched(bool isEnabled)
    {
        m_image.sprite = isEnabled ? m_enabledImage : m_disabledImage;
    }
}
