/*
 * Height-curve fall that stops on ground. Before each height write it raycasts down and cuts the
 * drop at the floor, setting "Grounded" on the animator, which also stops further evaluation
 * through NeedEvaluate. Animator and the mask are set on enter, so they must be set before any
 * update.
 */
using UnityEngine;

public class Falling : HeightCurve 
{
	private LayerMask m_mask = -1;

	private Animator Animator { get; set; }

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		Animator = animator;
		// Bit mask of the Default layer; it is inverted below to test against every other layer.
		m_mask = 1 << LayerMask.NameToLayer("Default");
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate (animator, stateInfo, layerIndex);
		if (IsFinished)
			Animator.SetBool("Grounded", true);
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("Falling", false);
		base.OnStateExit(animator, stateInfo, layerIndex);
	}

	protected override void ApplyHeight (float newH)
	{
		float diff = Runner.transform.position.y - newH;
		var ray = new Ray(Runner.FloorDetected.position, Vector3.down);
		RaycastHit hit;
		// Clamps only when no non-Default collider lies within this step's drop and some collider
		// lies below. E.g. y 5, target 3, diff 2, floor at 0.5: diff becomes 0.5, the new height
		// is 4.5, and Grounded is set.
		if (!Physics.Raycast(ray, diff, ~m_mask) && Physics.Raycast(ray, out hit))
		{
			if (diff > hit.distance)
			{
				Animator.SetBool("Grounded", true);
				diff = hit.distance;
			}

			newH = Runner.transform.position.y - diff;
		}

		base.ApplyHeight (newH);
	}

	public override bool NeedEvaluate 
	{ 
		get { return !Animator.GetBool("Grounded"); } 
	}
}
