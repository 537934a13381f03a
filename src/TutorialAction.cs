using UnityEngine;

public class TutorialAction : MonoBehaviour
{
    private enum Action
    {
        Jump,
        Jerk
    }

    [SerializeField]
    private Action m_tutorailAction;

    private void OnTriggerEnter(Collider collider)
    {
        // Ignores triggers within 30 frames of the last one so one pass does not fire twice.
        if (m_lastDetected + FRAMES_DELAY >= Time.frameCount)
        {
            return;
        }

        // Expects the collider to be a child of the Runner object.
        Runner runner = collider.transform.parent.GetComponent<Runner>();
        switch (m_tutorailAction)
        {
            case Action.Jump:
                runner.PressTutorialJump();
                SingletonGameObject<MainManager>.Instance.TutorialAnimation.PressJump();
                break;
            case Action.Jerk:
                runner.PressTutorialJerk();
                SingletonGameObject<MainManager>.Instance.TutorialAnimation.PressJerk();
                break;
        }

        m_lastDetected = Time.frameCount;
    }

    //NOTE 1: time is not equal in animation. because our speed in tutorial is static, but not dynamic (like in game)
    /// <summary>
    /// Frames from latests detection
    /// </summary>
    private int m_lastDetected;
    /// <summary>
    /// Half a second at 60 frames per second, that is 30 frames; at other frame rates the real
    /// delay differs.
    /// </summary>
    private const int FRAMES_DELAY = (int)(60 * 0.5f);
}
