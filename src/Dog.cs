/*
 * Drives the player dog. A tap jumps it with an upward impulse, Dash slides it between three lane
 * transforms over a timed lerp, and Update counts down the stun, magnet, invincibility and hit
 * timers. Die, Stunt and the trigger callbacks decide whether a hit spends the extra life, stuns
 * the dog or ends the run and reports to GameManager. Restart, hooked to GameManager.OnRestart,
 * puts everything back in lane B at the start position; the live instance is exposed through
 * instance, set in Awake.
 */
using UnityEngine;
using System;
public class Dog : MonoBehaviour
{
    public static Dog instance;
    int _lifeCount;
    public Spawner spawner;
    public SpriteRenderer head;
    public SpriteRenderer body;
    public Collider2D mainColider;
    public Rigidbody2D rigid2D;

    public Transform startPosition;
    public Transform endPosition;
    public Transform limitTop;
    public Vector2 currentPostion;

    /// <summary>
    /// FOrce
    /// </summary>
    public float velocity;
    public float invincibleBoost;

    public bool isDead;
    public bool debug;
    public bool isMoving;
    public bool stunted;
    public bool onTop;
    public bool catched;
    public bool changeLine;
    public bool aiming;
    public bool invincible;
    public bool end;
    public bool hited;

    public float timeTakenDuringLerp = 0.5f;
    public float aimingDistance = 0.5f;

    public float stuntedDuration;
    public float stuntedElapsedTime;
    public float aimingElapsedTime;
    public float invincibleElapsedTime;
    public float hitedElapsedTime;

    public float aimingDuration = 4f;
    public float invincibleDuration = 3f;
    public float hitedDuration = 3f;

    /// <summary>
    /// Position des couloirs
    /// </summary>
    public Transform corridorA;
    public Transform corridorB;
    public Transform corridorC;
    public Transform currentCorridor;
    public Transform ladder;

    /// <summary>
    /// Action fired when lane changed
    /// </summary>
    public Action OnMove;






    /// <summary>
    /// Assignment always stores 1, whatever the value; Die spends it back to 0 on the next unforced
    /// hit, and Restart clears it.
    /// </summary>
    public int LifeCount
    {
        get
        {
            return _lifeCount;
        }
        set
        {
            _lifeCount = 1;
        }
    }






    public Animator anim;
    public GameObject trailPref;
    public ParticleSystem aimingEffect;
    public ObjectPooler pooler;
    public float distance;
    float _curTime;
    float lastYPosition;
    public LimitVelocity limitVelocity;
    public AudioSource audio;


    public void Awake()
    {
        instance = this;
    }
    void Start()
    {
        GameManager.OnRestart += Restart;
    }
    void OnDestroy()
    {
        GameManager.OnRestart -= Restart;
    }

    /// <summary>
    /// Ignored while dead, stunned, catched or in the end sequence. endPosition is assigned before
    /// the isMoving check, so a call during a running slide retargets its end without restarting
    /// its timer.
    /// </summary>
    public void Move(Transform endPosition)
    {

        if (!isDead && !stunted && !catched && !end)
        {
            this.endPosition = endPosition;

            if (transform.position.x != endPosition.position.x)
            {

                if (!isMoving)
                {
                    isMoving = true;
                    currentCorridor = endPosition;
                    // The lerp in FixedUpdate starts here and holds the height at this y for the
                    // whole slide, overriding vertical physics until it ends.
                    currentPostion = transform.position;
                    _curTime = 0;

                    //OnMove
                    if (OnMove != null)
                        OnMove();


                }
            }
        }
    }

    public void Forward()
    {
        if (!isDead && !end)
        {
            GameManager.TotalTap = 1;
        }
    
       
        // No jump while inside the Top limit trigger, while stunned, or while changeLine is true;
        // Dash sets and clears changeLine, and the end of the slide clears it.
        if (!isDead && !stunted && !onTop && !changeLine && !end)
        { 
            audio.PlayOneShot(SoundManager.instance.GetFX(SoundManager.FXSound.Jump));
            var trail = pooler.GetObject<AutoDisable>(trailPref, transform.position);
            trail.gameObject.SetActive(true);
            anim.SetTrigger("Swim");
            rigid2D.AddForce(Vector2.up * velocity, ForceMode2D.Impulse);
        }
    }
    /// <summary>
    /// Jumps without any of Forward's state checks, sound or trail.
    /// </summary>
    public void SwimmTuto()
    {
        anim.SetTrigger("Swim");
        rigid2D.AddForce(Vector2.up * velocity, ForceMode2D.Impulse);
    }


