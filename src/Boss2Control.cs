/*
 * Drives a boss that shoots and fights in melee, on the same loop as the melee boss. Idle picks a
 * move with weighted chances and schedules OnRun or Attack by Invoke. Update moves the boss toward
 * a spot near the player and probes ahead with raycasts, and Attack starts a leap or a jump
 * attack. The isAttack flag opens a window in which each frame tests for a hit, and the window
 * closes after one hit lands. CreateBullet and OutAttack1 add a shot and a second leap. hit,
 * OutAttack, OutHit and landing all return to Idle or stop the body.
 */
using UnityEngine;

public class Boss2Control : EnemyControl
{
    /// <summary>
    /// The numbers 2 and 3 map to hit indexes 0 and 1 through (int)state - 2 in Update.
    /// </summary>
    public enum enemy1State
    {
        run = 1,
        attack = 2,
        attackjump = 3
    };

    Vector2 moveTarget;
    Vector3 PosCur;
    public float speed;

    /// <summary>
    /// Leap velocity, mirrored in x by facing; (7, 7) facing right becomes (-7, 7) facing left.
    /// </summary>
    public Vector2 _velocityAttack = new Vector2(7, 7);

    /// <summary>
    /// Each array is read as a [min, max] pair at indices 0 and 1.
    /// </summary>
    public float[] delayRun;
    public float[] delayAttack;

    public float[] rangeMove;
    public float[] rangeAttack;

    public Transform CheckPos, CheckPos2;
    public Transform CheckHit;

    public Transform PosFire;

    public GameObject EfHit;

    public GameObject bl;

    public string au;

    bool isAttack;

    int countHit;

    public enemy1State state;

    // Use this for initialization
    void Start()
    {
        PosCur = transform.position;
        Idle();
    }

