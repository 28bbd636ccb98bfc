/*
 * Turns a painted tilemap into a wave of enemies. init maps each SpawnTile cell to a spot between
 * two arena corners, instantiates a random creature there and keeps it in a list.
 * activateCreatures must come after init: it wakes every stored creature and, outside the pattern
 * editor scene, hands the list to WaveManager. In the editor scene, init also records a
 * PlayerPosTile cell as the test start position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EnemyWavePattern : MonoBehaviour
{
    [SerializeField,Range(0,1)] public float chance = 1;
    [SerializeField] Tilemap tilemap;
    List<Creature> waveCreatures = new List<Creature>();
    Vector3 testCharPos;
    bool hasRoomPos = false;
    public Vector3 TestCharPos { get { return testCharPos; } }
    public bool HasRoomPos { get { return hasRoomPos; } }

    public void init(Vector3 minPos, Vector3 maxPos)
    {
        Vector3 arenaSize = maxPos - minPos;
        // Shrinking the bounds to the painted cells makes origin and size, and so Width and
        // Height, cover only the used area.
        tilemap.CompressBounds();

        // Go through every single cell and see if there is an enemy
        // if so, spawn that enemy
        hasRoomPos = false;
        for (int x = 0; x < Width; x++)
        {
            // x is divided as a float, so with Width 10 and x 5 the ratio is 0.5; the last column
            // gives 0.9, never 1.
            float xRatio = Mathf.Clamp01(x / Width);

            for (int y = 0; y < Height; y++)
            {
                float yRatio = Mathf.Clamp01(y / Height);
                // Get tile at location and convert it into a spawn tile
                Vector3Int loc = new Vector3Int(x + tilemap.origin.x, y + tilemap.origin.y, 0);
                SpawnTile spawnTile = null;
                var tileInTilemap = tilemap.GetTile(loc);
                if (PatternEditor.IsEditorOn)
                {
                    try
                    {
                        // The cast throws for any other tile type, and the empty catch just skips
                        // the check for that cell.
                        if ((PlayerPosTile)tileInTilemap!= null)
                        {
                            testCharPos = loc;
                            hasRoomPos = true;
                        }
                    }
                    catch { }
                }
                try
                {
                    // Casting a tile that is not a SpawnTile throws and leaves spawnTile null, so
                    // the cell is logged if it holds a tile and is skipped either way.
                    spawnTile = (SpawnTile)tileInTilemap;
                }
                catch { }
                if (spawnTile == null) {
                    if(tileInTilemap != null)
                    {
                        Debug.Log("spawnTile("+tileInTilemap.name+") == null");
                    }
                    continue; }

                Creature element = spawnTile.getRandomCreature();

                if (element == null)
                {
                    Debug.LogError("No objToSpawn for a tile. forgot to add it?");
                    continue;
                }
                // Example: minPos (0,0) with an arena of 20 by 10 and ratios 0.5 and 0.2 gives
                // (10,2), before the half-unit offset.
                Vector3 elemPos = minPos + new Vector3(arenaSize.x * xRatio, arenaSize.y * yRatio);
                var newCreature = Instantiate(element, (elemPos + Vector3.one * 0.5f), Quaternion.identity);
                waveCreatures.Add(newCreature);
            }
        }
        // Hides the source tiles once the creatures exist.
        tilemap.gameObject.SetActive(false);
    }

    public List<Vector3> getEnemyPositions()
    {
        List<Vector3> posList = new List<Vector3>();
        foreach (var cre in waveCreatures)
        {
            posList.Add(cre.transform.position);
        }
        return posList;
    }



    public void activateCreatures()
    {
        foreach (var cre in waveCreatures)
        {
            cre.init(true);
        }
        if( !PatternEditor.IsEditorOn )
            WaveManager.inst.initWave(waveCreatures);
    }



    public float Width
    {
        get { return tilemap.size.x; }
    }

    public float Height
    {
        get { return tilemap.size.y; }
    }

    public void OnDrawGizmosSelected()
    {
        if (tilemap == null) return;
        tilemap.CompressBounds();
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position + (Vector3)tilemap.size/2f, tilemap.size);
    }

}
