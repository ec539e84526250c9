/*
 * Drives a 2D rider character on a Rigidbody2D. Each physics step first probes the surroundings
 * with overlap circles to update grounding, stones, pickups and homes, then applies
 * ground-following forces for the current CharacterState. Update handles input and visuals: it
 * aligns the pivot to the ground, jumps on a mouse press, spins in the air while the button is
 * held, steers during flight and opens or closes the trail animators by speed. currentState,
 * riderCount and the passenger objects in stateSetings together describe what the character
 * carries: RuningThing and Toilet contacts add riders, and FallDown sheds them. Coroutines hold
 * the timed flags fallLock, jumping, accelerate and flying, which gate these transitions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class PlayerMoveMent : MonoBehaviour {
    [Header("Player属性")]
    public Animator animator;
    public Animator trailAnimator;
    public Animator trailAnimatorBlue;
    /// <summary>
    /// Mirrors the last value sent to trailAnimator's "Open" bool, so SetBool is only called when
    /// the value changes.
    /// </summary>
    private bool opening;
    /// <summary>
    /// Rotated visual root. Its up and right axes give footVector2 and the flight direction.
    /// </summary>
    public Transform pivot;
    public CharacterState currentState;
    public CharacterState startState;

    /// <summary>
    /// RecoverFromStop puts rough on the body while stopped and smooth back on afterwards.
    /// </summary>
    public PhysicsMaterial2D smooth;
    public PhysicsMaterial2D rough;

    private Rigidbody2D myRigid;
    private CircleCollider2D circleCollider;
    /// <summary>
    /// Offset from transform.position to the nearest ground point, so it points from the centre
    /// toward the ground. Its normalized value is the "down" used for jumps, forces and alignment,
    /// and its perpendicular (-y, x) is the direction of travel.
    /// </summary>
    private Vector2 groundpoint;
    /// <summary>
    /// Direction the feet point. On landing it is compared with groundpoint to judge whether the
    /// landing was bad.
    /// </summary>
    public Vector2 footVector2 = Vector2.down;

    public bool isGrounded;
    public LayerMask layerGround;
    public LayerMask layerStone;
    public LayerMask layerCar;
    public LayerMask layerHome;
    /// <summary>
    /// Shared by all four overlap checks in CheckState. SetState overwrites it with the new state's
    /// groundCheckRadius.
    /// </summary>
    public float groundCheckSphereRadiue;
    /// <summary>
    /// Applied along groundpoint, toward the ground, on every grounded step to keep contact.
    /// </summary>
    public float groundStayForce;
    /// <summary>
    /// True for 0.2 s after a jump (set by Jumping), so repeated clicks cannot stack jump impulses.
    /// </summary>
    public bool jumping;
    /// <summary>
    /// While true, bad landings and stones do not call FallDown. Set by both FallWaitTime
    /// overloads.
    /// </summary>
    public bool fallLock;

    /// <summary>
    /// True for one second per boost. While set, Move uses accelerateForce instead of the state's
    /// force and ignores maxSpeed.
    /// </summary>
    public bool accelerate;
    public bool flying;
    public float accelerateForce;
    /// <summary>
    /// Degrees turned in the air since LeaveGround zeroed it. Holding the button adds to it and
    /// easing toward the velocity subtracts from it.
    /// </summary>
    public float roationRecord;

    /// <summary>
    /// When the velocity component away from the ground is below this, Move projects the velocity
    /// onto the travel direction.
    /// </summary>
    public float upSpeedLimit;
    /// <summary>
    /// RecoverFromStop counts recover down from 10 by recoverSpeed per second, so a stop lasts
    /// about 10 / recoverSpeed seconds, e.g. 2 s at 5.
    /// </summary>
    [Range(1, 10)]
    public float recoverSpeed;
    /// <summary>
    /// Fall2Ground only starts a boost while this is below 0.05, which holds before any stop and
    /// after recovery ends.
    /// </summary>
    private float recover;

    /// <summary>
    /// Passengers carried on the current mount. Each FallDown in a rider state removes one before
    /// the mount itself is dropped.
    /// </summary>
    public int riderCount;
    [Header("State Setting")]
    public StateSeting[] stateSetings;
    [Header("Trail")]
    public TrailRenderer trailGround;
    public TrailRenderer trailAccelerate;
    /// <summary>
    /// FallDown and Fly spawn cars[0] for a shed passgers1 or RiderMushRoom mount and cars[1] for a
    /// shed passgers2 or RiderSage mount. StopFly spawns cars[2].
    /// </summary>
    public GameObject[] cars;
    public GameObject flyMachine;

    /// <summary>
    /// Kept so a stone hit can stop the Fly timer before calling StopFly itself.
    /// </summary>
    private Coroutine flyRoutine;
    /// <summary>
    /// Kept so a new boost restarts the one-second timer instead of running two in parallel.
    /// </summary>
    private Coroutine speedUpRoutine;

    private void Awake() {
        //注册信息
        myRigid = GetComponent<Rigidbody2D>();
        circleCollider = GetComponent<CircleCollider2D>();
    }
    /// <summary>
    /// Runs after Awake, so the cached components exist. SetState does nothing if startState is
    /// Stop or equals the serialized currentState.
    /// </summary>
    private void Start() {
        footVector2 = pivot.up* -1;
        SetState(startState);
    }
    /// <summary>
    /// Editor view: a yellow check circle and foot line, plus a red marker at the contact point
    /// while grounded.
    /// </summary>
    private void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, groundCheckSphereRadiue);
        Gizmos.DrawLine(transform.position, transform.position + (Vector3)footVector2);
        if (isGrounded) {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(groundpoint + (Vector2)transform.position, 0.1f);
        }
    }
    /// <summary>
    /// CheckState runs first so Move works with this step's groundpoint, isGrounded and state.
    /// </summary>
    private void FixedUpdate() {
        CheckState();
        Move();
    }
    private void Update() {

        if(currentState != CharacterState.Stop) {
            // On the ground the feet follow the ground direction and the pivot's down axis is
            // turned onto it. Jumps can only start here.
            if (isGrounded && !flying) {
                    footVector2 = groundpoint.normalized;
              
                pivot.rotation = Quaternion.FromToRotation(Vector3.down, footVector2);
                //方块跳跃
                if (Input.GetMouseButtonDown(0)) {
                    Jump();
                }
            } 
        }
        
        //角色在空中旋转
        if (currentState != CharacterState.Stop&&!isGrounded) {
            // 250 degrees per second, e.g. about 4.17 degrees per frame at 60 fps.
            float roationSpeed = 250 * Time.deltaTime;
            if (!flying) {
                //不是飞行状态
                if (!Input.GetMouseButtonDown(0)) {
                    // Holding turns counterclockwise and records the degrees for the trick count
                    // in Fall2Ground.
                    if (Input.GetMouseButton(0)) {
                        pivot.Rotate(Vector3.forward, roationSpeed);
                        roationRecord += roationSpeed;
                        footVector2 = -pivot.up;
                    } else {
                        // Released: the pivot eases clockwise toward the velocity at a quarter of
                        // the hold speed. With the velocity 30 degrees clockwise of pivot.right
                        // (angle -30) and a step of about -1.04, it turns -1.04; once the gap is
                        // smaller than a step, e.g. -0.5, it turns exactly that far.
                        // Counterclockwise gaps and speeds of 0.2 or less are left alone.
                        float angleSpeed = -roationSpeed/4;
                       if(myRigid.velocity.magnitude> 0.2f) {
                            float angle = Vector2.SignedAngle(pivot.right, myRigid.velocity.normalized);
                            if(angle<0) {
                                if (angle < angleSpeed) {
                                    pivot.Rotate(Vector3.forward, angleSpeed);
                                    roationRecord += angleSpeed;
                                    footVector2 = -pivot.up;
                                } else {
                                    pivot.Rotate(Vector3.forward, angle);
                                    roationRecord += angle;
                                    footVector2 = -pivot.up;
                                }
                                
                            }
                        }
                    }
                }
            } else {
                // Flying: the angle of pivot.right above horizontal. Holding tilts up to 40
                // degrees, releasing tilts down at half speed to -25. Flight rotation is not
                // recorded.
                float angle = Vector2.SignedAngle(Vector2.right, pivot.right);
                if (Input.GetMouseButton(0)) {
                    if (angle < 40) {
                        pivot.Rotate(Vector3.forward, roationSpeed);
                        footVector2 = -pivot.up;
                    }
                } else {
                    if (angle > -25) {
                        pivot.Rotate(Vector3.forward, -roationSpeed/2);
                        footVector2 = -pivot.up;
                    }
                }
            }
            
        } 
        //尾气
        if (currentState != CharacterState.Stop) {
            // Hysteresis: the trail opens above 12 and closes below 11, so speeds near one
            // threshold do not flicker it. Boosting or stopping also closes it.
            float speed = myRigid.velocity.magnitude;
            if (!opening) {
                if (speed > 12 && !accelerate) {
                    trailAnimator.SetBool("Open", true);
                    opening = true;
                }
            } else {
                if (speed < 11 || accelerate) {
                    trailAnimator.SetBool("Open", false);
                    opening = false;
                }
            }
        } else {
            if (opening) {
                trailAnimator.SetBool("Open", false);
                opening = false;
            }
        }

        // P starts flight directly, without a pickup.
        if (Input.GetKeyDown(KeyCode.P)) {
            if (!flying) {
                StartFly();
            }
        }
    }

    private void CheckState() {
        // The ground probe yields the state changes: Fall2Ground and LeaveGround run only on the
        // edge between airborne and grounded, and never while flying.
        Collider2D[] c2d = Physics2D.OverlapCircleAll(myRigid.position, groundCheckSphereRadiue, layerGround);
        if(c2d.Length < 1) {
            //如果检测不到任何东西
            if (isGrounded && !flying) {
                    LeaveGround();
                }
            isGrounded = false;
            
        } else {
            if (c2d.Length == 1) {
                //如果检测一个点
                groundpoint = c2d[0].ClosestPoint(myRigid.position) - (Vector2)transform.position;
                if (!isGrounded && !flying) {
                    Fall2Ground();
                }
                isGrounded = true;
            }else {
                //如果检测到多个点，则仅在y轴上
                groundpoint =Vector2.down* groundpoint.magnitude;
                if (!isGrounded && !flying) {
                    Fall2Ground();
                }
                isGrounded = true;
            }
            
        }
        //踩到岩石则炸掉
        Collider2D c2dStone = Physics2D.OverlapCircle(myRigid.position, groundCheckSphereRadiue, layerStone);
        if (c2dStone != null) {
            Stone stone = c2dStone.GetComponent<Stone>();
            if (stone != null) {
                stone.Brocken();
                if (AudioManagers.audios != null) {
                    AudioManagers.audios.PlayStone();
                }
            }
            if (!fallLock && !accelerate && !flying) {
                FallDown();
            }else if (flying) {
                if (flyRoutine != null) {
                    StopCoroutine(flyRoutine);
                }
                StopFly();
            }
            
        }
        //碰到运行中的物体
        Collider2D c2dCar = Physics2D.OverlapCircle(myRigid.position, groundCheckSphereRadiue, layerCar);
        // Pickups are ignored while flying and for objects already flagged disapear. The outcome
        // depends on currentState, and Stop takes nothing.
        if(c2dCar!=null && !flying) {
            RuningThing c2dRun = c2dCar.GetComponent<RuningThing>();
            if(c2dRun != null && !c2dRun.disapear) {
                // From Run, Car.小蘑菇 mounts RiderMushRoom and Car.大贤者 mounts RiderSage with no
                // passenger. Either way a 0.2 s fallLock follows. Car.虚空终端 starts flight.
                if(currentState == CharacterState.Run) {
                    if (c2dRun.car == Car.小蘑菇) {
                        SetState(CharacterState.RiderMushRoom);
                        StopCoroutine(FallWaitTime());
                        StartCoroutine(FallWaitTime(0.2f));
                        c2dRun.Destroy();
                        if (AudioManagers.audios != null) {
                            AudioManagers.audios.PlayMushRoom();
                        }
                    }else if (c2dRun.car == Car.大贤者) {
                        SetState(CharacterState.RiderSage);
                        StopCoroutine(FallWaitTime());
                        StartCoroutine(FallWaitTime(0.2f));
                        // SetState has already shown the RiderSage sprite. Here only its passenger
                        // slot is hidden.
                        stateSetings[3].passgers1.SetActive(false);
                        c2dRun.Destroy();
                        if (AudioManagers.audios != null) {
                            AudioManagers.audios.PlaySage();
                        }
                    }else if (c2dRun.car == Car.虚空终端) {
                        if (AudioManagers.audios != null) {
                            AudioManagers.audios.PlaySage();
                        }
                        c2dRun.Destroy();
                        StartFly();
                    }
                }else if(currentState == CharacterState.RiderMushRoom) {
                    // The mushroom mount becomes the sage's passenger, so riderCount is 1 and
                    // passgers1 is shown after the switch.
                    if (c2dRun.car == Car.大贤者) {
                        SetState(CharacterState.RiderSage);
                        StopCoroutine(FallWaitTime());
                        StartCoroutine(FallWaitTime(0.2f));
                        riderCount=1;
                        stateSetings[3].passgers1.SetActive(true);
                        c2dRun.Destroy();
                        if (AudioManagers.audios != null) {
                            AudioManagers.audios.PlaySage();
                        }
                    } else if (c2dRun.car == Car.虚空终端) {
                        if (AudioManagers.audios != null) {
                            AudioManagers.audios.PlaySage();
                        }
                        c2dRun.Destroy();
                        StartFly();
                    }
                }else if(currentState == CharacterState.RiderSage) {
                    // The sage carries one Car.小蘑菇 passenger. When riderCount is not 0, the pickup
                    // is left in the world.
                    if (c2dRun.car == Car.小蘑菇) {
                        if (riderCount == 0) {
                            riderCount = 1;
                            stateSetings[3].passgers1.SetActive(true);
                            c2dRun.Destroy();
                            if (AudioManagers.audios != null) {
                                AudioManagers.audios.PlayMushRoom();
                            }
                        }

                    }else if (c2dRun.car == Car.虚空终端) {
                        if (AudioManagers.audios != null) {
                            AudioManagers.audios.PlaySage();
                        }
                        c2dRun.Destroy();
                        StartFly();
                    }
                }else if(currentState == CharacterState.RiderChicken) {
                    // Each passenger kind has one slot on the chicken: passgers1 for Car.小蘑菇 and
                    // passgers2 for Car.大贤者. A filled slot leaves the pickup untouched. This state
                    // has no Car.虚空终端 branch.
                    if (c2dRun.car == Car.小蘑菇) {
                        if (!stateSetings[2].passgers1.activeSelf) {
                            riderCount++;
                            stateSetings[2].passgers1.SetActive(true);
                            c2dRun.Destroy();
                            if (AudioManagers.audios != null) {
                                AudioManagers.audios.PlayMushRoom();
                            }
                        }
                    }else if (c2dRun.car == Car.大贤者) {
                        if (!stateSetings[2].passgers2.activeSelf) {
                            riderCount++;
                            stateSetings[2].passgers2.SetActive(true);
                            c2dRun.Destroy();
                            if (AudioManagers.audios != null) {
                                AudioManagers.audios.PlaySage();
                            }
                        }

                    }
                }
            }
            
        }
        // A Toilet gives its chicken once. hasChicken is cleared before the state check, so the
        // chicken is used up even in RiderChicken or Stop, where nothing changes.
        Collider2D c2dHome = Physics2D.OverlapCircle(myRigid.position, groundCheckSphereRadiue, layerHome);
        if (c2dHome != null) {
            Toilet toilet = c2dHome.GetComponent<Toilet>();
            if (toilet != null && toilet.hasChicken) {
                toilet.hasChicken = false;

                if(currentState == CharacterState.Run) {
                    //一个鸡骑
                    SetState(CharacterState.RiderChicken);
                    StopCoroutine(FallWaitTime());
                    StartCoroutine(FallWaitTime(0.2f));
                    // No passenger object is shown, so the first FallDown in this state only
                    // lowers riderCount to 0 and the next one dismounts.
                    riderCount =1;
                    if (AudioManagers.audios != null) {
                        AudioManagers.audios.PlayChicken();
                    }
                   }else if(currentState == CharacterState.RiderMushRoom) {
                    SetState(CharacterState.RiderChicken);
                    StopCoroutine(FallWaitTime());
                    StartCoroutine(FallWaitTime(0.2f));
                    // The mushroom moves into passgers1, giving riderCount 2.
                    stateSetings[2].passgers1.SetActive(true);
                    riderCount = 2;
                    if (AudioManagers.audios != null) {
                        AudioManagers.audios.PlayChicken();
                    }
                }else if(currentState == CharacterState.RiderSage) {
                    SetState(CharacterState.RiderChicken);
                    StopCoroutine(FallWaitTime());
                    StartCoroutine(FallWaitTime(0.2f));
                    // An empty sage fills passgers2 (count 2), and a sage carrying a mushroom
                    // fills both slots (count 3). Any other riderCount changes neither the slots
                    // nor the count.
                    if (riderCount == 0) {
                        stateSetings[2].passgers2.SetActive(true);
                        riderCount = 2;
                    }else if (riderCount == 1) {
                        stateSetings[2].passgers1.SetActive(true);
                        stateSetings[2].passgers2.SetActive(true);
                        riderCount = 3;
                    }
                    if (AudioManagers.audios != null) {
                        AudioManagers.audios.PlayChicken();
                    }
                } 
            }
        }

    }
    private void Fall2Ground() {
        if(currentState!= CharacterState.Stop) {
             // The ground trail and walk sound resume only outside Stop, but the jump trails of
             // all five states are always cut.
             trailGround.emitting = true;
            if (AudioManagers.audios != null) {
                AudioManagers.audios.WalkSound(false);
            }

        }

        stateSetings[0].trailJump.emitting = false;
        stateSetings[1].trailJump.emitting = false;
        stateSetings[2].trailJump.emitting = false;
        stateSetings[3].trailJump.emitting = false;
        stateSetings[4].trailJump.emitting = false;
        if (!fallLock) {
            // angle is how far the feet miss the ground direction, and speedOld is the velocity
            // toward the ground. E.g. 40 degrees off at 2 units/s gives FallDown, while 40 degrees
            // off at 0.3 does not.
            float angle = Vector2.SignedAngle(footVector2, groundpoint.normalized);
            float speedOld = Vector2.Dot(groundpoint.normalized, myRigid.velocity);
            
            Debug.Log(angle);
            if (angle > 25 || angle < -25) {
                
                if (speedOld > 0.5f ) {
                    FallDown();
                }
            }
        }
        //检测到地面， 开始计算旋转圈数
        int circle = (int)roationRecord / 360;
        int angleNew = (int)roationRecord % 360;

        if (circle > 0 || angleNew > 300) {
            if (!fallLock && recover < 0.05f && currentState != CharacterState.Stop) {
                StartSpeedUP();
            }
        }
    }
    /// <summary>
    /// Run falls into Stop with the body laid on its side and a timed recovery. The rider states
    /// shed one passenger or drop to Run, then lock falls for 2 s. currentState is assigned
    /// directly, because SetState ignores Stop.
    /// </summary>
    private void  FallDown() {
        float angle = Vector2.SignedAngle(footVector2, groundpoint.normalized);
        if(currentState == CharacterState.Run) {
            currentState = CharacterState.Stop;
            // The sign of the landing angle picks the side: a positive angle points the pivot's
            // down axis to -x.
            if (angle > 0) {
                pivot.rotation = Quaternion.FromToRotation(Vector3.down, new Vector3(-1, 0, 0));
            } else {
                pivot.rotation = Quaternion.FromToRotation(Vector3.down, new Vector3(1, 0, 0));
            }

            StartCoroutine(RecoverFromStop());
        }else if(currentState == CharacterState.RiderSage) {
            if (riderCount > 0) {
                riderCount --;
                // Shed riders appear 0.2 above the character and are tossed up and slightly back
                // at (-1, 6).
                GameObject go1 = Instantiate(cars[0], transform.position + Vector3.up * 0.2f, Quaternion.identity);
                stateSetings[3].passgers1.SetActive(false);
               // With a passenger, the sage drops passgers1 as cars[0]. Without one, the sage
               // itself leaves as cars[1] and the rider returns to Run.
               go1.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 6);
            } else {
                SetState(CharacterState.Run);
                GameObject go1 = Instantiate(cars[1], transform.position + Vector3.up * 0.2f, Quaternion.identity);
                go1.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 6);
            }
            StartCoroutine(FallWaitTime());
        }else if (currentState == CharacterState.RiderChicken) {
            if (riderCount > 0) {
                riderCount --;
                // passgers1 is shed before passgers2. When riderCount reaches 0, the chicken is
                // dropped without spawning anything.
                if (stateSetings[2].passgers1.activeSelf) {
                    stateSetings[2].passgers1.SetActive(false);
                    GameObject go1 = Instantiate(cars[0], transform.position + Vector3.up * 0.2f, Quaternion.identity);
                    go1.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 6);
                } else if (stateSetings[2].passgers2.activeSelf) {
                    stateSetings[2].passgers2.SetActive(false);
                    GameObject go1 = Instantiate(cars[1], transform.position + Vector3.up * 0.2f, Quaternion.identity);
                    go1.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 6);
                }
            } else {
                SetState(CharacterState.Run);
            }
            StartCoroutine(FallWaitTime());
        }else if(currentState == CharacterState.RiderStool) {
            // This state always ends in Run, whatever riderCount was.
            if (riderCount > 0) {
                riderCount --;
                if (stateSetings[2].passgers1.activeSelf) {
                    stateSetings[2].passgers1.SetActive(false);
                    
                }
            }else {
                SetState(CharacterState.Run);
            }
            SetState(CharacterState.Run);
            //摩托不会掉落任何东西
            StartCoroutine(FallWaitTime());
        } else if (currentState == CharacterState.RiderMushRoom) {
            // The mushroom mount is dropped as cars[0] and the rider returns to Run.
            SetState(CharacterState.Run);
            GameObject go1 = Instantiate(cars[0], transform.position + Vector3.up * 0.2f, Quaternion.identity);
            go1.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 6);
            StartCoroutine(FallWaitTime());
        }
    }
    /// <summary>
    /// Fixed 2 s lock, used after a fall.
    /// </summary>
    IEnumerator FallWaitTime() {
        fallLock = true;
        yield return new WaitForSeconds(2f);
        fallLock = false;
    }
    /// <summary>
    /// Shorter lock used after mounting. Times under 0.1 are raised to 0.1, e.g. 0.05 becomes 0.1.
    /// </summary>
    IEnumerator FallWaitTime(float time) {
        fallLock = true;
        if(time < 0.1f) {
            time = 0.1f;
        }
        yield return new WaitForSeconds(time);
        fallLock = false;
    }
    /// <summary>
    /// Airborne edge: the ground trail stops and the current state's jump trail starts (Stop has
    /// none). roationRecord restarts here, so tricks count from takeoff.
    /// </summary>
    private void LeaveGround() {
        trailGround.emitting = false;
        if (AudioManagers.audios != null) {
            AudioManagers.audios.WalkSound(true);
        }
        if(currentState == CharacterState.Run) {
            stateSetings[0].trailJump.emitting = true;
        }else if(currentState == CharacterState.RiderStool) {
            stateSetings[1].trailJump.emitting = true;
        }else if (currentState == CharacterState.RiderChicken) {
            stateSetings[2].trailJump.emitting = true;
        }else if (currentState == CharacterState.RiderSage) {
            stateSetings[3].trailJump.emitting = true;
        }else if (currentState == CharacterState.RiderMushRoom) {
            stateSetings[4].trailJump.emitting = true;
        }
        roationRecord = 0;
    }
    /// <summary>
    /// The impulse is added to the current velocity, opposite groundpoint. E.g. on flat ground
    /// groundpoint normalizes to (0, -1), so a jumpValue of 8 adds 8 upward.
    /// </summary>
    private void Jump() {
        if (!jumping) {
            if (currentState == CharacterState.Run) {
                myRigid.velocity -= groundpoint.normalized * stateSetings[0].jumpValue;
                StartCoroutine(Jumping());
            } else if (currentState == CharacterState.RiderStool) {
                myRigid.velocity -= groundpoint.normalized * stateSetings[1].jumpValue;
                StartCoroutine(Jumping());
            } else if (currentState == CharacterState.RiderChicken) {
                myRigid.velocity -= groundpoint.normalized * stateSetings[2].jumpValue;
                StartCoroutine(Jumping());
            } else if (currentState == CharacterState.RiderSage) {
                myRigid.velocity -= groundpoint.normalized * stateSetings[3].jumpValue;
                StartCoroutine(Jumping());
            } else if (currentState == CharacterState.RiderMushRoom) {
                myRigid.velocity -= groundpoint.normalized * stateSetings[4].jumpValue;
                StartCoroutine(Jumping());
            }
        }
    }
    /// <summary>
    /// Lockout that stops Jump from adding a second impulse in the next 0.2 s.
    /// </summary>
    IEnumerator Jumping() {
        
        jumping = true;
        yield return new WaitForSeconds(0.2f);
        jumping = false;
    }
    /// <summary>
    /// While stopped, the ground trail is off, friction is raised and the animation is frozen.
    /// </summary>
    IEnumerator RecoverFromStop() {
        trailGround.emitting = false;
        myRigid.sharedMaterial = rough;
        animator.speed = 0;
        recover = 10;
        // The loop ends on the first negative value, which leaves recover below 0.05 so boosts are
        // allowed again.
        do {
            yield return new WaitForEndOfFrame();
            recover -= recoverSpeed * Time.deltaTime;
        } while (recover >= 0) ;
        // Returns to Run by direct assignment. FallDown never changed sprites when entering Stop,
        // so none need swapping back.
        currentState = CharacterState.Run;

        myRigid.sharedMaterial = smooth;
        trailGround.emitting = true;
        animator.speed = 1;
    }
    /// <summary>
    /// Stop has no branch here, so a stopped rider moves only under physics and the rough material.
    /// The five rider branches run the same steps with their own stateSetings entry.
    /// </summary>
    private void Move() {
        if (isGrounded  && !flying) {//在地面
            if (currentState == CharacterState.Run) {//骑自行车
                
                float speed = myRigid.velocity.magnitude;
                // Perpendicular to groundpoint: for a groundpoint of (0, -1) this is (1, 0), so
                // forward runs along the slope.
                Vector2 vector2 = new Vector2(-groundpoint.y, groundpoint.x).normalized;
                // Below minSpeed the velocity is replaced outright by forward motion at minSpeed.
                if (speed < stateSetings[0].minSpeed) {
                    myRigid.velocity = vector2 * stateSetings[0].minSpeed;
                }
                //向上速度上限
                float speedUp = Vector2.Dot(myRigid.velocity, -groundpoint.normalized);
                float speedRight = Vector2.Dot(myRigid.velocity, vector2);
                if (speedUp < upSpeedLimit) {
                    myRigid.velocity = vector2 * speedRight;
                }

                //根据当前速度增加力量，以及抵消地面的弹力
                if (accelerate) {
                    myRigid.AddForce(vector2 * accelerateForce + groundpoint.normalized * groundStayForce);
                } else {
                    if (speed < stateSetings[0].maxSpeed) {
                        myRigid.AddForce(vector2 * stateSetings[0].force + groundpoint.normalized * groundStayForce);
                    }
                }
                 
            } else if (currentState== CharacterState.RiderStool) {//骑摩托车
                // Same steps with stateSetings[1].
                float speed = myRigid.velocity.magnitude;
                Vector2 vector2 = new Vector2(-groundpoint.y, groundpoint.x).normalized;
                if(speed< stateSetings[1].minSpeed) {
                    myRigid.velocity = vector2 * stateSetings[1].minSpeed;
                }
                //向上速度上限
                float speedUp = Vector2.Dot(myRigid.velocity, -groundpoint.normalized);
                float speedRight = Vector2.Dot(myRigid.velocity, vector2);
                if (speedUp < upSpeedLimit) {
                    myRigid.velocity = vector2 * speedRight;
                }
                //根据当前速度增加力量，以及抵消地面的弹力
                if (accelerate) {
                    myRigid.AddForce(vector2 * accelerateForce + groundpoint.normalized * groundStayForce);
                } else {
                    if (speed < stateSetings[1].maxSpeed) {
                        myRigid.AddForce(vector2 * stateSetings[1].force + groundpoint.normalized * groundStayForce);
                    }
                }
                
            }else if(currentState == CharacterState.RiderChicken) {
                // Same steps with stateSetings[2].
                float speed = myRigid.velocity.magnitude;
                Vector2 vector2 = new Vector2(-groundpoint.y, groundpoint.x).normalized;
                if (speed < stateSetings[2].minSpeed) {
                    myRigid.velocity = vector2 * stateSetings[2].minSpeed;
                }
                //向上速度上限
                float speedUp = Vector2.Dot(myRigid.velocity, -groundpoint.normalized);
                float speedRight = Vector2.Dot(myRigid.velocity, vector2);
                if (speedUp < upSpeedLimit) {
                    myRigid.velocity = vector2 * speedRight;
                }
                //根据当前速度增加力量，以及抵消地面的弹力
                if (accelerate) {
                    myRigid.AddForce(vector2 * accelerateForce + groundpoint.normalized * groundStayForce);
                } else {
                    if (speed < stateSetings[2].maxSpeed) {
                        myRigid.AddForce(vector2 * stateSetings[2].force + groundpoint.normalized * groundStayForce);
                    }
                }
                
            } else if (currentState == CharacterState.RiderSage) {
                // Same steps with stateSetings[3].
                float speed = myRigid.velocity.magnitude;
                Vector2 vector2 = new Vector2(-groundpoint.y, groundpoint.x).normalized;
                if (speed < stateSetings[3].minSpeed) {
                    myRigid.velocity = vector2 * stateSetings[3].minSpeed;
                }
                //向上速度上限
                float speedUp = Vector2.Dot(myRigid.velocity, -groundpoint.normalized);
                float speedRight = Vector2.Dot(myRigid.velocity, vector2);
                if (speedUp < upSpeedLimit) {
                    myRigid.velocity = vector2 * speedRight;
                }

                //根据当前速度增加力量，以及抵消地面的弹力
                if (accelerate) {
                    myRigid.AddForce(vector2 * accelerateForce + groundpoint.normalized * groundStayForce);
                } else {
                    if (speed < stateSetings[3].maxSpeed) {
                        myRigid.AddForce(vector2 * stateSetings[3].force + groundpoint.normalized * groundStayForce);
                    }
                }
           
            } else if (currentState == CharacterState.RiderMushRoom) {
                // Same steps with stateSetings[4].
                float speed = myRigid.velocity.magnitude;
                Vector2 vector2 = new Vector2(-groundpoint.y, groundpoint.x).normalized;
                if (speed < stateSetings[4].minSpeed) {
                    myRigid.velocity = vector2 * stateSetings[4].minSpeed;
                }
                //向上速度上限
                float speedUp = Vector2.Dot(myRigid.velocity, -groundpoint.normalized);
                float speedRight = Vector2.Dot(myRigid.velocity, vector2);
                if (speedUp < upSpeedLimit) {
                    myRigid.velocity = vector2 * speedRight;
                }

                //根据当前速度增加力量，以及抵消地面的弹力
                if (accelerate) {
                    myRigid.AddForce(vector2 * accelerateForce + groundpoint.normalized * groundStayForce);
                } else {
                    if (speed < stateSetings[4].maxSpeed) {
                        myRigid.AddForce(vector2 * stateSetings[4].force + groundpoint.normalized * groundStayForce);
                    }
                }
                
            }
        } 
        if (flying) {
            //在空中，且为飞行状态
            Vector2 vector2 = Vector2.Lerp(pivot.right, myRigid.velocity.normalized, 0.9f);
            myRigid.velocity = vector2 * 16;
        }
        
       
    }
    private void StartSpeedUP() {
        // A new boost restarts the timer. The blue trail is only opened when no boost is already
        // running.
        if (speedUpRoutine != null) {
            StopCoroutine(speedUpRoutine);
        }
        if (!accelerate) {
            trailAnimatorBlue.SetBool("Open",true);
        }
        
        speedUpRoutine = StartCoroutine(SpeedUp());

    }
    /// <summary>
    /// One second of boost, after which the blue trail closes.
    /// </summary>
    IEnumerator SpeedUp() {
        accelerate = true;
        yield return new WaitForSeconds(1);
        accelerate = false;
        trailAnimatorBlue.SetBool("Open", false);
    }
    void StartFly() {
        if (!flying) {
            flyRoutine = StartCoroutine(Fly());
        }
       
    }
    /// <summary>
    /// Called when the Fly timer ends or on a stone hit. Gravity returns to 1 and a cars[2] object
    /// is left at the character.
    /// </summary>
    private void StopFly() {
        
            flying = false;
            myRigid.gravityScale = 1;
            flyMachine.SetActive(false);
            Instantiate(cars[2], transform.position + Vector3.up * 0.2f, Quaternion.identity);
            
    }
    /// <summary>
    /// Sage and mushroom mounts are released back into the world and passengers are cleared. The
    /// rider, as Run, is then launched at 13 with its right axis at 45 degrees up, with gravity off
    /// for 5 s.
    /// </summary>
    IEnumerator Fly() {
        flying = true;
            riderCount = 0;
            if (currentState == CharacterState.RiderSage) {
                GameObject go1 = Instantiate(cars[1], transform.position + Vector3.up * 0.2f, Quaternion.identity);
                go1.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 6);

            } else if(currentState == CharacterState.RiderMushRoom) {
                GameObject go1 = Instantiate(cars[0], transform.position + Vector3.up * 0.2f, Quaternion.identity);
                go1.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 6);
            }

            SetState(CharacterState.Run);
            Vector2 vector2 = new Vector2(1, 1).normalized;
            
            pivot.rotation = Quaternion.FromToRotation(Vector3.right, vector2);
            
            myRigid.velocity = pivot.right *13;
            myRigid.gravityScale = 0;
            flyMachine.SetActive(true);
            yield return new WaitForSeconds(5);
            StopFly();

    }
    /// <summary>
    /// Replaces the whole velocity. The z part is dropped by the Vector3 to Vector2 conversion.
    /// </summary>
    public void AddSpeed(Vector3 speed) {
        myRigid.velocity = speed;
    }
    /// <summary>
    /// Requests for Stop or for the current state are ignored. Otherwise the old state's sprite
    /// (and the sage passenger) is hidden, then the new state's collider radius, check radius,
    /// trail position and sprite are applied.
    /// </summary>
    private void SetState(CharacterState state) {
        if(state != CharacterState.Stop) {
            if(currentState != state   ) {
                if(currentState == CharacterState.Run) {
                    stateSetings[0].sprite.SetActive(false);
                } else if(currentState == CharacterState.RiderStool) {
                    stateSetings[1].sprite.SetActive(false);
                }else if(currentState == CharacterState.RiderSage) {
                    if (stateSetings[3].passgers1.activeSelf) {
                        stateSetings[3].passgers1.SetActive(false);
                        
                    }
                    
                    stateSetings[3].sprite.SetActive(false);
                }else if (currentState == CharacterState.RiderChicken) {
                    stateSetings[2].sprite.SetActive(false);
                } else if (currentState == CharacterState.RiderMushRoom) {
                    
                    stateSetings[4].sprite.SetActive(false);
                }
                currentState = state;
                if(state== CharacterState.Run) {
                    circleCollider.radius = stateSetings[0].rigidRadius;
                    groundCheckSphereRadiue = stateSetings[0].groundCheckRadius;
                    trailGround.transform.localPosition = stateSetings[0].groundTrail;
                    
                    stateSetings[0].sprite.SetActive(true);
                }else if (state == CharacterState.RiderStool) {
                    circleCollider.radius = stateSetings[1].rigidRadius;
                    groundCheckSphereRadiue = stateSetings[1].groundCheckRadius;
                    trailGround.transform.localPosition = stateSetings[1].groundTrail;
                    
                    stateSetings[1].sprite.SetActive(true);
                }else if (state == CharacterState.RiderSage) {
                    circleCollider.radius = stateSetings[3].rigidRadius;
                    groundCheckSphereRadiue = stateSetings[3].groundCheckRadius;
                    trailGround.transform.localPosition = stateSetings[3].groundTrail;
                    
                    stateSetings[3].sprite.SetActive(true);
                }else if (state == CharacterState.RiderChicken) {
                    circleCollider.radius = stateSetings[2].rigidRadius;
                    groundCheckSphereRadiue = stateSetings[2].groundCheckRadius;
                    trailGround.transform.localPosition = stateSetings[2].groundTrail;
                    
                    stateSetings[2].sprite.SetActive(true);
                }else if (state == CharacterState.RiderMushRoom) {
                    circleCollider.radius = stateSetings[4].rigidRadius;
                    groundCheckSphereRadiue = stateSetings[4].groundCheckRadius;
                    trailGround.transform.localPosition = stateSetings[4].groundTrail;
                    
                    stateSetings[4].sprite.SetActive(true);
                }
            }
        }
    }


}
