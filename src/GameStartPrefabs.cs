using System.Collections.Generic;
using PowerTools;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs and assets both scenes use. Prefabs are built under an inactive holder, so they never
/// wake; Instantiate copies them.
/// </summary>
public static partial class GameStart
{
    private sealed class Content
    {
        public Transform prefabs;
        public Vector3Variable screenCenterPos;
        public Vector3Variable listenerTargetPos;
        public Vector3Variable playerMoveVelocity;
        public FloatVariable playerSpeedPercentage;
        public ScrObj_MoneyBook moneyBook;
        public PlayerAvatar avatar;
        public Coin coin;
        public Explosion explosion;
        public ScrObj_ShopItem[] guns;
        public ScrObj_ShopItem[] hats;
        public ScrObj_ShopItem[] shirts;
        public ScrObj_ShopItem[] iaps;
        public ScrObj_EnemyInsts enemies;
        public House house;
        public House cashHouse;
        public House drugStore;
        public House nonWalkableHouse;
    }

    private static Content buildContent()
    {
        setupLayers();
        var c = new Content();
        var holderGo = new GameObject("prefabs");
        holderGo.SetActive(false);
        c.prefabs = holderGo.transform;

        c.screenCenterPos = asset<Vector3Variable>("screenCenterPos");
        c.listenerTargetPos = asset<Vector3Variable>("listenerTargetPos");
        c.playerMoveVelocity = asset<Vector3Variable>("playerMoveVelocity");
        c.playerSpeedPercentage = asset<FloatVariable>("playerSpeedPercentage");
        c.moneyBook = asset<ScrObj_MoneyBook>("MoneyBook");

        c.explosion = buildExplosion(c);
        c.coin = buildCoin(c);
        c.avatar = buildAvatar(c);
        c.guns = buildGuns(c);
        buildSkins(c);
        buildCreatures(c);
        buildHouses(c);
        return c;
    }

    #region effects, coin, avatar

    /// <summary>
    /// A short sprite animation that removes itself when it ends.
    /// </summary>
    private static ProjectileFx buildFx(Content c, string name, float length)
    {
        var go = obj(name, c.prefabs);
        spriteRenderer(go, name);
        var anim = add<SpriteAnim>(go, "clip", clip(name, length));
        return add<ProjectileFx>(go, "anim", anim);
    }

    private static Explosion buildExplosion(Content c)
    {
        var go = buildFx(c, "Explosion", 0.5f).gameObject;
        var particlesGo = obj("particles", go.transform);
        particlesGo.AddComponent<ParticleSystem>();
        add<VisualFx>(go, "mainVfx", particlesGo.AddComponent<ParticleSystemRenderer>());
        return add<Explosion>(go,
            "shootScreenColor", new Color(1, 0.6f, 0.2f, 0.5f),
            "sfxPlayer", audioPlayer(go),
            "explosionSfx", sounds("explosion"));
    }

    private static Coin buildCoin(Content c)
    {
        var go = obj("Coin", c.prefabs, layer: CoinLayer);
        var body = go.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        var hitbox = obj("hitbox", go.transform, layer: CoinLayer, tag: "Coin").AddComponent<CircleCollider2D>();
        hitbox.isTrigger = true;
        hitbox.radius = 0.2f;
        var view = spriteRenderer(obj("view", go.transform, layer: CoinLayer), "coin", 0.3f, 0.3f);
        add<IsometricSpriteSorting>(view.gameObject, "sprRend", view);
        var throwable = add<Throwable>(go, "moveSpeed", 3f, "heightCurve", curve(0, 0, 0.5f, 1, 1, 0));
        var magnet = add<Magnet>(go,
            "targetLayer", (LayerMask)(1 << PlayerLayer),
            "radius", 2f,
            "attractCurve", curve(0, 0.05f, 1, 0.3f));
        return add<Coin>(go, "view", view, "rbody", body, "hitbox", hitbox, "throwableComp", throwable, "magnetComp", magnet);
    }

