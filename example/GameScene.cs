/*
 * Builds the game's scene in code, feeding each script the fields and child points it needs, and
 * then drives it frame by frame. Run turns one input line into either a SendMessage call or keys
 * held for a count of frames. Step advances every script through MonoBehaviour.Step and then every
 * Animator through Play, which fires the clip events listed in clips. For the player, Play first
 * applies Transition's state changes. Status prints a summary after each line, and Over ends
 * stepping once Quit is set or the win or lose screen is active.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: builds the game's scene as its scene file and prefabs would, plays the
/// animation clips (their events and the player's transitions) and runs the frames.
/// Art and sound are blank placeholders.
/// </summary>
public class GameScene
{
    /// <summary>
    /// One frame's length in seconds: each Step frame advances the scripts and every animator's
    /// stateTime by this much, so an event at 0.5 fires about 30 frames after its state starts.
    /// </summary>
    public const float Frame = 1f / 60;

    /// <summary>
    /// These are set once in the constructor so that Run, Status and outside callers can reach the
    /// scene's main objects.
    /// </summary>
    public readonly PlayerControl Player;
    public readonly Animator PlayerAnimator;
    public readonly Image HpBar, ManaBar;
    public readonly DeadzoneCamera Camera;
    public readonly GameManagerDemo Manager;
    public readonly CreateEnemyControl Waves;
    public readonly GameObject Ground;
    public readonly DemoScript Demo;
    public readonly Animator Icon;
    /// <summary>
    /// This is set by the Application.quitting handler, and Over then stops any further frames.
    /// </summary>
    public bool Quit;

    /// <summary>
    /// The events each clip fires: "time method [argument]", keyed by script and state.
    /// </summary>
    static readonly Dictionary<string, string> clips = new Dictionary<string, string>
    {
        ["PlayerControl/idle"] = "0 OnIdle",
        ["PlayerControl/run"] = "0 OnRun",
        ["PlayerControl/jump"] = "0 OnJump",
        ["PlayerControl/attack"] = "0 OnAttack, 0.15 CheckHit 1, 0.25 ChangeIsAccept, 0.35 OutAttack",
        ["PlayerControl/skill"] = "0 OnSkill, 0.2 CheckSkill 1, 0.4 CheckSkillFinish 1, 0.6 OutSkill",
        ["PlayerControl/hit"] = "0.3 ChangeIsHit",
        ["PlayerControl/hitfinal"] = "0.3 ChangeIsHit",
        ["PlayerControl/die"] = "1 Lose",
        ["PlayerControl/NoneToWord"] = "0.5 ChangeToPalyer",
        ["PlayerControl/wordToNone"] = "0.5 ChangeToPalyer",
        ["Enemy1Control/attack"] = "0 OpenSound keu1, 0.1 changeCheckAttack 1, 0.3 changeCheckAttack 0, 0.5 OutAttack",
        ["Enemy1Control/attackjump"] = "0.1 changeCheckAttack 1",
        ["Enemy1Control/die"] = "1 Des",
        ["Enemy2Control/attack1"] = "0.5 OutAttack",
        ["Enemy2Control/attack2"] = "0.6 OutAttack",
        ["Boss1Control/attack"] = "0.1 changeisattack 1, 0.3 rungCamera, 0.4 changeisattack 0, 0.6 OutAttack",
        ["Boss1Control/attackjump"] = "0.2 changeisattack 1, 0.5 changeisattack 0, 0.8 OutAttack",
        ["Boss2Control/attack"] = "0.1 ChangeIsAttack 1, 0.3 ChangeIsAttack 0, 0.4 OutAttack1",
        ["Boss2Control/attack1"] = "0.1 ChangeIsAttack 1, 0.3 ChangeIsAttack 0, 0.5 OutAttack",
        ["Boss2Control/attackjump"] = "0.3 CreateBullet, 0.8 OutAttack",
        ["Enemy1Control/hit"] = "0.4 OutHit",
        ["Enemy1Control/hitfinal"] = "1 OutHit",
        ["Enemy2Control/hit"] = "0.4 OutHit",
        ["Boss1Control/hit"] = "0.4 OutHit",
        ["Boss1Control/hitfinal"] = "1 OutHit",
        ["Boss2Control/hit"] = "0.4 OutHit",
        ["Boss2Control/hitfinal"] = "1 OutHit",
        ["itemMoreGame/rung"] = "0.5 rung",
    };

    /// <summary>
    /// The android flag sets Application.platform, which SDKClientFactory checks to choose the
    /// Android ad clients over the dummies.
    /// </summary>
    public GameScene(bool android = false)
    {
        MonoBehaviour.ResetAll();
        // The fixed seed makes every Random.Range call, the camera shake's included, give the same
        // sequence on each run.
        UnityEngine.Random.InitState(1);
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Application.quitting += () => Quit = true;

        // The MainCamera tag lets Camera.main find this object, which bulletBoss2Control uses for
        // its range check.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<UnityEngine.Camera>();
        Camera = camera.AddComponent<DeadzoneCamera>();
        // The camera starts at x=0, so it first stops at x=8, startX plus distance, and then calls
        // ReadMap.
        Camera.distance = 8;

        var tile = GameObject.Asset("Ground");
        tile.tag = "ground";
        // The collider is 1 tall with offset -0.5, so it spans from one unit below the tile's y up
        // to its y, making the tile's y the top surface.
        tile.AddComponent<BoxCollider2D>().size = new Vector2(20.38f, 1);
        tile.GetComponent<BoxCollider2D>().offset = new Vector2(0, -0.5f);
        tile.AddComponent<CreateGroundControl>().obj = tile;
        // The tile is set up fully before Instantiate, and Ground holds the returned copy.
        Ground = UnityEngine.Object.Instantiate(tile);

        var audio = new GameObject("Audio");
        audio.AddComponent<AudioSource>();
        // AudioControl.OpenSound matches these names exactly; keu1 is named by Enemy1's attack
        // event and hitkiem by enemy1.hitSound.
        audio.AddComponent<AudioControl>().clips = "keu1 hitkiem hittaykhong die1 b2Fire".Split(' ')
            .Select(name => new AudioClip { name = name }).ToArray();

        var manager = new GameObject("GameManager");
        Manager = manager.AddComponent<GameManagerDemo>();
        // The screens start inactive; WinCall or LoseCall activates them, and Over watches their
        // activeSelf.
        Manager.Go = Screen("Go");
        Manager.Win = Screen("Win");
        Manager.Lose = Screen("Lose");

        var player = Body(new GameObject("Player"), "Player", "player");
        // The bars are built before the player component so that their ChangeBarControl can be
        // handed to it below.
        HpBar = Bar("HpBar");
        ManaBar = Bar("ManaBar");
        Player = player.AddComponent<PlayerControl>();
        PlayerAnimator = player.GetComponent<Animator>();
        Player.speed = 5;
        Player.hp = 100;
        Player.mana = 20;
        Player.hightJump = new Vector2(0, 8);
        // The child points are placed relative to the player, for example Target at 1.5 ahead and
        // 1 up.
        Player.Origi = Point(player, "Origi", 0, 1);
        Player.Target = Point(player, "Target", 1.5f, 1);
        Player._hpbar = HpBar.GetComponent<ChangeBarControl>();
        Player._manabar = ManaBar.GetComponent<ChangeBarControl>();
        Player.EffHit = new[] { GameObject.Asset("EffHit0"), GameObject.Asset("EffHit1") };

        var effect = GameObject.Asset("EffHitEnemy");
        // The arguments are hp, dame and speed, so Enemy1 gets 4 hp, 5 dame and speed 3.
        var enemy1 = Enemy<Enemy1Control>("Enemy1", 4, 5, 3);
        enemy1.CheckPos = Point(enemy1.gameObject, "CheckPos", 1.2f, 1);
        enemy1.CheckPos2 = Point(enemy1.gameObject, "CheckPos2", 4, 1);
        enemy1.CheckHit = Point(enemy1.gameObject, "CheckHit", 1.4f, 1);
        enemy1.PosHp = Point(enemy1.gameObject, "PosHp", 0, 2.2f);
        enemy1.EfftHit = effect;
        enemy1.hitSound = "hitkiem";
        (enemy1.delayRun, enemy1.delayAttack, enemy1.rangeMove, enemy1.rangeAttack) = Ranges();

        // Enemy2 gets 0 dame and only the CheckPos point.
        var enemy2 = Enemy<Enemy2Control>("Enemy2", 3, 0, 2);
        enemy2.CheckPos = Point(enemy2.gameObject, "CheckPos", 1.2f, 1);

        var boss1 = Enemy<Boss1Control>("Boss1", 8, 8, 2.5f);
        boss1.CheckPos = Point(boss1.gameObject, "CheckPos", 1.5f, 1);
        boss1.CheckPos2 = Point(boss1.gameObject, "CheckPos2", 4, 1);
        boss1.CheckHit = Point(boss1.gameObject, "CheckHit", 1.6f, 1);
        boss1.EfHit = effect;
        boss1._veloAttack = 5;
        boss1._velocityAttack = new Vector2(5, 5);
        (boss1.delayRun, boss1.delayAttack, boss1.rangeMove, boss1.rangeAttack) = Ranges();

        var bullet = GameObject.Asset("BulletBoss2");
        // The bullet asset is configured once and handed to boss2 as bl: it moves 8 units per
        // second and looks 0.3 ahead for a hit.
        var bulletControl = bullet.AddComponent<bulletBoss2Control>();
        bulletControl.speed = 8;
        bulletControl.dame = 5;
        bulletControl.range = 0.3f;

        var boss2 = Enemy<Boss2Control>("Boss2", 8, 8, 2.5f);
        boss2.CheckPos = Point(boss2.gameObject, "CheckPos", 1.5f, 1);
        boss2.CheckPos2 = Point(boss2.gameObject, "CheckPos2", 6, 1);
        boss2.CheckHit = Point(boss2.gameObject, "CheckHit", 1.6f, 1);
        boss2.PosFire = Point(boss2.gameObject, "PosFire", 0.8f, 1.2f);
        boss2.EfHit = effect;
        boss2.bl = bullet;
        boss2._velocityAttack = new Vector2(5, 5);
        (boss2.delayRun, boss2.delayAttack, boss2.rangeMove, boss2.rangeAttack) = Ranges();

        Waves = new GameObject("CreateEnemy").AddComponent<CreateEnemyControl>();
        // The order of this array is the order CreateEnemyControl sees its enemy kinds in.
        Waves.Enemy = new[] { enemy1.gameObject, enemy2.gameObject, boss1.gameObject, boss2.gameObject };

        var demo = new GameObject("Demo");
        Demo = demo.AddComponent<DemoScript>();
        Demo.btn_mg1 = Button("MoreGame1");
        Demo.btn_mg2 = Button("MoreGame2");
        Demo.btn_mg3 = Button("MoreGame3");

        var icon = new GameObject("MoreGameIcon");
        // The icon's Animator is picked up by Step like any other, so its rung state fires the
        // rung event from clips.
        Icon = icon.AddComponent<Animator>();
        icon.AddComponent<itemMoreGame>()._ani = Icon;
    }

    /// <summary>
    /// The screen starts inactive so that Over stays false until a script activates it.
    /// </summary>
    static GameObject Screen(string name)
    {
        var screen = new GameObject(name);
        screen.SetActive(false);
        return screen;
    }

    /// <summary>
    /// The Image and the ChangeBarControl share one object, with _bar pointing at that Image, and
    /// Status reads the Image's fillAmount.
    /// </summary>
    static Image Bar(string name)
    {
        var bar = new GameObject(name);
        var image = bar.AddComponent<Image>();
        bar.AddComponent<ChangeBarControl>()._bar = image;
        return image;
    }

    /// <summary>
    /// The Image is returned and the Button component is not.
    /// </summary>
    static Image Button(string name)
    {
        var button = new GameObject(name);
        button.AddComponent<Button>();
        return button.AddComponent<Image>();
    }

    static Transform Point(GameObject owner, string name, float x, float y)
    {
        var point = new GameObject(name);
        // The parent is set before localPosition so that the offset is measured from the owner.
        point.transform.parent = owner.transform;
        point.transform.localPosition = new Vector3(x, y, 0);
        return point.transform;
    }

    /// <summary>
    /// Every body shares the same setup: gravity scale 2, and a 1 by 2 collider offset by (0,1), so
    /// it spans from the object's y up to y+2 with its origin at the feet.
    /// </summary>
    static GameObject Body(GameObject go, string tag, string layer)
    {
        go.tag = tag;
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody2D>().gravityScale = 2;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        go.GetComponent<BoxCollider2D>().offset = new Vector2(0, 1);
        return go;
    }

    /// <summary>
    /// T must have a public instance field named speed, because GetField returns null otherwise and
    /// SetValue then throws.
    /// </summary>
    static T Enemy<T>(string name, float hp, float dame, float speed) where T : EnemyControl, new()
    {
        var go = Body(GameObject.Asset(name), "enemy", "enemy");
        var enemy = go.AddComponent<T>();
        enemy.hp = hp;
        enemy.dame = dame;
        enemy.animator = go.GetComponent<Animator>();
        enemy.rb2d = go.GetComponent<Rigidbody2D>();
        typeof(T).GetField("speed").SetValue(enemy, speed);
        return enemy;
    }

    static (float[], float[], float[], float[]) Ranges()
    {
        // Fresh two-element arrays are built on each call, so no two enemies share the same array.
        return (new[] { 0.5f, 1.2f }, new[] { 0.3f, 0.8f }, new[] { 1f, 3f }, new[] { 0.3f, 1f });
    }

    public bool Over => Quit || Manager.Win.activeSelf || Manager.Lose.activeSelf;

    /// <summary>
    /// Runs one line of input: key names held for a number of frames ("RightArrow 60",
    /// "LeftArrow Space 2", "30" to wait), or an object and the method its button calls
    /// ("Player ChangeButton", "Demo ShowBanner").
    /// </summary>
    public void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // The message form needs at least two words, a last word that is not a number and a first
        // word that is not a key name; "Player ChangeButton" takes it, while "RightArrow
        // LeftArrow" holds both keys for one frame.
        if (words.Length > 1 && !int.TryParse(words[^1], out _) && !Enum.TryParse<KeyCode>(words[0], out _))
        {
            // A third word becomes the message's argument, and one frame is then run so that its
            // effect shows in the status.
            GameObject.Find(words[0]).SendMessage(words[1], words.Length > 2 ? words[2] : null);
            Step(1);
            return;
        }
        // A missing count means one frame, and "30" alone holds no keys and simply waits 30
        // frames.
        int frames = int.TryParse(words[^1], out var count) ? count : 1;
        // Every word that is not a number must name a KeyCode, since Enum.Parse throws otherwise.
        var keys = words.Where(word => !int.TryParse(word, out _)).Select(Enum.Parse<KeyCode>).ToList();
        // The keys are held across all the frames and released only afterwards, so a key that is
        // already held is not marked down again.
        keys.ForEach(Input.Hold);
        Step(frames);
        keys.ForEach(Input.Release);
    }

    public void Step(int frames)
    {
        // The loop stops as soon as Over turns true, even partway through a line's frames.
        for (int i = 0; i < frames && !Over; i++)
        {
            MonoBehaviour.Step(Frame);
            // The animators are looked up again each frame, so objects created during this frame's
            // scripts play from the same frame onward.
            foreach (var animator in UnityEngine.Object.FindObjectsOfType<Animator>())
            {
                Play(animator);
            }
        }
    }

    /// <summary>
    /// Advances the animator's state by a frame and fires the events that fall in it; a state
    /// changed by an event or a transition plays on from its start.
    /// </summary>
    void Play(Animator animator)
    {
        // The type name of the object's first MonoBehaviour picks the clips entry, for example
        // "Enemy1Control/attack".
        var script = animator.GetComponent<MonoBehaviour>();
        // Each pass plays one frame of the current state, and a state that an event or transition
        // started or restarted gets its own first frame in the same host frame. The limit of four
        // passes stops an endless chain of state changes, and an animator that was never played is
        // skipped.
        for (int changes = 0; changes < 4 && animator.state != null; changes++)
        {
            if (script is PlayerControl)
            {
                Transition(animator);
            }
            string state = animator.state;
            // An event fires once, when from <= at < to, so an event at 0 fires on the state's
            // first frame and an event at 0.15 fires in the frame whose window covers 0.15.
            float from = animator.stateTime, to = from + Frame;
            animator.stateTime = to;
            // States without events still gain time before this return, which Transition's hit and
            // comeback timers depend on.
            if (!clips.TryGetValue(script.GetType().Name + "/" + state, out var events))
            {
                return;
            }
            foreach (var item in events.Split(", "))
            {
                var parts = item.Split(' ');
                float at = float.Parse(parts[0], CultureInfo.InvariantCulture);
                if (at < from || at >= to)
                {
                    continue;
                }
                script.gameObject.SendMessage(parts[1], parts.Length > 2 ? parts[2] : null);
                // Once an event has changed or restarted the state, the old play's remaining
                // events are dropped and the loop plays the new state instead.
                if (animator.state != state || animator.stateTime != to)
                {
                    break;
                }
            }
            if (animator.state == state && animator.stateTime == to)
            {
                return;
            }
        }
    }

    /// <summary>
    /// The player's animator controller: the transitions its parameters make.
    /// </summary>
    static void Transition(Animator animator)
    {
        // An attack needs both isAttack and acceptAttack to be true.
        bool attack = animator.GetBool("isAttack") && animator.GetBool("acceptAttack");
        string moving = animator.GetInteger("move") != 0 ? "run" : "idle";
        string next = null;
        switch (animator.state)
        {
            case "idle":
            case "run":
                // The checks run in priority order: off the ground gives jump, then skill, then
                // attack, then a switch between run and idle when move disagrees with the state;
                // null keeps the current state.
                next = !animator.GetBool("isGround") ? "jump" : animator.GetBool("isSkill") ? "skill"
                    : attack ? "attack" : moving != animator.state ? moving : null;
                break;
            case "attack":
                // While attack stays true, the attack state restarts from its start; otherwise
                // only its events move it on.
                next = attack ? "attack" : null;
                break;
            case "jump":
                next = animator.GetBool("isGround") ? moving : null;
                break;
            case "hit":
                // The hit state returns to idle only once ishit is false and at least 0.4 seconds
                // have been played.
                next = !animator.GetBool("ishit") && animator.stateTime >= 0.4f ? "idle" : null;
                break;
            case "comeback":
                next = animator.stateTime >= 0.3f ? "idle" : null;
                break;
        }
        // States with no case, such as die or skill, change only through their own clip events.
        if (next != null)
        {
            // Playing the state resets stateTime to 0, which Play sees as a change of state.
            animator.Play(next, 0, 0);
        }
    }

    /// <summary>
    /// Player x, hp, mana, form and state; camera x; each enemy's kind, state and hp; the go-on
    /// sign; win or lose.
    /// </summary>
    public string Status()
    {
        // "(Clone)" is stripped from the name so that instantiated enemies print as their asset's
        // name.
        var enemies = UnityEngine.Object.FindObjectsOfType<EnemyControl>()
            .Select(e => $"{e.gameObject.name.Replace("(Clone)", "")} x={e.transform.position.x:0.00} {e.enemyState}/{e.animator.state} hp={e.hp:0.#}");
        // Invariant culture keeps the decimal point a dot. hp and mana print as the bar's
        // fillAmount times Player.hp or Player.mana, so a fill of 0.75 with hp 100 prints hp=75.
        return string.Format(CultureInfo.InvariantCulture,
            "player x={0:0.00} hp={1:0.#} mana={2:0.#} form={3} {4}/{5} | camera x={6:0.00} | enemies: {7} | go={8}{9}{10}",
            Player.transform.position.x, HpBar.fillAmount * Player.hp, ManaBar.fillAmount * Player.mana,
            PlayerAnimator.GetFloat("TypeChar"), Player.playerState, PlayerAnimator.state,
            Camera.transform.position.x, string.Join(", ", enemies), Manager.Go.activeSelf ? "on" : "off",
            Manager.Win.activeSelf ? " | WIN" : "", Manager.Lose.activeSelf ? " | LOSE" : "");
    }
}
