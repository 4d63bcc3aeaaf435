/*
 * Drives one destructible level block through a small state machine. Init sets type-based hit
 * points and physics materials. NetSettings reads joints and BlockSetter flags and marks jointed
 * partners as holders. AfterInit then either starts a drop-in animation or goes straight to play.
 * A holder's flag counts only if its owner's NetSettings runs before the holder's AfterInit.
 * Update advances the current state, and collisions, triggers and ball notifications move the
 * block into brief kinematic freezes, a delayed death, or Dissolve, which reports to the managers,
 * spawns effects and destroys the object.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    /// <summary>
    /// Relative collision speed that OnCollisionEnter needs before it reacts to a non-ball hit; a
    /// 0.5 bump from a neighbour is ignored.
    /// </summary>
    private const float BLOCK_MINIMUM_DAMAGE_TO_BREAK = 0.85f;

    /// <summary>
    /// Units the drop-in animation lowers the block each frame; SetState also reuses it as the 0.2
    /// s length of the glass freeze.
    /// </summary>
    public const float BLOCK_BEGIN_ANIM_FALLING_SPEED = 0.2f;
    /// <summary>
    /// Seconds after SetState(STATE_PLAY) during which OnCollisionEnter still ignores hits, tracked
    /// through m_BeginAnimationDelay.
    /// </summary>
    private const float BLOCK_SCENE_BEGIN_INACTIVE_TIME = 0.5f;
    /// <summary>
    /// Delay between a wood block striking metal or ground and its Dissolve in the death-timer
    /// state.
    /// </summary>
    private const float BLOCK_FLOOR_COLISION_DEATH_TIME = 0.25f;
    /// <summary>
    /// Starts as the enum's first member, STATE_BEGIN_ANIM, until InitImplosion or SetState assigns
    /// it.
    /// </summary>
    private Block.BlockState m_State;
    private int m_Id;
    /// <summary>
    /// Set by CheckForPipe when a direct child has one of the pipe names; it makes ball shots
    /// freeze the block and exempts it from KillIfBuzzDistanceLessThan.
    /// </summary>
    private bool m_IsIamPipe;
    /// <summary>
    /// Counter handed out by IncElementsInPipeTree and reset to 0 by CheckForPipe.
    /// </summary>
    private int m_ElementsInPipeTree;
    /// <summary>
    /// While false and not focused, UpdateBlockMain moves the block and all its children back to
    /// the PHX_Active layer and sets this true again.
    /// </summary>
    private bool m_PhxActiveLayer = true;
    /// <summary>
    /// Read and cleared on every play frame, so focus lasts only while it is set again before the
    /// next UpdateBlockMain.
    /// </summary>
    private bool m_Focused;
    /// <summary>
    /// Ramps between 0 and 1 at 8 per second, so a full fade in or out takes 0.125 s.
    /// </summary>
    private float m_FocusedStrength;
    /// <summary>
    /// Can change after Init: TurnToGlass rewrites it to BLOCK_GLASS.
    /// </summary>
    public BlockType m_MyType { get; private set; }
    /// <summary>
    /// Init leaves float.MaxValue except for biscuit (3) and glass and bonus blocks (1);
    /// TurnToGlass sets 1.
    /// </summary>
    private float m_HitPoints;
    /// <summary>
    /// -1 means no death scheduled, a positive time means a wood death is pending, and Dissolve
    /// sets 0. OnCollisionEnter ignores the block whenever the value is 0 or more.
    /// </summary>
    private float m_DeathTimer;
    /// <summary>
    /// Time at which a short kinematic freeze ends, written by SetState.
    /// </summary>
    private float m_ShortKinematicEndTime;
    /// <summary>
    /// World centre flattened to y = 0, so the out-of-scene test measures horizontal distance only.
    /// </summary>
    private Vector3 m_WorldCenterPosition;
    /// <summary>
    /// Scratch vector; during play it holds the block's own position flattened to y = 0.
    /// </summary>
    private Vector3 m_TemporaryVector;
    /// <summary>
    /// True when another block's joint connects to this one; such blocks skip the drop-in and are
    /// held kinematic unless they also own a joint.
    /// </summary>
    private bool m_JointHolder;
    /// <summary>
    /// True when this block carries a hinge or fixed joint.
    /// </summary>
    private bool m_JointOwner;
    /// <summary>
    /// True when the hinge runs a motor; SetState(STATE_PLAY) then re-toggles the object even if it
    /// is jointed.
    /// </summary>
    private bool m_JointMotor;    
    /// <summary>
    /// Decides in AfterInit whether the block plays the drop-in animation.
    /// </summary>
    private bool m_DoImplosion;
    /// <summary>
    /// Start point of the drop-in, the final position with y scaled by 4.
    /// </summary>
    private Vector3 m_BeginPosition;
    private Vector3 m_FinalPosition;
    private Quaternion m_FinalRotation;
    /// <summary>
    /// Init sets float.MaxValue. SetState(STATE_PLAY) stamps the current time, and UpdateBlockPlay
    /// clears it to -1 once 0.5 s have passed. Any value of 0 or more makes OnCollisionEnter ignore
    /// hits.
    /// </summary>
    private float m_BeginAnimationDelay;
    private const float BLOCK_METAL_BLINK_SPEED_MULL = 6.0f;
    /// <summary>
    /// Comes from BlockSetter; while true, SetJointHolder no longer marks this block.
    /// </summary>
    private bool m_DoBeginAnimAsNormalWood;
    /// <summary>
    /// Comes from BlockSetter; lets SetState(STATE_PLAY) release even a static metal block and
    /// re-toggle it.
    /// </summary>
    private bool m_ActivateAfterBeginAnim;
    /// <summary>
    /// Horizontal radius around the world centre; a playing block farther out than this dissolves.
    /// </summary>
    private const float BLOCK_FARAWAY_DISTANCE = 9.0f;
    private float m_LastBiscuitHpCollisionTime;
    /// <summary>
    /// Time TurnToGlass last ran, or 0 if it never did; OnTriggerEnter uses it to spot a second ice
    /// hit.
    /// </summary>
    private float m_OnceIsFreezed = 0;
    private static float max_before;
    
    /// <summary>
    /// Update acts on BEGIN_ANIM, PLAY, the two short kinematic states and DEATH_TIMER; it does
    /// nothing in WAIT_TO_TURN_TO_GAME or END. END is final, because SetState and Dissolve both
    /// refuse to act once it is reached.
    /// </summary>
    public enum BlockState
    {
        STATE_BEGIN_ANIM,
        STATE_WAIT_TO_TURN_TO_GAME,
        STATE_PLAY,
        STATE_SHORT_KINEMATIC,
        STATE_SHORT_KINEMATIC_GLASS,
        STATE_DEATH_TIMER,
        STATE_END
    }

    public enum BlockType
    {
        BLOCK_METAL,
        BLOCK_WOOD,
        BLOCK_WOOD_LIGHT,
        BLOCK_WOOD_HEAVY,
        BLOCK_METAL_DYNAMIC,
        BLOCK_GLASS,
        BLOCK_BISCUIT,
        BLOCK_BONUS_BUZZ,
        BLOCK_BONUS_LASER,
    }

    private void Start()
    {

    }
    /// <summary>
    /// First of the set-up calls: it fixes type, id and defaults, which NetSettings and AfterInit
    /// then refine.
    /// </summary>
    public void Init(BlockType _blockType, int _id)
    {
        m_MyType = _blockType;
        m_Id = _id;
        // -1 marks "no death scheduled"; OnCollisionEnter only reacts while this stays negative.
        m_DeathTimer = -1;
        // Keeps collisions ignored until SetState(STATE_PLAY) starts the 0.5 s grace period.
        m_BeginAnimationDelay = float.MaxValue;
        m_HitPoints = float.MaxValue;

        gameObject.rigidbody.useGravity = true;

        // Level-wide default for the drop-in animation; metal and joint blocks switch it off below
        // or in NetSettings.
        m_DoImplosion = InfoManager.GetInstance().WouldLevelImplode();

        switch (_blockType)
        {
            case BlockType.BLOCK_BISCUIT:
                {
                    // Biscuit and glass get a different physics material, and biscuit also gets
                    // its own render material.
                    m_HitPoints = 3.0f;
                    gameObject.collider.material = (PhysicMaterial)Resources.Load("Physics_Materials/BisCuit");
                    gameObject.renderer.material = (Material)Resources.Load("Prefabs/Dynamic_Assets/Materials/cubes_biscuit_A");
                } break;

            case BlockType.BLOCK_GLASS:
                {
                    m_HitPoints = 1.0f;
                    gameObject.collider.material = (PhysicMaterial)Resources.Load("Physics_Materials/Glass");
                } break;

            case BlockType.BLOCK_BONUS_BUZZ:
            case BlockType.BLOCK_BONUS_LASER:
                {
                    m_HitPoints = 1.0f;
                    gameObject.collider.material = (PhysicMaterial)Resources.Load("Physics_Materials/Wood");
                } break;

            case BlockType.BLOCK_WOOD:
                {
                    gameObject.collider.material = (PhysicMaterial)Resources.Load("Physics_Materials/Wood");
                } break;
            case BlockType.BLOCK_WOOD_LIGHT:
                {
                    gameObject.collider.material = (PhysicMaterial)Resources.Load("Physics_Materials/Wood_Light");
                  
                } break;

            case BlockType.BLOCK_WOOD_HEAVY:
                {
                    gameObject.collider.material = (PhysicMaterial)Resources.Load("Physics_Materials/Wood_Heavy");
                } break;

            // Static metal stays kinematic and never drops in; SetState(STATE_PLAY) releases it
            // only for joint owners or with the activate flag.
            case BlockType.BLOCK_METAL:
                {
                    m_DoImplosion = false;
                    rigidbody.isKinematic = true;
                    gameObject.collider.material = (PhysicMaterial)Resources.Load("Physics_Materials/Metal");
                } break;

            // Dynamic metal also starts kinematic but keeps the physics material set on the
            // object.
            case BlockType.BLOCK_METAL_DYNAMIC:
                {
                    m_DoImplosion = false;
                    rigidbody.isKinematic = true;
                } break;

            default:
                {
                    m_DoImplosion = false;
                } break;
        }

        // Must run before any Pipe child asks for IncElementsInPipeTree, because it resets the
        // counter.
        CheckForPipe();

        // Both vectors are flattened to y = 0; the temporary one is overwritten with the block's
        // own position on every play frame.
        m_WorldCenterPosition = BuzzManager.GetInstance().m_WorldCenter.transform.position;
        m_WorldCenterPosition.y = 0.0f;
        m_TemporaryVector = BuzzManager.GetInstance().transform.position;
        m_TemporaryVector.y = 0.0f;

        CheckForJesi();
    }

    /// <summary>
    /// Freezes a wood, biscuit or bonus block into glass; glass and metal blocks are left alone.
    /// </summary>
    private void TurnToGlass()
    {
        if (m_MyType == BlockType.BLOCK_GLASS || m_MyType == BlockType.BLOCK_METAL || m_MyType == BlockType.BLOCK_METAL_DYNAMIC)
        {
            return;
        }

        // Remembered so a later ice hit on the now-glass block can be recognised as a second
        // freeze.
        m_OnceIsFreezed = Time.time;
        InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.GLASS_REPAIRER, 1, false);
        m_MyType = BlockType.BLOCK_GLASS;
        m_HitPoints = 1.0f;
        // Every material slot gets the glass material; only the rendering changes, and the
        // collider keeps its physics material. The edited array is written back at the end so the
        // renderer uses it.
        Material[] tm = gameObject.renderer.materials;
        for (var i = 0; i < tm.Length; ++i)
        {
            tm[i] = (Material)Resources.Load("Prefabs/Dynamic_Assets/Materials/Glass2");
        }
        gameObject.renderer.materials = tm;
    }

    /// <summary>
    /// Second set-up call. It derives the joint flags, marks each block on the other end of a joint
    /// as holder, then lets BlockSetter flags override the drop-in and joint choices.
    /// </summary>
    public void NetSettings()
    {
        HingeJoint hingeJoint = GetComponent<HingeJoint>();
        FixedJoint fixedJoint = GetComponent<FixedJoint>();

        if (fixedJoint != null || hingeJoint != null)
        {
            // A block with either joint type owns it; owners never drop in, so m_DoImplosion is
            // cleared below.
            m_JointOwner = true;
        }

        if (hingeJoint && hingeJoint.useMotor == true)
        {
            m_JointMotor = true;
        }

        if (m_JointOwner == true)
        {
            // A joint anchored to the world has no connectedBody, and no block holds it.
            if (hingeJoint != null && hingeJoint.connectedBody != null && hingeJoint.connectedBody.GetComponent<Block>() != null)
            {
                hingeJoint.connectedBody.GetComponent<Block>().SetJointHolder();
            }

            if (fixedJoint != null && fixedJoint.connectedBody != null && fixedJoint.connectedBody.GetComponent<Block>() != null)
            {
                fixedJoint.connectedBody.GetComponent<Block>().SetJointHolder();
            }

            m_DoImplosion = false;
        }

        // NoBeginAnimation wins over DoBeginAnimation because of the else-if. DoBeginAnimation
        // re-enables the drop-in and clears this block's own joint flags, but not the holder flags
        // already given to partners.
        if (gameObject.GetComponent<BlockSetter>() != null)
        {
            if (gameObject.GetComponent<BlockSetter>().m_NoBeginAnimation == true)
            {
                m_DoImplosion = false;
            }
            else if (gameObject.GetComponent<BlockSetter>().m_DoBeginAnimation == true)
            {
                m_DoImplosion = InfoManager.GetInstance().WouldLevelImplode();
                m_JointOwner = false;
                m_JointHolder = false;
            }

            // Keeps the body kinematic while the drop-in runs, whatever the type set earlier.
            if (gameObject.GetComponent<BlockSetter>().m_IsKinematicWhileBeginAnim == true)
            {
                rigidbody.isKinematic = true;
            }

            // Behaves like DoBeginAnimation and also sets m_DoBeginAnimAsNormalWood, so later
            // SetJointHolder calls cannot mark this block as holder.
            if (gameObject.GetComponent<BlockSetter>().m_BeginAnimAsNormalWood == true)
            {
                m_DoBeginAnimAsNormalWood = true;
                m_DoImplosion = InfoManager.GetInstance().WouldLevelImplode();
                m_JointOwner = false;
                m_JointHolder = false;
            }
            if (gameObject.GetComponent<BlockSetter>().m_ActivateAfterBeginAnim == true)
            {
                m_ActivateAfterBeginAnim = true;
            }
        }
    }

    /// <summary>
    /// Third set-up call: it reads the joint flags settled by NetSettings on this and partner
    /// blocks.
    /// </summary>
    public void AfterInit()
    {
        // Holders skip the drop-in so they stay where their joint partner expects them.
        InitImplosion(m_DoImplosion && (m_JointHolder == false));

		// A block held by another's joint but owning none stays kinematic; e.g. the end a hinge
		// hangs from.
		if (m_JointHolder == true && m_JointOwner == false)
		{
            rigidbody.isKinematic = true;
		}

        // Each non-trigger collider child without its own rigidbody or Block gets a Focus
        // component.
        for (int t = 0; t < gameObject.transform.childCount; ++t)
        {
            if (gameObject.transform.GetChild(t).collider != null
                && gameObject.transform.GetChild(t).rigidbody == null
                && gameObject.transform.GetChild(t).GetComponent<Block>() == null
                 && gameObject.transform.GetChild(t).collider.isTrigger == false
                )
            {
                gameObject.transform.GetChild(t).gameObject.AddComponent<Focus>();
            }
        }        
    }

    /// <summary>
    /// With doIt, the body turns kinematic, the final pose is saved and the block is lifted to four
    /// times its height. Without it, the state goes straight to play without SetState.
    /// </summary>
    private void InitImplosion(bool doIt)
    {
        if (doIt == true)
        {
            gameObject.rigidbody.isKinematic = true;
            // Paired with RemoveFromBeginAnimation in Update once the block lands, so BlockManager
            // can track unfinished drop-ins.
            BlockManager.GetInstance().RegistToBeginAnimBlock();
            m_State = BlockState.STATE_BEGIN_ANIM;
            m_FinalPosition = gameObject.transform.position;
            m_FinalRotation = gameObject.transform.rotation;
            m_BeginPosition = m_FinalPosition;
            // Example: final y 1.5 starts at 6.0 and lands on the 23rd frame at 0.2 per frame.
            // With y at 0 or below, the start is not above the final point, so the first frame
            // snaps it into place.
            m_BeginPosition.y = m_FinalPosition.y * 4.0f;
            gameObject.transform.position = m_BeginPosition;
        }
        else
        {
			m_State = BlockState.STATE_PLAY;
        }
    }

    /// <summary>
    /// Called by a joint owner's NetSettings on the block at the other end of its joint.
    /// </summary>
    public void SetJointHolder()
    {
        if (m_DoBeginAnimAsNormalWood == false)
        {
            m_JointHolder = true;
        }
    }

    void Update()
    {
        switch (m_State)
        {
            case BlockState.STATE_BEGIN_ANIM:
                {
                    Vector3 tPos = gameObject.transform.position;
                    // The step is per frame, not scaled by Time.deltaTime, so the drop-in takes a
                    // fixed number of frames.
                    tPos.y -= BLOCK_BEGIN_ANIM_FALLING_SPEED;
                    if (tPos.y <= m_FinalPosition.y)
                    {
                        tPos = m_FinalPosition;
                        gameObject.transform.rotation = m_FinalRotation;
                        m_State = BlockState.STATE_WAIT_TO_TURN_TO_GAME;
                        BlockManager.GetInstance().RemoveFromBeginAnimation();                        
                    }
                    gameObject.transform.position = tPos;

                } break;
            case BlockState.STATE_PLAY:
                {
                    UpdateBlockPlay();
                } break;
            // After the 0.2 s glass freeze, the block is released and broken.
            case BlockState.STATE_SHORT_KINEMATIC_GLASS:
                {
                    if (Time.time > m_ShortKinematicEndTime)
                    {
                        gameObject.rigidbody.isKinematic = false;
                        // Switching the object off and on fires its disable and enable callbacks
                        // after the body leaves kinematic mode.
                        gameObject.active = false;
                        gameObject.active = true;
                        m_State = BlockState.STATE_PLAY;
                        // Dissolve sets STATE_END, so the STATE_PLAY written just above lasts only
                        // until this call.
                        Dissolve(BuzzManager.Weapon.ALRIZO_BALL);
                        SfxManager.GetInstance().Play(SfxManager.Sounds.TS_GlassFall_1a, 1.0f, 0.8f);
                    }
                } break;
            case BlockState.STATE_SHORT_KINEMATIC:
                {
                    if (Time.time > m_ShortKinematicEndTime)
                    {
                        gameObject.rigidbody.isKinematic = false;
                        gameObject.active = false;
                        gameObject.active = true;
                        m_State = BlockState.STATE_PLAY;
                    }
                } break;
            case BlockState.STATE_DEATH_TIMER:
                {
                    // Dissolve writes 0 here, so the positive check stops a second trigger after a
                    // death has already run.
                    if (m_DeathTimer > 0 && m_DeathTimer + BLOCK_FLOOR_COLISION_DEATH_TIME < Time.time)
                    {
                        Dissolve(BuzzManager.Weapon.ALRIZO_BALL);
                    }
                } break;
            case BlockState.STATE_END:
                break;
        }
    }

    /// <summary>
    /// Runs every frame in STATE_PLAY: it ends the collision grace period, reports awake bodies and
    /// updates per type.
    /// </summary>
    private void UpdateBlockPlay()
    {
        if (m_BeginAnimationDelay >= 0 && Time.time - m_BeginAnimationDelay > BLOCK_SCENE_BEGIN_INACTIVE_TIME)
        {
            m_BeginAnimationDelay = -1;
        }
        // Each awake body is reported to BlockManager on every frame.
        if (!rigidbody.IsSleeping())
        {
            BlockManager.GetInstance().AnotherNotSleeper();
        }

        switch (m_MyType)
        {
            case BlockType.BLOCK_BONUS_BUZZ:
            case BlockType.BLOCK_BONUS_LASER:
                {
                    // Scrolls the texture diagonally; at Time.time 4 the offset is (2, 2).
                    gameObject.renderer.material.mainTextureOffset = Vector2.one * Time.time * 0.5f;
                    UpdateBlockMain();
                } break;
            // Static metal skips focus handling and the out-of-scene check entirely.
            case BlockType.BLOCK_METAL:
                break;
            default:
                UpdateBlockMain();
                break;
        }
    }

    /// <summary>
    /// Fades the focus strength, restores the active physics layer when focus is lost, and
    /// dissolves blocks that drift too far.
    /// </summary>
    private void UpdateBlockMain()
    {
        if (m_Focused)
        {
            m_FocusedStrength += 8f * Time.deltaTime;
            if (m_FocusedStrength > 1.0f)
            {
                m_FocusedStrength = 1.0f;
            }
        }
        else
        {
            if (m_FocusedStrength > 0.0f)
            {
                m_FocusedStrength -= 8f * Time.deltaTime;
                if (m_FocusedStrength < 0.0f)
                {
                    m_FocusedStrength = 0.0f;
                }
            }
        }

        if (!m_Focused && !m_PhxActiveLayer)
        {
            // Every child is moved as well, since GetComponentsInChildren includes the block
            // itself and all descendants.
            gameObject.layer = LayerMask.NameToLayer("PHX_Active");

            foreach (Transform child in GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = LayerMask.NameToLayer("PHX_Active");
            }

            m_PhxActiveLayer = true;
        }
        m_Focused = false;

        m_TemporaryVector = transform.position;
        m_TemporaryVector.y = 0.0f;
        // Example: centre at the origin and block at (7, 3, 6) gives sqrt(49 + 36) ≈ 9.22 > 9, so
        // it dissolves; height plays no part.
        if (IsOutOfTheScene())
        {
            Debug.Log(" B[" + m_Id + "].type = " + m_MyType + "; name = " + transform.name + " is out of the scene! Pos = " + transform.position +
                "; word center = " + m_WorldCenterPosition + "; dt = " + (m_TemporaryVector - m_WorldCenterPosition).magnitude + " / " + BLOCK_FARAWAY_DISTANCE + "; at:" + Time.time);
            Dissolve(BuzzManager.Weapon.ALRIZO_BALL);
        }
    }

    private bool IsOutOfTheScene()
    {        
        return (m_TemporaryVector - m_WorldCenterPosition).magnitude > BLOCK_FARAWAY_DISTANCE;
    }

    /// <summary>
    /// Filters collisions, then reacts by type: metal shows effects, glass breaks, and wood
    /// schedules a death or plays a sound.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        string tag = col.collider.tag;
        // Ignored while freezing as glass, outside play or the plain freeze, once a death is
        // pending or done, during the grace period, or when hit by an alien.
        if (m_State == BlockState.STATE_SHORT_KINEMATIC_GLASS
            || !(m_State == BlockState.STATE_PLAY || m_State == BlockState.STATE_SHORT_KINEMATIC) 
            || m_DeathTimer >= 0 || m_BeginAnimationDelay >= 0
            || tag == "AlienTag") return;
        // Slow contacts are ignored unless a ball caused them.
        if (!(col.relativeVelocity.magnitude >= BLOCK_MINIMUM_DAMAGE_TO_BREAK 
            || tag == "BallTag")) return;
        if (tag == "BallTag")
        {
            // The Ball sits on the parent of the ball's collider. Ice balls do nothing here; their
            // effect comes through OnTriggerEnter.
            Ball tBall = col.collider.transform.parent.GetComponent<Ball>();
            if (tBall != null)
            {
                if (tBall.m_BallType == InfoManager.BallType.TYPE_IceBall)
                {
                    return;
                }
            }
        }
        switch (m_MyType)
        {
            case BlockType.BLOCK_METAL_DYNAMIC:
                {
                    // Only when this block's collider is tagged Block_Accelerated does a ball push
                    // it, along the contact's relative velocity.
                    if (tag == "BallTag"
                        && this.collider.tag == "Block_Accelerated"
                        )
                    {
                        rigidbody.AddForce(col.relativeVelocity.normalized * 100, ForceMode.Acceleration);
                    }

                } break;
            case BlockType.BLOCK_METAL:
                {
                    if (tag == "BallTag")
                    {
                        BeginMetalHitAnim();
                        Instantiate(
                            (GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_MetalHit", typeof(GameObject)),
                            col.gameObject.transform.position,
                            Quaternion.identity
                            );
                    }
                } break;
			case BlockType.BLOCK_GLASS:
                {
                    // Glass survives a Puffer or Impact ball in action phase 0; any other
                    // qualifying hit shatters it.
                    if (col.gameObject.GetComponent<Ball>() != null
                        && ((col.gameObject.GetComponent<Ball>().m_BallType == InfoManager.BallType.TYPE_PufferBall
                            && col.gameObject.GetComponent<Ball>().m_ActionPhase == 0)
                        || (col.gameObject.GetComponent<Ball>().m_BallType == InfoManager.BallType.TYPE_ImpactBall
                            && col.gameObject.GetComponent<Ball>().m_ActionPhase == 0))
                        )
                    {

                    }
                    else
                    {
                        Dissolve(BuzzManager.Weapon.ALRIZO_BALL);
                        SfxManager.GetInstance().Play(SfxManager.Sounds.TS_GlassFall_1a, 1.0f, 0.8f);
                    }
                } break;
            case BlockType.BLOCK_BISCUIT:
                {
                } break;
            case BlockType.BLOCK_WOOD:
            case BlockType.BLOCK_WOOD_LIGHT:
            case BlockType.BLOCK_WOOD_HEAVY:
                {
                    // Metal or ground schedules death 0.25 s later, with one of three consecutive
                    // sounds; Random.Range excludes its upper bound, giving 0 to 2.
                    if (tag == "Block_Metal" || tag == "GroundTag")
                    {
                        int id = UnityEngine.Random.Range(0, 3);
                        SfxManager.GetInstance().Play((SfxManager.Sounds)(74 + id), 1.0f, 0.8f);

                        m_DeathTimer = Time.time;
                        m_State = BlockState.STATE_DEATH_TIMER;
                    }
                    else if (tag == "Block_Wood")
                    {
                        // Wood on wood plays one of four sounds but does no damage.
                        int id = UnityEngine.Random.Range(0, 4);
                        SfxManager.GetInstance().Play((SfxManager.Sounds)(69 + id), 1.0f, 0.8f);
                    }
                } break;
        }
    }
    /// <summary>
    /// Removes the block: it guards against a second call, updates achievements and counters, shows
    /// type-specific effects, notifies BlockManager and destroys the object.
    /// </summary>
    public void Dissolve(BuzzManager.Weapon weapon)
    {
        if (m_State == BlockState.STATE_END)
        {
            Debug.Log(" EXCEPTION! This Block[" + m_Id + "].name = " + gameObject.name + " is already dead.");
            return;
        }

        InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.WRECKING_BALL, 1, false);
        ScoreManager.GetInstance().m_DestroyedBlocksByOneBall++;
        GUI_BallCounter.GetInstance().IngameActivity(0);

        #region SFX
        if (gameObject.GetComponent<ObjectSfx>())
        {
            ObjectSfx[] temp = gameObject.GetComponents<ObjectSfx>();
            foreach (var t in temp)
            {
                t.Dissolve();
            }
        }        
        #endregion

        // STATE_END is set before the effects so any nested Dissolve or SetState call stops at the
        // guard above.
        m_DeathTimer = 0;
        m_State = BlockState.STATE_END;
        switch (m_MyType)
        {
            // Metal blocks spawn no effect but are still scored, reported and destroyed below.
            case BlockType.BLOCK_METAL:
            case BlockType.BLOCK_METAL_DYNAMIC:
                {

                } break;

            case BlockType.BLOCK_BONUS_LASER:
                {
                    ShowDisappearEffect(weapon);
                    // The bonus GUI is placed by mapping the block's screen point from the main
                    // camera into the action GUI camera's world.
                    GameObject tmp = (GameObject)Instantiate(
                        (GameObject)Resources.Load("Prefabs/Game_Logic/GUI/gui_laser", typeof(GameObject)));
                    tmp.name = "#Bonus_Jet";
                    tmp.GetComponent<BonusGui>().Init(m_MyType, ActionGUIManager.GetInstance().camera.ViewportToWorldPoint(UnityEngine.Camera.main.WorldToViewportPoint(transform.position)));

                } break;
            case BlockType.BLOCK_BONUS_BUZZ:
                {
                    ShowDisappearEffect(weapon);
                    GameObject tmp = (GameObject)Instantiate(
                        (GameObject)Resources.Load("Prefabs/Game_Logic/GUI/gui_jet", typeof(GameObject)));
                    tmp.name = "#Bonus_Jet";

                    tmp.GetComponent<BonusGui>().Init(m_MyType, ActionGUIManager.GetInstance().camera.ViewportToWorldPoint(UnityEngine.Camera.main.WorldToViewportPoint(transform.position)));

                } break;
            case BlockType.BLOCK_GLASS:
                {
                    // Glass shows only its break effect, not ShowDisappearEffect, whatever the
                    // weapon.
                    Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_GlassBreak", typeof(GameObject)), transform.position, Quaternion.identity);
                    InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.GLASS_BREAK, 1, false);
                }
                break;
            case BlockType.BLOCK_BISCUIT:
            case BlockType.BLOCK_WOOD_HEAVY:
                {
                    ShowDisappearEffect(weapon);
                }
                break;
            case BlockType.BLOCK_WOOD_LIGHT:
                {
                    ShowDisappearEffect(weapon);
                }
                break;
            default:
                {
                    ShowDisappearEffect(weapon);
                } break;
        }

        ScoreManager.GetInstance().AddScore(1, ScoreManager.counter.BLOCK);

        // The manager is notified before Destroy, which Unity carries out at the end of the frame,
        // so the block is still valid during the notification.
        BlockManager.GetInstance().DissolveNotify(this);

        Destroy(gameObject);
    }

    /// <summary>
    /// A laser kill gets its own disappear effect; every other weapon shares the plain one.
    /// </summary>
    private void ShowDisappearEffect(BuzzManager.Weapon weapon)
    {
        if (weapon == BuzzManager.Weapon.LASER)
        {
            Instantiate(
                (GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_Block_Disappear_Laser", typeof(GameObject)), transform.position, Quaternion.identity);
        }
        else
        {
            Instantiate(
                (GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_Block_Disappear", typeof(GameObject)), transform.position, Quaternion.identity);
        }
    }
    private void BeginMetalHitAnim()
    {
        
    }

    private void UpdateMetalHitAnim()
    {
        if (m_BeginAnimationDelay >= 0 && Time.time - m_BeginAnimationDelay > BLOCK_SCENE_BEGIN_INACTIVE_TIME)
        {
            m_BeginAnimationDelay = -1;
        }
    }

    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Bomb triggers push any block; ice balls freeze metal marked as stuck, turn other blocks to
    /// glass, or count a refreeze on glass.
    /// </summary>
    void OnTriggerEnter(Collider with)
    {
        if (with.gameObject.tag == "BombTag")
        {
            // VelocityChange adds 7 units per second away from the bomb, regardless of mass.
            rigidbody.AddForce(
                (transform.position - with.transform.position).normalized * 10.0f * 0.7f,
                ForceMode.VelocityChange);
        }
        else if (m_MyType == BlockType.BLOCK_METAL || m_MyType == BlockType.BLOCK_METAL_DYNAMIC)
        {
            // Only metal whose BlockSetter marks it stuck by ice reacts: it freezes for 0.4 s and
            // the ice ball ends at once.
            if ((GetComponent<BlockSetter>() != null) && (GetComponent<BlockSetter>().m_StuckByIceBall == true))
            {
                Ball tBall = with.collider.GetComponent<Ball>();
                if (tBall != null)
                {
                    if (tBall.m_BallType == InfoManager.BallType.TYPE_IceBall)
                    {
                        Debug.Log(" short kinematic for B[" + m_Id + "] = " + transform.name + "; at:" + Time.time);
                        SetState(BlockState.STATE_SHORT_KINEMATIC);
                        tBall.TerminateThis(0);
                    }
                }
            }
        }
        else
        {
            if (with.gameObject.tag == "BallTag" && (m_MyType != BlockType.BLOCK_GLASS))
            {
                Ball tBall = with.collider.GetComponent<Ball>();
                if (tBall != null && tBall.m_BallType  == InfoManager.BallType.TYPE_IceBall)
                {
                    TurnToGlass();
                    // With IceBallQuickDead the ball ends immediately and the glass block is not
                    // frozen. Otherwise it freezes for 0.4 s and the ball ends 0.05 s later.
                    if ((GetComponent<BlockSetter>() != null) && (GetComponent<BlockSetter>().m_IceBallQuickDead == true))
                    {                        
                        tBall.TerminateThis(0);    
                    }
                    else
                    {
                        SetState(BlockState.STATE_SHORT_KINEMATIC);
                        tBall.TerminateThis(0.05f);    
                    }
                    return;
                }
            }
            else if (with.gameObject.tag == "BallTag" 
                && m_MyType == BlockType.BLOCK_GLASS)
            {
                Ball tBall = with.collider.GetComponent<Ball>();
                // A further ice hit more than 1 s after the block was first frozen earns the
                // refreeze achievement.
                if (tBall != null && tBall.m_BallType == InfoManager.BallType.TYPE_IceBall && m_OnceIsFreezed > 0)
                {
                    if (Time.time - m_OnceIsFreezed > 1)
                    {
                        InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.FROSTY_FROST, 1, false);
                        Debug.Log(" freez twice! at: " + Time.time);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Freezes a block ahead of an incoming ball, by ball type and block type; metal never reacts.
    /// </summary>
    public void ShootedBallNotify(InfoManager.BallType type_ = InfoManager.BallType.TYPE_Invalid)
    {

        if (m_MyType == BlockType.BLOCK_METAL || m_MyType == BlockType.BLOCK_METAL_DYNAMIC)
        {
            return;
        }

        // Ice balls freeze any non-metal block for 0.4 s unless BlockSetter marks it quick-dead.
        if (type_ == InfoManager.BallType.TYPE_IceBall)
        {
            if ((GetComponent<BlockSetter>() != null) && (GetComponent<BlockSetter>().m_IceBallQuickDead == true))
            {
                return;
            }
            Debug.Log(" *IceBall* Comming to Block[" + m_Id + "].type = " + m_MyType + "; at:" + Time.time);
            SetState(BlockState.STATE_SHORT_KINEMATIC);
            return;
        }
        if (m_MyType == BlockType.BLOCK_GLASS)
        {
            // Glass freezes for 0.4 s and survives a Puffer ball; other balls start the 0.2 s
            // freeze that ends in Dissolve.
            SetState(type_ == InfoManager.BallType.TYPE_PufferBall ? BlockState.STATE_SHORT_KINEMATIC : BlockState.STATE_SHORT_KINEMATIC_GLASS);
        }
        else
        {
            // && binds tighter than ||, so this reads as biscuit, or pipe that is not metal; both
            // kinds freeze for 0.4 s.
            if (m_MyType == BlockType.BLOCK_BISCUIT || m_IsIamPipe == true && m_MyType != BlockType.BLOCK_METAL && m_MyType != BlockType.BLOCK_METAL_DYNAMIC)
            {
                SetState(BlockState.STATE_SHORT_KINEMATIC);
            }
        }
    }

    /// <summary>
    /// Changes state and applies its side effects; once STATE_END is reached every call is ignored.
    /// </summary>
    public void SetState(BlockState _state)
    {
        if (m_State == BlockState.STATE_END)
        {
            return;
        }
        m_State = _state;

        switch (_state)
        {
            case BlockState.STATE_PLAY:
                {
                    // Starts the 0.5 s grace period in which OnCollisionEnter ignores hits.
                    m_BeginAnimationDelay = Time.time;
                    if (gameObject.rigidbody.isKinematic == true)
                    {
                        // A kinematic body is released unless it is static metal with neither a
                        // joint it owns nor the activate flag.
                        if (m_MyType != BlockType.BLOCK_METAL || m_JointOwner == true || m_ActivateAfterBeginAnim == true)
                        {
							gameObject.rigidbody.isKinematic = false;
							// The body is put to sleep so it does not jump on release.
							rigidbody.Sleep();
                            SetGravityAdjust(true);
                            // Free blocks, motor hinges and activate-flagged blocks are toggled
                            // off and on; other jointed blocks are not.
                            if ((m_JointHolder == false && m_JointOwner == false)
                                || m_JointMotor == true || m_ActivateAfterBeginAnim == true)
                            {
                                gameObject.active = false;
                                gameObject.active = true;
                            }
                        }
                    }
                } break;
            case BlockState.STATE_SHORT_KINEMATIC_GLASS:
                {
                    gameObject.rigidbody.isKinematic = true;
                    // Glass freezes for 0.2 s, reusing the drop-in step constant, against 0.4 s
                    // for the plain freeze.
                    m_ShortKinematicEndTime = Time.time + BLOCK_BEGIN_ANIM_FALLING_SPEED;
                } break;
            case BlockState.STATE_SHORT_KINEMATIC:
                {
                    gameObject.rigidbody.isKinematic = true;
                    m_ShortKinematicEndTime = Time.time + 0.4f;
                } break;
        }
    }
    /// <summary>
    /// Changes effective gravity through a ConstantForce, added once if missing. Light wood gets an
    /// upward push: 0.4 of its weight when state is true (net 0.6 g), or its full weight when false
    /// (net 0). Heavy wood gets an extra downward pull of 0.7 of its weight (net 1.7 g), or its
    /// full weight (net 2 g). Example: mass 2 and g 9.81 give a light-wood push of about 7.85 N.
    /// </summary>
    public void SetGravityAdjust(bool state)
    {
        switch (m_MyType)
        {
            case BlockType.BLOCK_WOOD_LIGHT:
                {
                    if (gameObject.GetComponent<ConstantForce>() == null)
                    {
                        gameObject.AddComponent<ConstantForce>();
                    }
                    constantForce.force = Vector3.up * Physics.gravity.magnitude * rigidbody.mass * (state == true ? 0.4f : 1);
                } break;
            case BlockType.BLOCK_WOOD_HEAVY:
                {
                    if (gameObject.GetComponent<ConstantForce>() == null)
                    {
                        gameObject.AddComponent<ConstantForce>();
                    }
                    constantForce.force = Vector3.down * Physics.gravity.magnitude * rigidbody.mass * (state == true ? 0.7f : 1);
                } break;
            default:
                break;
        }
    }
    public int GetId()
    {
        return m_Id;
    }
    public float GetBuzzDistance()
    {
        return BuzzManager.GetInstance().GetDistance(transform.position);
    }
    /// <summary>
    /// Laser kill within the given distance from the buzz; pipe blocks and both metal types are
    /// never affected.
    /// </summary>
    public void KillIfBuzzDistanceLessThan(float maxBuzzDistance)
    {
        if (BuzzManager.GetInstance().GetDistance(transform.position) < maxBuzzDistance
            && m_IsIamPipe == false 
            && m_MyType != BlockType.BLOCK_METAL
            && m_MyType != BlockType.BLOCK_METAL_DYNAMIC)
        {
            Dissolve(BuzzManager.Weapon.LASER);
        }
    }

    /// <summary>
    /// Scans direct children only and stops at the first pipe-named one, which alone gets a Pipe
    /// component bound to this block.
    /// </summary>
    void CheckForPipe()
    {
        int i = 0;
        bool breakOut = false;
        m_ElementsInPipeTree = 0;
        while (breakOut == false && i < transform.childCount)
        {
            if (transform.GetChild(i).name.Equals("pipe_straight")
                || transform.GetChild(i).name.Equals("pipe_90")
                || transform.GetChild(i).name.Equals("pipe_t")
                || transform.GetChild(i).name.Equals("pipe_in")
                || transform.GetChild(i).name.Equals("pipe_out"))
            {
                transform.GetChild(i).gameObject.AddComponent<Pipe>().Init(this);
                m_IsIamPipe = true;
                breakOut = true;
            }
            ++i;
        }
    }
    /// <summary>
    /// Post-increment: the first call returns 0, the next 1, and so on.
    /// </summary>
    public int IncElementsInPipeTree()
    {
        return m_ElementsInPipeTree++;
    }

    void CheckForJesi()
    {
        // Only an object named exactly "cage" is checked.
        if (gameObject.name == "cage")
        {
            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                // A cage with a "jessie" child gets one JessieCage.
                if (gameObject.transform.GetChild(i).name == "jessie")
                {
                    gameObject.AddComponent<JessieCage>();
                }
            }
        }
    }
}
