/*
 * Drives a melee boss through a loop of idle, run and attack. Idle picks the next move at random
 * and schedules OnRun or Attack with Invoke. Update slides the boss toward a target near the
 * player and probes ahead with raycasts, and Attack turns a pending move into a leap, a jump
 * attack or more running. The inherited enemyState gates what Update does, while the local state
 * field holds the pending move. hit cancels pending Invokes and plays a flinch, stagger or death,
 * and OutAttack, OutHit or landing from an attack go back to Idle.
 */
using UnityEngine;

public class Boss1Control : EnemyControl
{
    /// <summary>
    /// Values 2 and 3 are the results of the Random.Range(2, 4) casts in Idle, so their numbers
    /// must stay consecutive.
    /// </summary>
    public enum enemy1State
    {
        run = 1,
        attack = 2,
        attackjump = 3
    };

    Vector2 moveTarget;
    /// <summary>
    /// Tracks the planned position, including y, but only its x is copied to the transform while
    /// running.
    /// </summary>
    Vector3 PosCur;
    public float speed;

    /// <summary>
    /// Horizontal speed set every frame while isAttackMove is on, using the facing sign from
    /// transform.right.x.
    /// </summary>
    public float _veloAttack;

    /// <summary>
    /// Launch velocity for a leap attack; x is mirrored by facing, so the default is (-7, 7) when
    /// facing left.
    /// </summary>
    public Vector2 _velocityAttack = new Vector2(7, 7);

    /// <summary>
    /// Each of these arrays is read as a [min, max] pair at indices 0 and 1, so each needs at least
    /// two entries.
    /// </summary>
    public float[] delayRun;
    public float[] delayAttack;

    public float[] rangeMove;
    public float[] rangeAttack;

    public Transform CheckPos, CheckPos2;
    public Transform CheckHit;

    public GameObject EfHit;

    /// <summary>
    /// Counts flinches in a row; a third one without a reset triggers the stagger in hit.
    /// </summary>
    int countHit;

    bool isAttackMove;

    enemy1State state;

    // Use this for initialization
    void Start()
    {
        PosCur = transform.position;
        Idle();
    }

    // Update is called once per frame
    void Update()
    {
        // The boss turns to face the player only when it is not dying, flinching or attacking, so
        // a leap keeps its direction.
        if (enemyState != EnemyState.die && enemyState != EnemyState.hit && enemyState != EnemyState.attack)
        {
            if (transform.position.x < PlayerControl.Instance.transform.position.x)
                transform.eulerAngles = Vector2.zero;
            else
                transform.eulerAngles = new Vector2(0, 180);
        }


        if (enemyState == EnemyState.run)
        {
            // Movement only moves the x position, so the y position stays under physics control
            // while the boss runs toward the target.
            PosCur = Vector3.MoveTowards(PosCur, moveTarget, speed * Time.smoothDeltaTime);
            transform.position = new Vector2(PosCur.x, transform.position.y);

            // Arrival is an exact float match, which works because MoveTowards returns the target
            // itself once it is within one step.
            if (transform.position.x == moveTarget.x)
            {
                Idle();
            }

            else if (state == enemy1State.attack)
            {
                // An attack run stops early and schedules an attack as soon as the CheckPos2 probe
                // touches something on layer mask 256.
                RaycastHit2D hited1 = Physics2D.Raycast(transform.position, CheckPos2.position - transform.position, Vector3.Distance(transform.position, CheckPos2.position), 256);
                if (hited1.collider != null)
                {
                    Idle(true);
                }
            }
            else
            {
                // Plain runs and jump-attack runs use the CheckPos probe instead.
                RaycastHit2D hited1 = Physics2D.Raycast(transform.position, CheckPos.position - transform.position, Vector3.Distance(transform.position, CheckPos.position), 256);
                if (hited1.collider != null)
                {
                    Idle(true);
                }
            }
        }

        if(enemyState == EnemyState.attack)
        {
            if (isAttackMove)
            {
                // Sets the velocity and checks for a hit again on each frame while the attack is
                // active.
                rb2d.velocity = new Vector2(transform.right.x * _veloAttack, 0);
                CheckAttack(1);
            }
        }

        // The boss is kept within 6.3 units of the camera's x, so it cannot leave the screen.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, Camera.main.transform.position.x - 6.3f, Camera.main.transform.position.x + 6.3f), transform.position.y, transform.position.z);
    }