    /// <summary>
    /// Instant lane snaps that keep the height and leave currentCorridor unchanged.
    /// </summary>
    public void MoveCenter()
    {
        transform.position = new Vector3(corridorB.position.x, transform.position.y);
    }
    public void MoveRight()
    {
        transform.position = new Vector3(corridorC.position.x, transform.position.y);
    }
    public void MoveLeft()
    {
        transform.position = new Vector3(corridorA.position.x, transform.position.y);
    }
    void Update()
    {

        

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Debug.Break();
        }

        //Stunt 
        if (stunted)
        {
            // Each timer counts down the remaining seconds and clears its flag once it reaches
            // zero.
            stuntedElapsedTime -= Time.deltaTime;
            if (stuntedElapsedTime <= 0)
            {
                stuntedElapsedTime = 0;
                anim.SetTrigger("Idle");
                stunted = false;
            }
        }


        //Aiming
        if (aiming)
        {
            aimingElapsedTime -= Time.deltaTime;
            if (aimingElapsedTime <= 0)
            {
                aimingElapsedTime = 0;
                aimingEffect.gameObject.SetActive(false);
                aiming = false;
            }

        }

        //Invincible (held for the whole end sequence, whose EndGame sets it)
        if (invincible && !end)
        {
            invincibleElapsedTime -= Time.deltaTime;
            if (invincibleElapsedTime <= 0)
            {
                invincibleElapsedTime = 0;
                anim.SetBool("Invincible", false);
                // Restores the skin given to LoadDog, replacing the superDog sprites set by
                // Invicible.
                dogAnimation.LoadDog(_dogItem);
                invincible = false;
            }

        }