    private static PlayerAvatar buildAvatar(Content c)
    {
        var go = obj("Avatar", c.prefabs, layer: PlayerLayer, tag: "Player");
        var body = go.AddComponent<Rigidbody2D>();
        var health = go.AddComponent<Health>();
        var hitbox = obj("hitbox", go.transform, 0, 0.3f, PlayerLayer, "Player").AddComponent<BoxCollider2D>();
        hitbox.size = new Vector2(0.6f, 0.6f);

        var viewGo = obj("view", go.transform, layer: PlayerLayer);
        var rend = spriteRenderer(viewGo, "avatar", 0.8f, 1.2f);
        add<IsometricSpriteSorting>(viewGo, "sprRend", rend);
        var animat = viewGo.AddComponent<Animator>();
        animat.runtimeAnimatorController = new RuntimeAnimatorController
        {
            animationClips = new[] { clip("create", 0.3f, "createAnimDone"), clip("walk", 0.4f, "playWalkSfx"), clip("destroy", 0.3f, "finishDestroyAnim") }
        };
        var catcher = viewGo.AddComponent<AnimationEventCatcher>();

        var gunPos = obj("gunPos", viewGo.transform, 0.3f, 0.4f, PlayerLayer).transform;
        var hatPos = obj("hatPos", viewGo.transform, 0, 1.1f, PlayerLayer).transform;
        var shirtPos = obj("shirtPos", viewGo.transform, 0, 0.4f, PlayerLayer).transform;
        var listenerPos = obj("listenerPos", go.transform, 0, 1).transform;

        var throwable = add<Throwable>(go, "moveSpeed", 2f, "arcHeight", 1.5f, "heightCurve", curve(0, 0, 0.5f, 1, 1, 0));
        var pusher = add<CreaturePusher>(go);
        var shooter = add<PlayerShooter>(go, "gunPos", gunPos, "moveVelocity", c.playerMoveVelocity, "shootScreenColor", new Color(1, 1, 1, 0.1f));
        var avatar = add<PlayerAvatar>(go,
            "rbody", body, "health", health, "hitbox", hitbox, "animEvents", catcher, "rend", rend,
            "sfxPlayer", audioPlayer(go), "footstepsSfx", sounds("step"), "hitSfx", sounds("hit"), "animat", animat,
            "whereShouldListenerBeTr", listenerPos, "listenerTargetPos", c.listenerTargetPos,
            "moveVelocity", c.playerMoveVelocity, "moveSpeedPercentage", c.playerSpeedPercentage,
            "throwableComp", throwable, "pusher", pusher, "hitColor", new Color(1, 0, 0, 0.5f),
            "throwEquipmentCurve", curve(0, 1, 0.5f, 1.5f, 1, 0),
            "gunPos", gunPos, "hatPos", hatPos, "shirtPos", shirtPos,
            "explosionInst", c.explosion, "explosionDamageLayerMask", (LayerMask)(1 << CreatureLayer));
        set(pusher, "owner", avatar);
        return avatar;
    }

    #endregion

    #region guns and skins

    private static Projectile buildProjectile<T>(Content c, string name, float radius = 0.15f) where T : Projectile
    {
        var go = obj(name, c.prefabs);
        var body = go.AddComponent<Rigidbody2D>();
        body.isKinematic = true;
        var col = go.AddComponent<CircleCollider2D>();
        col.isTrigger = true;
        col.radius = radius;
        var view = spriteRenderer(obj("view", go.transform), name, 0.3f, 0.3f);
        return add<T>(go, "rbody", body, "view", view,
            "impactVfx", buildFx(c, name + "Impact", 0.2f), "shootVfx", buildFx(c, name + "Shot", 0.1f));
    }

    private static ScrObj_Projectile projectileConfig(string name, float cooldown, float speed, float damage, float distance, int penetrationAmount = 0)
    {
        return asset<ScrObj_Projectile>(name,
            "cooldownTime", cooldown, "moveSpeed", speed, "damageAmount", damage, "travelDistance", distance,
            "velocityChange", curve(0, 1, 1, 1),
            "penetration", penetrationAmount > 0, "penetrationAmount", penetrationAmount);
    }

