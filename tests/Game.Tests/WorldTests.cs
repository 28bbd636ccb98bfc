using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : SceneTest
{
    static Creature[] Creatures { get { return All<Creature>().Where(c => !(c is PlayerAvatar)).ToArray(); } }

    /// <summary>The creature of exactly this kind (All&lt;Dummy&gt; holds the explosive ones too).</summary>
    static T One<T>() where T : Creature { return All<T>().First(c => c.GetType() == typeof(T)); }

    static void Kill(Creature c) { c.health.damage(100, null); }

    static bool Hidden(Creature c) { return c.GetComponentsInChildren<SpriteRenderer>().All(r => !r.enabled); }

    static void Until(Func<bool> done, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds && !done(); t += Time.deltaTime) Frame();
        Assert.True(done());
    }

    [Fact]
    public void J11_CreaturesWanderChaseAndShootAndTheirTouchAndBulletsHurtThePlayer()
    {
        Load("pattern-editor");
        var start = Creatures.ToDictionary(c => c, c => c.transform.position);
        var last = new Dictionary<Creature, Vector3>(start);
        var path = start.Keys.ToDictionary(c => c, c => 0f);
        var player = Avatar.transform.position;
        var shots = new HashSet<string>();
        for (int i = 0; i < 8 * 60; i++)
        {
            Frame();
            foreach (var c in start.Keys)
            {
                path[c] += (c.transform.position - last[c]).magnitude;
                last[c] = c.transform.position;
            }
            foreach (var p in All<Projectile>())
                shots.Add(Get<Creature>(p, "owner").GetType().Name + " " + p.GetType().Name);
        }
        foreach (var walker in new Creature[] { One<Dummy>(), One<DummyExplosive>(), One<FlieNeutral>(), One<FlieBomber>(), One<Pig>(), One<PigExplosive>(), One<Snail>(), One<Bunny>() })
            Assert.True(path[walker] > 1, walker.name);
        foreach (var chaser in new Creature[] { One<Zombie>(), One<FlieAttacker>() })
            Assert.True((chaser.transform.position - player).magnitude < (start[chaser] - player).magnitude - 1, chaser.name);
        var turtle = One<Turtle>();
        Assert.True((turtle.transform.position - start[turtle]).magnitude < 0.2f);
        Assert.Contains("FlieBomber ThrowableProjectile", shots);
        Assert.Contains("Snail EnemyRegProjectile", shots);
        Assert.Contains("Turtle EnemyRegProjectile", shots);

        Avatar.transform.position = turtle.transform.position + new Vector3(2, -0.1f);
        Until(() => Avatar.health.getHealth() < 10, 4);
        Assert.DoesNotContain(Creatures, c => (c.transform.position - Avatar.transform.position).magnitude < 1.5f);
        var zombie = One<Zombie>();
        zombie.transform.position = Avatar.transform.position;
        Wait(0.5f);
        Assert.True(Avatar.health.getHealth() < 9);
    }

    [Fact]
    public void J11_ABunnyHopsTowardsAPlayerOnItsLeft()
    {
        Load("pattern-editor");
        var bunny = One<Bunny>();
        Avatar.transform.position = bunny.transform.position + new Vector3(-5, 0);
        var start = bunny.transform.position;
        Wait(5);
        Assert.True(bunny.transform.position.x < start.x - 0.5f);
    }

    [Fact]
    public void BoidsCountOnlyOthersAsNeighbours()
    {
        Load("pattern-editor");
        Wait(1);
        var turtle = One<Turtle>();
        var start = turtle.transform.position;
        var snail = One<Snail>();
        snail.transform.position = start + new Vector3(0.3f, 0);
        Wait(3);
        Assert.True((turtle.transform.position - start).magnitude < 0.3f);
        Assert.True((snail.transform.position - turtle.transform.position).magnitude > 0.6f);
    }

    [Fact]
    public void LevelWallsSteerCreaturesOffThem()
    {
        StartLevel();
        var dummies = All<Dummy>();
        foreach (var other in dummies.Skip(1)) other.transform.position = new Vector3(12, 2, 0);
        dummies[0].transform.position = new Vector3(6, -0.9f, 0);
        Wait(1);
        Assert.True(dummies[0].transform.position.y > -0.8f);
    }

    [Fact]
    public void J11_HitCreaturesBurstExplodeRunAndHide()
    {
        Load("pattern-editor");
        Wait(1);
        var pig = One<Pig>();
        pig.transform.position = Avatar.transform.position;
        Wait(0.5f);
        Assert.Equal(10, Avatar.health.getHealth());
        pig.health.damage(1, null);
        Assert.True(pig.IsRunning);
        pig.transform.position = Avatar.transform.position;
        Wait(0.2f);
        Assert.Equal(9, Avatar.health.getHealth());
        var from = pig.transform.position;
        Wait(2);
        Assert.True((pig.transform.position - from).magnitude > 1);

        Kill(One<DummyExplosive>());
        Assert.Equal(4, All<BloodThrowProjectile>().Length);

        var pigExplosive = One<PigExplosive>();
        var dummy = One<Dummy>();
        dummy.transform.position = pigExplosive.transform.position + Vector3.right;
        Kill(pigExplosive);
        Assert.NotEmpty(All<Explosion>());
        Assert.Equal(2, dummy.health.getHealth());

        var turtle = One<Turtle>();
        turtle.health.damage(1, null);
        Wait(1);
        turtle.health.damage(1, null);
        Assert.Equal(3, turtle.health.getHealth());
        Wait(5.5f);
        turtle.health.damage(1, null);
        Assert.Equal(2, turtle.health.getHealth());
    }

    [Fact]
    public void J14_StandingInADoorWalksInAndOutOnceAWave()
    {
        for (int level = 2; !(All<CashHouse>().Any() && All<DrugStore>().Any()); level++)
        {
            Assert.True(level < 40);
            PlayerPrefs.SetInt("latest-level", level);
            LoadMenu();
            Wait(0.3f);
        }
        MenuScreen.inst.readyBtnPress();
        Wait(0.5f);
        foreach (var c in Creatures) c.transform.position = new Vector3(40, 0);
        var store = All<DrugStore>().First();
        var loading = Get<Transform>(EnterHouseLoading.inst, "content").gameObject;
        var bar = Get<UnityEngine.UI.Image>(EnterHouseLoading.inst, "barImg");
        Avatar.health.damage(5, null);
        Avatar.transform.position = store.transform.position + new Vector3(0, -0.8f);
        Wait(2);
        Assert.True(loading.activeSelf);
        Assert.InRange(bar.fillAmount, 0.35f, 0.65f);
        Wait(2.3f);
        Assert.False(loading.activeSelf);
        Assert.True(Hidden(Avatar));
        var inside = Avatar.transform.position;
        Drag(900, 500, 1100, 500);
        Wait(0.3f);
        Release();
        Assert.Equal(inside, Avatar.transform.position);
        Until(() => !Hidden(Avatar), 1.5f);
        Assert.Equal(9, Avatar.health.getHealth());
        Wait(0.5f);
        Assert.False(store.CanWalkIn);
        Assert.False(loading.activeSelf);
        Assert.Equal(0, store.EnterProgress);

        foreach (var c in Creatures) FarKill(c);
        Until(() => store.CanWalkIn, 3);
        var bank = All<CashHouse>().First();
        var coins = All<Coin>();
        Avatar.transform.position = bank.transform.position + new Vector3(0, -0.8f);
        Until(() => Hidden(Avatar), 4.5f);
        Until(() => !Hidden(Avatar), 1.5f);
        var thrown = All<Coin>().Except(coins).ToArray();
        Assert.Equal(4, thrown.Length);
        Avatar.transform.position += new Vector3(0, -3);
        Until(() => thrown.All(c => c.GetComponentInChildren<Collider2D>().enabled), 1.5f);
        var body = bank.GetComponent<Collider2D>().bounds;
        Assert.All(thrown, c => Assert.True(c.transform.position.y < body.center.y - body.extents.y));
        Assert.False(bank.CanWalkIn);
        Assert.DoesNotContain(All<NonWalkableHouse>(), h => h.CanWalkIn);
    }

    [Fact]
    public void J15_ClearingEveryWavePassesTheLevelAndOkLoadsTheNext()
    {
        LoadMenu();
        MenuScreen.inst.readyBtnPress();
        Wait(1);
        Assert.Equal(0, WaveManager.inst.Progress01);
        Wait(5);
        var wave = Creatures;
        Assert.Equal(3, wave.Length);
        Assert.Equal(0, WaveManager.inst.Progress01);
        FarKill(wave[0]);
        Assert.Equal(1 / 3f, WaveManager.inst.Progress01, 3);
        foreach (var c in wave.Skip(1)) FarKill(c);
        Wait(3);
        Assert.All(wave, c => Assert.True(c == null));
        Assert.Equal(2, LevelGenerator.inst.WaveNumber);
        Assert.All(Creatures, c => Assert.False(c.IsReady));
        Wait(5);
        foreach (var c in Creatures) FarKill(c);
        Until(() => IsOpen(LevelPassedScreen.inst), 8);
        Assert.Equal(1, PlayerPrefs.GetInt("latest-level"));
        Assert.True(Printed("report score: 2"));
        Assert.True(Printed("analytics event LevelComplete {level number: 2}"));
        Assert.NotEmpty(All<ConfettiEffect>());
        Assert.Equal("1", LevelPassedScreen.inst.levelNumberText.text);
        Assert.Equal("10", LevelPassedScreen.inst.gainAmountText.text);
        Assert.Equal(10, MoneyManager.inst.CoinsAmount);

        LevelPassedScreen.inst.okBtn();
        Frame();
        Frame();
        Assert.True(Printed("using config: Level2"));
        Assert.Equal("2", MenuScreen.inst.levelNumberText.text);
    }

    /// <summary>Killed far from the avatar, so no dropped coin is pulled in.</summary>
    static void FarKill(Creature c)
    {
        c.transform.position = new Vector3(40, 0);
        Kill(c);
    }

    [Fact]
    public void J23_PatternEditorPlacesThePatternAndCyclesSections()
    {
        Load("pattern-editor");
        var editor = Object.FindObjectOfType<PatternEditor>();
        Assert.True(Avatar.IsReady);
        Assert.True(Slingshot.inst.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(new Vector3(1, 5), Avatar.transform.position);
        var creatures = Creatures;
        Assert.Equal(11, creatures.Select(c => c.GetType()).Distinct().Count());
        Vector3 min = editor.minPos.position, max = editor.maxPos.position;
        Assert.All(creatures, c => Assert.True(c.transform.position.x > min.x && c.transform.position.x < max.x && c.transform.position.y > min.y && c.transform.position.y < max.y, c.name));
        Assert.All(creatures, c => Assert.False(c.IsReady));
        Wait(1);
        Assert.All(creatures, c => Assert.True(c.IsReady));
        Kill(One<Dummy>());
        Wait(1);
        Assert.Empty(All<Coin>());

        Assert.Same(editor.patterns[1], editor.getNextSection(1));
        Assert.Same(editor.patterns[0], editor.getNextSection(1));
        Assert.Same(editor.patterns[1], editor.getNextSection(-1));
        var section = editor.createNewSection();
        Assert.Same(section, editor.latestPattern);
        editor.removeActiveSection();
        Assert.False(editor.HasActiveSection);
        Assert.True(section == null);

        var equipped = new HashSet<string>();
        for (int i = 0; i < 6; i++)
        {
            Shop.inst.getRandomGun();
            equipped.Add(ScrObj_Gun.EquipedGun);
            var item = (ScrObj_Gun)Shop.inst.getItemsForCategory(ShopCategory.guns).First(g => g.prefsKey == ScrObj_Gun.EquipedGun);
            Assert.Equal(Get<Gun>(item, "gunInst").GetType(), Avatar.GetComponentsInChildren<Gun>().Single().GetType());
            Assert.True(item.price == 0 || !item.IsPurchased);
        }
        Assert.True(equipped.Count > 1);

        editor.reload();
        Frame();
        Frame();
        Assert.True(editor == null);
        Assert.Equal(11, Creatures.Length);
        Assert.All(Creatures, c => Assert.Equal(c.health.getHealth(), Get<float>(c.health, "maxHealth")));
    }

    [Fact]
    public void J23_PatternTilesAtNegativeCellsBecomeCreaturesToo()
    {
        EngineLoop.LoadScene("pattern-editor");
        var tilemap = Object.FindObjectOfType<EnemyWavePattern>().GetComponentInChildren<UnityEngine.Tilemaps.Tilemap>();
        tilemap.CompressBounds();
        var tiles = new List<(Vector3Int, UnityEngine.Tilemaps.TileBase)>();
        for (int x = 0; x < tilemap.size.x; x++)
            for (int y = 0; y < tilemap.size.y; y++)
                tiles.Add((new Vector3Int(x, y, 0), tilemap.GetTile(new Vector3Int(x, y, 0))));
        foreach (var (cell, tile) in tiles) tilemap.SetTile(cell, null);
        foreach (var (cell, tile) in tiles) tilemap.SetTile(new Vector3Int(cell.x - 3, cell.y - 2, 0), tile);
        Frame();
        Assert.Equal(11, Creatures.Length);
        Assert.Equal(new Vector3(-2, 3), Avatar.transform.position);
    }

    [Fact]
    public void LevelConfigIsTheLastWhoseStartLevelTheSavedLevelReaches()
    {
        LoadMenu();
        Assert.True(Printed("using config: Level1"));
        Assert.Equal(0, PlayerPrefs.GetInt("latest-level", -1));
        foreach (var (level, config) in new[] { (1, "Level2"), (2, "Level3"), (9, "Level3") })
        {
            PlayerPrefs.SetInt("latest-level", level);
            EngineLoop.Output.Clear();
            LoadMenu();
            Assert.True(Printed("using config: " + config));
            Assert.True(Printed("seed (Veldalio" + (level + 1) + ")"));
            Assert.Equal((level + 1).ToString(), MenuScreen.inst.levelNumberText.text);
        }
    }

    [Fact]
    public void ALevelSeedGivesTheSameLayoutOnEveryLoadOfARun()
    {
        PlayerPrefs.SetInt("latest-level", 2);
        var first = Layout();
        Assert.Equal(first, Layout());
        PlayerPrefs.SetInt("latest-level", 3);
        Assert.NotEqual(first, Layout());
    }

    static string Layout()
    {
        LoadMenu();
        Wait(0.5f);
        MenuScreen.inst.readyBtnPress();
        Frame();
        return string.Join("; ", All<House>().Select(h => h.GetType().Name + h.transform.position + Get<SpriteRenderer>(h, "rend").sprite.name)
            .Concat(Creatures.Select(c => c.GetType().Name + c.transform.position)).OrderBy(s => s));
    }
}
