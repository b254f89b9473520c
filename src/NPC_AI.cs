/*
 * Runs an NPC as a state machine over AiState. changeState sets up the animation, sound and
 * repeating checks for a new state. Update steers toward goToPosition or the player each frame
 * through Moving, and FixedUpdate applies the velocity Moving chose to the rigidbody. The
 * repeating checks, scheduled with Invoke and InvokeRepeating, compare squared distances to the
 * player and call changeState again, which first cancels every pending invoke. Death plays a clip,
 * drops any cargo and, after a delay, calls Spawn on the AnimalCollision component.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The class uses the legacy Component shortcuts animation, audio, rigidbody and collider, so the
/// GameObject needs an Animation and a Rigidbody. Start adds an AudioSource only when running away
/// or chasing is enabled.
/// </summary>
public class NPC_AI : MonoBehaviour
{
    /// <summary>
    /// chasingAudioClip and attackingAudioClip play through this object's AudioSource, while the
    /// Talk clips go to NGUITools.PlaySound. Each pair plays at most once until FreeRoam re-arms
    /// its flag.
    /// </summary>
    public AudioClip chasingAudioClip;
    public AudioClip attackingAudioClip;
    public AudioClip chasingTalkAudioClip;
    public AudioClip attackingTalkAudioClip;

    public enum AiState
    {
        Normal,
        Follow,
        Run,
        RandomRun,
        Chase,
        Tween,
        FakeTween,
        FreeRoam,
        Idle,
        Dead,
        Attack
    }

    /// <summary>
    /// Holds the state set in the Inspector, which Start passes to changeState as the starting
    /// state. Update switches on it every frame.
    /// </summary>
    public AiState state;
    /// <summary>
    /// Radius of the circle around startPosition on which changeTargetOnSphere picks roaming
    /// targets. Targets land exactly on the circle because the random offset is normalized.
    /// </summary>
    public float freeRoamLimitDistance = 5;
    /// <summary>
    /// This is a squared distance, so the default 1 means being within 1 unit of goToPosition,
    /// measured horizontally, counts as arrival.
    /// </summary>
    public float requiredSqrDistanceToChangeTarget = 1;
    public bool runningAwayEnabled;
    public bool chasingEnabled;
    public GameObject catchReceiver;
    public string catchFunctionName;
    /// <summary>
    /// When changeState schedules a periodic check, runningAwayCheckEnabled takes priority over
    /// chasingCheckEnabled, so at most one of checkIfShouldRun and checkIfShouldChase is scheduled
    /// there.
    /// </summary>
    public bool runningAwayCheckEnabled;
    public bool chasingCheckEnabled;
    public bool stopCheckEnabled;
    public bool isRunRandom;
    public bool isFreeRoamSphereLimited;

    /// <summary>
    /// Position captured in Start, used as the centre of the free-roam circle.
    /// </summary>
    private Vector3 startPosition;
    /// <summary>
    /// This is a squared catch range, so the default 4 means the player must be closer than 2 units
    /// for Chase to switch to Attack.
    /// </summary>
    public float requiredSqrDistanceToCatchTarget = 4;
    /// <summary>
    /// Seconds between the repeating run, chase and stop checks scheduled in changeState.
    /// </summary>
    public float runningCheckFrequency = 1;
    public float speed = 6;
    public float turnSpeed = 4;
    public float runSpeed = 6;
    public float chasingSpeed = 6;
    public Transform followObject;
    public bool randomFollow;
    public float followSpeed = 6;
    public float followMaxSpeed = 12;
    public float followRandomRadius = 3;
    public float constantFollowFrequency = 1;
    /// <summary>
    /// Recomputed by changeFollowPoint so the NPC covers the gap in about one
    /// constantFollowFrequency interval, capped at followMaxSpeed.
    /// </summary>
    private float tempFollowSpeed;
    public float runRandomRadius = 10;
    public float runRandomMaxTime = 3;
    public float runRandomMinTime = 1;
    public float tweenSpeed = 4;
    /// <summary>
    /// Only read when setting the tween clip speed. Zero makes that speed scale with tweenSpeed,
    /// and any other value uses tweenAnimationMultiplayer alone.
    /// </summary>
    public float tweenTime;
    public bool modifyAnimationSpeed;
    /// <summary>
    /// setAnimationNamesAndSpeeds replaces any name still equal to "DEFAULT" with a fixed clip
    /// name.
    /// </summary>
    public string TWEEN_ANIMATION_NAME = "DEFAULT";
    public string RUN_ANIMATION_NAME = "DEFAULT";
    public string CHASE_ANIMATION_NAME = "DEFAULT";
    public string NORMAL_ANIMATION_NAME = "DEFAULT";
    public string IDLE_ANIMATION_NAME = "DEFAULT";
    public string WALK_ANIMATION_NAME = "DEFAULT";
    public string ATTACK_ANIMATION_NAME = "DEFAULT";
    public string DEAD_ANIMATION_NAME = "DEFAULT";
    /// <summary>
    /// These scale clip playback speed when modifyAnimationSpeed is set. The walk, run and chase
    /// factors are multiplied by a movement speed, tween usually is too, and idle, normal and
    /// attack are used as they are.
    /// </summary>
    public float tweenAnimationMultiplayer = 0.8f;
    public float normalAnimationMultiplayer = 1;
    public float runAnimationMultiplayer = 0.22f;
    public float chaseAnimationMultiplayer = 0.22f;
    public float idleAnimationMultiplayer = 1;
    public float walkAnimationMultiplayer = 1;
    public float attackAnimationMultiplayer = 1;
    public FakeTweenPath fakePath;
    /// <summary>
    /// Index of the fakePath point targeted in FakeTween.
    /// </summary>
    private int fakePathPoint;

    /// <summary>
    /// Steering target for FreeRoam, FakeTween, Follow, RandomRun and random Run.
    /// checkIfTargetIsNear overwrites its y with the NPC's height.
    /// </summary>
    private Vector3 goToPosition;
    /// <summary>
    /// Target for chasing and fleeing. Start finds it by the "Player1" tag, and
    /// chaseObject(Transform) can replace it. The chase, run and stop checks read its position.
    /// </summary>
    private Transform player;
    private bool playerFound;
    private Transform myTransform;
    private Rigidbody myRigidbody;
    public LayerMask chasingMask;
    private RaycastHit hit;
    public Collider cargo;
    /// <summary>
    /// Decides whether Moving casts obstacle rays. It is recomputed from the QUALITY preference on
    /// every changeState, and some states then clear it.
    /// </summary>
    private bool raycastsEnabled;
    public String PATH_NAME = "<WPISZ TO KONIECZNIE!>";
    public bool disableRunningOnLowQuality;
    public float sight = 10;
    public float randomRunDistance = 30;
    public float maxDistance = 80;
    /// <summary>
    /// These squared copies of sight, randomRunDistance and maxDistance let the checks compare
    /// sqrMagnitude without a square root. Start recomputes them, and the initializers equal the
    /// default values squared: 10, 30 and 80.
    /// </summary>
    private float sqrSight = 100;
    private float sqrRandomRunDistance = 900;
    private float sqrMaxDistance = 6400;
    /// <summary>
    /// Moving casts its obstacle rays from enemyHeight above the pivot, from points
    /// shoulderMultiplier to each side and from their midpoint, each reaching rayDistance forward.
    /// </summary>
    public float rayDistance = 1;
    public float shoulderMultiplier = 0.4f;
    public float enemyHeight = 0.1f;
    /// <summary>
    /// These pass the move from Update to FixedUpdate. desiredVelocity holds the velocity and
    /// correctVelocity tells whether Moving ran this frame.
    /// </summary>
    private Vector3 desiredVelocity = Vector3.zero;
    private bool correctVelocity = false;
    public bool disableRaycastsOnLowQuality = true;
    public bool disableRaycastsOnRoaming = true;
    public bool disableRaycastsOnFakeTween = true;
    public bool disableRaycastsOnFollow = true;
    /// <summary>
    /// Set by a collision with a "Ground"-tagged object and cleared in Rip.
    /// </summary>
    private bool grounded = false;
    public AudioClip[] screamAudio;

    /// <summary>
    /// Each flag lets its sound start once. Each is cleared after playing and set again only on
    /// entering FreeRoam.
    /// </summary>
    private Boolean chasingSoundEnable = true;
    private Boolean attackingSoundEnable = true;
    /// <summary>
    /// Stops Update from starting more than one delayed Attack-to-Chase coroutine while the player
    /// stays out of reach.
    /// </summary>
    private bool changingState = false;

    /// <summary>
    /// Caches the transform, rigidbody, start position and squared distances before calling
    /// changeState, because changeState and Moving read them.
    /// </summary>
    private void Start()
    {
        resetRaycastsEnabled();

        // Without an object tagged "Player1", player stays null and playerFound stays false until
        // chaseObject(Transform) supplies a target.
        GameObject playerObject = GameObject.FindGameObjectWithTag("Player1");
        if (playerObject != null)
        {
            player = playerObject.transform;
        }

        myTransform = transform;
        myRigidbody = rigidbody;
        startPosition = myTransform.position;
        playerFound = false;
        sqrSight = sight * sight;
        sqrMaxDistance = maxDistance * maxDistance;
        sqrRandomRunDistance = randomRunDistance * randomRunDistance;
        goToPosition = myTransform.position;
        if (player != null)
        {
            playerFound = true;
        }
        // Clip names must be resolved before changeState plays any clip.
        setAnimationNamesAndSpeeds();

        // The new AudioSource is configured through the audio shortcut. Linear rolloff keeps full
        // volume within 3 units and fades to silence at 66.
        if (runningAwayEnabled || chasingEnabled)
        {
            gameObject.AddComponent<AudioSource>();
            audio.volume = 0.3f;
            audio.dopplerLevel = 0;
            audio.minDistance = 3.0f;
            audio.maxDistance = 66.0f;
            audio.rolloffMode = AudioRolloffMode.Linear;
        }
        // Runs the entry logic for the starting state as if the NPC had just switched into it.
        changeState(state);
    }

    /// <summary>
    /// "NEW_HIGH" or "NEW_MEDIUM" turns raycasts on. Any other stored value turns off raycasts and
    /// the running-away check only when the matching disable flag is set, and otherwise keeps the
    /// previous raycastsEnabled. With no stored key, raycasts are off.
    /// </summary>
    private void resetRaycastsEnabled()
    {
        if (PlayerPrefs.HasKey("QUALITY"))
        {
            var quality = PlayerPrefs.GetString("QUALITY");

            if (quality == "NEW_HIGH" || quality == "NEW_MEDIUM")
            {
                raycastsEnabled = true;
            }
            else
            {
                if (disableRunningOnLowQuality)
                {
                    // This clears the Inspector flag itself, and nothing here sets it back, so the
                    // running-away check stays off for the rest of the object's life.
                    runningAwayCheckEnabled = false;
                }
                if (disableRaycastsOnLowQuality)
                {
                    raycastsEnabled = false;
                }
            }
        }
        else
        {
            //brak ustawień - możliwe że środowisko unity
            raycastsEnabled = false;
        }
    }

    // Set the animation names and speeds respectively if modifyAnimationSpeed is true 
    private void setAnimationNamesAndSpeeds()
    {
        // Death and attack names depend on the object's name. An attack name is assigned only for
        // "BEAR" or "STAG", so other objects keep "DEFAULT".
        if (WALK_ANIMATION_NAME == "DEFAULT")
        {
            WALK_ANIMATION_NAME = "walk";
        }
        if (NORMAL_ANIMATION_NAME == "DEFAULT")
        {
            NORMAL_ANIMATION_NAME = "idle1";
        }
        if (IDLE_ANIMATION_NAME == "DEFAULT")
        {
            IDLE_ANIMATION_NAME = "idle1";
        }
        if (RUN_ANIMATION_NAME == "DEFAULT")
        {
            RUN_ANIMATION_NAME = "run";
        }
        if (CHASE_ANIMATION_NAME == "DEFAULT")
        {
            CHASE_ANIMATION_NAME = "run";
        }
        if (TWEEN_ANIMATION_NAME == "DEFAULT")
        {
            TWEEN_ANIMATION_NAME = "walk";
        }
        if (DEAD_ANIMATION_NAME == "DEFAULT")
        {
            if (transform.name == "BEAR")
            {
                DEAD_ANIMATION_NAME = "4LegsDeath";
            }
            else
            {
                DEAD_ANIMATION_NAME = "death";
            }
        }
        if (ATTACK_ANIMATION_NAME == "DEFAULT")
        {
            if (transform.name == "BEAR")
            {
                ATTACK_ANIMATION_NAME = "punchFrontal";
            }
            else if (transform.name == "STAG")
            {
                ATTACK_ANIMATION_NAME = "hornAttack1";
            }
        }
        // Indexing animation by name gives null for a clip the Animation lacks, so each missing
        // clip is skipped.
        if (modifyAnimationSpeed)
        {
            if (animation[WALK_ANIMATION_NAME] != null)
            {
                animation[WALK_ANIMATION_NAME].speed = walkAnimationMultiplayer * speed;
            }
            if (animation[IDLE_ANIMATION_NAME] != null)
            {
                animation[IDLE_ANIMATION_NAME].speed = idleAnimationMultiplayer;
            }
            if (animation[NORMAL_ANIMATION_NAME] != null)
            {
                animation[NORMAL_ANIMATION_NAME].speed = normalAnimationMultiplayer;
            }
            if (animation[RUN_ANIMATION_NAME] != null)
            {
                // With the defaults, the run and chase clips both play at 0.22 * 6 = 1.32, since
                // both are scaled by runSpeed.
                animation[RUN_ANIMATION_NAME].speed = runAnimationMultiplayer * runSpeed;
            }
            if (animation[CHASE_ANIMATION_NAME] != null)
            {
                animation[CHASE_ANIMATION_NAME].speed = chaseAnimationMultiplayer * runSpeed;
            }
            if (animation[TWEEN_ANIMATION_NAME] != null)
            {
                // With tweenTime zero and the defaults, the clip speed is 0.8 * 4 = 3.2. Otherwise
                // it is 0.8.
                if (tweenTime == 0)
                {
                    animation[TWEEN_ANIMATION_NAME].speed = tweenAnimationMultiplayer * tweenSpeed;
                }
                else
                {
                    animation[TWEEN_ANIMATION_NAME].speed = tweenAnimationMultiplayer;
                }
            }
            if (animation[ATTACK_ANIMATION_NAME] != null)
            {
                animation[ATTACK_ANIMATION_NAME].speed = attackAnimationMultiplayer;
            }
        }
    }

    // Just a public accessor that can alter the enemies sqaured sight
    public void ChangeSight(int value)
    {
        // sqrSight is recomputed so the distance checks use the new sight at once. For example,
        // sight 10 with value 5 gives 15 and sqrSight 225.
        sight += value;
        sqrSight = sight * sight;
    }

    /// <summary>
    /// Waits sec seconds, releases the changingState guard and switches state unless the NPC died
    /// meanwhile. Being a coroutine, it is not stopped by the CancelInvoke in changeState.
    /// </summary>
    IEnumerator ChangeStateAfter(AiState newState, float sec)
    {
        yield return new WaitForSeconds(sec);
        changingState = false;
        if (state != AiState.Dead)
            changeState(newState);
    }

    /// <summary>
    /// Central state switch. It cancels all invokes, re-reads quality, tears down the previous
    /// mode, reschedules a periodic check, runs the entry work for newState and finally stores it.
    /// </summary>
    public void changeState(AiState newState)
    {
        // Dropping all invokes first means each state starts with only the repeating calls
        // scheduled below. No earlier check or changeRandomDirection chain survives a switch.
        CancelInvoke();
        //Reading condition
        resetRaycastsEnabled();
        // Leaving Tween skips the teardown branch, so that switch schedules no periodic run or
        // chase check. Entering Run or RandomRun also skips it, because those states schedule
        // their own checks.
        if (newState != AiState.Tween && state == AiState.Tween) toggleTween(false);
        else if (newState != AiState.Run && newState != AiState.RandomRun)
        {
            // toggleChase(false) calls CancelInvoke again. The checks are scheduled after it so
            // they are not cancelled.
            toggleRun(false, false);
            toggleChase(false);

            if (runningAwayCheckEnabled)
            {
                // With runningCheckFrequency 1, checkIfShouldRun first runs one second after the
                // switch and then every second.
                InvokeRepeating("checkIfShouldRun", runningCheckFrequency, runningCheckFrequency);
            }
            else if (chasingCheckEnabled)
            {
                InvokeRepeating("checkIfShouldChase", runningCheckFrequency, runningCheckFrequency);
            }
        }

        switch (newState)
        {
            case AiState.Normal:
                animation.clip = animation.GetClip(NORMAL_ANIMATION_NAME);
                animation.Play();
                break;
            case AiState.Attack:
                // Play without arguments then starts the attack clip as the default clip.
                animation.CrossFade(ATTACK_ANIMATION_NAME);
                animation.clip = animation.GetClip(ATTACK_ANIMATION_NAME);
                animation.Play();

                // The attack sounds start only when the source is idle and the flag is still set,
                // so repeated Attack entries do not replay them until FreeRoam resets the flag.
                if (!audio.isPlaying && attackingSoundEnable)
                {
                    NGUITools.PlaySound(attackingTalkAudioClip);
                    audio.clip = attackingAudioClip;
                    audio.Play();
                    attackingSoundEnable = false;
                }
                break;
            case AiState.Idle:
                animation.clip = animation.GetClip(IDLE_ANIMATION_NAME);
                animation.Play();
                break;
            case AiState.FreeRoam:
                if (animation[WALK_ANIMATION_NAME] != null && modifyAnimationSpeed)
                {
                    animation[WALK_ANIMATION_NAME].speed = walkAnimationMultiplayer * speed;
                }
                animation.clip = animation.GetClip(WALK_ANIMATION_NAME);
                animation.Play();

                // Entering FreeRoam re-arms the chase and attack sounds for the next encounter.
                attackingSoundEnable = true;
                chasingSoundEnable = true;

                // Picks the first roaming target on the circle around startPosition.
                changeTargetOnSphere();
                if (disableRaycastsOnRoaming)
                {
                    raycastsEnabled = false;
                }
                break;
            case AiState.Chase:
                // toggleChase returns early when chasingEnabled is false, leaving the previous
                // clip. The state still becomes Chase, and Update moves toward the player.
                toggleChase(true);
                if (stopCheckEnabled)
                {
                    // The first stop check runs after a random delay of 0 to 1 seconds, so NPCs
                    // entering Chase together do not all check on the same frame. Later checks
                    // follow every runningCheckFrequency seconds.
                    InvokeRepeating("checkIfShouldStop", Random.value, runningCheckFrequency);
                }
                if (!audio.isPlaying && chasingSoundEnable)
                {
                    NGUITools.PlaySound(chasingTalkAudioClip);
                    audio.clip = chasingAudioClip;
                    audio.Play();
                    chasingSoundEnable = false;
                }
                break;
            case AiState.FakeTween:
                if (fakePath != null)
                {
                    // The walk starts from the path point nearest the current position. Update
                    // advances to the next point on each arrival.
                    fakePathPoint = fakePath.getNearestPoint(myTransform.position);
                    goToPosition = fakePath.getPoint(fakePathPoint);
                    animation.clip = animation.GetClip(TWEEN_ANIMATION_NAME);
                    if (modifyAnimationSpeed)
                    {
                        animation[TWEEN_ANIMATION_NAME].speed = tweenSpeed * tweenAnimationMultiplayer;
                    }
                    animation.Play();
                }
                else
                {//gdy tween nie ma fake path najbezpieczniej będzie przejść do stanu idle.
                    changeState(AiState.Idle);
                    // Returning skips the final assignment, so the state set by the nested switch
                    // to Idle is kept.
                    return;
                }

                if (disableRaycastsOnFakeTween)
                {
                    raycastsEnabled = false;
                }

                break;
            case AiState.Follow:
                animation.clip = animation.GetClip(WALK_ANIMATION_NAME);
                animation.Play();

                // Sets goToPosition and tempFollowSpeed at once, so Update has a target before the
                // first repeat fires constantFollowFrequency seconds later.
                changeFollowPoint();

                if (disableRaycastsOnFollow)
                {
                    raycastsEnabled = false;
                }
                InvokeRepeating("changeFollowPoint", constantFollowFrequency, constantFollowFrequency);

                break;
            case AiState.Run:
                // When running away is enabled, toggleRun already schedules a stop check every 3
                // seconds, and stopCheckEnabled adds a second one here.
                toggleRun(true, false);
                if (stopCheckEnabled)
                {
                    InvokeRepeating("checkIfShouldStop", Random.value, runningCheckFrequency);
                }
                break;
            case AiState.RandomRun:
                // state is set before toggleRun because changeRandomDirection only moves the
                // target while state is already RandomRun. Without this, the first target would be
                // left unchanged.
                state = newState;
                toggleRun(true, true);
                if (stopCheckEnabled)
                {
                    InvokeRepeating("checkIfShouldStop", Random.value, runningCheckFrequency);
                }
                break;
            case AiState.Dead:
                animation.clip = animation.GetClip(DEAD_ANIMATION_NAME);
                animation.Play();

                // After the clip starts, Rip runs the death sequence. The AudioSource is
                // destroyed, and any cargo is unparented with its own Rigidbody.
                StartCoroutine(Rip());

                if (audio != null)
                {
                    Destroy(audio);
                }
                if (cargo != null)
                {
                    cargo.enabled = true;
                    cargo.gameObject.AddComponent<Rigidbody>();
                    cargo.transform.parent = null;
                }
                break;
        }
        // state is stored last, so the code above can still read the previous state.
        state = newState;
    }

    /// <summary>
    /// Death sequence lasting 1 + 15 = 16 seconds. It marks AnimalCollision as not alive and stops
    /// the run and chase checks. It disables the collider after 1 second, and after 15 more it
    /// re-enables the collider, zeroes both velocities and calls Spawn. The state itself is not
    /// changed here.
    /// </summary>
    IEnumerator Rip()
    {
        GetComponent<AnimalCollision>().isAlive = false;
        grounded = false;

        StartCoroutine(RotateArondCenter());
        runningAwayCheckEnabled = false;
        chasingEnabled = false;
        chasingCheckEnabled = false;
        yield return new WaitForSeconds(1f);
        collider.enabled = false;
        yield return new WaitForSeconds(15f);
        collider.enabled = true;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        GetComponent<AnimalCollision>().Spawn();
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.transform.tag == "Ground")
        {
            grounded = true;
        }
    }

    IEnumerator RotateArondCenter()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Each moving state computes a direction and speed and calls Moving. correctVelocity is reset
    /// first, so FixedUpdate leaves the rigidbody alone in frames where no state moved it.
    /// </summary>
    private void Update()
    {
        correctVelocity = false;
        switch (state)
        {
            case AiState.Normal:
                break;
            case AiState.Dead:
                break;
            case AiState.Idle:
                break;
            case AiState.FreeRoam:
                // Only sphere-limited roaming picks a new point on arrival.
                if (isFreeRoamSphereLimited && checkIfTargetIsNear())
                {
                    changeTargetOnSphere();
                }
                Moving((goToPosition - myTransform.position).normalized, speed);
                break;
            case AiState.Tween:
                break;
            case AiState.Chase:
                // Inside catch range, catchTarget switches to Attack. Otherwise the NPC heads
                // straight at the player at chasingSpeed.
                if (checkIfChaseTargetIsNear())
                {
                    catchTarget();
                }
                else
                {
                    Moving((player.position - myTransform.position).normalized, chasingSpeed);
                }
                break;
            case AiState.Attack:
                // Faces the player on the horizontal plane without calling Moving, so the body is
                // not driven in Attack.
                var direction = player.position - myTransform.position;
                direction.y = 0;
                myTransform.forward = direction;

                // Once the player leaves catch range, a single switch back to Chase is started one
                // second later, and changingState blocks further ones until it fires.
                if (checkIfChaseTargetIsNear() == false && !changingState)
                {
                    changingState = true;
                    StartCoroutine(ChangeStateAfter(AiState.Chase, 1.0f));
                }
                break;
            case AiState.FakeTween:
                if (checkIfTargetIsNear())
                {
                    getNextPointOnPath();
                }
                Moving((goToPosition - myTransform.position).normalized, tweenSpeed);
                break;
            case AiState.Follow:
                Moving((goToPosition - myTransform.position).normalized, tempFollowSpeed);
                break;
            case AiState.Run:
                if (player == null)
                {
                    return;
                }

                if (!audio.isPlaying)
                {
                }

                // Random running heads for the target set by changeRandomRunAwayDirection.
                // Otherwise the NPC runs directly away from the player.
                if (isRunRandom)
                {
                    Moving((goToPosition - myTransform.position).normalized, runSpeed);
                }
                else
                {
                    Moving((myTransform.position - player.position).normalized, runSpeed);
                }
                break;
            case AiState.RandomRun:
                if (!audio.isPlaying)
                {
                }
                Moving((goToPosition - myTransform.position).normalized, runSpeed);
                break;
        }
    }

    /// <summary>
    /// Advances fakePathPoint through fakePath and aims at that point. FakeTween entry falls back
    /// to Idle when fakePath is null, so it is set here.
    /// </summary>
    private void getNextPointOnPath()
    {
        fakePathPoint = fakePath.getNextPoint(fakePathPoint);
        goToPosition = fakePath.getPoint(fakePathPoint);
    }

    /// <summary>
    /// Applies the velocity chosen by Moving but keeps the rigidbody's own vertical velocity, so
    /// gravity still acts. Kinematic bodies are skipped.
    /// </summary>
    private void FixedUpdate()
    {
        if (myRigidbody.isKinematic || correctVelocity == false)
        {
            return;
        }
        desiredVelocity.y = myRigidbody.velocity.y;
        myRigidbody.velocity = desiredVelocity;
    }

    /// <summary>
    /// Turns the NPC toward lookDirection and sets desiredVelocity for FixedUpdate. When raycasts
    /// are enabled, three forward rays on chasingMask look for obstacles, and a hit stops forward
    /// motion this frame and bends the heading along the hit normal.
    /// </summary>
    private void Moving(Vector3 lookDirection, float desiredSpeed)
    {
        // Flattening the direction keeps LookRotation horizontal, so the NPC stays upright.
        lookDirection.y = 0;
        //Check if player is still in his way.
        Vector3 shoulder1 = myTransform.position - myTransform.right * shoulderMultiplier + myTransform.up * enemyHeight;
        Vector3 shoulder2 = myTransform.position + myTransform.right * shoulderMultiplier + myTransform.up * enemyHeight;
        Vector3 center = (shoulder1 + shoulder2) / 2f;

        bool move = true;

        if (raycastsEnabled)
        {
            if (Physics.Raycast(shoulder1, myTransform.forward, out hit, rayDistance, chasingMask))
            {
                Debug.DrawLine(shoulder1, hit.point, Color.red);
                move = false;
                // Weighting the normal by 20 makes it dominate the unit goal direction. For
                // example, goal (0,0,1) and normal (0,0,-1) give (0,0,-19), a turn away from the
                // obstacle.
                lookDirection += hit.normal * 20;
            }
            else if (Physics.Raycast(shoulder2, myTransform.forward, out hit, rayDistance, chasingMask))
            {
                Debug.DrawLine(shoulder2, hit.point, Color.red);
                move = false;
                lookDirection += hit.normal * 20;
            }
            else if (Physics.Raycast(center, myTransform.forward, out hit, rayDistance, chasingMask))
            {
                Debug.DrawLine(shoulder2, hit.point, Color.red);
                move = false;
                lookDirection += hit.normal * 20;
            }
            else
            {
                Debug.DrawRay(shoulder1, myTransform.forward * rayDistance, Color.yellow);
                Debug.DrawRay(shoulder2, myTransform.forward * rayDistance, Color.yellow);
                Debug.DrawRay(center, myTransform.forward * rayDistance, Color.yellow);
            }
        }

        // Below a speed of about 0.71 (0.71 squared is 0.5), a push of 15 along the right axis
        // dominates the heading, so a stalled or just-starting NPC swings to its right.
        if (myRigidbody.velocity.sqrMagnitude < 0.5f)
        {
            lookDirection += myTransform.right * 15;
        }

        Quaternion lookRotation = Quaternion.LookRotation(lookDirection);
        // Slerp turns gradually. With turnSpeed 4 at 60 frames per second, each frame covers about
        // 6.7 percent of the remaining angle.
        myTransform.rotation = Quaternion.Slerp(myTransform.rotation, lookRotation, turnSpeed * Time.deltaTime);

        if (move)
        {
            // Velocity follows the current facing rather than lookDirection, so the NPC moves in
            // an arc while it turns.
            desiredVelocity = myTransform.forward * desiredSpeed;
        }
        else
        {
            desiredVelocity = Vector3.zero;
        }
        correctVelocity = true;
    }

    /// <summary>
    /// This overload only replaces the target. The parameterless overload is what starts chasing.
    /// </summary>
    public void chaseObject(Transform newTarget)
    {
        player = newTarget;
    }

    public void chaseObject()
    {
        changeState(AiState.Chase);
    }

    /// <summary>
    /// Switches to Attack and, when catchReceiver is set, sends catchFunctionName to it with this
    /// GameObject as the argument.
    /// </summary>
    public void catchTarget()
    {
        changeState(AiState.Attack);
        if (catchReceiver != null)
        {
            Send(catchReceiver, catchFunctionName);
        }
    }


    /// <summary>
    /// SendMessage with DontRequireReceiver ignores a receiver that lacks the method. An empty name
    /// sends nothing, and a null receiver falls back to this GameObject.
    /// </summary>
    private void Send(GameObject receiver_, string fn)
    {
        if (string.IsNullOrEmpty(fn))
        {
            return;
        }

        if (receiver_ == null)
        {
            receiver_ = gameObject;
        }

        receiver_.SendMessage(fn, gameObject, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Each call switches state, and changeState reschedules this check, so its interval restarts
    /// after every switch. Out of sight it re-enters FreeRoam each time, which also picks a new
    /// roaming target.
    /// </summary>
    private void checkIfShouldChase()
    {
        if (!chasingEnabled || !chasingCheckEnabled)
        {
            return;
        }
        if ((player.position - myTransform.position).sqrMagnitude < sqrSight)
        {
            changeState(AiState.Chase);
        }
        else
        {
            changeState(AiState.FreeRoam);
        }
    }

    /// <summary>
    /// Only reacts when the player is within sight and never switches back. The stop checks set up
    /// by the run states handle that.
    /// </summary>
    private void checkIfShouldRun()
    {
        if (!runningAwayCheckEnabled || !runningAwayEnabled)
        {
            return;
        }
        if ((player.position - myTransform.position).sqrMagnitude < sqrSight)
        {
            changeState(AiState.Run);
        }
    }

    private void checkIfShouldRunFrom()
    {
        if (!runningAwayCheckEnabled || !runningAwayEnabled)
        {
            return;
        }
    }

    /// <summary>
    /// The target is either followObject itself or a point exactly followRandomRadius away in a
    /// random horizontal direction. The speed covers the distance in one interval: 9 units at
    /// frequency 1 gives 9, below the default cap of 12, while 20 units is capped to 12.
    /// </summary>
    public void changeFollowPoint()
    {
        if (randomFollow)
        {
            Vector2 rand = Random.insideUnitCircle;
            goToPosition = followObject.position + new Vector3(rand.x, 0, rand.y).normalized * followRandomRadius;
        }
        else
        {
            goToPosition = followObject.position;
        }
        float distance = (goToPosition - myTransform.position).magnitude;
        tempFollowSpeed = distance / constantFollowFrequency;
        if (tempFollowSpeed > followMaxSpeed)
        {
            tempFollowSpeed = followMaxSpeed;
        }
        if (animation[WALK_ANIMATION_NAME] != null && modifyAnimationSpeed)
        {
            animation[WALK_ANIMATION_NAME].speed = walkAnimationMultiplayer * tempFollowSpeed;
        }
    }

    /// <summary>
    /// Beyond randomRunDistance (30 by default, 900 squared), a directed flight turns into
    /// RandomRun.
    /// </summary>
    private void checkIfShouldChangeToRandom()
    {
        if ((player.position - myTransform.position).sqrMagnitude > sqrRandomRunDistance)
        {
            changeState(AiState.RandomRun);
        }
    }

    /// <summary>
    /// Beyond maxDistance (80 by default, 6400 squared), a run or chase ends in FreeRoam.
    /// </summary>
    private void checkIfShouldStop()
    {
        if ((player.position - myTransform.position).sqrMagnitude > sqrMaxDistance)
        {
            changeState(AiState.FreeRoam);
        }
    }

    private bool checkIfTargetIsNear()
    {
        // Copying the NPC's height into goToPosition makes only horizontal distance count, and it
        // also flattens the stored target.
        goToPosition.y = myTransform.position.y;
        if ((myTransform.position - goToPosition).sqrMagnitude < requiredSqrDistanceToChangeTarget)
        {
            return true;
        }
        return false;
    }

    private bool checkIfChaseTargetIsNear()
    {
        // Uses full 3D distance, unlike checkIfTargetIsNear.
        if ((myTransform.position - player.position).sqrMagnitude < requiredSqrDistanceToCatchTarget)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears both check flags before switching, so the Dead transition schedules no periodic
    /// check.
    /// </summary>
    public void die()
    {
        runningAwayCheckEnabled = false;
        chasingCheckEnabled = false;
        changeState(AiState.Dead);
    }

    /// <summary>
    /// Starting a chase requires chasingEnabled. It releases the cargo, plays a random scream and
    /// starts the chase clip. Stopping only cancels invokes.
    /// </summary>
    public void toggleChase(bool willChase)
    {
        if (willChase)
        {
            if (!chasingEnabled)
            {
                return;
            }
            if (cargo != null)
            {
                cargo.enabled = true;
                cargo.gameObject.AddComponent<Rigidbody>();
                cargo.transform.parent = null;
            }
            if (screamAudio != null && screamAudio.Length > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so any index from 0 to
                // Length - 1 can be chosen.
                audio.clip = screamAudio[Random.Range(0, screamAudio.Length)];
                audio.Play();
            }
            animation.clip = animation.GetClip(CHASE_ANIMATION_NAME);
            animation.Play();
        }
        else
        {
            CancelInvoke();
        }
    }

    /// <summary>
    /// Starting a run requires runningAwayEnabled, and willRun false does nothing. Random mode
    /// begins the self-rescheduling changeRandomDirection. Directed mode schedules the
    /// change-to-random check every 3 seconds and a stop check, first at 1.1 seconds and then every
    /// 3.
    /// </summary>
    public void toggleRun(bool willRun, bool isRandom)
    {
        if (willRun)
        {
            if (!runningAwayEnabled)
            {
                return;
            }
            if (cargo != null)
            {
                cargo.enabled = true;
                cargo.gameObject.AddComponent<Rigidbody>();
                cargo.transform.parent = null;
            }
            if (screamAudio != null && screamAudio.Length > 0)
            {
                audio.clip = screamAudio[Random.Range(0, screamAudio.Length)];
                audio.Play();
            }
            animation.clip = animation.GetClip(RUN_ANIMATION_NAME);
            animation.Play();
            if (isRandom)
            {
                changeRandomDirection();
            }
            else
            {
                // Cancelling first keeps checks from earlier runs from stacking with the ones
                // scheduled below.
                CancelInvoke();
                if (isRunRandom)
                {//jeżeli zostal determinowany jako randomowe uciekanie to od razu zmien kierunek na randomowy
                    changeRandomRunAwayDirection();
                }
                InvokeRepeating("checkIfShouldChangeToRandom", 3.0f, 3.0f);
                InvokeRepeating("checkIfShouldStop", 1.1f, 3.0f);
            }
        }
    }

    /// <summary>
    /// Normalizing the random point puts the target on the circle, not inside it. For example, rand
    /// (0.3, 0.4) becomes (0.6, 0, 0.8) * 5 = (3, 0, 4) from the start.
    /// </summary>
    public void changeTargetOnSphere()
    {
        Vector2 rand = Random.insideUnitCircle;
        goToPosition = startPosition + new Vector3(rand.x, 0, rand.y).normalized * freeRoamLimitDistance;
    }

    /// <summary>
    /// Reschedules itself after 1 to 3 seconds with the defaults, and changeState ends the chain
    /// with CancelInvoke. The new target lies runRandomMaxTime * runSpeed away, 3 * 6 = 18 units
    /// with the defaults.
    /// </summary>
    public void changeRandomDirection()
    {//used also in free roam state if not sphere limited
        if (state == AiState.RandomRun || (state == AiState.FreeRoam && !isFreeRoamSphereLimited))
        {
            goToPosition = myTransform.position + new Vector3(Random.value - 0.5f, 0, Random.value - 0.5f).normalized * runRandomMaxTime * runSpeed;
        }
        Invoke("changeRandomDirection", (Random.value * (runRandomMaxTime - runRandomMinTime)) + runRandomMinTime);
    }
    
    /// <summary>
    /// The target is runRandomRadius straight away from the player plus runRandomRadius in a random
    /// horizontal direction, so its offset along the away direction is never negative. It
    /// reschedules itself the same way as changeRandomDirection.
    /// </summary>
    public void changeRandomRunAwayDirection()
    {
        var rand = Random.insideUnitCircle;
        goToPosition = myTransform.position + (myTransform.position - player.position).normalized * runRandomRadius + new Vector3(rand.x, 0, rand.y).normalized * runRandomRadius;
        Invoke("changeRandomRunAwayDirection", (Random.value * (runRandomMaxTime - runRandomMinTime)) + runRandomMinTime);
    }

    /// <summary>
    /// Only the true case acts: it starts the tween clip. changeState calls it with false when
    /// leaving Tween.
    /// </summary>
    public void toggleTween(bool willTween)
    {
        if (willTween)
        {
            moveAgain();

            animation.clip = animation.GetClip(TWEEN_ANIMATION_NAME);
            animation.Play();
        }
    }

    private void moveAgain()
    {
    }
}
