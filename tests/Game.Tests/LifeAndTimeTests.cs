using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LifeAndTimeTests : SceneTest
{
    /// <summary>
    /// Single throws unless exactly one MusicMan exists.
    /// </summary>
    static AudioSource Music { get { return Get<AudioSource>(All<MusicMan>().Single(), "musicSource"); } }

    static bool Immune(Health health) { return Get<bool>(health, "isImmune"); }

    /// <summary>
    /// 100 damage exceeds the avatar's 10 health, so this kills it unless it is immune.
    /// </summary>
    static void KillAvatar() { Avatar.health.damage(100, null); }

    /// <summary>Kills whatever creatures are about until the level is passed.</summary>
    static void KillWaves()
    {
        // Capped at 20 rounds of 1 s, so a level that never ends makes the following assertions
        // fail instead of looping forever. Each round damages only enemies that are still alive.
        for (int i = 0; i < 20 && !IsOpen(LevelPassedScreen.inst); i++)
        {
            foreach (var enemy in All<Enemy>().Where(e => e.IsAlive))
                enemy.health.damage(100, null);
            Wait(1);
        }
    }

    [Fact]
    public void J12_CreatureTouchHurtsTheAvatarFlashesShakesAndPushesNeighbours()
    {
        StartLevel();
        var avatarPos = Avatar.transform.position;
        var dummies = All<Dummy>();
        // The first dummy overlaps the avatar. The second stands 0.8 right and 0.3 up, close
        // enough that it is expected to be pushed while the avatar is not.
        dummies[0].transform.position = avatarPos;
        dummies[1].transform.position = avatarPos + new Vector3(0.8f, 0.3f, 0);
        Wait(0.05f);
        // One touch takes 1 of the 10 health and starts immunity, the colour flash and the camera
        // shake.
        Assert.Equal(9, Avatar.health.getHealth());
        Assert.True(Immune(Avatar.health));
        Assert.True(Get<Image>(ColorScreen.inst, "colorImg").enabled);
        Assert.True(Get<bool>(Cam.inst, "shaking"));
        Assert.True(Printed("pushing: Dummy(Clone)"));
        Assert.False(Printed("pushing: Avatar"));
        // The dummy overlaps for 0.2 s more, yet health stays 9, so no second hit lands while
        // immune. 0.4 s after both dummies are moved to x = 10, immunity and the flash have ended.
        Wait(0.2f);
        Assert.Equal(9, Avatar.health.getHealth());
        foreach (var d in dummies) d.transform.position = new Vector3(10, 0, 0);
        Wait(0.4f);
        Assert.False(Immune(Avatar.health));
        Assert.False(Get<Image>(ColorScreen.inst, "colorImg").enabled);
    }

    [Fact]
    public void HealthIgnoresHitsWhileImmuneAndDiesOnceAtZero()
    {
        LoadMenu();
        var health = Avatar.health;
        int deaths = 0, immuneHits = 0;
        health.diedEvent += () => deaths++;
        health.damagedImmunedEvent += () => immuneHits++;
        // The second hit comes at once, inside the first hit's immunity. Health is 10 - 3 = 7, and
        // the blocked hit is counted as an immune hit.
        health.damage(3, null);
        health.damage(3, null);
        Assert.Equal(7, health.getHealth());
        Assert.Equal(1, immuneHits);
        Wait(0.5f);
        // Healing is capped at the maximum of 10.
        health.heal(100, null);
        Assert.Equal(10, health.getHealth());
        // Hits 0.5 s apart each land: 10 to 6 to 2 to 0, with the last one clamped at 0 rather
        // than -2.
        health.damage(4, null);
        Wait(0.5f);
        health.damage(4, null);
        Wait(0.5f);
        health.damage(4, null);
        Assert.Equal(0, health.getHealth());
        Assert.False(health.IsAlive);
        // Further hits on the dead avatar must not raise diedEvent again, so deaths stays 1.
        health.damage(4, null);
        Wait(0.5f);
        health.damage(4, null);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void J13_KilledCreaturesDropCoinsByTheLevelsChanceThatFlyToTheAvatar()
    {
        StartLevel();
        // The level's live config object is changed between kills, so each dummy dies under its
        // own drop chance.
        var config = Get<LevelConfigVariable>(LevelGenerator.inst, "currentConfig");
        var avatarPos = Avatar.transform.position;
        var drops = "";
        var dummies = All<Dummy>();
        for (int i = 0; i < dummies.Length; i++)
        {
            // The chance is 1 for the first two dummies and 0 for the rest. Each kill's new coin
            // count is appended as a digit, so three dummies give "110".
            config.coinDropChance = i < 2 ? 1 : 0;
            dummies[i].transform.position = avatarPos;
            int before = All<Coin>().Length;
            dummies[i].health.damage(100, null);
            drops += All<Coin>().Length - before;
        }
        Assert.Equal("110", drops);
        Frame();
        var coins = All<Coin>();
        // One frame after the drops, every coin's collider is off and nothing is credited yet.
        // After 3 s the coins have reached the avatar, adding 2 coins that are also saved under
        // coins-amount.
        Assert.All(coins, c => Assert.False(c.GetComponentInChildren<Collider2D>().enabled));
        Assert.Equal(0, MoneyManager.inst.CoinsAmount);
        Wait(3);
        Assert.Empty(All<Coin>());
        Assert.Equal(2, MoneyManager.inst.CoinsAmount);
        Assert.Equal(2, PlayerPrefs.GetInt("coins-amount"));
    }

    [Fact]
    public void CoinIsPickedOnlyAfterLandingAndPulledOnlyFromNearby()
    {
        LoadMenu();
        var avatarPos = Avatar.transform.position;
        // The near coin starts 1.5 right of the avatar moving left at speed 3; the far one starts
        // 6 right moving right.
        MoneyManager.inst.createCoin(avatarPos + Vector3.right * 1.5f, Vector3.left * 3);
        MoneyManager.inst.createCoin(avatarPos + Vector3.right * 6, Vector3.right);
        // After 0.5 s neither coin has been collected.
        Wait(0.5f);
        Assert.Equal(2, All<Coin>().Length);
        Assert.Equal(0, MoneyManager.inst.CoinsAmount);
        // Only the near coin is collected. The far one ends between 6.9 and 7.1 right of the
        // avatar, about 1 unit from its start, so it was not pulled in.
        Wait(3);
        var left = All<Coin>().Single();
        Assert.Equal(1, MoneyManager.inst.CoinsAmount);
        Assert.InRange(left.transform.position.x, avatarPos.x + 6.9f, avatarPos.x + 7.1f);
    }

    [Fact]
    public void J16_DeathOffersAContinueForAnAdThenTheNextDeathEndsTheGame()
    {
        StartLevel();
        var deathPos = Avatar.transform.position;
        var gunPos = Get<Transform>(Avatar, "gunPos");
        var gunStart = gunPos.localPosition;
        KillAvatar();
        // 0.1 s after death, time is slowed to 0.4, the game screen is closed and the gun has
        // moved. 0.3 s later the avatar's body has moved from where it died.
        Wait(0.1f);
        Assert.Equal(0.4f, Time.timeScale);
        Assert.False(IsOpen(GameScreen.inst));
        Assert.NotEqual(gunStart, gunPos.localPosition);
        Wait(0.3f);
        Assert.NotEqual(deathPos, Avatar.transform.position);
        // 2.7 s after death, normal speed is back, the avatar is gone and the continue screen is
        // open with no-thanks hidden. No-thanks appears 1.2 s later, when the continue bar is
        // between half and three quarters full.
        Wait(2.3f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(IsOpen(ContinueScreen.inst));
        Assert.Empty(All<PlayerAvatar>());
        Assert.False(ContinueScreen.inst.noThanksHolder.gameObject.activeSelf);
        Wait(1.2f);
        Assert.True(ContinueScreen.inst.noThanksHolder.gameObject.activeSelf);
        Assert.InRange(ContinueScreen.inst.continueBar.fillAmount, 0.5f, 0.75f);

        // With ads ready, the ad plays within continueBtn. One frame later the avatar is back at
        // its death position with full health.
        ContinueScreen.inst.continueBtn();
        Frame();
        Assert.False(IsOpen(ContinueScreen.inst));
        Assert.True(IsOpen(GameScreen.inst));
        Assert.Equal(deathPos, Avatar.transform.position);
        Assert.Equal(10, Avatar.health.getHealth());
        // A 1-point hit right after reviving leaves 10, so the revived avatar starts immune.
        Avatar.health.damage(1, null);
        Assert.Equal(10, Avatar.health.getHealth());
        // Enemies are held still at first and an explosion appears within 1 s. 2.5 s after
        // reviving, every living enemy can move again.
        Assert.All(All<Enemy>(), e => Assert.False(e.CanMove));
        Wait(1);
        Assert.NotEmpty(All<Explosion>());
        Wait(1.5f);
        Assert.All(All<Enemy>().Where(e => e.IsAlive), e => Assert.True(e.CanMove));

        // The second death in a run goes straight to game over with no continue offer, showing
        // level 1 and the ad reward amount.
        KillAvatar();
        Wait(3);
        Assert.False(IsOpen(ContinueScreen.inst));
        Assert.True(IsOpen(GameOverScreen.inst));
        Assert.Equal("1", GameOverScreen.inst.levelNumberText.text);
        Assert.Equal(MoneyManager.inst.moneyBook.gameOverWatchAdRewardAmount.ToString(), GameOverScreen.inst.gainCoinsAmountText.text);
        GameOverScreen.inst.homeBtn();
        Frame();
        Frame();
        Assert.True(IsOpen(MenuScreen.inst));
        Assert.False(IsOpen(GameOverScreen.inst));
    }

    [Fact]
    public void J16_AfterAContinueTheJoystickShowsAndTheAvatarWalksWhereDragged()
    {
        StartLevel();
        KillAvatar();
        Wait(3);
        ContinueScreen.inst.continueBtn();
        Wait(2.5f);
        Assert.True(Slingshot.inst.transform.GetChild(0).gameObject.activeSelf);
        var start = Avatar.transform.position;
        // Dragging from screen y 500 to 300 at x 900 must move the avatar more than 0.4 units down
        // within 0.5 s.
        Drag(900, 500, 900, 300);
        Wait(0.5f);
        Assert.True(Avatar.transform.position.y < start.y - 0.4f);
    }

    [Fact]
    public void J16_NoThanksOrTheTimeRunningOutEndsTheGame()
    {
        StartLevel();
        KillAvatar();
        // At 3.7 s after death, no-thanks is shown, and pressing it opens game over at once.
        Wait(3.7f);
        ContinueScreen.inst.nothanksBtn();
        Assert.False(IsOpen(ContinueScreen.inst));
        Assert.True(IsOpen(GameOverScreen.inst));
        GameOverScreen.inst.homeBtn();
        Frame();
        Frame();

        // In a second run the continue screen is left alone, and 4.2 s later it has given way to
        // game over, so the countdown alone ends the game.
        MenuScreen.inst.readyBtnPress();
        Wait(6);
        KillAvatar();
        Wait(3);
        Assert.True(IsOpen(ContinueScreen.inst));
        Wait(4.2f);
        Assert.False(IsOpen(ContinueScreen.inst));
        Assert.True(IsOpen(GameOverScreen.inst));
    }

    [Fact]
    public void J16_ContinueWithNoAdReadyLeavesTheTimerRunningToGameOver()
    {
        StartLevel();
        KillAvatar();
        Wait(2.8f);
        // The private static Reset of Advertisement is run through reflection just before
        // continue. Pressing continue then shows the error screen, and the countdown still ends in
        // game over.
        typeof(UnityEngine.Advertisements.Advertisement).GetMethod("Reset", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        ContinueScreen.inst.continueBtn();
        Assert.True(IsOpen(ErrorScreen.inst));
        Wait(4.2f);
        Assert.False(IsOpen(ContinueScreen.inst));
        Assert.True(IsOpen(GameOverScreen.inst));
    }

    [Fact]
    public void J17_PauseStopsTimeShowsTheRunAndResumesOrGoesHome()
    {
        StartLevel();
        MoneyManager.inst.addCoins(7);
        var dummies = All<Dummy>();
        dummies[0].health.damage(100, null);
        Avatar.health.damage(2, null);
        // State before pausing: 7 coins, one dummy dead and 2 damage taken.
        GameScreen.inst.pauseBtn();
        Assert.True(IsOpen(PauseScreen.inst));
        Assert.False(IsOpen(GameScreen.inst));
        // A time scale of 0 keeps Time.time and the dummies' positions unchanged through a 1 s
        // Wait.
        Assert.Equal(0, Time.timeScale);
        var time = Time.time;
        var dummyPos = dummies[1].transform.position;
        Wait(1);
        Assert.Equal(time, Time.time);
        Assert.Equal(dummyPos, dummies[1].transform.position);
        var pause = PauseScreen.inst;
        // The bars are checked to 3 decimals. One dummy killed from the wave gives 1 /
        // dummies.Length, and 8 of 10 health gives 0.8.
        Assert.Equal(1f / dummies.Length, pause.waveBar.fillAmount, 3);
        Assert.Equal(0.8f, pause.healthBar.fillAmount, 3);
        Assert.Equal("1", pause.levelNumberText.text);
        Assert.Equal("1", pause.waveNumberText.text);
        Assert.Equal("7", pause.coinsAmountText.text);

        // Each toggle turns its sound off, shows its off sprite and silences the avatar's sound
        // player or the music.
        pause.sfxBtn();
        pause.musicBtn();
        Assert.False(SoundManager.inst.SoundsActivated);
        Assert.False(SoundManager.inst.MusicActivated);
        Assert.Same(Get<Sprite>(pause, "sfxButtonOff"), Get<Image>(pause, "sfxButton").sprite);
        Assert.Same(Get<Sprite>(pause, "musicButtonOff"), Get<Image>(pause, "musicButton").sprite);
        Assert.Equal(0, Get<AudioPlayer>(Avatar, "sfxPlayer").src.volume);
        Assert.Equal(0, Music.volume);

        // Closing the pause screen restores a time scale of 1, and game time moves again.
        pause.closeBtn();
        Assert.Equal(1, Time.timeScale);
        Assert.True(IsOpen(GameScreen.inst));
        Assert.False(IsOpen(pause));
        Wait(0.5f);
        Assert.True(Time.time > time);

        // Going home from pause leaves the time scale at 1, and the level's dummies are gone.
        GameScreen.inst.pauseBtn();
        PauseScreen.inst.homeBtn();
        Frame();
        Frame();
        Assert.Equal(1, Time.timeScale);
        Assert.True(IsOpen(MenuScreen.inst));
        Assert.Empty(All<Dummy>());
    }

    [Fact]
    public void J18_MusicFollowsMenuReadyDeathSaveAndWin()
    {
        LoadMenu();
        Assert.Equal("mainMenuMusic", Music.clip.name);
        Assert.True(Music.loop);
        Assert.True(Music.isPlaying);
        Assert.Equal(1, Music.volume);

        // Gameplay music starts close to silent and fades above 0.9 within 1.2 s.
        MenuScreen.inst.readyBtnPress();
        Frame();
        Assert.Equal("gameplayMusic", Music.clip.name);
        Assert.True(Music.loop);
        Assert.True(Music.volume < 0.1f);
        Wait(1.2f);
        Assert.True(Music.volume > 0.9f);

        Wait(5);
        // Death switches at once to the non-looping game-over track at full volume. Continuing
        // brings back the gameplay track, faded down again.
        KillAvatar();
        Assert.Equal("gameOverMusic", Music.clip.name);
        Assert.False(Music.loop);
        Assert.Equal(1, Music.volume);

        Wait(3);
        ContinueScreen.inst.continueBtn();
        Frame();
        Assert.Equal("gameplayMusic", Music.clip.name);
        Assert.True(Music.volume < 0.1f);

        // Clearing the waves switches to the non-looping win track.
        KillWaves();
        Assert.Equal("winMusic", Music.clip.name);
        Assert.False(Music.loop);
        Assert.True(Music.isPlaying);
    }

    [Fact]
    public void MusicStaysSilentWhileSwitchedOff()
    {
        LoadMenu();
        MenuScreen.inst.settingsBtn();
        // With music switched off in settings, every later track stays at volume 0, including the
        // gameplay fade-in checked 1.5 s after continuing.
        SettingsScreen.inst.switchMusicBtn();
        Assert.Equal(0, Music.volume);
        SettingsScreen.inst.closeBtn();
        MenuScreen.inst.readyBtnPress();
        Wait(6);
        Assert.Equal("gameplayMusic", Music.clip.name);
        Assert.Equal(0, Music.volume);
        KillAvatar();
        Assert.Equal("gameOverMusic", Music.clip.name);
        Assert.Equal(0, Music.volume);
        Wait(3);
        ContinueScreen.inst.continueBtn();
        Wait(1.5f);
        Assert.Equal(0, Music.volume);
        KillWaves();
        Assert.Equal("winMusic", Music.clip.name);
        Assert.Equal(0, Music.volume);
    }

    [Fact]
    public void J25_HitFreezeStopsScaledTimeForRealSecondsThenRunsOn()
    {
        StartLevel();
        var time = Time.time;
        var real = Time.realtimeSinceStartup;
        // Freezing for 0.5 s sets the time scale to 0. After 0.45 s game time has not moved,
        // though real time has advanced by at least 0.44 s.
        HitFreeze.inst.FreezeGame(0.5f);
        Assert.Equal(0, Time.timeScale);
        Wait(0.45f);
        Assert.Equal(time, Time.time);
        Assert.True(Time.realtimeSinceStartup >= real + 0.44f);
        // At 0.7 s the freeze has ended, the time scale is 1, and game time has advanced by more
        // than 0.1 s of the 0.2 s since then.
        Wait(0.25f);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Time.time > time + 0.1f);
    }
}
