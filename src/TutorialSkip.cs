/*
 * Adds one to MainManager's tutorial button counter when a trigger is entered, unless this
 * module's current trap group has traps.
 */
using UnityEngine;

public class TutorialSkip : MonoBehaviour
{
    [SerializeField]
    private Module m_module;

    private void OnTriggerEnter(Collider collider)
    {
        if (m_module.CurTrapsGroup != null && m_module.CurTrapsGroup.TrapsCount > 0)
        {
            return;
        }
        
        SingletonGameObject<MainManager>.Instance.TutorialButtonCounter++;
    }
}
