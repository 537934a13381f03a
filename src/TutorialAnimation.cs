/*
 * Plays the Jump or Jerk animator state on request; `TutorialAction` calls it when its trigger
 * fires.
 */
using UnityEngine;

public class TutorialAnimation : MonoBehaviour
{
    private Animator Animator { get; set; }

    private void Awake()
    {
        Animator = GetComponent<Animator>();
    }

    public void PressJump()
    {
        Animator.Play("Jump");
    }

    public void PressJerk()
    {
        Animator.Play("Jerk");
    }
}
