/*
 * Developer shortcuts that add hard currency and write saved progress directly: a completed-level
 * value and an XML-serialized list of 25 entries, each set to 2, under the difficulty-unlocked
 * key.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;

public class DevTestCheat : MonoBehaviour 
{
    public List<int> _difficultyUnlocked = new List<int>();

    public void AddHardCurrency()
    {
        WelbeVel.Singleton<Account>.Instance.HardCurrency += 10000;
    }

    public void CompletedAllLevels()
    {
        SecurePlayerPrefs.SetInt("completedLevel", 24);
        UnlockedDifficulty();
    }
        
    public void UnlockedDifficulty()
    {
        GameObject.Find("SceneManager").GetComponent<LevelManager>();
        List<int> levels = new List<int>();
        
        for (int i = 0; i < 25; i++)
        {
            levels.Add(2);
        }

        PlayerPrefs.SetString("DifficultyUnlocked", SerializeToString.XmlSerializeToString(levels));
    }
}
