/*
 * Base for state behaviours placed on the animal's animator states. On the first state entry it
 * finds the Runner on the animated object and keeps it. Subclasses must call base.OnStateEnter
 * before they use `Runner`. Update and exit only pass through to the base.
 */
using UnityEngine;

//скрипт должен висеть на состояниях в кролике, он определяет все действия существ в тоннеле.
public class RunnerBaseState : StateMachineBehaviour 
{
    protected Runner Runner { get; private set; }

    private void Init(Animator animator)
    {
        Runner = animator.gameObject.GetComponent<Runner>();
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        // The lookup happens once per behaviour instance and is reused after that.
        if (Runner == null)
        {
            Init(animator);
        }
    }

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);
    }

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
    }
}
