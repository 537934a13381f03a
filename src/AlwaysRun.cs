/*
 * Drives the runner's horizontal movement while this animator state is active. Each frame it sets
 * the rigidbody's X velocity to the base speed plus a speed-up that fades out, and it leaves Y
 * untouched.
 */
using UnityEngine;

public class AlwaysRun : RunnerBaseState 
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter (animator, stateInfo, layerIndex);
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// When the runner may not run, only the X velocity is zeroed, so falling and jumping still
		// work.
		if (!Runner.CanRun)
		{
			var velocity = Runner.Rigidbody.velocity;
			velocity.x = 0;
			Runner.Rigidbody.velocity = velocity;
			return;
		}

		// Pulls the boost toward zero by a fraction of deltaTime*m_JerkSlowing; e.g. 4, 0.02 and 5
		// give a factor of 0.1, so the boost becomes 3.6.
		if (Runner.CurSpeedUp != 0)
			Runner.CurSpeedUp = Mathf.Lerp(Runner.CurSpeedUp, 0, Time.deltaTime * Runner.m_JerkSlowing);

		float curSpeed = Runner.CurMoveSpeed + Runner.CurSpeedUp;

		var newVelocity = Runner.Rigidbody.velocity;
		newVelocity.x = curSpeed;
		Runner.Rigidbody.velocity = newVelocity;
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
