using UnityEngine;

/// <summary>
/// Для отслеживания состояния персонажа во время только Jerk
/// </summary>
public class Jerk : HeightCurve
{
    private bool m_reseted;

    [SerializeField]
    private string m_JerkStateName = "InJerk";

    /// <summary>
    /// NOTE: the jerk could give the chicken the speedup (like a sudden hit from behind)
    /// </summary>
    [SerializeField]
    private AnimationCurve m_speedUpMultiplier = new AnimationCurve(
        new Keyframe(0, 0.5f), new Keyframe(0.8f, 0.3f), new Keyframe(1, 0));

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {  
        base.OnStateEnter(animator, stateInfo, layerIndex);
        m_reseted = false;
        animator.SetBool("Grounded", false);
        animator.SetBool("Falling", false);
        Runner.CurrentDetectFallingStates++;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        // The speed boost follows the curve only while the height curve runs; after that it is
        // zeroed once.
        if (IsFinished == false)
        {
            float t = GetCurEvalTime();
            Runner.CurSpeedUp = Runner.CurMoveSpeed * m_speedUpMultiplier.Evaluate(t);
        }
        else if (m_reseted == false)
        {
            // Falling is raised only when this is the last active airborne state, so a jerk ending
            // inside a jump does not start the fall early.
            if (Runner.CurrentDetectFallingStates <= 1)
            {
                animator.SetBool("Falling", true);
            }
            Runner.CurSpeedUp = 0;
            m_reseted = true;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
        // Paired with the increment on enter; a missed exit would leave the counter high and block
        // Falling for good.
        Runner.CurrentDetectFallingStates--;
        animator.SetBool(m_JerkStateName, false);
        // A jerk left before its height curve ends takes its speed boost with it.
        if (m_reseted == false)
        {
            Runner.CurSpeedUp = 0;
        }

        base.OnStateExit(animator, stateInfo, layerIndex);
    }
}
