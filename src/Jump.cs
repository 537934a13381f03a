/*
 * Animator state behaviour for the jump states. On entry it clears Grounded and Falling and adds
 * itself to the Runner's count of active jump and jerk states. Once the inherited height curve
 * reports it is finished, it sets Falling one time only. On exit it removes itself from the count
 * and clears its own animator bool.
 */
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Для отслеживания состояния InJump и InDoubleJump
/// </summary>
public class Jump : HeightCurve 
{
    private bool m_reseted;

    [SerializeField]
    private string m_jumpStateName = "InJump";

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        // Reset on every entry so the finish handling below runs once per pass through the state.
        m_reseted = false;
        animator.SetBool("Grounded", false);
        animator.SetBool("Falling", false);
        Runner.CurrentDetectFallingStates++;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        if (IsFinished && m_reseted == false)
        {
            // Falling is set only when this is the sole counted jump or jerk state, so a follow-up
            // jump or jerk that is already counted leaves it alone.
            if (Runner.CurrentDetectFallingStates <= 1)
            {
                animator.SetBool("Falling", true);
            }
            m_reseted = true;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Runner.CurrentDetectFallingStates--;
        // Clears the bool this state is named after, which also lets a new jump start from
        // scratch.
        animator.SetBool(m_jumpStateName, false);

        base.OnStateExit(animator, stateInfo, layerIndex);
    }
}
