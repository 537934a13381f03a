/*
 * Tells the runner its death has ended when the dead state is left.
 */
using UnityEngine;

public class Dead : RunnerBaseState 
{
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Runner.OnDeadEnd ();
		base.OnStateExit (animator, stateInfo, layerIndex);
	}
}
