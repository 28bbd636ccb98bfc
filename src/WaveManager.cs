/*
 * Tracks the creatures of the current wave. initWave stores the list and starts a coroutine that
 * checks once a second whether any creature is alive, raising creaturesDeadEvent once none are.
 * deleteCorpses then destroys them, and Progress01 reports the dead fraction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveManager : MonoBehaviour
{
    public static WaveManager inst;

    private List<Creature> waveCreatures;

    public event System.Action creaturesDeadEvent;
    
    private void Awake()
    {
        inst = this;
    }

    public void initWave(List<Creature> creatures)
    {
        waveCreatures = creatures;

        StartCoroutine(trackWaveCreatures());
    }

    private IEnumerator trackWaveCreatures()
    {
        bool someoneAlive = true;
        while (someoneAlive)
        {
            someoneAlive = false;
            foreach (var creature in waveCreatures)
            {
                if (creature.IsAlive)
                { 
                    someoneAlive = true;
                    break;
                }
            }
            // Checked once a second, so the all-dead event can lag the last death by up to a
            // second.
            yield return new WaitForSeconds(1);
        }
        if (creaturesDeadEvent != null)
            creaturesDeadEvent.Invoke();
    }

    public void deleteCorpses()
    {
        foreach (var creature in waveCreatures)
        {
            creature.destroyMe();
        }
    }

    public float Progress01
    {
        get
        {
            if (waveCreatures == null)
                return 0;
            float resultAlive = 0;
            foreach (var creature in waveCreatures)
            {
                if (creature.IsAlive)
                   resultAlive++;
            }
            // Dead fraction: 1 of 4 alive gives 1 - 0.25 = 0.75.
            return 1 - Mathf.Clamp01(resultAlive / waveCreatures.Count);
        }
    }
}