    /// <summary>
    /// A gun with a barrel marker for each direction: each marker fires one bullet a shot.
    /// </summary>
    private static Gun buildGun<T>(Content c, string name, ScrObj_Projectile config, int bulletsPerShot, float spread, float shake, params float[] barrelYs) where T : Gun
    {
        var go = obj(name, c.prefabs);
        var view = spriteRenderer(go, name, 0.6f, 0.25f);
        var shootPos = obj("shootPos", go.transform, 0.3f, 0).transform;
        foreach (var y in barrelYs)
            obj("barrel", shootPos, 1, y);
        return add<T>(go,
            "projectileInst", buildProjectile<PistolProjectile>(c, name + "Projectile"), "projectileConfig", config,
            "view", view, "shootPos", shootPos, "dirOffsetAmount", spread,
            "bulletsPerShot", bulletsPerShot, "cameraShakeAmount", shake,
            "sfxPlayer", audioPlayer(go), "shootSfx", sounds(name + "Shot"));
    }

    private static ScrObj_Gun gunItem(string key, string title, int price, Gun gun, bool renewForAd = true)
    {
        return asset<ScrObj_Gun>(key,
            "category", ShopCategory.guns, "icon", sprite(key), "title", title, "prefsKey", key,
            "paymentType", PaymentType.Coin, "price", price, "gunInst", gun, "renewForAd", renewForAd);
    }

    private static ScrObj_ShopItem[] buildGuns(Content c)
    {
        var machinegun = (Machinegun)buildGun<Machinegun>(c, "Machinegun", projectileConfig("MachinegunBullet", 0.08f, 12, 1, 8), 1, 0.1f, 0.05f, 0);
        set(machinegun, "playerMoveVelocity", c.playerMoveVelocity);
        set(machinegun, "playerSpeedPercentage", c.playerSpeedPercentage);
        return new ScrObj_ShopItem[]
        {
            gunItem(Shop.defaultGunKey, "Pistol", 0, buildGun<Pistol>(c, "Pistol", projectileConfig("PistolBullet", 0.4f, 10, 1, 7), 1, 0.1f, 0.05f, 0)),
            gunItem("GUN_SMG", "SMG", 20, buildGun<SMG>(c, "SMG", projectileConfig("SMGBullet", 0.15f, 12, 1, 6), 3, 0.2f, 0.05f, 0)),
            gunItem("GUN_SHOTGUN", "Shotgun", 40, buildGun<Shotgun>(c, "Shotgun", projectileConfig("ShotgunBullet", 0.8f, 10, 1, 4), 1, 0.1f, 0.15f, 0.3f, 0, -0.3f)),
            gunItem("GUN_ASSAULT_RIFLE", "Assault rifle", 60, buildGun<AssaultRifle>(c, "AssaultRifle", projectileConfig("AssaultRifleBullet", 0.2f, 14, 1.5f, 8), 2, 0.1f, 0.08f, 0)),
            gunItem("GUN_SNIPER_RIFLE", "Sniper rifle", 80, buildGun<SniperRifle>(c, "SniperRifle", projectileConfig("SniperRifleBullet", 1f, 20, 4, 14, 3), 1, 0, 0.2f, 0), false),
            gunItem("GUN_MACHINEGUN", "Machinegun", 100, machinegun),
            gunItem("GUN_THREEPLE_MACHINEGUN", "Threeple machinegun", 150, buildGun<ThreepleMachinegun>(c, "ThreepleMachinegun", projectileConfig("ThreepleBullet", 0.1f, 12, 1, 8), 1, 0.1f, 0.05f, 0.2f, 0, -0.2f)),
        };
    }

    private static ScrObj_Skin skinItem(ShopCategory category, string key, string title, PaymentType payment, int price, GameObject skinInst)
    {
        return asset<ScrObj_Skin>(key,
            "category", category, "icon", sprite(key), "title", title, "prefsKey", key,
            "paymentType", payment, "price", price, "skinInst", skinInst);
    }

    private static ScrObj_Bundle bundle(string key, string inappCode, bool removeAds, int coins, params ScrObj_ShopItem[] items)
    {
        return asset<ScrObj_Bundle>(key,
            "category", ShopCategory.iaps, "icon", sprite(key), "title", key, "prefsKey", key,
            "paymentType", PaymentType.Free, "inappCode", inappCode,
            "removeAds", removeAds, "coinsAmount", coins, "bundleItems", items);
    }

