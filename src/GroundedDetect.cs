/*
 * Ends a jump when the runner's floor point touches Default-layer geometry. The "Grounded" flag is
 * cleared on exit.
 */
using UnityEngine;

public class GroundedDetect : RunnerBaseState
{
	private LayerMask m_mask;

	private Animator Animator { get; set; }
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter (animator, stateInfo, layerIndex);
		Animator = animator;
		m_mask = 1 << LayerMask.NameToLayer ("Default");
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate (animator, stateInfo, layerIndex);
	
		// Ground is checked only during a jump, so starting a jump does not report an instant
		// landing.
		if (!Runner.InJump)
			return;

		// Sphere with a 0.15 radius at the floor point; any Default-layer hit counts as landing.
		var collider = Physics.OverlapSphere (Runner.FloorDetected.position, 0.15f, m_mask);
		if (null != collider && collider.Length > 0)
			Runner.OnGrounded();
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Uses the animator stored on enter, so OnStateEnter must have run first.
		Animator.SetBool ("Grounded", false);
		base.OnStateExit (animator, stateInfo, layerIndex);
	}
}
