/*
 * Camera follower that tracks the target along x only. It keeps the height and z it had at Awake
 * and never goes left of its starting x. Awake records these limits, and FixedUpdate snaps to the
 * target each physics step while Target is set. Reset restores the starting pose and clears the
 * target. Separate methods compute an eased position or a per-step x delta for smoother tracking.
 */
using System;
using UnityEngine;

/// <summary>
/// Наблюдение игрока в режиме бегунка
/// </summary>
public class RunnerLoockCam : MonoBehaviour
{
    /// <summary> Скорость перемещения камеры </summary>
    [SerializeField]
    protected float m_moveSpeed = 5f;
    /// <summary> Скорость согласования со скоростью цели </summary>
    [SerializeField]
    protected float m_smoothDelta = 1f;
    /// <summary> исходная высота </summary>
    private float m_startHeight;
    /// <summary> минимальная координата по х </summary>
    private float m_minX;
    /// <summary> исходная дистанция по z, постоянна </summary>
    private float m_targetZDistance;
    /// <summary> целевое смещение </summary>
    private float m_targetDelta;
    /// <summary> текущее смещение </summary>
    private float m_curDelta;

    /// <summary>
    /// Starting pose recorded in Awake and restored by Reset.
    /// </summary>
    private Vector3 m_startPos = Vector3.zero;

    private void Awake()
    {
        // The camera's scene placement at Awake sets every limit: its x becomes the left bound,
        // and its y and z stay fixed.
        m_startPos = transform.position;
        m_startHeight = transform.position.y;
        m_minX = transform.position.x;
        m_targetZDistance = transform.position.z;
    }

    /// <summary>
    /// Clearing Target halts movement until a new one is assigned. Zeroed deltas make the next
    /// smoothing step take the target delta directly.
    /// </summary>
    public void Reset()
    {
        this.transform.position = m_startPos;
        m_curDelta = 0;
        m_targetDelta = 0;
        Target = null;
    }

    private void FixedUpdate()
    {
        UpdateMove();
    }

    private void Update()
    {
    }

    private void LateUpdate()
    {

    }

    private void UpdateMove()
    {
        // With no target, the camera stays where it is.
        if (Target == null)
        { return; }

        // чтобы цель всегда была в центре
        UpdatePosHard();
    }

    private void UpdatePos()
    {
        Vector3 curPos = transform.position;
        curPos.x += m_curDelta;
        transform.position = curPos;
        Debug.Log(Time.frameCount + ". " + transform.position.ToString("0.0000") + "; " + m_curDelta);
    }

    // Order Execution
    // UpdateTargetDelta -> UpdateTargetDeltaSmooth -> UpdatePos
    private void UpdateTargetDeltaSmooth()
    {
        // A zero current delta takes the target delta at once; otherwise it eases by
        // deltaTime*m_smoothDelta. For example, current 0.2, target 0.6 and factor 0.5 give 0.4.
        if (m_curDelta == 0)
        { m_curDelta = m_targetDelta; }
        else
        { m_curDelta = Mathf.Lerp(m_curDelta, m_targetDelta, Time.deltaTime * m_smoothDelta); }

        // Negative deltas are cut to 0, so UpdatePos never shifts the camera left.
        m_curDelta = System.Math.Max(0, m_curDelta);
    }

    private void UpdateTargetDelta()
    {
        Vector3 newPos = Target.position;
        if (newPos.x < m_minX)
        { newPos.x = m_minX; }

        newPos.y = m_startHeight;
        newPos.z = m_targetZDistance;

        // Vector3.Lerp clamps the factor to 1. For example, camera x 0, target x 10 and factor 0.1
        // give a delta of 1.
        newPos = Vector3.Lerp(transform.position, newPos, Time.deltaTime * m_moveSpeed);

        m_targetDelta = newPos.x - transform.position.x;
    }

    private void UpdatePosHard()
    {
        // Copies the target's x, clamped to the left bound. For example, start x 2 and target x -1
        // leave the camera at x 2.
        Vector3 newPos = Target.position;
        if (newPos.x < m_minX)
        { newPos.x = m_minX; }
        newPos.y = m_startHeight;
        newPos.z = m_targetZDistance;
        transform.position = newPos;
    }

    private void UpdatePosLerp()
    {
        Vector3 newPos = Target.position;
        if (newPos.x < m_minX)
        { newPos.x = m_minX; }
        newPos.y = m_startHeight;
        newPos.z = m_targetZDistance;
        // Like UpdatePosHard, but it moves only the deltaTime*m_moveSpeed fraction of the way each
        // call.
        newPos = Vector3.Lerp(transform.position, newPos, Time.deltaTime * m_moveSpeed);
        transform.position = newPos;
    }

    /// <summary>
    /// Assigned from outside; null stops all tracking.
    /// </summary>
    public Transform Target
    {
        set;
        get;
    }
}