    private static void buildSkins(Content c)
    {
        var skinGo = obj("Skin", c.prefabs, layer: PlayerLayer);
        var rend = skinGo.AddComponent<SpriteRenderer>();
        add<Skin>(skinGo, "sprRend", rend);
        add<SpriteSortingFromParent>(skinGo, "mySprRend", rend, "offsetLayerAmount", 1);

        var crown = skinItem(ShopCategory.hats, "HAT_CROWN", "Crown", PaymentType.Suits, 0, skinGo);
        c.hats = new ScrObj_ShopItem[]
        {
            skinItem(ShopCategory.hats, Shop.defaultHatKey, "No hat", PaymentType.Coin, 0, null),
            skinItem(ShopCategory.hats, "HAT_CAP", "Cap", PaymentType.Coin, 15, skinGo),
            skinItem(ShopCategory.hats, "HAT_COWBOY", "Cowboy hat", PaymentType.Coin, 30, skinGo),
            crown,
        };
        var yellowSuit = skinItem(ShopCategory.shirts, "SHIRT_YELLOW_SUIT", "Yellow suit", PaymentType.Suits, 0, skinGo);
        var goldenSuit = skinItem(ShopCategory.shirts, "SHIRT_GOLDEN_SUIT", "Golden suit", PaymentType.Suits, 0, skinGo);
        c.shirts = new ScrObj_ShopItem[]
        {
            skinItem(ShopCategory.shirts, Shop.defaultShirtKey, "No shirt", PaymentType.Coin, 0, null),
            skinItem(ShopCategory.shirts, "SHIRT_STRIPES", "Stripes", PaymentType.Coin, 15, skinGo),
            yellowSuit,
            goldenSuit,
        };
        c.iaps = new ScrObj_ShopItem[]
        {
            bundle("BUNDLE_YELLOW_SUIT", "com.sampledev.yellowsuit", false, 0, yellowSuit),
            bundle("BUNDLE_GOLDEN_SUIT", "com.sampledev.goldensuit", true, 300, goldenSuit, crown),
        };
    }

    #endregion

    #region creatures

    private static RuntimeAnimatorController creatureAnims(params AnimationClip[] extra)
    {
        var clips = new List<AnimationClip> { clip("create", 0.5f, "createAnimDone"), clip("walk", 0.4f, "playWalkSfx"), clip("destroy", 0.3f, "finishDestroyAnim") };
        clips.AddRange(extra);
        return new RuntimeAnimatorController { animationClips = clips.ToArray() };
    }

    /// <summary>
    /// A creature: its class, its boid, look target, touch damage, health, body, hitbox and view.
    /// </summary>
    private static T buildCreature<T, TBoid>(Content c, string name, float maxHealth, bool touchDamage, params AnimationClip[] extraClips)
        where T : Enemy where TBoid : Boid
    {
        var go = obj(name, c.prefabs, layer: CreatureLayer);
        var body = go.AddComponent<Rigidbody2D>();
        var health = add<Health>(go, "maxHealth", maxHealth);
        var hitbox = obj("hitbox", go.transform, 0, 0.3f, CreatureLayer).AddComponent<BoxCollider2D>();
        hitbox.size = new Vector2(0.6f, 0.6f);
        var viewGo = obj("view", go.transform, layer: CreatureLayer);
        var rend = spriteRenderer(viewGo, name, 0.7f, 0.7f);
        add<IsometricSpriteSorting>(viewGo, "sprRend", rend);
        var animat = viewGo.AddComponent<Animator>();
        animat.runtimeAnimatorController = creatureAnims(extraClips);
        var catcher = viewGo.AddComponent<AnimationEventCatcher>();

        add<TBoid>(go, "enemyMask", (LayerMask)(1 << CreatureLayer), "avoidMask", (LayerMask)(1 << ObstacleLayer));
        add<LookTarget>(go, "view", viewGo.transform);
        add<TouchDamage>(go, "damage", touchDamage);
        return add<T>(go,
            "rbody", body, "health", health, "hitbox", hitbox, "animEvents", catcher, "rend", rend,
            "sfxPlayer", audioPlayer(go), "footstepsSfx", sounds(name + "Step"), "hitSfx", sounds(name + "Hit"), "animat", animat);
    }

