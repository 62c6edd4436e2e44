// Field by name, timers, and the rules the jobs rest on: random lists, map sections, saved data, sight, ammo, bosses.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game through the GameTest helpers: it loads or runs a scene, steps a number
/// of frames, then checks one game rule against the live objects, saved data or playing sounds.
/// </summary>
public class RulesTests : GameTest
{
    [Fact]
    public void FieldByName_ReadsAndWritesPublicAndPrivate_WrongNameReadsDefaultWritesNothing()
    {
        Game(0);
        var z = All<Zombie>().First();
        // RemoteIntHealth finds a field on targetScript by fieldName, and Value both reads and
        // writes it. "Health" is public, while "_id" is expected to be the private field behind
        // ID.
        var health = new RemoteIntHealth { targetScript = z, fieldName = "Health" };
        Assert.Equal(z.Health, health.Value);
        health.Value = 7;
        Assert.Equal(7, z.Health);
        Assert.Equal(z.ID, new RemoteIntHealth { targetScript = z, fieldName = "_id" }.Value);
        Assert.Equal(z.MoveSpeed, new RemoteFloatHealth { targetScript = z, fieldName = "MoveSpeed" }.Value);

        // The name differs from "Health" only in case, so lookup is case-sensitive: a name that
        // matches nothing reads as 0, and the write of 99 must leave Health at the 7 set above.
        var wrong = new RemoteIntHealth { targetScript = z, fieldName = "health" };
        Assert.Equal(0, wrong.Value);
        wrong.Value = 99;
        Assert.Equal(7, z.Health);
    }

    [Fact]
    public void Timers_RunAfterDelay_Repeat_KilledByTagOrAll()
    {
        var calls = new List<string>();
        // Callbacks get (count, max). A non-repeating timer reports 1/1, and a repeating one
        // reports max -1, as "loop 1/-1" shows.
        MUtilsox.Instance.DoBeforeTime("once", 0.5f, (c, m) => calls.Add($"once {c}/{m}"));
        MUtilsox.Instance.DoBeforeTime("loop", 0.3f, (c, m) => calls.Add($"loop {c}/{m}"), true);
        var other = MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.25f, (c, m) => calls.Add("other"), true);
        // Registering under DefTag gives back a new tag rather than DefTag itself, so untagged
        // timers don't share one tag.
        Assert.NotEqual(MUtilsox.DefTag, other);
        // The checks fit steps of about 1/60 s. After 29 steps (under 0.5 s) the 0.25 s and 0.3 s
        // timers have fired once and the 0.5 s one hasn't. Two more steps cross 0.5 s, so "once"
        // fires and "other" fires its second time.
        Frames(29);
        Assert.Equal(new[] { "other", "loop 1/-1" }, calls);
        Frames(2);
        Assert.Equal(new[] { "other", "loop 1/-1", "once 1/1", "other" }, calls);

