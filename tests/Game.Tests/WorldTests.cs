/*
 * Plays the game scene frame by frame through the inherited game, stepping it with Step or Run and
 * reading the hp bar, camera, manager panels and output log. Spawned enemies are checked as they
 * approach, attack, react to hits and die, and a boss bullet as it hits the player or leaves. A
 * full run is checked for its waves, stages and saved unlock. Other tests cover the camera's
 * limits and shake, ground tile placement, sound lookup by name and the more-games icon animation.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    [InlineData(3)]
    public void EnemyApproachesHurtsThePlayerIsKnockedDownOnTheThirdHitAndDies(int kind)
    {
        var enemy = Spawn<EnemyControl>(kind, 5, false);
        // The loop stops as soon as the hp bar drops below full, with 600 frames as a bound, so
        // the enemy must both reach the player and land an attack.
        for (int i = 0; i < 600 && game.HpBar.fillAmount == 1; i++)
        {
            game.Step(1);
        }
        Assert.True(game.HpBar.fillAmount < 1);
        Assert.InRange(enemy.transform.position.x - position.x, -2.5f, 2.5f);

        game.Run("100");
        // The first two hits play hit. The third plays hitfinal and moves the enemy to the nothit
        // layer, and that lasts less than 80 frames.
        enemy.hit(1);
        Assert.Equal("hit", enemy.animator.state);
        enemy.hit(1);
        enemy.hit(1);
        Assert.Equal("hitfinal", enemy.animator.state);
        Assert.Equal(LayerMask.NameToLayer("nothit"), enemy.gameObject.layer);
        game.Run("80");
        Assert.Equal(LayerMask.NameToLayer("enemy"), enemy.gameObject.layer);

        // Setting countEnemy to 2 checks that one death takes exactly one off the camera's enemy
        // count.
        DeadzoneCamera.Instance.countEnemy = 2;
        enemy.hit(10);
        Assert.Equal(EnemyControl.EnemyState.die, enemy.enemyState);
        Assert.Equal(1, DeadzoneCamera.Instance.countEnemy);
        Assert.Contains("sound die1", output.ToString());
    }

    [Fact]
    public void Enemy1ReachingItsTargetWithinReachQueuesOneAction()
    {
        var enemy = Spawn<Enemy1Control>(0, 0.01f, false);
        // With zero ranges and a large speed the target is reached within one frame. Each round
        // cancels pending invokes before sending Idle and OnRun. Afterwards the enemy must be
        // idle, with at most one of OnRun and Attack queued.
        enemy.rangeMove = enemy.rangeAttack = new[] { 0f, 0f };
        enemy.speed = 100;
        for (int i = 0; i < 10; i++)
        {
            enemy.CancelInvoke();
            enemy.gameObject.SendMessage("Idle", true);
            enemy.CancelInvoke();
            enemy.gameObject.SendMessage("OnRun");
            game.Step(1);
            Assert.Equal(EnemyControl.EnemyState.idle, enemy.enemyState);
            Assert.False(enemy.IsInvoking("OnRun") && enemy.IsInvoking("Attack"));
        }
    }

    [Fact]
    public void Enemy2ApproachesAttacksReactsAndDies()
    {
        var enemy = Spawn<Enemy2Control>(1, 5, false);
        string states = "";
        for (int i = 0; i < 900; i++)
        {
            game.Step(1);
            // States are concatenated over all 900 frames, so an attack at any frame is found.
            states += enemy.animator.state;
        }
        Assert.Contains("attack", states);
        Assert.InRange(enemy.transform.position.x - position.x, -2, 2);
        enemy.hit(1);
        Assert.Equal("hit", enemy.animator.state);
        game.Run("30");
        Assert.NotEqual(EnemyControl.EnemyState.hit, enemy.enemyState);
        enemy.hit(5);
        Assert.Equal(EnemyControl.EnemyState.die, enemy.enemyState);
    }

    [Fact]
    public void Boss2BulletHurtsThePlayerOrLeavesWithTheCamera()
    {
        var boss = Spawn<Boss2Control>(3, 4);
        // Facing yaw 180, the bullet meets the player within 40 frames, costs 5 percent of the bar
        // and is removed.
        boss.transform.eulerAngles = new Vector3(0, 180, 0);
        boss.gameObject.SendMessage("CreateBullet");
        Assert.Contains("sound b2Fire", output.ToString());
        game.Run("40");
        Assert.Equal(0.95f, game.HpBar.fillAmount, 3);
        Assert.Empty(Object.FindObjectsOfType<bulletBoss2Control>());

        // Facing yaw 0, the bullet misses, is still alive after 30 frames and is gone 60 frames
        // later, leaving the bar unchanged.
        boss.transform.eulerAngles = Vector3.zero;
        boss.gameObject.SendMessage("CreateBullet");
        game.Run("30");
        Assert.Single(Object.FindObjectsOfType<bulletBoss2Control>());
        game.Run("60");
        Assert.Empty(Object.FindObjectsOfType<bulletBoss2Control>());
        Assert.Equal(0.95f, game.HpBar.fillAmount, 3);
    }

    [Fact]
    public void WavesComeOneAfterAnotherAndTheLastStageWins()
    {
        int waves = 0, stages = 0;
        for (int i = 0; i < 10000 && !game.Over; i++)
        {
            bool go = game.Manager.Go.activeSelf;
            // Each iteration moves right for one frame. A wave counts once every living enemy has
            // left the wait state. At that point the camera count must match, all enemies must be
            // within 7.5 of the camera and the Go sign must be hidden, and then they are all
            // killed. stages counts the frames where Go switches on.
            game.Run("RightArrow 1");
            var alive = Object.FindObjectsOfType<EnemyControl>().Where(e => e.enemyState != EnemyControl.EnemyState.die).ToList();
            if (alive.Count > 0 && alive.All(e => e.enemyState != EnemyControl.EnemyState.wait))
            {
                Assert.Equal(alive.Count, DeadzoneCamera.Instance.countEnemy);
                Assert.All(alive, e => Assert.InRange(e.transform.position.x - game.Camera.transform.position.x, -7.5f, 7.5f));
                Assert.False(game.Manager.Go.activeSelf);
                waves++;
                alive.ForEach(e => e.hit(100));
            }
            stages += !go && game.Manager.Go.activeSelf ? 1 : 0;
        }
        Assert.Equal(5, waves);
        Assert.Equal(3, stages);
        Assert.True(game.Manager.Win.activeSelf);
        // A finished run stores unlock 2. ReadMap leaves a stored value of 2 or 3 as it is.
        Assert.Equal(2, PlayerPrefs.GetInt("unlock"));
        CreateEnemyControl.Instance.ReadMap();
        Assert.Equal(2, PlayerPrefs.GetInt("unlock"));
        PlayerPrefs.SetInt("unlock", 3);
        CreateEnemyControl.Instance.ReadMap();
        Assert.Equal(3, PlayerPrefs.GetInt("unlock"));
    }

    [Fact]
    public void CameraFollowsTheFurthestXStopsForTheStageAndShakesOnHits()
    {
        var camera = game.Camera.transform;
        game.Run("RightArrow 30");
        // After 30 frames right the camera sits at position.x. Walking back leaves it at MinX,
        // still right of position.x, so it does not follow back past that point.
        Assert.Equal(position.x, camera.position.x);
        game.Run("LeftArrow 30");
        Assert.Equal(game.Camera.MinX, camera.position.x);
        Assert.True(position.x < camera.position.x);
        Assert.Empty(Object.FindObjectsOfType<EnemyControl>());
        game.Run("RightArrow 200");
        // Further right the camera stops at x 8, and the stage's enemies are present there.
        Assert.Equal(8, camera.position.x);
        Assert.NotEmpty(Object.FindObjectsOfType<EnemyControl>());

        // One hit offsets the camera's y on the next frame, and y returns to 0 within 20 frames.
        Hurt(1);
        game.Step(1);
        Assert.NotEqual(0, camera.position.y);
        game.Step(20);
        Assert.Equal(0, camera.position.y);
    }

    [Fact]
    public void GroundTileBehindTheCameraPlacesTheNextOneOnce()
    {
        game.Run("RightArrow 30");
        game.Run("RightArrow 60");
        // Ground tiles are found by their collider's tag. Exactly two, at 0 and 20.38, show that
        // the tile behind the camera placed one successor and no more.
        var tiles = Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.gameObject.tag == "ground").Select(c => c.transform.position.x);
        Assert.Equal(new[] { 0, 20.38f }, tiles);
    }

    [Fact]
    public void SoundsReachTheAudioSourceByName()
    {
        game.Run("Space 1");
        Assert.Contains("sound keu1", output.ToString());
        int length = output.ToString().Length;
        // An unknown sound name writes nothing to the output.
        AudioControl.Instance.OpenSound("none");
        Assert.Equal(length, output.ToString().Length);
    }

    [Fact]
    public void MoreGamesIconPlaysIdleThenRung()
    {
        Assert.Equal("idle", game.Icon.state);
        int frame = 0;
        while (game.Icon.state == "idle" && frame < 200)
        {
            game.Step(1);
            frame++;
        }
        Assert.Equal("rung", game.Icon.state);
        // The icon switches from idle to rung after 48 to 121 frames.
        Assert.InRange(frame, 48, 121);
    }
}