    private static Transform shootPos(Component owner, params Vector2[] dirs)
    {
        var pos = obj("shootPos", owner.transform, 0, 0.3f).transform;
        foreach (var d in dirs)
            obj("dir", pos, d.x, d.y);
        return pos;
    }

    private static Projectile buildThrownProjectile<T>(Content c, string name) where T : ThrowableProjectile
    {
        var p = buildProjectile<T>(c, name, 0.3f);
        set(p, "hitbox", p.GetComponent<Collider2D>());
        set(p, "throwableComp", add<Throwable>(p.gameObject, "moveSpeed", 3f, "heightCurve", curve(0, 0, 0.5f, 1, 1, 0)));
        return p;
    }

    private static void buildCreatures(Content c)
    {
        var e = asset<ScrObj_EnemyInsts>("EnemyInsts");
        c.enemies = e;

        e.dummy = buildCreature<Dummy, DummyBoid>(c, "Dummy", 3, true);

        var dummyExplosive = buildCreature<DummyExplosive, DummyBoid>(c, "DummyExplosive", 3, true);
        set(dummyExplosive, "shootPos", shootPos(dummyExplosive, new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1)));
        set(dummyExplosive, "dummyBullet", buildThrownProjectile<BloodThrowProjectile>(c, "BloodBlob"));
        set(dummyExplosive, "dummyBulletConfig", projectileConfig("BloodBlob", 1, 3, 1, 3));
        set(dummyExplosive, "diesfx", sounds("dummyExplosiveDie"));
        e.dummyExplosive = dummyExplosive;

        var flieNeutral = buildCreature<FlieNeutral, FlieNeutralBoid>(c, "FlieNeutral", 2, false);
        // Its boid gives a heading only on the step that changes direction, so the push is strong and
        // glides out over changeDirDelay.
        set(flieNeutral, "moveSpeed", 50f);
        set(flieNeutral, "friction", 1f);
        set(flieNeutral, "swarmLoopSfxPlayer", flieNeutral.gameObject.AddComponent<AudioSource>());
        e.flieNeutral = flieNeutral;

        var flieAttacker = buildCreature<FlieAttacker, FlieAttackerBoid>(c, "FlieAttacker", 2, true);
        set(flieAttacker, "swarmLoopSfxPlayer", flieAttacker.gameObject.AddComponent<AudioSource>());
        e.flieAttacker = flieAttacker;

        var flieBomber = buildCreature<FlieBomber, FlieBomberBoid>(c, "FlieBomber", 2, false);
        set(flieBomber, "shootPos", shootPos(flieBomber, new Vector2(0, -1)));
        set(flieBomber, "bomberBullet", buildThrownProjectile<ThrowableProjectile>(c, "Bomb"));
        set(flieBomber, "bomberBulletConfig", projectileConfig("Bomb", 1, 3, 1, 3));
        set(flieBomber, "swarmLoopSfxPlayer", flieBomber.gameObject.AddComponent<AudioSource>());
        set(flieBomber, "shootSfx", sounds("bomberShot"));
        e.flieBomber = flieBomber;

        var pig = buildCreature<Pig, PigBoid>(c, "Pig", 4, false);
        set(pig, "runSpeed", 3f);
        set(pig, "runSfx", sounds("pigRun"));
        e.pig = pig;

        var pigExplosive = buildCreature<PigExplosive, PigExplosiveBoid>(c, "PigExplosive", 3, false);
        set(pigExplosive, "runSpeed", 3f);
        set(pigExplosive, "runSfx", sounds("pigRun"));
        set(pigExplosive, "explosionInst", c.explosion);
        set(pigExplosive, "damageLayerMask", (LayerMask)((1 << PlayerLayer) | (1 << CreatureLayer)));
        e.pigExplosive = pigExplosive;

        e.zombie = buildCreature<Zombie, ZombieBoid>(c, "Zombie", 4, true);