    /// <summary>
    /// With isAttack true, the random choice is skipped and an attack is always queued; it comes
    /// from Update when a probe touches its target during a run.
    /// </summary>
    void Idle(bool isAttack = false)
    {

        if (gameObject.layer != LayerMask.NameToLayer("enemy"))
        {
            gameObject.layer = LayerMask.NameToLayer("enemy");
        }
        enemyState = EnemyState.idle;
        animator.Play("idle", 0, 0);

        if(!isAttack)
        {
            // This is a 50 percent chance, because Random.Range with ints excludes its upper
            // bound: 0 or 1 out of 0 to 3.
            if (Random.Range(0, 4) < 2)
            {
                int r = Random.Range(0, 30);
                // With 20 of the 30 values, two runs in three are plain runs, and the rest pick an
                // attack type to approach for.
                if (r < 20)
                {
                    state = enemy1State.run;
                }
                else
                {
                    state = ((enemy1State)Random.Range(2, 4));
                }

                // Runs toward the next target after a random delay between delayRun[0] and
                // delayRun[1].
                Invoke("OnRun", Random.Range(delayRun[0], delayRun[1]));
            }
            else
            {
                state = ((enemy1State)Random.Range(2, 4));

                Invoke("Attack", Random.Range(delayAttack[0], delayAttack[1]));
            }
        }
        else
        {
            state = ((enemy1State)Random.Range(2, 4));
            Invoke("Attack", Random.Range(delayAttack[0], delayAttack[1]));
        }
    }

    void OnRun()
    {
        if (gameObject.layer != LayerMask.NameToLayer("enemy"))
        {
            gameObject.layer = LayerMask.NameToLayer("enemy");
        }
        enemyState = EnemyState.run;
        animator.Play("run", 0, 0);
        PosCur = transform.position;
        
        if(state == enemy1State.run || state == enemy1State.attack)
        {
            float value = Random.Range(rangeMove[0], rangeMove[1]);

            // With the player at x = 2 and value = 3, the target is x = 5 when the int roll is 0,
            // or x = 2 when it is 1, because the last term then cancels the offset.
            moveTarget = PlayerControl.Instance.transform.position + Vector3.right * value - Random.Range(0, 2) * Vector3.right * value;
        }
        else
        {
            // The jump attack takes its distance from rangeAttack, and the other moves take theirs
            // from rangeMove.
            float value = Random.Range(rangeAttack[0], rangeAttack[1]);

            moveTarget = PlayerControl.Instance.transform.position + Vector3.right * value - Random.Range(0, 2) * Vector3.right * value;
        }
    }

    /// <summary>
    /// Any value other than 1 turns the lunge off.
    /// </summary>
    void changeisattack(int value)
    {
        if (value == 1)
        {
            isAttackMove = true;
        }
        else
        {
            isAttackMove = false;
        }
    }

    void Attack()
    {
        if (gameObject.layer != LayerMask.NameToLayer("enemy"))
        {
            gameObject.layer = LayerMask.NameToLayer("enemy");
        }
        if (state == enemy1State.attack)
        {
            // A leap starts only if the CheckPos probe hits; otherwise the boss runs again and
            // keeps the same pending move.
            RaycastHit2D hited1 = Physics2D.Raycast(transform.position, CheckPos.position - transform.position, Vector3.Distance(transform.position, CheckPos.position), 256);
            if (hited1.collider != null)
            {
                animator.Play("attack", 0 , 0);
                enemyState = EnemyState.attack;
                rb2d.velocity = new Vector2(Mathf.Sign(transform.right.x) * _velocityAttack.x, _velocityAttack.y);
                
            }
            else
            {
                OnRun();
            }
        }
        else if(state == enemy1State.attackjump)
        {
            RaycastHit2D hited1 = Physics2D.Raycast(transform.position, CheckPos2.position - transform.position, Vector3.Distance(transform.position, CheckPos2.position), 256);
            if (hited1.collider != null)
            {
                // When the nearer CheckPos probe also hits, the jump attack becomes a plain leap,
                // and state is rewritten to match.
                RaycastHit2D hited2 = Physics2D.Raycast(transform.position, CheckPos.position - transform.position, Vector3.Distance(transform.position, CheckPos.position), 256);
                if (hited2.collider != null)
                {
                    animator.Play("attack", 0, 0);
                    state = enemy1State.attack;
                    enemyState = EnemyState.attack;
                    rb2d.velocity = new Vector2(Mathf.Sign(transform.right.x) * _velocityAttack.x, _velocityAttack.y);
                }
                else
                {
                    animator.Play("attackjump", 0, 0);
                    enemyState = EnemyState.attack;
                }
            }
            else
            {
                OnRun();
            }
        }
    }