        MUtilsox.Instance.KillDoBeforeTime("loop");
        calls.Clear();
        // With "loop" killed, 30 steps cover two more 0.25 s periods of "other" and nothing else.
        Frames(30);
        Assert.Equal(new[] { "other", "other" }, calls);
        MUtilsox.Instance.KillAllDoBeforeTime();
        Frames(60);
        Assert.Equal(2, calls.Count);
    }

    [Theory]
    [InlineData(0, true, "1/1|2/1")]
    [InlineData(3, false, "|1/3 2/3 3/3")]
    [InlineData(3, true, "1/3|2/3 3/3")]
    public void Timers_CountsWithAndWithoutIsNow(int times, bool isNow, string expected)
    {
        var calls = new List<string>();
        MUtilsox.CustomFunction_DBT f = (c, m) => calls.Add($"{c}/{m}");
        // A times of 0 selects the overload that takes a repeat flag, here false, instead of a
        // count.
        if (times == 0) MUtilsox.Instance.DoBeforeTime("t", 0.25f, f, false, isNow);
        else MUtilsox.Instance.DoBeforeTime("t", 0.25f, f, times, isNow);
        // This captures only what ran during registration, which is the isNow call. For a count of
        // 3 with isNow, that first call uses up 1/3, and 2/3 and 3/3 follow later.
        var now = string.Join(" ", calls);
        calls.Clear();
        Frames(180);
        Assert.Equal(expected, now + "|" + string.Join(" ", calls));
    }

    [Fact]
    public void Timers_FixedRunWhilePaused_OthersWait()
    {
        var calls = new List<string>();
        MUtilsox.Instance.DoBeforeTime("scaled", 0.1f, (c, m) => calls.Add("scaled"));
        // An isfix timer keeps running while timeScale is 0. The scaled one waits until time flows
        // again.
        MUtilsox.Instance.DoBeforeTime("fixed", 0.1f, (c, m) => calls.Add("fixed"), isfix: true);
        Time.timeScale = 0;
        Frames(30);
        Assert.Equal(new[] { "fixed" }, calls);
        Time.timeScale = 1;
        Frames(30);
        Assert.Equal(new[] { "fixed", "scaled" }, calls);
    }

    [Fact]
    public void RandomIntList_DistinctInRange_NullWhenRangeTooSmall()
    {
        var list = MUtilsox.Instance.getRandomIntList(3, 9, 5);
        Assert.Equal(5, list.Distinct().Count());
        Assert.All(list, v => Assert.InRange(v, 3, 9));
        // The range 1 to 2 cannot yield three distinct values, so the result is null rather than a
        // shorter or repeating list.
        Assert.Null(MUtilsox.Instance.getRandomIntList(1, 2, 3));
    }

    [Fact]
    public void Map_OpensFromMaps0_FirstBossAfterTwoOrThreeSections_FromFirstTwoBossMaps()
    {
        var firstBosses = new HashSet<string>();
        for (int seed = 1; seed <= 12; seed++)
        {
            // Pending timers are cleared so nothing from the previous seed's scene fires into the
            // next load.
            MUtilsox.Instance.KillAllDoBeforeTime();
            UnityEngine.Random.InitState(seed);
            Engine.LoadScene("Game");
            Frames(1);
            var parent = Find("Obstacles").transform;
            var sections = new List<GameObject> { parent.GetChild(0).gameObject };
            // Each NextWayPoint call may add a section under Obstacles. A new section is detected
            // when the last child changes.
            while (sections.Count < 5)
            {
                MapManager.get.NextWayPoint();
                var last = parent.GetChild(parent.childCount - 1).gameObject;
                if (last != sections.Last()) sections.Add(last);
            }
            var names = sections.Select(s => s.name).ToList();
            Assert.Equal("Map_0(Clone)", names[0]);
            int boss = names.FindIndex(n => n.StartsWith("Map_Boss"));
            // An index of 2 or 3 means one or two Map_1 sections sit between Map_0 and the first
            // boss.
            Assert.InRange(boss, 2, 3);
            Assert.All(names.Skip(1).Take(boss - 1), n => Assert.StartsWith("Map_1", n));
            firstBosses.Add(names[boss]);
        }
        // Over the 12 seeds, both of the first two boss maps must appear, and no other boss map
        // may appear.
        Assert.Equal(new[] { "Map_Boss20(Clone)", "Map_Boss21(Clone)" }, firstBosses.OrderBy(n => n));
    }

    [Fact]
    public void Map_AddingSection_TakesOutWaypointsAndPoints_MovesZombieChildrenToZombies()
    {
        Engine.LoadScene("Game");
        // This is set before the first frame so the opening section comes from Maps_2 instead of
        // Maps_0.
        MapManager.get.Maps_0 = new[] { MapManager.get.Maps_2[0] };
        Frames(1);
        var section = Find("Obstacles").transform.GetChild(0);
        Assert.Equal("Map_2A(Clone)", section.name);
        var tags = Enumerable.Range(0, section.childCount).Select(i => section.GetChild(i).tag).ToList();
        // Only these tags are left among the section's children, because waypoints and points are
        // taken out and zombie children are moved away.
        Assert.Equal(new[] { "Desk", "Junk", "Shellcrater", "Obstacle", "Boom" }, tags);
        Assert.Equal(-0.998f, section.Find("Bomb").position.z, 4);
        Assert.Equal(-0.002f, section.Find("Desk").position.z, 4);

        var zombies = Find("Zombies").transform;
        Assert.Equal(4, zombies.childCount);
        // Types 9 and 12 came from the section's zombie children. They are now among the four
        // children of Zombies.
        Assert.Equal(new[] { 9, 12 }, All<Zombie>().Where(z => z.type >= 9).Select(z => z.type).OrderBy(t => t));
        // The section's waypoints are handed out in order by y: 2, 5, 8.
        Assert.Equal(new[] { 2f, 5f, 8f }, Enumerable.Range(0, 3).Select(_ => MapManager.get.NextWayPoint().y));
        NoErrors();
    }

    [Fact]
    public void SavedData_BoolsStoredAsOneOrZero_MissingKeysKeepDefaults()
    {
        PlayerPrefs.SetInt("isSound", 0);
        // A stored 5 still reads as true, and writeData saves it back as 1.
        PlayerPrefs.SetInt("isMusic", 5);
        PlayerPrefs.SetString("name", "saved");
        GameDataManager.Instance.loadData();
        var data = GameDataManager.gameParam;
        Assert.False(data.isSound);
        Assert.True(data.isMusic);
        // isFirst and max_zombie have no stored key, so they keep their defaults (true and 0).
        Assert.True(data.isFirst);
        Assert.Equal("saved", data.name);
        Assert.Equal(0, data.max_zombie);

        data.isFirst = false;
        GameDataManager.Instance.writeData();
        Assert.Equal(1, PlayerPrefs.GetInt("isMusic", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("isFirst", -1));
        // isShowAds was never stored, yet its default is written as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("isShowAds", -1));
    }

    [Theory]
    [InlineData(0, 3.7f, false, true)]
    [InlineData(0, 3.7f, true, false)]
    [InlineData(0, -5.5f, false, false)]
    [InlineData(20f, 2.7f, false, true)]
    public void IsBeSeen_NonBossEdgesPulledIn_BossMustBeInside(float x, float dy, bool boss, bool seen)
    {
        Game(0);
        var y = Camera.main.transform.position.y;
        // dy is an offset from the camera's y. At 3.7 a non-boss point counts as seen but a boss
        // doesn't, and -5.5 is seen by neither.
        Assert.Equal(seen, GameManager.get.isBeSeen(new Vector2(x, y + dy), boss));
    }

    [Fact]
    public void Ammo_ShootsHighestFull_MinusOneWhenEmpty_ReturnsCapped_ExtraRoundsStopAtMax()
    {
        Game(0);
        var bm = BuletManager.get;
        // The magazine starts empty, so shooting returns -1. After 120 frames three rounds are
        // full, and they are shot from the highest index down.
        Assert.Equal(-1, bm.BuletShoot());
        Frames(120);
        Assert.Equal(new[] { 2, 1, 0, -1 }, Enumerable.Range(0, 4).Select(_ => bm.BuletShoot()));
        bm.BuletBack(1);
        Assert.Equal(1, bm.curBulet);
        Assert.Equal(1, bm.BuletShoot());
        // The second return of slot 2 is a duplicate and doesn't push curBulet past 3.
        foreach (var id in new[] { 0, 1, 2, 2 }) bm.BuletBack(id);
        Assert.Equal(3, bm.curBulet);

        // Each plusBulet, given 150 frames, adds a slot. Three calls stop at five rounds, with
        // every icon active.
        for (int i = 0; i < 3; i++) { bm.plusBulet(); Frames(150); }
        Assert.All(bm.buletIcon, icon => Assert.True(icon.activeSelf));
        Assert.Equal(5, bm.curBulet);
        NoErrors();
    }

    [Fact]
    public void Bosses_ListedWhileAlive_DeathGrantsReward_LastRestoresMusic_OutOfBoundsUncounted()
    {
        Engine.LoadScene("Game");
        MapManager.get.Maps_0 = new[] { MapManager.get.Maps_Boss[0] };
        Frames(180);
        var zm = ZombieManager.get;
        Assert.True(zm.hasBoss());
        Assert.NotNull(Playing("Sound_BOSSbg"));
        Run("touch 640 600", "wait 1");
        // While the boss lives, the boss track plays and BGM is muted.
        Assert.Equal(0f, Playing("BGM").volume);

        Engine.DeliverTrigger(Find("Bulet(Clone)"), All<Zombie>().Single(z => z.type == 20).Trigger);
        Frames(1);
        Assert.Equal("STAMINA\nUP", Find("BossLab(Clone)").GetComponent<Text>().text);
        // The boss's reward shows a label and sets the player's BPUP to 0.7.
        Assert.Equal(0.7f, new RemoteFloatHealth { targetScript = PlayerManager.get, fieldName = "BPUP" }.Value, 4);
        Assert.True(zm.hasBoss());
        // The boss stays listed for some frames after the hit and is unlisted within 150.
        Frames(150);
        Assert.False(zm.hasBoss());
        Assert.Equal(1, zm.bossKill);
        Frames(240);
        Assert.Equal(1f, Playing("BGM").volume);

        zm.AddZombieWithPoint(Vector3.zero, 21);
        zm.AddZombieWithPoint(Vector3.one, 22);
        // Boss 22 is still alive, so hasBoss stays true. The kill flagged true adds nothing to
        // either count: bossKill goes 1→2 and zombieKill reaches 2 only through boss 20 and boss
        // 22.
        zm.ZombieKilled(21, true);
        Assert.True(zm.hasBoss());
        zm.ZombieKilled(22);
        Assert.False(zm.hasBoss());
        Assert.Equal(2, zm.bossKill);
        Assert.Equal(2, zm.zombieKill);
        NoErrors();
    }
}
