/*
 * Drives one rider on a 2D bike, either the human player or a bot, by turning a speed value into
 * force, clamping horizontal speed, tracking whether it is grounded and running a two-stage jump
 * with flips. An outside controller calls Init once, then Move and Process repeatedly, and Release
 * when the race ends. Update and CheckIfGrounded keep isGrounded, canJump and doubleJump in step,
 * and the jump methods read these flags. Bots also keep pace with the player's x position, and
 * they jump at random times, when they pass "Detector" triggers and when they fall onto barriers.
 * Every delayed DOTween call is stored so that Release can kill it.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// main class for one single player game controller
/// </summary>
public class PlayerParams : MonoBehaviour {

    #region params
    public float jumpForce;
    public float doubleJumpForce;
    /// <summary>
    /// velocityModifyer is always stored as a positive or negative copy of its own magnitude, so
    /// only its size matters as set in the Inspector. allowedDistance is how far a bot may drift
    /// from the player before its speed is corrected.
    /// </summary>
    public float velocityModifyer = 0.2f, allowedDistance = 9f;
    public float maxSpeed;
    /// <summary>
    /// These bound the random delay before a bot jumps at a Detector, and Process tweens
    /// minJumpDelay at runtime.
    /// </summary>
    private float minJumpDelay = 0.3f;
    private float maxJumpDelay = 1f;

    public bool inactive;
    private bool 

        canJump, 
        doubleJump, 

        isGrounded = false,
        hitBarrier = false,

        opponent,
        velocityChange = false,
        tmpB,
        slowDown;

    public int ID;


    /// <summary>
    /// hitID holds the instance ID of the last trigger entered, so a collider is handled only once
    /// until a different one is entered. hitCount counts Process calls during a barrier stop.
    /// </summary>
    private int
        hitCount,
        hitID;

    /// <summary>
    /// motorForce scales the human's drive and caps speed in LimitVelocity. It ranges from 0 to 1,
    /// or up to 1.2 when boosted.
    /// </summary>
    private float
        distToGround = 2f,
        motorForce = 1f,

        distance,
        acceleration;


    private Vector3 DefaultPlayerOutScreenPos = new Vector3(-20f, -1.53f, 0f),

        tmpv3;

    public LayerMask Ground;
    public LayerMask Barriers;
    public Transform CenterOfMass;
    public Transform DistanceChecker;
    public Transform playerTransform;

    public Rigidbody2D rigidbody_component;

    private JointMotor2D motortmp, motor_zero;

    public Transform[] WheelsT;

    public HingeJoint2D[] Motors;
    public Animator PedalsA, EyesA;
    public MouthAnimationScript MouthController;
    public SpriteOrdering SpriteOrderer;
    public SpriteRenderer bike_lights;

    public AudioClip jumpSound, selfSound;
    public AudioClip playerJump;


    private bool limitVel = true;
    /// <summary>
    /// hitDuration is counted in Process calls: 30 for bots, and halved to 15 for the human.
    /// </summary>
    private int hitDuration = 30;

    private float groundCheckLength = 0.5f;
    /// <summary>
    /// max_velocity is the base horizontal speed cap, multiplied by motorForce. For example, 3.5 *
    /// 1.2 = 4.2 when boosted.
    /// </summary>
    private float max_velocity = 3.5f;

    float
        tmpf,
        randomJump;

    /// <summary>
    /// This list holds every delayed or value tween started here, so Release can kill any still
    /// pending. Entries are cleared only in Release.
    /// </summary>
    List<Tween> TweensToKill = new List<Tween>();

    private Vector2 savedSpeed;

    private RaycastHit2D hit_result;

    #endregion

    /// <summary>
    /// enemy detection system
    /// if player passes barriers, enemy jumps
    /// </summary>
    /// <param name="coll"></param>
    void OnTriggerEnter2D(Collider2D coll)
    {
        // This skips repeated handling of the same object until another trigger is entered. Init
        // resets hitID to 0.
        if (hitID != coll.gameObject.GetInstanceID())
        {

            hitID = coll.gameObject.GetInstanceID();
            if (coll.tag.Equals("Detector") && opponent && !inactive)
            {
                // The third argument makes the call run on unscaled time. This first DelayedJump
                // only starts a single jump.
                TweensToKill.Add(DOVirtual.DelayedCall(UnityEngine.Random.Range(minJumpDelay, maxJumpDelay), () =>
                {
                    DelayedJump(false);

                }, true));
            }

            if (coll.tag.Equals("Barrier"))
            {
                if (!hitBarrier)
                {
                    // The barrier stops the bike dead, and Process then keeps x velocity at zero
                    // for the hit window.
                    rigidbody_component.velocity = Vector2.zero;
                    hitCount = 0;
                    hitBarrier = true;
                }
                
            }

        }
    }

    /// <summary>
    /// method can add/subtract torque
    /// </summary>
    /// <param name="amount"></param>
    public void ModifyMotorTorque(float amount, bool forsage)
    {
        // Torque changes while airborne are ignored.
        if (isGrounded)
        {
            motorForce += amount;
            if (!forsage)
            {
                // Example: with motorForce 1.1 and amount 0.5, the non-boosted path clamps the
                // result to 1, while the boosted path clamps it to 1.2.
                if (motorForce > 1) { motorForce = 1; }
                if (motorForce < 0) { motorForce = 0; }
            }
            else
            {
                if (motorForce > 1.2f) { motorForce = 1.2f; }
                if (motorForce < 0) { motorForce = 0; }
            }
        }
    }

    void Update()
    {
        tmpB = false;
        // The bike counts as grounded if any wheel's short downward ray hits ground. A hit at the
        // ray origin reports distance 0 and does not count.
        for (int j = 0; j < WheelsT.Length; j++)
        {
            var wheel = WheelsT[j];
            Debug.DrawRay(wheel.position, -Vector2.up * groundCheckLength, Color.red);
            tmpB = tmpB || (Physics2D.Raycast(wheel.position, -Vector2.up, groundCheckLength, Playground2Controller.Instance.GroundLayer).distance > 0f);
        }

        // On the frame of landing, this lifts the rotation freeze set after a jump and restores
        // both jump stages.
        if (!isGrounded && tmpB)
        {
            rigidbody_component.constraints = RigidbodyConstraints2D.None;
            canJump = true;
            doubleJump = false;
        }


        isGrounded = tmpB;

        LimitVelocity();


    }

    /// <summary>
    /// process for bot players - checks player's position and velocity and change accordingly
    /// jump on random barriers
    /// controller class calls this method, do not delete !!!
    /// </summary>
    public void Process()
    {
        // For the human, maxSpeed is a running peak of x velocity.
        if (rigidbody_component.velocity.x > maxSpeed &&  !opponent)
        {
            maxSpeed = rigidbody_component.velocity.x;
        }

        if (!opponent)
        {
            if (Playground2Controller.Instance.IsRaceStarted())
            {
                if (isGrounded)
                {
                    if (Playground2Controller.Instance.GetMode())
                    {
                        // In the mode where GetMode is true, the human's force drains 0.002 per
                        // grounded call, so a full 1.0 reaches 0 after 500 calls unless
                        // ModifyMotorTorque adds some back.
                        ModifyMotorTorque(-0.002f, true);
                    }
                }
            }
        }

        if (opponent && !inactive)
        {
            //AI players
            if (Playground2Controller.Instance.IsRaceStarted())
            {
                if (velocityChange)
                {
                    // acceleration falls from its start value (0.8–1) by 0.001 per call, so a
                    // correction lasts about 800–1000 calls. It then resets to 1 and allows a new
                    // check.
                    if (acceleration < 0f)
                    {
                        acceleration = 1f;
                        velocityChange = false;
                    }
                    else
                    {
                        acceleration -= 0.001f;
                    }
                }

                //bot jump on barriers
                if (playerTransform.rotation.z > -0.19f)
                {
                    // This is true briefly each time the clock passes a multiple of randomJump.
                    // After Init, the first gap is 15–75 s and later gaps are 2–5 s.
                    if (Time.time % randomJump < 0.012f)
                    {
                        Jump(0f);
                        // There is a 2.5% chance (0.5 out of 20) to queue a random DelayedJump 1 s
                        // later.
                        if (UnityEngine.Random.Range(0f, 20f) < 0.5f)
                        {
                            TweensToKill.Add(DOVirtual.DelayedCall(1f, () =>
                            {
                                DelayedJump(true);
                            }, true));
                        }
                        randomJump = UnityEngine.Random.Range(2f, 5f);
                    }
                }


                //AI management
                if (playerTransform.position.x < Playground2Controller.Instance.FinishF.position.x - 25f &&
                    playerTransform.position.x > Playground2Controller.Instance.StartF.position.x + 25f)
                {
                    tmpf = playerTransform.position.x - Playground2Controller.Instance.GetPlayersPosX();

                    if (!velocityChange && Playground2Controller.Instance.GetMode())
                    {
                        if (Mathf.Abs(tmpf) > allowedDistance)
                        {
                            velocityChange = true;
                            // A bot ahead of the player gets a negative modifier and one behind
                            // gets a positive one. Example: 12 units ahead with 0.2 gives -0.2, so
                            // with acceleration 0.9 Move sets motorForce to 1 - 0.18 = 0.82.
                            velocityModifyer = tmpf > 0f ? Mathf.Abs(velocityModifyer) * -1f : Mathf.Abs(velocityModifyer);
                            acceleration = 1f * UnityEngine.Random.Range(0.8f, 1f);
                        }
                    }
                    else if (tmpf > 5f && !slowDown)
                    {
                        slowDown = true;
                        // This tweens minJumpDelay from maxJumpDelay back to its current value
                        // over tmpf seconds, so a bot far ahead waits longer at Detectors for a
                        // while. slowDown blocks overlap until the tween completes.
                        TweensToKill.Add(DOVirtual.Float(maxJumpDelay, minJumpDelay, tmpf, (val) =>
                        {
                            minJumpDelay = val;
                        }).OnComplete(() => { slowDown = false; }));
                    }
                }
                else
                {
                    acceleration = 0f;
                }
            }
        }


        CheckIfGrounded();

        if (hitBarrier)
        {
            // The human's window is 15 calls and a bot's is 30. Counting from 0, the flag clears
            // on the call where hitCount + 1 reaches the limit, so the human is held for 15 calls.
            if (hitCount < hitDuration * (!opponent ? 0.5f : 1f))
            {
                rigidbody_component.velocity = Vector2.up * rigidbody_component.velocity.y;
                if (hitCount + 1 == hitDuration * (!opponent ? 0.5f : 1f))
                {
                    hitBarrier = false;
                }
                else
                {
                    hitCount++;
                }
            }
        }
    }


    /// <summary>
    /// velocity limiter 
    /// </summary>
    void LimitVelocity()
    {
        if (limitVel)
        {
            tmpv3 = rigidbody_component.velocity;
            // The lower bound of 0 stops the bike rolling backwards, and a motorForce of 0 stops
            // forward motion too.
            tmpv3.x = Mathf.Clamp(tmpv3.x, 0, max_velocity * motorForce);

            rigidbody_component.velocity = tmpv3;
        }

    }   

    public void SetBikeLights(float value)
    {
        // The fade runs over 1 s.
        bike_lights.DOFade(value, 1f);
    }

    /// <summary>
    /// initialize player:
    /// orientates correctly on track,
    /// if needed enables/disables in game,
    /// random jump on barriers,
    /// supplies jointmotor with correct torque
    /// </summary>
    /// <param name="isOpponent"></param>
    /// <param name="inactive"></param>
    public void Init(bool isOpponent, bool inactive)
    {
        slowDown = false;
        // A zero duration hides the lights at once.
        bike_lights.DOFade(0f, 0f);
        hitID = 0;
        // The spawn point is set 2 units left of the screen's left edge, so the rider starts out
        // of view.
        DefaultPlayerOutScreenPos.x = GetScreen.left - 2f;
        playerTransform = transform;
        rigidbody_component = GetComponent<Rigidbody2D>();
        this.inactive = inactive;

        if (!inactive)
        {
            gameObject.SetActive(true);


            // This sets a long first interval for the bot's timed jumps in Process.
            randomJump = UnityEngine.Random.Range(1f, 5f) * 15f;

            tmpv3 = DefaultPlayerOutScreenPos;
            playerTransform.position = tmpv3;
            rigidbody_component.centerOfMass = CenterOfMass.localPosition;
            // Motors must hold at least one joint. JointMotor2D is a struct, so the copy is
            // changed here and then assigned back to each joint below.
            motortmp = Motors[0].motor;

            //zeroing all player's motors force as they are asleep
            motor_zero = motortmp;
            motor_zero.motorSpeed = 0f;

            opponent = isOpponent;

            //multiple motors on fast bike option
            if (Motors.Length > 1)
            {
                motortmp.maxMotorTorque = 30f;
            }
            else
            {
                // Only bots outside the GetMode mode get a random torque of 11.5–12.5, which
                // varies their speed.
                motortmp.maxMotorTorque = Playground2Controller.Instance.GetMode() ? 12f : 
                    (opponent ? UnityEngine.Random.Range(11.5f, 12.5f) : 12f) ;
            }
            foreach (HingeJoint2D item in Motors)
            {
                item.motor = motortmp;
            }




            if (SpriteOrderer != null)
                SpriteOrderer.ChangeOrder(isOpponent);


            FixAngle();
        }
		else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// main method for movement calculations
    /// velocity - speed supplied to joint motor
    /// </summary>
    /// <param name="velocity"></param>
    public void Move(float velocity)
    {
        if (!inactive)
        {

            if (opponent)
            {
                // Example: with a modifier of 0.2 and acceleration 0.9, motorForce is 1.18. Bots
                // ignore ModifyMotorTorque because this overwrites the value on every call.
                motorForce = 1 + (1 * velocityModifyer * acceleration);
            }

            if (!opponent)
            {
                velocity *= motorForce;
            }

            // The center of mass is reapplied whenever it differs from the CenterOfMass marker's
            // local position.
            if(!rigidbody_component.centerOfMass.Equals(CenterOfMass.localPosition))
            {
                rigidbody_component.centerOfMass = CenterOfMass.localPosition;
            }

            
            if (isGrounded)
            {
                // Force is applied along the bike's own forward axis, so on slopes it follows the
                // incline.
                rigidbody_component.AddForce(playerTransform.TransformDirection(Vector3.right) * velocity);

                // A zero input brakes instantly by clearing all velocity instead of coasting.
                if (velocity == 0f)
                {
                    rigidbody_component.velocity = Vector3.zero;
                }
                // The pedal animation runs at three times the forward speed and never goes
                // negative.
                PedalsA.speed = Mathf.Clamp(rigidbody_component.velocity.x * 3f, 0f, 1000f);
            }
            else
            {
                PedalsA.speed = 0f;
            }


        }
    }
    /// <summary>
    /// turns player flat onto ground
    /// </summary>
    void FixAngle()
    {
        playerTransform.DORotate(Vector3.zero, 0.2f);
    }

    void ResetYspeed()
    {
        tmpv3 = rigidbody_component.velocity;
        tmpv3.y = 0f;
        rigidbody_component.velocity = tmpv3;
    }


    public void SingleJump()
    {
        {
            // If the bike is pitched forward, it is rotated to 10 degrees over 0.5 s after a 0.1 s
            // delay, and rotation is then frozen until landing.
            if (playerTransform.rotation.z < -0.2f)
            {
                tmpv3 = Vector3.zero;
                tmpv3.z = 10f;
                playerTransform.DORotate(tmpv3, 0.5f).SetDelay(0.1f).OnComplete(FreezeRotation);
            }
 
            tmpv3 = rigidbody_component.velocity;
            tmpv3.y = 0f;
            // The jump keeps 87.5% of the forward speed.
            tmpv3.x *= .875f;
            rigidbody_component.velocity = tmpv3;

            tmpv3 = Vector3.zero;
            tmpv3.y = jumpForce;
            GetComponent<Rigidbody2D>().AddForce(tmpv3);

            // Both jump sounds play only when playerJump is assigned.
            if (playerJump)
            {
                if (opponent)
                {
                    tmpv3.x = Playground2Controller.Instance.ActionCam.position.x + GetScreen.width / 2f + 2f;
                    // The audible window runs from the camera x minus half the screen width to 2
                    // units past the right edge. Example: with the camera at 100 and a width of
                    // 20, the window is 90 to 112.
                    tmpv3.y = tmpv3.x - GetScreen.width - 2f;

                    if (playerTransform.position.x > tmpv3.y && playerTransform.position.x < tmpv3.x)
                    {
                        AudioController.PlaySound(jumpSound, Vector3.zero);
                    }
                }
                else
                {
                    AudioController.PlaySound(playerJump, Vector3.zero);
                }
            }
        }
    }

    public void DoubleJump(float xPos)
    {
        float angle = 0f;

        tmpv3 = rigidbody_component.velocity;
        tmpv3.y = 0f;
        rigidbody_component.velocity = tmpv3;

        // A positive xPos gives a -340 degree spin and anything else gives +370 degrees, added in
        // world space over 0.8 s. Rotation is frozen afterwards until landing.
        if (xPos > 0f)
        {
            angle = -340f;
        }
        else
        {
            angle = 370f;
        }



        playerTransform.DORotate(new Vector3(0f, 0f, angle), 0.8f, RotateMode.WorldAxisAdd).SetDelay(0.2f).OnComplete(FreezeRotation);
        tmpv3 = Vector3.zero;
        tmpv3.y = doubleJumpForce;
        rigidbody_component.AddForce(tmpv3);


        tmpv3.x = Playground2Controller.Instance.ActionCam.position.x + GetScreen.width / 2f + 2f;
        tmpv3.y = tmpv3.x - GetScreen.width - 2f;

        if (selfSound != null)
        {
            // The human always hears this sound, while a bot is heard only inside the camera
            // window.
            if ((playerTransform.position.x > tmpv3.y && playerTransform.position.x < tmpv3.x) || !opponent)
            {
                AudioController.PlaySound(selfSound, Vector3.zero);
            }
        }


    }
    /// <summary>
    /// not overly accurate detection whether player is grounded
    /// cast ray down from player's position
    /// </summary>
    public void CheckIfGrounded()
    {
        RaycastHit2D hit = Physics2D.Raycast(playerTransform.position, -Vector2.up, distToGround, Ground);
        // For a downward hit this distance is zero or negative, and hit.point is used only when a
        // collider was actually hit.
        distance = hit.point.y - playerTransform.position.y;

        if(hit.collider && distance > -2f)
        {
            rigidbody_component.constraints = RigidbodyConstraints2D.None;
        }

        if (opponent)
        {
            // doubleJump true means a bot has used its first jump. If it is falling onto a
            // barrier, the call below triggers the flip to clear it.
            if (doubleJump)
            {
                if (rigidbody_component.velocity.y < 0)
                {
                    Debug.DrawRay(playerTransform.position, -Vector2.up * 1f, Color.cyan);
                    hit_result = Physics2D.Raycast(playerTransform.position, Vector3.down, 1f, Barriers);
                    if (hit_result.collider && hit_result.collider.tag.Equals("Barrier"))
                    {
                        // The flip direction is random, with xPos between -0.5 and 0.5.
                        Jump(UnityEngine.Random.value - 0.5f);
                    }
                }
            }
        }
    }
	/// <summary>
	/// double jump - first single jump, then double
	/// </summary>
	/// <param name="xPos"></param>
   public void Jump(float xPos)
    {
        // This works as a two-stage state machine. The first call does a single jump and arms the
        // second stage, and the second call flips and uses up both stages. Update and Grounded
        // restore both on landing, and nothing happens while the game is paused.
        if (canJump)
        {
            if (!GameManager.Instance.gPaused)
            {
                ResetYspeed();//zero out vertical velocity
                if (!doubleJump)
                {
                    doubleJump = true;
                    foreach (HingeJoint2D item in Motors)//disable motors for better jump height
                    {
                        // The motors are turned off here, and nothing shown turns them back on.
                        item.useMotor = false;
                    }
                    SingleJump();
                }
                else
                {
                    canJump = false;
                    doubleJump = false;
                    DoubleJump(xPos);
                    MouthController.PlayJumpAnimation();
                }
            }
        }
    }

    void DelayedJump(bool random = false)
    {
        // Random jumps are skipped when the bike is pitched forward. No jump of either kind starts
        // within 15 units of the finish.
        if ((random && playerTransform.rotation.z > -0.2f) || !random)
        {
            if (playerTransform.position.x < Playground2Controller.Instance.FinishF.position.x - 15f)
            {
                Jump(UnityEngine.Random.Range(-1f, 1f));

                if (random)
                {
                    // Range(0, 10) returns 0–9, so only 9 passes, a 10% chance. The chained call
                    // 0.2 s later becomes the second, flipping jump.
                    if (UnityEngine.Random.Range(0, 10) > 8)
                    {
                        TweensToKill.Add(DOVirtual.DelayedCall(0.2f, () =>
                        {
                            DelayedJump(false);
                        }, true));
                    }
                }
            }
        }
    }

    public void Grounded()
    {
        // This is the same landing reset that Update performs, exposed so other code can force it.
        isGrounded = true;
        canJump = true;
        doubleJump = false;
        rigidbody_component.constraints = RigidbodyConstraints2D.None;
    }

    /// <summary>
    /// when race ends, restores sprite order and kills pending tweens
    /// </summary>
    public void Release()
    {
        // Inactive riders were never reordered in Init, so they are skipped here.
        if (!inactive && SpriteOrderer != null)
        {
            SpriteOrderer.ChangeOrder(opponent, true);
        }

        foreach (var item in TweensToKill)
        {
            item.Kill();
        }
        TweensToKill.Clear();
    }

    /// <summary>
    /// Rotation stays frozen after a jump tween until a landing path sets the constraints back to
    /// None.
    /// </summary>
    void FreezeRotation() { rigidbody_component.constraints = RigidbodyConstraints2D.FreezeRotation; }
    void FreezeRotationOnLanding() { rigidbody_component.constraints = RigidbodyConstraints2D.FreezeRotation; }
}