    void rungCamera()
    {
        DeadzoneCamera.Instance.rungCam();
    }

    void CheckAttack(int index)
    {
        // Checks the attack reach from the body to CheckHit with the same layer mask that the
        // approach probes use.
        RaycastHit2D hited = Physics2D.Raycast(transform.position, CheckHit.position - transform.position, Vector3.Distance(CheckHit.position, transform.position), 256);
        if (hited.collider != null)
        {
            // Index 0 gives the lighter knockback, (3, 7) with 1 as the third argument. Any other
            // index gives (4, 7) with 3.
            if (index == 0)
            {
                PlayerControl.Instance.hit(dame, new Vector2(3, 7), 1, transform.position);

                Instantiate(EfHit, hited.point, transform.rotation);
            }
            else
            {
                PlayerControl.Instance.hit(dame, new Vector2(4, 7), 3, transform.position);

                Instantiate(EfHit, hited.point, transform.rotation);
            }

            AudioControl.Instance.OpenSound("hitkiem");
        }
    }
    void OpenSound(string name)
    {
        AudioControl.Instance.OpenSound(name);
    }
    public override void hit(float _dame, bool isReset = false, bool isFinish = false)
    {
        base.hit(_dame, isReset, isFinish);
        // Cancels any pending OnRun or Attack, so a hit interrupts the scheduled move.
        CancelInvoke();
        isAttackMove = false;
        AudioControl.Instance.OpenSound("hittaykhong");
        if (hp > 0)
        {
            countHit++;

            // When isReset is set, the count starts from zero again. This also stops the stagger
            // for this hit.
            if (isReset)
            {
                countHit = 0;
            }

            enemyState = EnemyState.hit;
            // On the third hit in a row, the count goes back to zero. The boss moves to the nothit
            // layer and gets knocked back and up.
            if (countHit > 2)
            {
                countHit = 0;
                animator.Play("hitfinal", 0, 0);

                gameObject.layer = LayerMask.NameToLayer("nothit");

                rb2d.velocity = new Vector2(-transform.right.x * 4, 6);

                AudioControl.Instance.OpenSound("die1");
            }
            else
            {
                animator.Play("hit", 0, 0);
                if (isReset)
                {
                    rb2d.velocity = -transform.right * 1.5f;
                }
                else
                {
                    rb2d.velocity = -transform.right * 4;
                }
            }
        }
        else
        {
            // When hp drops to zero or below, the boss dies. It leaves the hit layer, is thrown
            // away from its facing, and reports to DeadzoneCamera.
            enemyState = EnemyState.die;
            animator.Play("die", 0, 0);

            gameObject.layer = LayerMask.NameToLayer("nothit");

            rb2d.velocity = new Vector2(-Mathf.Sign(transform.right.x) * 7, 7);

            DeadzoneCamera.Instance.CheckEnemy();

            AudioControl.Instance.OpenSound("die1");
        }
    }

    /// <summary>
    /// Ends an attack by returning to Idle and stopping the body.
    /// </summary>
    void OutAttack()
    {
        Idle();
        rb2d.velocity = Vector2.zero;
    }

    /// <summary>
    /// Ends a flinch or stagger by returning to Idle. It also moves the boss back onto the enemy
    /// layer, which the stagger changed.
    /// </summary>
    void OutHit()
    {
        Idle();
        rb2d.velocity = Vector2.zero;

        if (gameObject.layer != LayerMask.NameToLayer("enemy"))
        {
            gameObject.layer = LayerMask.NameToLayer("enemy");
        }
    }

    /// <summary>
    /// When the boss lands on ground during an attack, the attack ends; when it lands while dying,
    /// it only stops.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.tag == "ground")
        {
            if(enemyState == EnemyState.attack)
            {
                rb2d.velocity = Vector2.zero;
                Idle();
            }
            else if(enemyState == EnemyState.die)
            {
                rb2d.velocity = Vector2.zero;
            }
        }
    }
}
