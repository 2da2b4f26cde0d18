/*
 * Drives a 2D fighter. Each frame it reads the arrow keys and the on-screen button flags into
 * move, which FixedUpdate applies, and it steers an Animator whose state handlers (OnIdle and the
 * other private On, Out and Check methods) set playerState. playerState gates running and jumping.
 * The Animator float TypeChar picks the form: in form 1 each attack costs mana and each hit heals,
 * while in form 0 each hit restores mana. Enemy blows go through hit, which tracks a combo count,
 * knockback and death. The object switches between the layers player and nothit around skills,
 * form changes, heavy hits and death.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SDK.Api;

public class PlayerControl : MonoBehaviour {

    public static PlayerControl Instance;
    public float speed;
    public float hp;
    public float mana;
    /// <summary>
    /// _hp and _mana are the current values; hp and mana are the maxima, used for resets, for caps
    /// and as the divisor of every bar fraction.
    /// </summary>
    float _hp;
    float _mana;
    public Vector2 hightJump;
    /// <summary>
    /// The Check methods cast their ray from Origi toward Target and stop it at the distance
    /// between the two.
    /// </summary>
    public Transform Origi;
    public Transform Target;
    public ChangeBarControl _hpbar;
    public ChangeBarControl _manabar;
    public GameObject[] EffHit;
    Animator animator;
    Rigidbody2D rb2d;
    SpriteRenderer _render;
    bool isGround;
    bool isAttack;
    bool acceptAttack;

    public Vector2 move;
    public PlayerState playerState;
    public enum PlayerState
    {
        wait,
        idle,
        run,
        attack,
        skill,
        hit,
        die
    }
    bool isMoveRight;
    bool isMoveLeft;
    /// <summary>
    /// Counted hits since the last idle, run, heavy hit or OutHit; hit uses it to decide when to
    /// launch the player.
    /// </summary>
    int countHit;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
        animator = GetComponent<Animator>();
        rb2d = GetComponent<Rigidbody2D>();
        _render = GetComponent<SpriteRenderer>();
    }
    void Start()
    {
        playerState = PlayerState.idle;
        animator.Play("idle", 0, 0);
        _hp = hp;
        _mana = mana;
    }

    // Update is called once per frame
    void Update()
    {
        // The keyboard wins over the on-screen buttons, and left wins over right, so holding both
        // buttons moves left.
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            move = new Vector2(-1, 0);
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            move = new Vector2(1, 0);
        }
        else if (isMoveLeft)
        {
            move = new Vector2(-1, 0);
        }
        else if (isMoveRight)
        {
            move = new Vector2(1, 0);
        }
        else
        {
            move = Vector2.zero;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            Jump();
        }
        // Space and Z only set or clear Animator bools, the same calls the on-screen buttons make.
        if (Input.GetKeyDown(KeyCode.Space))
        {

            OnAttackBt();
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            OutAttackBt();
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            OnSkillBt();
        }
        else if (Input.GetKeyUp(KeyCode.Z))
        {
            OutSkillBt();
        }

    }

    private void FixedUpdate()
    {

        // Movement runs in the physics step with fixedDeltaTime, using the move vector that Update
        // last wrote.
        MoveMent(move);
    }

    /// <summary>
    /// Called from animation events. On the ground the leftover velocity, such as the
    /// attack lunge, is cleared, and the hit combo counter is reset.
    /// </summary>
    void OnIdle()
    {
        if (isGround)
        {
            rb2d.velocity = Vector2.zero;
        }
        playerState = PlayerState.idle;
        animator.SetBool("acceptAttack", true);
        countHit = 0;
    }
    void OnRun()
    {
        if (isGround)
        {
            rb2d.velocity = Vector2.zero;
        }
        playerState = PlayerState.run;
        animator.SetBool("acceptAttack", true);
        countHit = 0;

    }
    void OnJump()
    {
        OnRun();
    }
    void OnSkill()
    {
        playerState = PlayerState.skill;
        OpenSound("keu1");
        animator.SetBool("isSkill", false);
        // The skill runs on the nothit layer; OutSkill moves the object back to player and, when
        // grounded, picks idle or run from move.x.
        gameObject.layer = LayerMask.NameToLayer("nothit");
    }
    void OutSkill()
    {
        gameObject.layer = LayerMask.NameToLayer("player");
        if (isGround)
        {
            if (move.x == 0)
            {
                animator.Play("idle", 0, 0);
            }
            else
            {
                animator.Play("run", 0, 0);
            }
        }
    }
    void OnAttack()
    {
        playerState = PlayerState.attack;
        OpenSound("keu1");
        if (isGround)
        {
            // On the ground the attack lunges along the facing at 3.5 units per second; OnIdle or
            // OnRun stop it.
            rb2d.velocity = transform.right * 3.5f;
        }
        // In form 1 each attack costs 1 mana, and reaching 0 switches to form 0. Example: with
        // mana 20 and _mana 1, the attack leaves 0, the bar shows 0 and wordToNone plays.
        if (animator.GetFloat("TypeChar") == 1f)
        {
            _mana -= 1;
            _manabar.ChangeBar(_mana / mana);
            if (_mana <= 0)
            {
                ChangeTypeChar();
            }
        }
        animator.SetBool("acceptAttack", false);
        animator.SetBool("isAttack", false);
    }
    void OutAttack()
    {
        if (isGround)
        {
            if (move.x == 0)
            {
                animator.Play("idle", 0, 0);

            }
            else
            {
                animator.Play("run", 0, 0);

            }
        }
    }
 
    public void OnMoveRightBt()
    {
        isMoveRight = true;
    }
    public void OnMoveLeftBt()
    {
        isMoveLeft = true;
    }
    public void OutMOveRightBt()
    {
        isMoveRight = false;
    }
    public void OutMoveLeftBt()
    {
        isMoveLeft = false;
    }
    public void OnAttackBt()
    {
        animator.SetBool("isAttack", true);
    }
    public void OutAttackBt()
    {
        animator.SetBool("isAttack", false);
    }
    public void OnSkillBt()
    {
        // A skill needs at least 10 mana, which is taken when the button is pressed; below 10 the
        // press does nothing. Example: _mana 12 of 50 leaves 2 and sets the bar to 0.04.
        if (_mana >= 10f)
        {
            _mana -= 10f;
            _manabar.ChangeBar(_mana / mana);
            animator.SetBool("isSkill", true);
        }
    }
    public void OutSkillBt()
    {
        animator.SetBool("isSkill", false);
    }
    public void Jump()
    {
        // Jumps start only from idle or run while grounded; isGround stays false until a collision
        // with an object tagged ground. The jump velocity replaces the whole velocity, horizontal
        // part included.
        if (playerState == PlayerState.idle || playerState == PlayerState.run)
        {
            if (isGround)
            {
                isGround = false;
                animator.SetBool("isGround", isGround);
                rb2d.velocity = hightJump;
            }
        }
    }
    void ChangeIsAccept()
    {
        animator.SetBool("acceptAttack", true);
    }
    void ChangeIsHit()
    {
        animator.SetBool("ishit", false);
    }
    void CheckHit(float dame = 1f)
    {
        // Layer mask 1 << 9 limits the ray to layer 9. Each collider tagged enemy takes dame with
        // both flags false, and the effect at index TypeChar spawns up to 0.2 units above or below
        // the hit point.
        RaycastHit2D[] hit = Physics2D.RaycastAll(Origi.position, Target.position - Origi.position, Vector3.Distance(Target.position, Origi.position), 1 << 9);
        if (hit.Length > 0)
        {
            for (int i = 0; i < hit.Length; i++)
            {
                if (hit[i].collider.gameObject.tag == "enemy")
                {
                    hit[i].collider.gameObject.GetComponent<EnemyControl>().hit(dame, false, false);
                    Instantiate(EffHit[(int)animator.GetFloat("TypeChar")], hit[i].point + new Vector2(0, Random.Range(-0.2f, 0.2f)), transform.rotation);
                    // Each enemy struck gives 0.5 hp in form 1 or 0.5 mana in form 0, capped at
                    // the maximum. Example: three enemies on the ray in form 0 give 1.5 mana.
                    if (animator.GetFloat("TypeChar") == 1)
                    {
                        _hp += 0.5f;
                        if (_hp > hp)
                        {
                            _hp = hp;
                        }
                        _hpbar.ChangeBar(_hp / hp);
                        OpenSound("hitkiem");
                    }
                    else
                    {
                        _mana += 0.5f;
                        if (_mana > mana)
                        {
                            _mana = mana;
                        }
                        OpenSound("hittaykhong");
                        _manabar.ChangeBar(_mana / mana);
                    }
                }
            }

        }
    }
    void CheckSkill(float dame = 1f)
    {
        RaycastHit2D[] hit = Physics2D.RaycastAll(Origi.position, Target.position - Origi.position, Vector3.Distance(Target.position, Origi.position), 1 << 9);
        if (hit.Length > 0)
        {
            for (int i = 0; i < hit.Length; i++)
            {
                if (hit[i].collider.gameObject.tag == "enemy")
                {
                    // Same ray and filter as CheckHit, but the second flag is true;
                    // CheckSkillFinish sets the third flag instead. Neither one restores hp or
                    // mana.
                    hit[i].collider.gameObject.GetComponent<EnemyControl>().hit(dame, true, false);
                    Instantiate(EffHit[(int)animator.GetFloat("TypeChar")], hit[i].point + new Vector2(0, Random.Range(-0.2f, 0.2f)), transform.rotation);
                    OpenSound("hittaykhong");
                }
            }

        }
    }

    void CheckSkillFinish(float dame = 1f)
    {
        RaycastHit2D[] hit = Physics2D.RaycastAll(Origi.position, Target.position - Origi.position, Vector3.Distance(Target.position, Origi.position), 1 << 9);
        if (hit.Length > 0)
        {
            for (int i = 0; i < hit.Length; i++)
            {
                if (hit[i].collider.gameObject.tag == "enemy")
                {
                    hit[i].collider.gameObject.GetComponent<EnemyControl>().hit(dame, false, true);
                    Instantiate(EffHit[(int)animator.GetFloat("TypeChar")], hit[i].point + new Vector2(0, Random.Range(-0.2f, 0.2f)), transform.rotation);
                    OpenSound("hittaykhong");
                }
            }

        }
    }
    public void hs()
    {
        // Refills hp and mana, fills both bars, returns to the player layer and plays idle;
        // playerState is not set here.
        _hp = hp;
        _mana = mana;
        _hpbar.ChangeBar(1f);
        _manabar.ChangeBar(1f);
        gameObject.layer = LayerMask.NameToLayer("player");
        animator.Play("idle", 0, 0);
    }
    void OpenSound(string name)
    {
        AudioControl.Instance.OpenSound(name);

    }

    void Lose()
    {
        GameManagerDemo.Instance.LoseCall();
    }

    public void hit(float dame, Vector2 force, int count, Vector2 pos)
    {
        // x is the attacker's offset: positive means the attacker is to the right. When x has the
        // same sign as the facing, TypeHit is 0, otherwise 1; Mathf.Sign(0) is 1.
        float x = pos.x - transform.position.x;
        _hp -= dame;
        _hpbar.ChangeBar(_hp / hp);
        rungCamera();
        if (Mathf.Sign(x) == Mathf.Sign(transform.right.x))
        {
            animator.SetFloat("TypeHit", 0);

        }
        else
        {
            animator.SetFloat("TypeHit", 1);

        }
        countHit += count;

        // Up to two counted hits give a flat knockback. The next one launches the player by
        // force.y, plays hitfinal, resets the count and makes the player untouchable until landing.
        if (countHit <= 2)
        {
            // Knockback pushes away from the attacker. Example: force (4,6), attacker to the
            // right, countHit going from 2 to 3 gives a velocity of (-4,6) and plays hitfinal.
            rb2d.velocity = new Vector2(-Mathf.Sign(x) * force.x, 0);
            animator.Play("hit", 0, 0);
        }
        else
        {

            rb2d.velocity = new Vector2(-Mathf.Sign(x) * force.x, force.y);
            animator.Play("hitfinal", 0, 0);
            countHit = 0;
            gameObject.layer = LayerMask.NameToLayer("nothit");
        }
        // Death is checked after the knockback, so a fatal blow still pushes the player.
        if (_hp <= 0)
        {
            playerState = PlayerState.die;
            animator.Play("die", 0, 0);
            gameObject.layer = LayerMask.NameToLayer("nothit");

        }
        else
        {
            playerState = PlayerState.hit;
            animator.SetBool("ishit", true);
        }

    }
    /// <summary>
    /// The form button works only on the ground in idle or run. ChangeTypeChar leaves the player in
    /// wait on nothit; ChangeToPalyer plays idle and restores the player layer.
    /// </summary>
    public void ChangeButton()
    {
        if (playerState == PlayerState.idle || playerState == PlayerState.run)
        {
            if (isGround)
            {
                ChangeTypeChar();
            }
        }
    }
  
    void OutHit()
    {
        countHit = 0;
        animator.Play("comeback", 0, 0);
        StartCoroutine(nhapnhay());
    }
    void rungCamera()
    {
        DeadzoneCamera.Instance.rungCam();
    }
    /// <summary>
    /// 40 toggles 0.02 seconds apart take about 0.8 seconds. The renderer is then forced on and the
    /// layer set back to player, which ends the nothit period a heavy hit started.
    /// </summary>
    IEnumerator nhapnhay()
    {
        for (int i = 0; i < 40; i++)
        {
            yield return new WaitForSeconds(0.02f);
            _render.enabled = !_render.enabled;
        }
        _render.enabled = true;
        gameObject.layer = LayerMask.NameToLayer("player");
    }

   

    void MoveMent(Vector2 _move)
    {
        // Only the run state moves and turns the player: a rotation of 0 faces right and 180 about
        // y faces left, while a move of 0 keeps the facing.
        if (playerState == PlayerState.run)
        {
            if (_move.x > 0)
            {
                transform.eulerAngles = Vector3.zero;
            }
            else if (_move.x < 0)
            {
                transform.eulerAngles = new Vector2(0, 180);
            }
            transform.position += Vector3.right * Time.fixedDeltaTime * speed * _move.x;
        }
        // MinX tracks the furthest x the player has reached; it is only raised here, never
        // lowered.
        if(transform.position.x > DeadzoneCamera.Instance.MinX)
        {
            DeadzoneCamera.Instance.MinX = transform.position.x;
        }
        animator.SetInteger("move", (int)_move.x);
        // The clamp to within 6.3 units of the main camera's x runs on every physics step, in
        // every state.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, Camera.main.transform.position.x - 6.3f, Camera.main.transform.position.x + 6.3f), transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Landing while in hit ends the hit through OutHit, which resets the count and starts the
    /// flicker.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "ground")
        {
            isGround = true;
            animator.SetBool("isGround", isGround);
            if (playerState == PlayerState.hit)
            {
                OutHit();
                DeadzoneCamera.Instance.rungCam();
            }

        }
    }

    void ChangeTypeChar()
    {
        // TypeChar 1 plays wordToNone and sets 0; any other value plays NoneToWord and sets 1.
        // Both branches enter wait on nothit.
        if (animator.GetFloat("TypeChar") == 1)
        {

            animator.Play("wordToNone", 0, 0);
            playerState = PlayerState.wait;
            gameObject.layer = LayerMask.NameToLayer("nothit");
            animator.SetFloat("TypeChar", 0f);
        }
        else
        {
            animator.Play("NoneToWord", 0, 0);
            playerState = PlayerState.wait;
            gameObject.layer = LayerMask.NameToLayer("nothit");
            animator.SetFloat("TypeChar", 1f);
        }
    }
    void ChangeToPalyer()
    {
        animator.Play("idle", 0, 0);
        gameObject.layer = LayerMask.NameToLayer("player");
    }
}