        var enemyBullet = buildProjectile<EnemyRegProjectile>(c, "EnemyBullet");
        var snail = buildCreature<Snail, SnailBoid>(c, "Snail", 3, true);
        set(snail, "shootPos", shootPos(snail, new Vector2(1, 0), new Vector2(-1, 0)));
        set(snail, "snailBullet", enemyBullet);
        set(snail, "snailBulletConfig", projectileConfig("SnailBullet", 1, 4, 1, 5));
        set(snail, "shootSfx", sounds("snailShot"));
        e.snail = snail;

        var bunny = buildCreature<Bunny, BunnyBoid>(c, "Bunny", 3, true, clip("jump", 0.5f));
        set(bunny, "throwableComp", add<Throwable>(bunny.gameObject, "moveSpeed", 2f, "arcHeight", 0.8f, "heightCurve", curve(0, 0, 0.5f, 1, 1, 0)));
        e.bunny = bunny;

        var turtle = buildCreature<Turtle, TurtleBoid>(c, "Turtle", 4, true, clip("hidden", 0.3f), clip("shoot", 0.3f));
        set(turtle, "shootPos", shootPos(turtle, new Vector2(1, 0), new Vector2(-1, 0)));
        set(turtle, "bulletInst", enemyBullet);
        set(turtle, "bulletConfig", projectileConfig("TurtleBullet", 1, 4, 1, 6));
        set(turtle, "shootSfx", sounds("turtleShot"));
        set(turtle, "notHitSfx", sounds("turtleNotHit"));
        e.turtle = turtle;
    }

    #endregion

    #region houses

    /// <summary>
    /// A house standing on its position, as a pivot at its base puts it: its body and view above it on
    /// the obstacle layer and, when walkable, a door trigger tagged "House" at the base, facing the
    /// street, and a "walked" clip whose event lets the visitor out. The animator sits on a child, so
    /// that the event reaches the House only through its catcher (SendMessage would also call
    /// House.onDoneWalkin).
    /// </summary>
    private static T buildHouse<T>(Content c, string name, bool walkable) where T : House
    {
        var go = obj(name, c.prefabs, layer: ObstacleLayer);
        var bodyCol = go.AddComponent<BoxCollider2D>();
        bodyCol.size = new Vector2(3, 3);
        bodyCol.offset = new Vector2(0, 1.5f);
        var rend = spriteRenderer(obj("view", go.transform, 0, 1.5f, ObstacleLayer), name, 3, 3);
        Collider2D door = null;
        AnimationEventCatcher catcher = null;
        Animator animat = null;
        if (walkable)
        {
            var doorCol = obj("door", go.transform, 0, -0.2f, ObstacleLayer, "House").AddComponent<BoxCollider2D>();
            doorCol.size = new Vector2(1, 0.6f);
            doorCol.isTrigger = true;
            door = doorCol;
            var animGo = obj("anim", go.transform, layer: ObstacleLayer);
            animat = animGo.AddComponent<Animator>();
            animat.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip("walked", 1f, "onDoneWalkin") } };
            catcher = animGo.AddComponent<AnimationEventCatcher>();
        }
        return add<T>(go,
            "inwalkable", walkable, "doorCol", door, "rend", rend, "catcher", catcher, "animat", animat,
            "sfxPlayer", audioPlayer(go), "walkInSfx", sounds("walkIn"), "walkOutSfx", sounds("walkOut"));
    }

    private static void buildHouses(Content c)
    {
        c.house = buildHouse<House>(c, "House", true);
        c.cashHouse = buildHouse<CashHouse>(c, "CashHouse", true);
        set(c.cashHouse, "walkInLine", obj("walkInLine", c.cashHouse.transform, 0, -0.7f).transform);
        c.drugStore = buildHouse<DrugStore>(c, "DrugStore", true);
        set(c.drugStore, "walkInLine", obj("walkInLine", c.drugStore.transform, 0, -0.7f).transform);
        c.nonWalkableHouse = buildHouse<NonWalkableHouse>(c, "NonWalkableHouse", false);
        set(c.nonWalkableHouse, "houseSprites", new[] { sprite("houseA", 3, 3), sprite("houseB", 3, 3), sprite("houseC", 3, 3) });
    }

    #endregion
}
