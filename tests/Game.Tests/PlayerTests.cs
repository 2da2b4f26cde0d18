/*
 * Plays the example's GameScene frame by frame and checks the player's walking, jumping, attacks,
 * skill, form changes, knockback, death and restore. SceneTest's constructor captures the console
 * and advances the scene once before any test code runs. The tests then drive the scene with
 * game.Run strings, or with MonoBehaviour.Step directly. A Run string names a key and a frame
 * count, gives a bare frame count, or names an object and a message. Spawn and Hurt place enemies
 * and deal damage at once, without waiting for the game to do it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test plays in a new scene that the example builds, with the clips' events fired as the
/// host fires them.
/// </summary>
public abstract class SceneTest
{
    /// <summary>
    /// Console output lands here from the constructor on, so tests can search it for the sound
    /// lines the scene prints.
    /// </summary>
    protected readonly StringWriter output = new StringWriter();
    protected readonly GameScene game = new GameScene();

    protected SceneTest()
    {
        Console.SetOut(output);
        game.Step(1);
    }

    protected PlayerControl player => game.Player;
    protected Vector3 position => game.Player.transform.position;

    /// <summary>
    /// Clones the enemy prefab at index kind and stands it at x on y 0. With still true the script
    /// is disabled, so the frame loop never calls its Start or Update and it stays where it was
    /// put.
    /// </summary>
    protected T Spawn<T>(int kind, float x, bool still = true) where T : EnemyControl
    {
        var enemy = UnityEngine.Object.Instantiate(game.Waves.Enemy[kind]).GetComponent<T>();
        enemy.transform.position = new Vector3(x, 0, 0);
        if (still)
        {
            enemy.enabled = false;
        }
        return enemy;
    }

    protected void Hurt(float dame, int count = 1)
    {
        // Each hit comes from one unit to the player's right with knockback (3, 7), which is why
        // the first hit leaves the body's velocity.x at -3.
        player.hit(dame, new Vector2(3, 7), count, position + new Vector3(1, 0, 0));
    }
}

public class PlayerTests : SceneTest
{
    [Fact]
    public void MovesWithKeysAndButtonsWithinReachOfTheCamera()
    {
        game.Run("RightArrow 30");
        Assert.InRange(position.x, 2, 2.5f);
        Assert.Equal(1, player.transform.right.x);
        float x = position.x;
        Input.Hold(KeyCode.RightArrow);
        for (int i = 0; i < 15; i++)
        {
            // Fifteen steps of 1/30 s make half a second, and the assert below expects exactly 2.5
            // units in that time, to three decimals.
            MonoBehaviour.Step(1f / 30);
        }
        Input.Release(KeyCode.RightArrow);
        Assert.Equal(2.5f, position.x - x, 3);
        game.Run("LeftArrow 150");
        Assert.Equal(-1, player.transform.right.x);
        // Holding left long enough stops the player 6.3 units left of the camera's x.
        Assert.Equal(game.Camera.transform.position.x - 6.3f, position.x, 3);
        game.Run("Player OnMoveRightBt");
        game.Run("30");
        Assert.Equal(1, player.transform.right.x);
        // Releasing the button must stop the player: the position holds over 30 frames and move.x
        // is 0.
        game.Run("Player OutMOveRightBt");
        x = position.x;
        game.Run("30");
        Assert.Equal(x, position.x);
        Assert.Equal(0, player.move.x);
    }

    [Fact]
    public void JumpsOnlyFromTheGroundAndAgainAfterLanding()
    {
        var body = player.GetComponent<Rigidbody2D>();
        game.Run("UpArrow 20");
        Assert.True(position.y > 1);
        float rising = body.velocity.y;
        // One more frame of the up key only lowers the upward speed, so a jump does not restart in
        // the air.
        game.Run("UpArrow 1");
        Assert.True(body.velocity.y < rising);
        game.Run("60");
        Assert.Equal(0, position.y, 3);
        Assert.Equal("idle", game.PlayerAnimator.state);
        game.Run("UpArrow 10");
        Assert.True(position.y > 0.5f);
    }

    [Fact]
    public void AttackHitsEveryEnemyOnTheLineAndChangesManaOrHpByForm()
    {
        game.Run("Z 60");
        // Two enemies stand ahead of the player at 0.5 and 1.8 and one behind at -1; all start
        // with 4 hp, as the untouched one shows.
        var near = Spawn<Enemy1Control>(0, 0.5f);
        var far = Spawn<Enemy1Control>(0, 1.8f);
        var behind = Spawn<Enemy1Control>(0, -1);
        // One attack takes 1 hp from both enemies ahead, whatever the gap, and none from the one
        // behind; mana ends at 11 of 20.
        game.Run("Space 30");
        Assert.Equal(new[] { 3f, 3f, 4f }, new[] { near.hp, far.hp, behind.hp });
        Assert.Equal(11f / 20, game.ManaBar.fillAmount, 3);
        Assert.Contains("sound hittaykhong", output.ToString());
        UnityEngine.Object.Destroy(far.gameObject);

        game.Run("Player ChangeButton");
        game.Run("40");
        Hurt(10);
        game.Run("40");
        // Hurt knocked the player back, so the near enemy is set again half a unit ahead of it.
        near.transform.position = position + new Vector3(0.5f, 0, 0);
        // In the form that ChangeButton switched to, the attack takes near from 3 to 2 hp and mana
        // from 11/20 to 10/20, and the hp bar ends at 90.5 of 100.
        game.Run("Space 20");
        Assert.Equal(2, near.hp);
        Assert.Equal(10f / 20, game.ManaBar.fillAmount, 3);
        Assert.Equal(90.5f / 100, game.HpBar.fillAmount, 3);
        Assert.Contains("sound hitkiem", output.ToString());
    }

    [Fact]
    public void SkillCostsTenManaAndItsHitsStunThenFinish()
    {
        var enemy = Spawn<Enemy1Control>(0, 0.5f);
        // The skill takes half the bar at once, which on a bar of 20 is the ten in the test's
        // name.
        game.Run("Z 1");
        Assert.Equal(0.5f, game.ManaBar.fillAmount);
        game.Run("16");
        // Its hits reach the enemy in two stages, hit after 16 frames and hitfinal 12 frames
        // later, leaving 2 of its 4 hp.
        Assert.Equal("hit", enemy.animator.state);
        game.Run("12");
        Assert.Equal("hitfinal", enemy.animator.state);
        Assert.Equal(2, enemy.hp);
        game.Run("40");
        game.Run("Z 60");
        Assert.Equal(0, game.ManaBar.fillAmount);
        // With the bar empty, Z no longer starts the skill and costs nothing.
        game.Run("Z 5");
        Assert.NotEqual("skill", game.PlayerAnimator.state);
        Assert.Equal(0, game.ManaBar.fillAmount);
    }

    [Fact]
    public void ChangesFormOnlyOnTheGroundAndLeavesFormOneWithoutMana()
    {
        game.Run("UpArrow 5");
        // Pressed five frames into a jump, the change is refused and TypeChar stays 0.
        game.Run("Player ChangeButton");
        Assert.Equal(0, game.PlayerAnimator.GetFloat("TypeChar"));
        game.Run("60");
        game.Run("Player ChangeButton");
        // On the ground the change starts: the player waits on the nothit layer for 40 frames,
        // then has TypeChar 1 and the player layer again.
        Assert.Equal(PlayerControl.PlayerState.wait, player.playerState);
        Assert.Equal(LayerMask.NameToLayer("nothit"), player.gameObject.layer);
        game.Run("40");
        Assert.Equal(1, game.PlayerAnimator.GetFloat("TypeChar"));
        Assert.Equal(LayerMask.NameToLayer("player"), player.gameObject.layer);
        // Two skills empty the mana, and an attack with none left plays wordToNone and sets
        // TypeChar back to 0.
        game.Run("Z 60");
        game.Run("Z 60");
        game.Run("Space 5");
        Assert.Equal("wordToNone", game.PlayerAnimator.state);
        Assert.Equal(0, game.PlayerAnimator.GetFloat("TypeChar"));
    }

    [Fact]
    public void HitsKnockBackTheThirdLaunchesAndDeathShowsTheLoseScreen()
    {
        Hurt(10);
        Assert.Equal(-3, player.GetComponent<Rigidbody2D>().velocity.x);
        Assert.Equal("hit", game.PlayerAnimator.state);
        Hurt(10);
        Hurt(10);
        // The third hit in a row gives hitfinal instead of hit and moves the player to the nothit
        // layer until it has come back.
        Assert.Equal("hitfinal", game.PlayerAnimator.state);
        Assert.Equal(LayerMask.NameToLayer("nothit"), player.gameObject.layer);
        game.Run("50");
        Assert.Equal("comeback", game.PlayerAnimator.state);
        game.Run("100");
        Assert.Equal(LayerMask.NameToLayer("player"), player.gameObject.layer);
        Assert.True(player.GetComponent<SpriteRenderer>().enabled);
        // Three hits of 10 leave 70 of 100 hp, so the bar reads 0.7.
        Assert.Equal(0.7f, game.HpBar.fillAmount, 3);

        // A further 70 damage brings hp to 0, so the player dies, and 70 frames later the lose
        // screen shows and the game is over.
        Hurt(70);
        Assert.Equal(PlayerControl.PlayerState.die, player.playerState);
        game.Run("70");
        Assert.True(game.Manager.Lose.activeSelf);
        Assert.True(game.Over);
    }

    [Fact]
    public void RestoreRefillsHpManaAndBars()
    {
        // Damage and a skill first lower both bars, so the refill by hs can be seen.
        Hurt(10, 3);
        game.Run("Z 2");
        game.Run("Player hs");
        Assert.Equal(1, game.HpBar.fillAmount);
        Assert.Equal(1, game.ManaBar.fillAmount);
        Assert.Equal(LayerMask.NameToLayer("player"), player.gameObject.layer);
        // Another skill halves the full bar again, so hs gave back all 20 mana.
        game.Run("Z 60");
        Assert.Equal(0.5f, game.ManaBar.fillAmount);
    }
}
