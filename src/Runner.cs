/*
 * Drives the player animal. It raises its speed over time, turns jump and jerk input into animator
 * flags, handles death and resurrection, and runs two visual effects: a feather trail and a
 * blinking fade. Input comes from `CrossPlatformInputManager` or from tutorial trigger flags. The
 * animator state behaviours such as `Jump` share `CurrentDetectFallingStates` with it, and the
 * same behaviours set `CurSpeedUp`. Death runs in order: `OnDead` freezes the body and stores a
 * callback, the animation then calls `OnDeadEnd`, and `Resurect` undoes all of it.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Основной класс, в котором обновляется состояние животного и все связанное с ним
/// </summary>
public class Runner : MonoBehaviour
{
    #region Public Members

    /// <summary>
    /// Forwarded from Unity's collision callbacks below, but only when something has subscribed.
    /// </summary>
    public event Action<Collision> EventCollisionEnter;
    public event Action<Collision> EventCollisionExit;

    #endregion // !Public Class Members

    public int howMach = 1;

    #region Editor

    [SerializeField]
    private float m_moveSpeed = 4;

    [SerializeField]
    public float m_JerkSlowing = 0.75f;

    /// <summary>
    /// Speed added per second outside the tutorial; with the defaults, going from 4 to the cap of
    /// 30 takes 26 / 0.08 = 325 seconds.
    /// </summary>
    [SerializeField]
    private float m_speedUp = 0.08f;

    [SerializeField]
    private float m_maximumSpeed = 30;

    [SerializeField]
    private Transform m_floorDetected;

    [SerializeField]
    private Renderer m_renderer;

    [SerializeField]
    private string m_jumpStateName = "InJump";
    [SerializeField]
    private string m_doubleJumpStateName = "InDoubleJump";
    [SerializeField]
    private string m_jerkStateName = "InJerk";
    [SerializeField]
    private string m_doubleJerkStateName = "InDoubleJerk";

    [SerializeField]
    private EffectPlayerUtil.EffectConfig m_featherEffect = new EffectPlayerUtil.EffectConfig("Feathers");
    [SerializeField]
    private EffectPlayerUtil.EffectConfig m_groundedEffect = new EffectPlayerUtil.EffectConfig("Feathers");

    /// <summary>
    /// Multiplies elapsed time before it goes into PingPong; at 1.2, the alpha climbs from 0 to 1
    /// in about 0.83 s and falls back in the same time.
    /// </summary>
    [SerializeField]
    private float m_resurectMigalkaSpeed = 1.2f;

    /// <summary>
    /// Seconds after `Resurect` before trap collisions and blinking are restored by
    /// `ReturnCollision`.
    /// </summary>
    [SerializeField]
    private float m_resurectTime = 4;

    #endregion // ! Editor
    #region Properties

    public Transform FloorDetected
    {
        get
        {
            return m_floorDetected;
        }
    }

    /// <summary>
    /// Raised on entry and lowered on exit by the jump and jerk state behaviours, so it counts how
    /// many of those states are active at once.
    /// </summary>
    public int CurrentDetectFallingStates { get; set; }

    /// <summary>
    /// Аниматор отвечающий за бег, совершаемый действия и т.д
    /// </summary>
    private Animator Animator { get; set; }

    /// <summary>
    /// Jump активен
    /// </summary>
    public bool InJump
    {
        get
        {
            return m_inJump;
        }
        set
        {
            // The setter acts only on a real change, so assigning the same value again neither
            // restarts effects nor touches constraints.
            if (m_inJump != value)
            {
                m_inJump = value;

                if (m_inJump)
                {
                    if (m_curEffectPlayer != null)
                    {
                        m_curEffectPlayer.Stop();
                    }

                    // Restores the constraints captured in `Awake`, which removes the Y freeze
                    // that `Update` adds while on the ground.
                    Rigidbody.constraints = StartConstraints;
                }
                else
                {
                    // Landing restarts the feather trail and locks height again.
                    m_curEffectPlayer = SingletonGameObject<EffectManager>.Instance.PlayEffect(m_featherEffect.m_effectName, GraphicEffects.GamePlace.Game, m_featherEffect.m_parent);
                    Rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
                }

                Animator.SetBool(m_jumpStateName, m_inJump);
            }
        }
    }

    /// <summary>
    /// DoubleJump активен
    /// </summary>
    public bool InDoubleJump
    {
        get
        {
            return m_inDoubleJump;
        }
        set
        {
            if (m_inDoubleJump != value)
            {
                m_inDoubleJump = value;
                Animator.SetBool(m_doubleJumpStateName, m_inDoubleJump);
            }
        }
    }

    public bool InJerk
    {
        get
        {
            return m_inJerk;
        }
        set
        {
            if (m_inJerk != value)
            {
                m_inJerk = value;
                Animator.SetBool(m_jerkStateName, m_inJerk);
            }
        }
    }

    public bool InDoubleJerk
    {
        get
        {
            return m_inDoubleJerk;
        }
        set
        {
            if (m_inDoubleJerk != value)
            {
                m_inDoubleJerk = value;
                Animator.SetBool(m_doubleJerkStateName, m_inDoubleJerk);
            }
        }
    }

    /// <summary>
    /// Сколько сейчас проходит нашего оптимального времени по бегу.
    /// Если не изменять скорость то будет равно 1.
    /// Если ускорять, будет больше 1 
    /// </summary>
    public float CurrentSpeedKoeficient
    {
        get
        {
            // Example: a current speed of 6 with a base speed of 4 gives 1.5.
            return m_curMoveSpeed / m_moveSpeed;
        }
    }

    /// <summary>
    /// Дрыгается ли животное по горизонтали из за земли
    /// </summary>
    public bool CanRun { get; private set; }

    public RigidbodyConstraints StartConstraints { get; set; }

    /// <summary>
    /// Разгоняемся от высоты!
    /// </summary>
    public float CurSpeedUp
    {
        get
        {
            return m_curSpeedUp;
        }
        set
        {
            m_curSpeedUp = value;
        }
    }

    /// <summary>
    /// Текущая общая скорость игрока
    /// </summary>
    public float CurMoveSpeed
    {
        get
        {
            return m_curMoveSpeed;
        }
    }

    /// <summary>
    /// Set to `m_moveSpeed` in `Awake` and then raised in `Update` up to `m_maximumSpeed`.
    /// </summary>
    private float m_curMoveSpeed = 4;

    /// <summary>
    /// Проверка для обновления,
    /// кролик уже в DoubleJump (Jerk)
    /// </summary>
    private int m_lastActionDetectFrame = -1;

    #endregion // ! Properties

    #region Unity Events

    /// <summary>
    /// CheckMigalka
    /// </summary>
    private bool m_migalkaEnabled;
    /// <summary>
    /// Created on first use; holds per-renderer colour overrides so the blink leaves the shared
    /// material unchanged.
    /// </summary>
    private MaterialPropertyBlock m_migalkaProp;

    /// <summary>
    /// Время возрождения
    /// </summary>
    private float m_startResurectTime = -1;

    private void Awake()
    {
        m_curMoveSpeed = m_moveSpeed;
        Animator = GetComponent<Animator>();
        // Running is enabled at once only in the Game and Tutorial states; otherwise it waits for
        // `SetCanRun`.
        if (SingletonGameObject<MainManager>.Instance.GameState == GameState.Game || SingletonGameObject<MainManager>.Instance.GameState == GameState.Tutorial)
        {
            SetCanRun();
        }
        // Read before `Update` first ORs in FreezePositionY, so it holds the body's own starting
        // constraints.
        StartConstraints = Rigidbody.constraints;
        // The height that `Resurect` puts the animal back to.
        m_startHeight = transform.position.y;
    }

    private void Start()
    {
       m_curEffectPlayer = SingletonGameObject<EffectManager>.Instance.PlayEffect(m_featherEffect.m_effectName, GraphicEffects.GamePlace.Game, m_featherEffect.m_parent);
    }

    private void Update()
    {
        if (MigalkaEnabled)
        {
            Color color = m_renderer.sharedMaterial.color;
            // Example: 0.5 s after resurrecting at speed 1.2, PingPong(0.6, 1) gives alpha 0.6.
            color.a = Mathf.PingPong((Time.time - m_startResurectTime) * m_resurectMigalkaSpeed, 1);
            m_migalkaProp.SetColor("_Color", color);
            m_renderer.SetPropertyBlock(m_migalkaProp);
        }
        // Applied every frame while not jumping, because ground contact alone does not keep the
        // body from drifting vertically.
        if (InJump == false)
        {
            Rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
        }
        
        if (IsDead)
        {
            return;
        }
        
        // A pending death callback means the death animation is still playing, so movement and
        // input stay paused until `OnDeadEnd` or `Resurect` clears it.
        if (m_onDeadCallback != null)
        {
            return;
        }

        if (m_inTutorial == false)
        {
            m_curMoveSpeed += m_speedUp * Time.deltaTime;
            if (m_curMoveSpeed > m_maximumSpeed)
            {
                m_curMoveSpeed = m_maximumSpeed;
            }
        }

        if (m_lastActionDetectFrame == Time.frameCount)
        {
            //action in current frame is done. exit
            return;
        }

        //NOTE: bool sqeuence is control flow; also IsJump... can contains side effects
        if (InDoubleJump == false && IsJumpPressed())
        {
            // `InJump` must be read before it is set. From the ground, the first press gives
            // InDoubleJump false and InJump true; a second press in the air gives InDoubleJump
            // true; further presses are skipped until landing. When InDoubleJump is already true,
            // IsJumpPressed is not called, so a pending tutorial press waits.
            InDoubleJump = InJump;
            InJump = true;

            return;
        }

        // A jerk is possible only in the air.
        if (InJump == false)
        {
            return;
        }

        if (InDoubleJerk == false && IsJerkPressed())
        {
            // Same pattern as the jump: the first jerk sets InJerk, a second one sets
            // InDoubleJerk.
            InDoubleJerk = InJerk;
            InJerk = true;
            return;
        }
    }

    /// <summary>
    /// Ограничить что бы происходило только 1 событие за один кадр
    /// </summary>
    /// <returns></returns>
    private bool IsJumpPressed()
    {
        // A tutorial press is used up the first time it is read. In tutorial mode, real input is
        // ignored completely.
        if (m_tutorialJumpPressed)
        {
            m_tutorialJumpPressed = false;
            return true;
        }
        if (m_inTutorial)
        {
            return false;
        }

        // GetButtonDown is true only on the frame the button goes down, so holding the button does
        // not repeat the action.
        return CrossPlatformInputManager.GetButtonDown("Jump");
    }

    private bool IsJerkPressed()
    {
        if (m_tutorialJerkPressed)
        {
            m_tutorialJerkPressed = false;
            return true;
        }
        if (m_inTutorial)
        {
            return false;
        }

        return CrossPlatformInputManager.GetButtonDown("Jerk");
    }

    #endregion // ! Unity Event
    #region Unity Callbacks

    /// <summary>
    /// Calls GetComponent on every access.
    /// </summary>
    public Rigidbody Rigidbody
    {
        get
        {
            return GetComponent<Rigidbody>();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (EventCollisionEnter != null)
        {
            EventCollisionEnter(collision);
        }
    }

    /// <summary>
    /// Called when ground is detected. The landing effect and clearing of action flags happen only
    /// after a jump; setting InJump to false last restarts the feather trail through its setter.
    /// </summary>
    public void OnGrounded()
    {
        Animator.SetBool("Grounded", true);
        
        SetCanRun();

        if (InJump)
        {
            SingletonGameObject<EffectManager>.Instance.PlayEffect(m_groundedEffect.m_effectName, GraphicEffects.GamePlace.Game, position: m_groundedEffect.m_parent.position, rotation: Quaternion.identity);

            InDoubleJump = false;
            InJump = false;
            InJerk = false;
            InDoubleJerk = false;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (EventCollisionExit != null)
        {
            EventCollisionExit(collision);
        }
    }

    #endregion // ! Unity Callbacks
    #region Methods
    /// <summary>
    /// Используется в TriggerGround для ускорения от высоты
    /// NOTE: call each frame
    /// </summary>
    public void SpeedUp(float speed)
    {
        // Writes the same field as the `CurSpeedUp` setter.
        m_curSpeedUp = speed;
    }

    /// <summary>
    /// TriggerAccelerator, TriggerGround, TriggerStairs
    /// </summary>
    public void SetCanRun()
    {
        CanRun = true;       
    }

    /// <summary>
    /// Disables every child collider and makes the body kinematic so nothing else hits or moves the
    /// animal; the callback is stored until the animation calls `OnDeadEnd`.
    /// </summary>
    public void OnDead(Action callback)
    {
        IsDead = true;
        Collider[] colliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }

        Rigidbody.isKinematic = true;

        m_onDeadCallback = callback;

        Animator.SetBool("IsDead", true);
    }

    /// <summary>
    /// NOTE: used from animation. used to listen the "
    /// callback to death manager,
    /// complete the player-showout-grap
    /// </summary>
    public void OnDeadEnd()
    {
        if (m_curEffectPlayer != null)
        {
            m_curEffectPlayer.Stop();
            m_curEffectPlayer = null;
        }
        // The callback is cleared after the call, which lets `Update` resume checking the game
        // state.
        m_onDeadCallback.SafeInvoke();
        m_onDeadCallback = null;
    }

    public void PressTutorialJump()
    {
        m_tutorialJumpPressed = true;
    }

    private bool m_tutorialJumpPressed;

    public void PressTutorialJerk()
    {
        m_tutorialJerkPressed = true;
    }
    private bool m_tutorialJerkPressed;

    #endregion // ! Methods

    private bool m_inTutorial;
    
    /// <summary>
    /// Перевести животное в обучение
    /// </summary>
    /// <param name="isTutorial"></param>
    public void SetTutorialMode(bool isTutorial)
    {
        m_inTutorial = isTutorial;
        
        // This can run before `Awake` has cached the animator, so the animator is fetched here if
        // needed.
        if (Animator == null)
        {
            Animator = GetComponent<Animator>();
        }

        Animator.SetBool("InTutorial", m_inTutorial);
    }

    private float m_startHeight;

    /// <summary>
    /// Brings the animal back at its starting height and stops traps hitting it for
    /// `m_resurectTime` seconds while it blinks. It also re-enables colliders and physics and
    /// treats the moment as a landing.
    /// </summary>
    public void Resurect()
    {
        IsDead = false;

        // Ignores collisions between the two layers for the whole physics scene, not just for this
        // object, until `ReturnCollision` turns them back on.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Chicken"), LayerMask.NameToLayer("Trap"));
        m_startResurectTime = Time.time;
        MigalkaEnabled = true;
        // Called by name, so renaming `ReturnCollision` breaks the call silently.
        Invoke("ReturnCollision", m_resurectTime);

        Vector3 pos = transform.position;
        pos.y = m_startHeight;

        transform.position = pos;

        // Clearing the callback here also covers a death whose `OnDeadEnd` never ran, so `Update`
        // starts running again.
        m_onDeadCallback = null;

        Animator.SetTrigger("Resurect");
        Animator.SetBool("IsDead", false);
        Collider[] colliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = true;
        }

        Rigidbody.isKinematic = false;
        // Sets Grounded and CanRun; if the animal died mid-jump, it also clears all jump and jerk
        // flags.
        OnGrounded();
        // A landing restarts the feather trail only after a jump; a death on the ground stopped it too.
        if (m_curEffectPlayer == null)
        {
            m_curEffectPlayer = SingletonGameObject<EffectManager>.Instance.PlayEffect(m_featherEffect.m_effectName, GraphicEffects.GamePlace.Game, m_featherEffect.m_parent);
        }
    }

    /// <summary>
    /// Invoke
    /// </summary>
    private void ReturnCollision()
    {
        // Ends the blink and re-enables Chicken–Trap collisions.
        MigalkaEnabled = false;
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Chicken"), LayerMask.NameToLayer("Trap"),false);
    }

    private bool IsDead { get; set; }

    public void SetTexture(Texture texture)
    {
        m_renderer.material.mainTexture = texture;
    }

    private bool MigalkaEnabled
    {
        get
        {
            return m_migalkaEnabled;
        }
        set
        {
            // No change means no work, so the property block is not reset on every assignment.
            if (m_migalkaEnabled == value)
            {
                return;
            }

            m_migalkaEnabled = value;
            if (m_migalkaEnabled)
            {
                if (m_migalkaProp == null)
                {
                    m_migalkaProp = new MaterialPropertyBlock();
                }
                Color color = m_renderer.sharedMaterial.color;
                // The blink starts fully transparent, and `Update` then fades it in and out.
                color.a = 0;
                m_migalkaProp.SetColor("_Color", color);
                m_renderer.SetPropertyBlock(m_migalkaProp);
            }
            else
            {
                // An empty block applied to the renderer returns it to its material's own colour.
                m_migalkaProp.Clear();
                m_renderer.SetPropertyBlock(m_migalkaProp);
            }
        }
    }
    private bool m_inDoubleJump;
    private bool m_inJump;
    private bool m_inJerk;
    private bool m_inDoubleJerk;

    private float m_curSpeedUp;
    /// <summary>
    /// The running feather trail. Starting a jump stops it without clearing the field; only
    /// `OnDeadEnd` sets it to null, and `Resurect` checks for that.
    /// </summary>
    private EffectPlayer m_curEffectPlayer;
    /// <summary>
    /// Not null from `OnDead` until `OnDeadEnd` or `Resurect`; `Update` stays paused the whole time
    /// it is set.
    /// </summary>
    private Action m_onDeadCallback;
}
