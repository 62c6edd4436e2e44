// Playing: start, map, running, camera, shooting, bullets, zombies, cannonballs, blasts, hits and small effects.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    static Vector3 Runner => PlayerManager.get.PlayerPos;
    /// <summary>
    /// Fill level, from 0 to 1, of the energy bar on ammo icon i.
    /// </summary>
    static float Bar(int i) => BuletManager.get.buletIcon[i].GetComponent<_2dxFX_EnergyBar>().BarProgress;
    /// <summary>
    /// The projectile that Zombie_21 in the second boss map throws, used as a prefab to spawn
    /// cannonballs.
    /// </summary>
    static GameObject Cannonball => MapManager.get.Maps_Boss[1].transform.Find("Zombie_21").GetComponent<Zombie>().SpObj;

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GameStart_SizesView_FadesCover_FillsAmmo_KeepsTapHintOnlyOnFirstPlay(bool firstPlay)
    {
        PlayerPrefs.SetInt("isFirst", firstPlay ? 1 : 0);
        // With a screen height of 960, the checks below expect an orthographic size of 4.8, the
        // top wall at 4.8 and the left wall at -5.2.
        Screen.height = 960;
        Game(0);
        Assert.IsType<MainPanel>(UIManager.Instance.getCurPanel());
        Assert.Equal(4.8f, Camera.main.orthographicSize, 3);
        Assert.Equal(4.8f, Find("Wall_Top").transform.localPosition.y, 3);
        Assert.Equal(-5.2f, Find("Wall_Left").transform.localPosition.x, 3);
        Assert.Equal(firstPlay, Find("TIP") != null);
        Assert.Equal(1f, Find("CPanel").GetComponent<Image>().color.a);
        Assert.StartsWith("gamebg", Playing("BGM").clip.name);

        // Shooting is still off after 101 frames and on by frame 111. At that point all three ammo
        // bars are full, the fourth icon is hidden and the cover is still up. It is gone by frame
        // 161.
        Frames(100);
        Assert.False(GameManager.get.canShoot);
        Frames(10);
        Assert.True(GameManager.get.canShoot);
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { Bar(0), Bar(1), Bar(2) });
        Assert.False(BuletManager.get.buletIcon[3].activeSelf);
        Assert.True(Find("CPanel").activeSelf);
        Frames(50);
        Assert.False(Find("CPanel").activeSelf);
        NoErrors();
    }

    [Fact]
    public void EndlessMap_OpensWithMaps0_SpawnsZombies_KeepsTwoSections_SortedWaypoints()
    {
        Game(0);
        var sections = Find("Obstacles").transform;
        // The first section is built from Map_0. Its WayPoint and ZombiePoint children are removed
        // once they are read, and two zombies are spawned from them.
        Assert.Equal("Map_0(Clone)", sections.GetChild(0).name);
        Assert.Equal(2, Find("Zombies").transform.childCount);
        Assert.DoesNotContain(Enumerable.Range(0, sections.GetChild(0).childCount),
            i => sections.GetChild(0).GetChild(i).tag is "WayPoint" or "ZombiePoint");

        // Each NextWayPoint call takes the next point, so 14 calls run past the first section.
        // Their heights rise in order and end above 30.
        var ys = Enumerable.Range(0, 14).Select(_ => MapManager.get.NextWayPoint().y).ToList();
        Assert.Equal(ys.OrderBy(y => y), ys);
        Assert.True(ys.Last() > 30);
        // One frame later there are still only two sections, which means an old one was dropped as
        // a new one was added, and more zombies have been spawned.
        Frames(1);
        Assert.Equal(2, sections.childCount);
        Assert.True(Find("Zombies").transform.childCount > 2);
        NoErrors();
    }

    [Fact]
    public void RunAndSteer_ClimbsAlone_JoystickSteers_StaminaDrainsAndTires()
    {
        // The runner climbs with no input, and half a second of joystick to the right moves it
        // more than 0.5 across.
        Game();
        var start = Runner;
        Frames(30);
        Assert.True(Runner.y > start.y);
        Run("joy 1 0", "wait 0.5");
        Assert.True(Runner.x > start.x + 0.5f);

        var bar = Find("BPBase").GetComponent<Image>();
        // Six seconds of running drain the stamina bar to between 0.3 and 0.8 while it stays
        // white.
        Run("joy 0 1", "wait 6");
        Assert.InRange(bar.fillAmount, 0.3f, 0.8f);
        Assert.Equal(Color.white, bar.color);
        // Steps at most 800 frames until the out-of-stamina sound starts; by then the bar has
        // turned less green.
        for (int i = 0; i < 800 && Playing("Sound_NoBP") == null; i++) Frames(1);
        Assert.NotNull(Playing("Sound_NoBP"));
        Assert.True(bar.color.g < 0.5f);
        var y = Runner.y;
        Frames(10);
        // A tired runner barely moves, less than 0.02 up over 10 frames.
        Assert.True(Runner.y - y < 0.02f);
        NoErrors();
    }

    [Fact]
    public void CameraWallsGround_FollowRunnerUp_NeverDown_GroundLeapfrogs()
    {
        Game();
        var cam = Camera.main.transform;
        // Cycles of running and resting climb above 10.3. The camera leads the runner, the walls
        // sit at the camera's height, and the ground tiles have moved up past 15.4.
        Run("joy 0 1", "wait 4", "joy off", "wait 2", "joy 0 1", "wait 4", "joy off", "wait 2");
        Assert.True(Runner.y > 10.3f);
        Assert.True(cam.position.y > Runner.y);
        Assert.Equal(cam.position.y, Find("Walls").transform.position.y, 3);
        var tiles = Find("Ground").GetComponent<RoundFlow>().Rounds.Select(r => r.transform.position.y).ToList();
        Assert.True(tiles.Max() > 15.4f);

        var camY = cam.position.y;
        var runnerY = Runner.y;
        // Running down lowers the runner, but the camera never goes back down.
        Run("joy 0 -1", "wait 1");
        Assert.True(Runner.y < runnerY);
        Assert.True(cam.position.y >= camY);
        NoErrors();
    }

    [Fact]
    public void Shoot_MarksTap_FiresTowardIt_EmptiesAnIcon_IgnoredUnderCoverOrPause_EmptyClicks()
    {
        // 2.2 seconds is frame 132, when the start cover is still up (it goes by frame 161 in the
        // start test), so this tap fires nothing.
        Game(2.2f);
        Run("touch 640 600");
        Assert.Empty(All<Bulet>());

        Run("wait 0.5", "touch 640 600");
        Assert.NotNull(Find("ShootTarget(Clone)"));
        // A tap at 640, 600 lies straight above the runner, so the bullet leaves at (0, 8). The
        // last of the three icons is the one emptied.
        var v = Find("Bulet(Clone)").GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(0f, v.x, 3);
        Assert.Equal(8f, v.y, 3);
        Assert.Equal(new[] { 1f, 1f, 0f }, new[] { Bar(0), Bar(1), Bar(2) });

        // A tap while paused fires nothing. Of the next three taps, only two fire, which uses up
        // the three bullets; the third gives the empty click.
        Run("click Pause", "touch 640 600", "click Play");
        Assert.Single(All<Bulet>());
        Run("touch 100 600", "touch 1200 600", "touch 640 600");
        Assert.Equal(3, All<Bulet>().Length);
        Assert.NotNull(Playing("Sound_nobulet2"));
        NoErrors();
    }

    [Fact]
    public void BulletFlight_BounceKeepsSpeed_SpendsLife_RefillsIcon_LastReturns_BulletsMeetingSmoke()
    {
        Game();
        Run("touch 640 600");
        var bullet = All<Bulet>().Single();
        var body = bullet.GetComponent<Rigidbody2D>();
        // Speed 5 going in, for example (3, 4). After the wall the velocity is (4.8, 6.4): the
        // same direction at speed 8. The bullet has 6 lives left and its icon shows 0.14.
        body.velocity = new Vector2(3, 4);
        Run("collide Bulet(Clone) Wall_Left");
        Assert.Equal(4.8f, body.velocity.x, 3);
        Assert.Equal(6.4f, body.velocity.y, 3);
        Assert.Equal(6, bullet.BuletLife);
        Assert.Equal(0.14f, Bar(2), 3);

        // Six more obstacle hits use up its lives. The bullet disappears and its icon fills back
        // to 1.
        for (int i = 0; i < 6; i++) Run("collide Bulet(Clone) Obstacle");
        Assert.Empty(All<Bulet>());
        Assert.Equal(1f, Bar(2));

        // Two bullets that meet both disappear, leaving one smoke effect each.
        Run("touch 640 600", "touch 640 500", "collide Bulet(Clone) Bulet(Clone)");
        Assert.Empty(All<Bulet>());
        Assert.Equal(2, Engine.LiveObjects.Count(g => g.name == "EX_Smoke(Clone)"));
        NoErrors();
    }

    [Fact]
    public void KillZombies_DamageOncePerLeg_StunsWhileAlive_DeathLeavesPoolAndCounts()
    {
        Game();
        // The zombie is given a type below 6 and 150 health. Two triggers from the same bullet on
        // one leg take 100 only once, leaving 50, and stun it: animation speed 0 and no velocity.
        var z = All<Zombie>().First(c => c.type < 6);
        z.Health = 150;
        Run("touch 640 600");
        var bullet = Find("Bulet(Clone)");
        Engine.DeliverTrigger(bullet, z.Trigger);
        Engine.DeliverTrigger(bullet, z.Trigger);
        Frames(1);
        Assert.Equal(50, z.Health);
        Assert.Equal(0f, z.An.speed);
        Assert.Equal(Vector2.zero, z.GetComponent<Rigidbody2D>().velocity);

        // Bouncing off the wall starts a new leg, so the same bullet can hit again. This kills the
        // zombie: its collider goes off at once, but the kill is counted only when it is removed
        // within 40 frames.
        Run("collide Bulet(Clone) Wall_Left");
        Engine.DeliverTrigger(bullet, z.Trigger);
        Assert.False(z.GetComponent<CircleCollider2D>().enabled);
        Assert.Equal(0, ZombieManager.get.zombieKill);
        Frames(40);
        Assert.True(z == null);
        Assert.Equal(1, ZombieManager.get.zombieKill);
        Assert.NotNull(Find("GreenBlood(Clone)"));
        NoErrors();
    }

    [Fact]
    public void ZombieBehaviour_WakesWhenSeen_LurchesTowardRunner_LeftBehindIsRemovedUncounted()
    {
        Game(0.5f);
        // The zombie lowest on the map is picked. After one frame its velocity points toward the
        // runner (a positive dot product), and a zombie sound source exists.
        var z = All<Zombie>().OrderBy(c => c.transform.position.y).First();
        var body = z.GetComponent<Rigidbody2D>();
        Frames(1);
        var toRunner = (Vector2)(Runner - z.transform.position);
        Assert.True(body.velocity.x * toRunner.x + body.velocity.y * toRunner.y > 0);
        Assert.Contains(All<AudioSource>(), a => a.name.StartsWith("Sound_zombieSong"));

        var alive = ZombieManager.get.zombieCount;
        // A zombie placed 4 below the runner is removed within 15 frames. It leaves the live count
        // but is not counted as a kill.
        z.transform.position = Runner - new Vector3(0, 4, 0);
        Frames(15);
        Assert.True(z == null);
        Assert.Equal(alive - 1, ZombieManager.get.zombieCount);
        Assert.Equal(0, ZombieManager.get.zombieKill);
        NoErrors();
    }

    [Fact]
    public void ZombieBehaviour_Type11DodgesANewShotAimedAtIt_AfterAShotWhileStunned()
    {
        Game();
        // Spawned 2 above the runner with too much health to die. Hited(100) stuns it first, and
        // the shot at 100, 600 goes wide.
        var z = Object.Instantiate(ZombieManager.get.Zombies_Level_2[2], Runner + new Vector3(0, 2, 0), Quaternion.identity).GetComponent<Zombie>();
        z.Health = 100000;
        Frames(1);
        z.Hited(100);
        // The second tap aims straight at the zombie half a second later. Its velocity then points
        // away from the runner (a negative dot product), so it dodges.
        Run("touch 100 600", "wait 0.5", "touch 640 600");
        var body = z.GetComponent<Rigidbody2D>();
        var toRunner = (Vector2)(Runner - z.transform.position);
        Assert.True(body.velocity.x * toRunner.x + body.velocity.y * toRunner.y < 0);
        NoErrors();
    }

    [Fact]
    public void Cannonball_FliesAtRunner_GlowsOnFuse_BurstsOnRunner_BlastHurtsRunner()
    {
        Game();
        // Spawned 3 above the runner, it flies straight down at 2.5. After 240 frames its red
        // channel glows, which is the fuse.
        var ball = Object.Instantiate(Cannonball, Runner + new Vector3(0, 3, 0), Quaternion.identity);
        Frames(1);
        var v = ball.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(0f, v.x, 2);
        Assert.Equal(-2.5f, v.y, 2);
        Frames(240);
        Assert.True(ball.GetComponent<Bulet>().SP.GetComponent<_2dxFX_ColorRGB>()._ColorR > 0);

        // Hitting the runner destroys the ball and leaves a blast. The blast's trigger kills the
        // runner, and with lives left this opens the continue panel.
        Run("collide CannonBall(Clone) MainPlayer");
        Assert.True(ball == null);
        Assert.NotNull(Find("EX_CannonBall(Clone)"));
        Run("trigger EX_CannonBall(Clone) MainPlayer");
        Assert.True(GameManager.get.isDead);
        Assert.True(Sub("ContinuePanel").activeSelf);
    }

    [Fact]
    public void Cannonball_BurstsAtEndOfFuse()
    {
        Game();
        // 30 above the runner it never reaches it. It is still there after 480 frames and has
        // burst by 540, so the fuse ends between 8 and 9 seconds.
        var ball = Object.Instantiate(Cannonball, Runner + new Vector3(0, 30, 0), Quaternion.identity);
        Frames(8 * 60);
        Assert.False(ball == null);
        Frames(60);
        Assert.True(ball == null);
        Assert.NotNull(Find("EX_CannonBall(Clone)"));
    }

    [Fact]
    public void Explosions_BulletSetsOffBomb_BlastHurtsZombie_AnimationEventEndsIt()
    {
        Engine.LoadScene("Game");
        // Replaced before the first frame, so the opening section is built from Maps_1[0], which
        // holds a Bomb. The 180 frames let shooting start.
        MapManager.get.Maps_0 = new[] { MapManager.get.Maps_1[0] };
        Frames(180);
        Run("touch 640 600", "collide Bulet(Clone) Bomb");
        Assert.Null(Find("Bomb"));
        var boom = Find("EX_Boom(Clone)");
        Assert.NotNull(boom);
        Assert.NotNull(Playing("Sound_FireBoom"));

        var z = All<Zombie>().First();
        z.Health = 500;
        // The blast takes 300 from the zombie, from 500 to 200. The KillTrigger animation event
        // then removes the blast.
        Engine.DeliverTrigger(boom, z.gameObject);
        Assert.Equal(200, z.Health);
        Run("send EX_Boom(Clone) KillTrigger");
        Assert.Null(Find("EX_Boom(Clone)"));
        NoErrors();
    }

    [Theory]
    [InlineData(2, "ContinuePanel")]
    [InlineData(1, "OverPanel")]
    public void RunnerHit_ClawsAndPauses_ThenContinueWithLifeLeftElseOver(int lives, string panel)
    {
        Game();
        GameManager.get.LIFE = lives;
        // A hit sent while paused is refused with a logged message and costs no life.
        Run("click Pause", "trigger MainPlayer Zombie_*", "click Play");
        Assert.Contains("time is stopped, physics would deliver nothing", Out);
        Assert.Equal(lives, GameManager.get.LIFE);
        // A live hit stops time and turns the runner's collider off. The panel shows only after
        // the claw finishes fading over 16 frames. With 2 lives the result is the continue panel;
        // with 1 it is the over panel. Either way, one life is taken.
        Run("trigger MainPlayer Zombie_*");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Find("MainPlayer").GetComponent<CapsuleCollider2D>().enabled);
        Assert.False(Sub(panel).activeSelf);
        Frames(16);
        Assert.Equal(1f, Find("Claw").GetComponent<_2dxFX_CircleFade>()._Offset);
        Assert.True(Sub(panel).activeSelf);
        Assert.Equal(lives - 1, GameManager.get.LIFE);
        Assert.IsType<UniversalPanel>(UIManager.Instance.getCurPanel());
        NoErrors();
    }

    [Fact]
    public void SmallEffects_MarkerGoes_LabelPopsAndFades_SplatDissolvesAndFreesPool_Footsteps()
    {
        Game();
        Run("touch 640 600");
        // The tap marker shrinks: it is part-way after 40 frames and gone by 50.
        var hole = Find("ShootTarget(Clone)").GetComponent<_2dxFX_BlackHole>();
        Frames(40);
        Assert.InRange(hole._Hole, 0.01f, 0.49f);
        Frames(10);
        Assert.True(hole == null);

        // The label is scaled up to about 2 and opaque at frame 72, and gone by frame 104.
        MainPanel.get.showBossLab("POWER\nUP", Vector2.zero);
        var label = Find("BossLab(Clone)").GetComponent<Text>();
        Frames(72);
        Assert.Equal(2f, label.transform.localScale.x, 1);
        Assert.True(label.color.a > 0.9f);
        Frames(32);
        Assert.True(label == null);

        var z = All<Zombie>().First(c => c.type < 6);
        // This reuses the bullet fired at the start of the test. The splat appears at alpha 0.8
        // and takes one pool slot, which is freed when the splat dissolves within 13 seconds.
        Engine.DeliverTrigger(Find("Bulet(Clone)"), z.Trigger);
        Frames(20);
        var splat = Find("GreenBlood(Clone)").GetComponent<GreenBlood>();
        Assert.Equal(0.8f, splat.Desintegration._Alpha, 3);
        Assert.Equal(1, ZombieManager.get.greenPool);
        Frames(13 * 60);
        Assert.True(splat == null);
        Assert.Equal(0, ZombieManager.get.greenPool);

        // A StepLeft message to the foot object plays the first left-step sound.
        Run("send PlayerFoot StepLeft");
        Assert.NotNull(Playing("Sound_stepLeft1"));
        NoErrors();
    }
}
