/*
 * Builds a level from a config chosen by the saved level index, then runs its creature waves.
 * Start picks the config, seeds DuckRandom from the config prefix and level number, and starts
 * ground and house coroutines that spawn one object per physics step until the level distance is
 * covered. When the player is ready, a wave is spawned at random positions, marked with pointers,
 * activated after a delay and handed to WaveManager. Its all-dead event either starts the next
 * wave or, after the last one, saves the next level index and raises levelPassedEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
    public static LevelGenerator inst;

    [SerializeField]
    private GroundTile groundTileInst;

    [SerializeField]
    private Vector3Variable screenCenterPos;

    [SerializeField]
    private Collider2D leftCollider;
    
    [SerializeField]
    private Collider2D rightCollider;

    [SerializeField]
    private ParticleSystem cloudsParticles;

    [SerializeField]
    private LevelConfigVariable [] levelConfigs;

    public event Action levelPassedEvent;
    private float startXPos, edgeXPos;

    private int waveIndex;
    private bool generating;

    [Space(10)]
    [SerializeField]
    private Transform whereEnemyInst;

    private List<Transform> whereEnemyTrs = new List<Transform>();
    private List<House> houses = new List<House>();

    private LevelConfigVariable currentConfig;

    private string levelIndexKey = "latest-level";

    private void Awake()
    {
        inst = this;
    }

    private void Start()
    {
        Player.inst.playerReadyevent += onPlayerReady;

        // set current config
        currentConfig = levelConfigs[0];
        // Picks the config with the highest startLevel not above the saved index, else the first
        // entry; e.g. startLevels 0, 5, 10 with index 7 choose the 5 config. Entries with
        // startLevel 0 never pass the check, so the first array entry covers those levels.
        int maxConfigLevelValue = 0;
        foreach (LevelConfigVariable levelConfig in levelConfigs)
        {
            // latest level config layer
            if (levelConfig.startLevel > maxConfigLevelValue && levelConfig.startLevel <= LevelIndex)
            {
                maxConfigLevelValue = levelConfig.startLevel;
                currentConfig = levelConfig;
            }
        }
        Debug.Log("using config: " + currentConfig.name);

        // init random
        DuckRandom.InitRandom(Seed);

        // Random is seeded above, before any wave positions are drawn, so a given prefix and level
        // number reproduce the same positions.
        StartCoroutine(generateGround());
        StartCoroutine(generateHouses());
        
        setupClouds();

        WaveManager.inst.creaturesDeadEvent += onWaveCreaturesDead;
    }

    private void setupClouds()
    {
        var shapeModule = cloudsParticles.shape;
        // Cloud width is 1.2 times the level length plus 4, centred on half that width;
        // levelDistance 20 gives scale 28 at x 14.
        var scale = currentConfig.levelDistance * 1.2f + 4;
        shapeModule.scale = new Vector3(scale, shapeModule.scale.y);
        cloudsParticles.transform.position = new Vector3(scale / 2, cloudsParticles.transform.position.y, 0);
    }

    private void onPlayerReady()
    {
        waveIndex = 0;
        StartCoroutine(generateWave());
    }

    private IEnumerator generateGround()
    {
        generating = true;

        var latestGroundTilePos = Vector3.zero;
        float dist = 0;
        // startXPos, a third of a tile right of the origin, is where wave spawning begins.
        startXPos = latestGroundTilePos.x + groundTileInst.Size.x / 3;
        while (dist < currentConfig.levelDistance)
        {
            // Each tile goes one width right of the last, until summed widths reach levelDistance;
            // width 4 and distance 10 place three tiles at x 4, 8 and 12.
            var groundTilePos = latestGroundTilePos + Vector3.right * groundTileInst.Size.x;
            var tile = Instantiate(groundTileInst, groundTilePos, Quaternion.identity);
            dist += tile.Size.x;

            latestGroundTilePos = groundTilePos;

            // edgeXPos sits one unit inside the latest tile's right edge; the x 12 tile of width 4
            // gives 13.
            edgeXPos = latestGroundTilePos.x + groundTileInst.Size.x / 2 - 1;

            yield return new WaitForFixedUpdate();
        }
        
        // One unit past edgeXPos puts the right wall on the last tile's right edge, x 14 in the
        // example.
        rightCollider.transform.position = new Vector3(edgeXPos + 1, rightCollider.transform.position.y); 

        yield return new WaitForFixedUpdate();
        generating = false;
    }

    private IEnumerator generateHouses()
    {
        generating = true;

        // Houses sit on the row y = 3, each placed its own width plus distBetweenHouses right of
        // the previous one.
        var latestHousePos = Vector3.up * 3;
        float dist = 0;
        while (dist < currentConfig.levelDistance)
        {
            
            var randomHouseInst = currentConfig.getRandomHouse();
            // A null pick adds no distance and still yields, so the loop keeps drawing until
            // enough width is placed.
            if (randomHouseInst != null)
            {
                var housePos = latestHousePos + Vector3.right * (randomHouseInst.Size.x + currentConfig.distBetweenHouses);
                var house = Instantiate(randomHouseInst, housePos, Quaternion.identity);
                dist += house.Size.x + currentConfig.distBetweenHouses;

                latestHousePos = housePos;

                houses.Add(house);
            }

            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForFixedUpdate();
        generating = false;
    }


    private IEnumerator generateWave()
    {
        generating = true;

        var topLeftPos = new Vector3(startXPos, 0);

        // Spawn area spans levelDistance - 1 right of startXPos and y 0 to 3; positions come from
        // DuckRandom, so they repeat for the same seed.
        var bottomRightPos = topLeftPos + new Vector3(currentConfig.levelDistance - 1, 3);
        var possiblePositions = new List<Vector3>();
        int positionsAmount = currentConfig.getPositionsAmountForWaveIndex(waveIndex);
        for (int i = 0; i < positionsAmount; i++)
        {
            var randomPos = Vector3.zero;
            randomPos.x = DuckRandom.GetNextValueBetween(topLeftPos.x, bottomRightPos.x);
            randomPos.y = DuckRandom.GetNextValueBetween(topLeftPos.y, bottomRightPos.y);
            possiblePositions.Add(randomPos);
        }

        List<Creature> waveCreatures = new List<Creature>();
        foreach (var position in possiblePositions)
        {
            var randomCreatureInst = currentConfig.getRandomCreatureForWave(waveIndex);
            var creature = Instantiate(randomCreatureInst, position, Quaternion.identity);
            waveCreatures.Add(creature);

            // Each spawn point gets a pointer rotated 45 degrees, shown during the delay and
            // destroyed once the creatures are initialised.
            var wherePointer = Instantiate(whereEnemyInst, position, Quaternion.Euler(0, 0, 45));
            whereEnemyTrs.Add(wherePointer);
        }
        
        Debug.Log("generating new wave. wait for : " + currentConfig.waves[waveIndex].initDelay);
        // waves is indexed directly by waveIndex, so waveIndex must stay within the config's wave
        // array.
        yield return new WaitForSeconds(currentConfig.waves[waveIndex].initDelay);


        foreach (var creature in waveCreatures)
        {
            creature.init(true);
        }    
        
         // WaveManager only receives the creatures after the delay, so its tracking and all-dead
         // event start from here.
         WaveManager.inst.initWave(waveCreatures);

        foreach (var whereEnemy in whereEnemyTrs)
        {
            Destroy(whereEnemy.gameObject);
        }
        whereEnemyTrs.Clear();

        generating = false;
    }

    private void onWaveCreaturesDead()
    {
        WaveManager.inst.deleteCorpses();

        Debug.Log("wave is done");      
        // After the last wave, waveIndex is clamped back to the last index and the saved index is
        // raised before reporting, so score and analytics send the new CurrentLevelNumber;
        // finishing level 1 reports 2.
        waveIndex++;
        if (waveIndex > currentConfig.waves.Length - 1)
        {
            //out of waves
            waveIndex = currentConfig.waves.Length - 1;
            incCurrLevelIndex();

            Debug.Log("level passed");

            GameCenterMan.inst.ReportScore(CurrentLevelNumber);

            AppMetrica.Instance.ReportEvent("LevelComplete", new Dictionary<string, object>() { { "level number", CurrentLevelNumber } });

            if (levelPassedEvent != null)
                levelPassedEvent.Invoke();
        }
        else
        {
            // Houses are restored between waves of the same level.
            resetHouses();
            StartCoroutine(generateWave());
        }
    }

    private void resetHouses()
    {
        foreach (var house in houses)
        {
            house.reset();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.gray;
        Gizmos.DrawLine(new Vector3(startXPos, -5), new Vector3(edgeXPos, -5));
    }


    public float EdgeXPos
    {
        get { return edgeXPos; }
    }

    private void incCurrLevelIndex()
    {
        LevelIndex++;
    }

    #region Accessors

    public bool IsGenerating { get { return generating; } }

    /// <summary>
    /// One-based for display: waveIndex 0 is wave 1.
    /// </summary>
    public int WaveNumber { get { return waveIndex + 1; } }

    public int PassedLevelNumber { get { return LevelIndex; } }

    public int CurrentLevelNumber { get { return LevelIndex+1; } }

    /// <summary>
    /// Persisted in PlayerPrefs and written as 0 when absent; CurrentLevelNumber adds one, so index
    /// 0 is level 1.
    /// </summary>
    private int LevelIndex
    {
        get
        {
            if (!PlayerPrefs.HasKey(levelIndexKey))
                PlayerPrefs.SetInt(levelIndexKey, 0);
            return PlayerPrefs.GetInt(levelIndexKey);
        }
        set
        {
            PlayerPrefs.SetInt(levelIndexKey, value);
        }
    }

    public float CoinDropChance { get { return currentConfig.coinDropChance; } }

    /// <summary>
    /// Joins the config prefix with the one-based level number; prefix "a" at index 2 gives "a3".
    /// </summary>
    public string Seed { get { return currentConfig.seedPrefix + CurrentLevelNumber; } }

    public int RewardAmount { get { return currentConfig.rewardAmount; } }

    #endregion
}
