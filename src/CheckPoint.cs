/*
 * Module variant that sets the animator's Triggered flag when something enters the glass trigger.
 * DeInit clears the flag and unsubscribes before the base DeInit, so a pooled instance comes back
 * untriggered.
 */
using UnityEngine;

public class CheckPoint : Module
{
    [SerializeField]
    private Animator m_animator;
    [SerializeField]
    private TriggerDetecter m_runnerTagForGlass;

    public override void Init(LevelGenerator levelGenerator, TrapsGroup traps)
    {
        base.Init(levelGenerator, traps);

        if (m_runnerTagForGlass)
        {
            m_runnerTagForGlass.EventTriggerEnter += OnRunnerEnter;
        }
    }

    public override void DeInit(LevelGenerator levelGenerator)
    {
        if (m_runnerTagForGlass)
        {
            m_animator.SetBool("Triggered", false);
            m_runnerTagForGlass.EventTriggerEnter -= OnRunnerEnter;
        }

        base.DeInit(levelGenerator);
    }

    private void OnRunnerEnter(Collider collider)
    {
        m_animator.SetBool("Triggered", true);
    }

    /// <summary>
    /// Takes the animator from this object when none is assigned.
    /// </summary>
    protected override void OnValidate()
    {
        base.OnValidate();

        if (m_animator == null)
        {
            m_animator = GetComponent<Animator>();
        }
    }
}
