/*
 * Moves the runner vertically along an animation curve, measured from the height at state entry.
 * Time is scaled by the runner's speed factor. Y position physics is frozen during the state and
 * the start constraints are restored on exit. Subclasses can override ApplyHeight to change the
 * written height and NeedEvaluate to stop evaluation.
 */
using UnityEngine;

public class HeightCurve : RunnerBaseState
{
	[SerializeField] private AnimationCurve m_heightCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	
	private Keyframe[] m_heightCurveKeys;
	private float m_startHeight;
	private float m_startTime;
	
	protected bool IsFinished { get; private set; }
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter (animator, stateInfo, layerIndex);
		m_startTime = Time.time;
		m_startHeight = Runner.transform.position.y;
		// Freezes Y so the rigidbody does not move vertically while the curve writes the position.
		Runner.Rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		IsFinished = false;
	}
	
	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateUpdate (animator, stateInfo, layerIndex);
			
		if (!NeedEvaluate)
			return;

		animator.speed = Runner.CurrentSpeedKoeficient;
		float time = GetCurEvalTime();
		// Keys are read once per instance and then reused; only the last key's time is needed.
		if(null == m_heightCurveKeys)
			m_heightCurveKeys = m_heightCurve.keys;
		// Finished once the scaled time passes the last key; e.g. the default curve ends at time
		// 1.
		IsFinished = time > m_heightCurveKeys[m_heightCurve.length - 1].time;
		var heightModification = m_heightCurve.Evaluate(time);
		// Example: default curve, speed factor 2 and 0.25 s elapsed give eval time 0.5, so the
		// runner sits 0.5 above its start height.
		var newH = m_startHeight + heightModification;
			
		ApplyHeight(newH);
	}

	protected float GetCurEvalTime()
	{
		// Elapsed time is multiplied by the current factor, so a change in the factor rescales the
		// whole elapsed span.
		return (Time.time - m_startTime) * Runner.CurrentSpeedKoeficient;
	}
	
	protected virtual void ApplyHeight(float newH)
	{
		var transPos = Runner.transform.position;
		transPos.Set(transPos.x, newH, transPos.z);
		Runner.transform.position = transPos;
	}
	
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Runner.Rigidbody.constraints = Runner.StartConstraints;
		base.OnStateExit (animator, stateInfo, layerIndex);
	}

	public virtual bool NeedEvaluate 
	{
		get { return true; }
	}
}
