/*
 * Scene tool for testing enemy patterns. Only in the scene named pattern-editor, Start waits for
 * the player to be alive, seeds DuckRandom, builds the first EnemyWavePattern found, moves the
 * avatar to its test position and activates its creatures. Other methods create, cycle through and
 * remove patterns, and reload the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PatternEditor : MonoBehaviour
{
    [Space(20)]
    public EnemyWavePattern patternInst;
    public List<EnemyWavePattern> patterns = new List<EnemyWavePattern>();
    public static bool IsEditorOn
    {
        get
        {
            return SceneManager.GetActiveScene().name == "pattern-editor";
        }
    }

    public EnemyWavePattern latestPattern;
    public Transform minPos, maxPos;
    private int currPatternIndex;
    IEnumerator Start()
    {
        if( IsEditorOn )
        {

            while (!Player.inst.IsAlive)
                yield return null;
                DuckRandom.InitRandom("Editor");
            latestPattern = FindObjectOfType<EnemyWavePattern>();
            if( latestPattern != null)
            {
                latestPattern.init(minPos.position, maxPos.position);
                if(latestPattern.HasRoomPos)
                {
                    // TestCharPos is a cell coordinate, so it is added to the pattern's position.
                    Player.inst.SetAvatarPos(latestPattern.transform.position + latestPattern.TestCharPos);
                }
                latestPattern.activateCreatures();
            }
        }
    }

    public EnemyWavePattern createNewSection()
    {
        latestPattern = Instantiate(patternInst, Vector3.zero, Quaternion.identity);
        return latestPattern;
    }

    public EnemyWavePattern getNextSection(int dir)
    {
        // Stepping past either end wraps to the other: with 3 patterns, index 2 and dir 1 give 0,
        // and index 0 and dir -1 give 2.
        if( currPatternIndex + dir < 0)
        {
            currPatternIndex = patterns.Count - 1;
        }
        else if( currPatternIndex + dir > patterns.Count - 1)
        {
            currPatternIndex = 0;
        }
        else
        {
            currPatternIndex += dir;
        }
        Debug.Log("curr pattern index = " + currPatternIndex);
        return patterns[currPatternIndex];
    }

    public bool HasActiveSection
    {
        get { return latestPattern != null; }
    }

    /// <summary>
    /// latestPattern must be set, and DestroyImmediate removes it at once rather than at the end of
    /// the frame.
    /// </summary>
    public void removeActiveSection()
    {
        DestroyImmediate(latestPattern.gameObject);
        latestPattern = null;
    }

    public void reload()
    {
        SceneManager.LoadScene("pattern-editor");
    }

}