        //Hited
        if (hited)
        {
            hitedElapsedTime -= Time.deltaTime;
            if (hitedElapsedTime <= 0)
            {
                // Resets to the full duration rather than to zero, so the value holds a whole
                // period once the hit ends.
                hitedElapsedTime = hitedDuration  ;
                anim.SetBool("Hited", false);
                hited = false;
            }

        }


    }
    public void FixedUpdate()
    {

        // Inside FixedUpdate, Time.deltaTime is the fixed step; with timeTakenDuringLerp 0.5 and a
        // 0.02 s step, _curTime grows by 0.04 per step and the slide takes 25 steps. Vector3.Lerp
        // clamps t at 1.
        if (isMoving)
        {
            // Iterate over the distance to be covered, increasing _curTime by the speed of the object multiplied by when you last called this method
            _curTime += Time.deltaTime / timeTakenDuringLerp;

            transform.position = Vector3.Lerp(currentPostion, new Vector2(endPosition.position.x, currentPostion.y), _curTime);

            //Stop current move if destination is reached
            if (_curTime >= 1.0f)
                isMoving = changeLine = false;


 


        }
        // The end sequence reuses _curTime, reset by EndGame, and moves from currentPostion (where
        // EndGame found the dog) to the ladder over two seconds, then calls
        // GameManager.EndGame once.
        if (!isDead && end)
        {
            _curTime += Time.deltaTime / 2;
            transform.position = Vector3.Lerp(currentPostion, ladder.position, _curTime);

            if (_curTime >= 1.0f)
            {
                end = false;
                GameManager.EndGame();
            }
        }


    }

    /// <summary>
    /// Setting invincible keeps unforced hits from killing or stunning the dog, and making the body
    /// kinematic stops gravity from pulling against the scripted move.
    /// </summary>
    public void EndGame()
    {
        _curTime = 0;
        currentPostion = transform.position;
        end = true;
        invincible = true;
        rigid2D.isKinematic = true;
    }
    public void Die(bool force = false)
    {

        // An unforced hit while a life remains only starts the hit state and spends the life.
        if (!force && _lifeCount > 0)
        {

            hited = true;
            hitedElapsedTime = hitedDuration;
            anim.SetBool("Hited", true);
            _lifeCount = 0;
            return;
        }
        
        // This parses as (!hited && !invincible) || force, so a forced death such as the Bottom
        // limit ignores the hit and invincible states. The isDead check keeps GameOver from firing
        // twice.
        if (!hited && !invincible || force)
        {
            if (!isDead)
            {
                isDead = true;
                invincibleElapsedTime = 0;
                aimingElapsedTime = 0;
                head.enabled = false;
                body.enabled = false;
                spawner.Stop();
                mainColider.enabled = false;
                rigid2D.isKinematic = true;
                aimingEffect.gameObject.SetActive(false);

                anim.SetBool("Hited", false);
                anim.SetTrigger("Die");
                SoundManager.instance.Play(SoundManager.MusicSound.OnDie, SoundManager.AudioGroup.Music, false, true);
                GameManager.ShakeCam();
                GameManager.GameOver();
            }
        }
    }
    public void Display()
    {
        anim.SetTrigger("Idle");
        head.enabled = true;
        body.enabled = true;
        rigid2D.isKinematic = false;
        mainColider.enabled = true;
        transform.position = startPosition.position;
    }

    /// <summary>
    /// Applies only when no stun, invincibility or hit is in progress. The duration is added to the
    /// remaining time, which the Update countdown leaves at zero, and velocity is zeroed so the dog
    /// stops dead.
    /// </summary>
    public void Stunt()
    {
        if (!stunted && !invincible && !hited)
        {
            stunted = true;
            anim.SetTrigger("Hit");
            stuntedElapsedTime += stuntedDuration;
            rigid2D.velocity = Vector2.zero;


        }


    }
    /// <summary>
    /// Called through GameManager.OnRestart; the reset flag is only passed on to spawner.Restart.
    /// </summary>
    public void Restart(bool reset)
    {


        isDead = false;
        anim.SetTrigger("Idle");
        head.enabled = true;
        head.color = Color.white;
        body.enabled = true;
        body.color = Color.white;
        mainColider.enabled = true;
        anim.SetBool("Hited", false);
        end = false;
        _lifeCount = 0;
        spawner.Restart(reset);
        hitedElapsedTime = hitedDuration;


        transform.position = startPosition.position;
        currentCorridor = corridorB;
        stuntedElapsedTime = 0;
        onTop = false;
        stunted = false;
        rigid2D.isKinematic = false;
        //Desactivate aiming
        aimingEffect.gameObject.SetActive(false);

        // In debug mode the body stays kinematic with its collider off, so the trigger callbacks
        // cannot fire.
        if (debug)
        {
            rigid2D.isKinematic = debug;

            mainColider.enabled = false;
        }



    }


    public void Magnet()
    {
        aimingEffect.gameObject.SetActive(true);
        aimingElapsedTime = aimingDuration;
        aiming = true;



    }
    /// <summary>
    /// Pausing the LimitVelocity clamp for one second lets the upward impulse of 5 times
    /// invincibleBoost exceed the maximum vertical speed. superDog must hold head, body and hurt
    /// sprites at indices 0, 1 and 2.
    /// </summary>
    public void Invicible()
    {

        anim.SetBool("Hited", false);
        invincibleElapsedTime = invincibleDuration;
        invincible = true;
        StartCoroutine(limitVelocity.Pause(1f));
        rigid2D.AddForce(new Vector3(0, 5f, 0) * invincibleBoost, ForceMode2D.Impulse);

        dogAnimation.LoadDog(superDog);
        anim.SetBool("Invincible", true);

    }
    [SerializeField]private DogAnimation dogAnimation;
    public Sprite[] superDog;

    private DogItem _dogItem;
    /// <summary>
    /// Limit triggers are told apart by name: Bottom kills even through invincibility, while Top
    /// sets onTop, which blocks Forward until the dog exits it.
    /// </summary>
    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Limit" && other.name == "Bottom")
        {
            Die(true);

        }
        else if (other.tag == "Limit" && other.name == "Top")
        {
            onTop = true;
        }
    }

    public virtual void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Limit" && other.name == "Top")
        {
            onTop = false;
        }

    }

    /// <summary>
    /// Direction 0 recentres from either edge lane, 1 moves one lane right toward C, and -1 moves
    /// one lane left toward A; the call is ignored mid-slide. changeLine records whether a lane
    /// change was requested; for example, from A direction 1 goes to B, again goes to C, and a
    /// third call sets changeLine false.
    /// </summary>
    public void Dash(int direction)
    {
        if (!isMoving)
        { 
            //Centre
            if (direction == 0)
            {
                if (currentCorridor == corridorC || currentCorridor == corridorA)
                {
                    Move(corridorB);
                    changeLine = true;
                }
                else
                {
                    changeLine = false;
                }
            }
            else if (direction == 1)
            {
                if (currentCorridor == corridorA)
                {
                    Move(corridorB);
                    changeLine = true;
                }
                else if (currentCorridor == corridorB)
                {
                    Move(corridorC);
                    changeLine = true;

                }
                else
                {
                    changeLine = false;
                }


            }
            else if (direction == -1)
            {


                if (currentCorridor == corridorB)
                {
                    Move(corridorA);
                    changeLine = true;
                }
                else if (currentCorridor == corridorC)
                {
                    Move(corridorB);
                    changeLine = true;
                }
                else
                {
                    changeLine = false;
                }
            }
        }
    }

    /// <summary>
    /// Plays the electrocution and ends the magnet; the Die that ends its clip ends the run. Unlike
    /// Die, it touches no renderers, physics or GameManager.
    /// </summary>
    public void Electrocuted()
    {
        anim.SetTrigger("Electrocuted");
        aimingEffect.gameObject.SetActive(false);
        aiming = false;
    }

    /// <summary>
    /// Stores the skin so that the end of invincibility can restore it.
    /// </summary>
    internal void LoadDog(DogItem dogItem)
    {
        _dogItem = dogItem;
        dogAnimation.LoadDog(dogItem);
    }
}