    // Update is called once per frame
    void Update()
    {
        if (enemyState != EnemyState.die && enemyState != EnemyState.hit && enemyState != EnemyState.attack)
        {
            if (transform.position.x < PlayerControl.Instance.transform.position.x)
                transform.eulerAngles = Vector2.zero;
            else
                transform.eulerAngles = new Vector2(0, 180);
        }

        if(enemyState == EnemyState.attack && isAttack)
        {
            // The leap gives index 0 and the jump attack gives index 1, so each move has its own
            // knockback.
            CheckAttack((int)state - 2);
        }

        if (enemyState == EnemyState.run)
        {
            // Only x is applied to the transform, so y stays under physics.
            PosCur = Vector3.MoveTowards(PosCur, moveTarget, speed * Time.smoothDeltaTime);
            transform.position = new Vector2(PosCur.x, transform.position.y);

            // The exact match holds because MoveTowards lands on the target once it is within one
            // step.
            if (transform.position.x == moveTarget.x)
            {
                Idle();
            }


            else if(state == enemy1State.attackjump)
            {
                // A run for the jump attack uses the CheckPos2 probe, and every other run uses
                // CheckPos. When the probe touches layer mask 256, the boss goes straight to an
                // attack.
                RaycastHit2D hited1 = Physics2D.Raycast(transform.position, CheckPos2.position - transform.position, Vector3.Distance(transform.position, CheckPos2.position), 256);
                if (hited1.collider != null)
                {
                    Idle(true);
                }
            }
            else
            {
                RaycastHit2D hited1 = Physics2D.Raycast(transform.position, CheckPos.position - transform.position, Vector3.Distance(transform.position, CheckPos.position), 256);
                if (hited1.collider != null)
                {
                    Idle(true);
                }
            }
        }

        // Keeps the boss within 6.3 units of the camera's x.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, Camera.main.transform.position.x - 6.3f, Camera.main.transform.position.x + 6.3f), transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Any value other than 0 opens the hit window.
    /// </summary>
    void ChangeIsAttack(int value)
    {
        if(value == 0)
        {
            isAttack = false;
        }
        else
        {
            isAttack = true;
        }
    }

    void Idle(bool isAttack = false)
    {

        if (gameObject.layer != LayerMask.NameToLayer("enemy"))
        {
            gameObject.layer = LayerMask.NameToLayer("enemy");
        }
        enemyState = EnemyState.idle;
        animator.Play("idle", 0, 0);

        if (!isAttack)
        {
            // This is a 50 percent split between running and attacking, since the int Random.Range
            // excludes 4.
            if (Random.Range(0, 4) < 2)
            {
                int r = Random.Range(0, 30);
                // A run is plain 20 times in 30; otherwise it heads for an attack.
                if (r < 20)
                {
                    state = enemy1State.run;
                }
                else
                {
                    int r1 = Random.Range(0, 30);
                    // The attack is a leap 22 times in 30 and a jump attack 8 times in 30.
                    if(r1 < 22)
                    {
                        state = enemy1State.attack;
                    }
                    else
                    {
                        state = enemy1State.attackjump;
                    }
                }

                Invoke("OnRun", Random.Range(delayRun[0], delayRun[1]));
            }
            else
            {
                int r1 = Random.Range(0, 30);
                if (r1 < 22)
                {
                    state = enemy1State.attack;
                }
                else
                {
                    state = enemy1State.attackjump;
                }

                Invoke("Attack", Random.Range(delayAttack[0], delayAttack[1]));
            }
        }
        else
        {
            int r1 = Random.Range(0, 30);
            if (r1 < 22)
            {
                state = enemy1State.attack;
            }
            else
            {
                state = enemy1State.attackjump;
            }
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

        // The jump attack uses the rangeMove distance, and only the leap uses rangeAttack. The
        // target is the player's x plus that value, or the player's x exactly when the int roll is
        // 1.
        if (state == enemy1State.run || state == enemy1State.attackjump)
        {
            float value = Random.Range(rangeMove[0], rangeMove[1]);

            moveTarget = PlayerControl.Instance.transform.position + Vector3.right * value - Random.Range(0, 2) * Vector3.right * value;
        }
        else
        {
            float value = Random.Range(rangeAttack[0], rangeAttack[1]);

            moveTarget = PlayerControl.Instance.transform.position + Vector3.right * value - Random.Range(0, 2) * Vector3.right * value;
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
            // The leap needs the CheckPos probe to hit; otherwise the boss runs again with the
            // same pending move.
            RaycastHit2D hited1 = Physics2D.Raycast(transform.position, CheckPos.position - transform.position, Vector3.Distance(transform.position, CheckPos.position), 256);
            if (hited1.collider != null)
            {
                animator.Play("attack", 0, 0);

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
            // The jump attack starts without a probe check; its animation controls the rest.
            animator.Play("attackjump", 0, 0);
            enemyState = EnemyState.attack;
        }
    }

    void OpenSound(string name)
    {
        AudioControl.Instance.OpenSound(name);
    }

    /// <summary>
    /// Launches a second leap, with the same facing-mirrored velocity, on the attack1 animation.
    /// </summary>
    void OutAttack1()
    {
        animator.Play("attack1", 0, 0);
        rb2d.velocity = new Vector2(Mathf.Sign(transform.right.x) * _velocityAttack.x, _velocityAttack.y);
    }

    public override void hit(float _dame, bool isReset = false, bool isFinish = false)
    {
        base.hit(_dame, isReset, isFinish);
        // Stops any scheduled OnRun or Attack, so a hit always interrupts.
        CancelInvoke();
        isAttack = false;
        AudioControl.Instance.OpenSound("hittaykhong");
        if (hp > 0)
        {
            // Three flinches in a row lead to a stagger; isReset sets the count back to zero
            // before the test.
            countHit++;

            if (isReset)
            {
                countHit = 0;
            }

            enemyState = EnemyState.hit;

            if (countHit > 2)
            {
                countHit = 0;
                animator.Play("hitfinal", 0, 0);

                // The nothit layer lasts until OutHit or the next move sets enemy again.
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
            // At zero hp or below the boss dies. It is thrown away from its facing and reported to
            // DeadzoneCamera.
            enemyState = EnemyState.die;
            animator.Play("die", 0, 0);

            gameObject.layer = LayerMask.NameToLayer("nothit");

            rb2d.velocity = new Vector2(-Mathf.Sign(transform.right.x) * 7, 7);

            DeadzoneCamera.Instance.CheckEnemy();

            AudioControl.Instance.OpenSound("die1");
        }
    }

    /// <summary>
    /// Index 0 knocks the player back with (3, 7) and 1; any other index uses (4, 7) and 3.
    /// </summary>
    void CheckAttack(int index)
    {
        RaycastHit2D hited = Physics2D.Raycast(transform.position, CheckHit.position - transform.position, Vector3.Distance(CheckHit.position, transform.position), 256);
        if (hited.collider != null)
        {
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

            // Closes the window, so one attack can land only one hit.
            isAttack = false;

            AudioControl.Instance.OpenSound("hittaykhong");
        }
    }

    void CreateBullet()
    {
        // The bullet is placed by its own Init from PosFire, not by this Instantiate.
        GameObject bullet = Instantiate(bl);
        bullet.GetComponent<bulletBoss2Control>().Init(PosFire);
        OpenSound("b2Fire");
    }

    void OutAttack()
    {
        Idle();
        rb2d.velocity = Vector2.zero;
    }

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
    /// Landing during an attack ends it through Idle; landing while dead only stops the body.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "ground")
        {
            if (enemyState == EnemyState.attack)
            {
                rb2d.velocity = Vector2.zero;
                Idle();
            }
            else if (enemyState == EnemyState.die)
            {
                rb2d.velocity = Vector2.zero;
            }
        }
    }
}
