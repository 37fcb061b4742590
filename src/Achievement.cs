/*
 * Serializable description of one achievement: which kind it is, its text and icon, and a list of
 * per-level values whose length gives the number of levels.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Achievement
{
    public enum eType
    {
        Socializer,
        Critic,
        Follower,
        Exterminator,
        Monstercrafter,
        Executor,
        Devourer,
        Victim_of_firework,
        Fan,
        Watcher,
        Sprinter,
        Athlete,
        Wrestler,
        Virtuoso,
        Mason,
        Rambler,
        Treasure_hunter,
        Masochist,
        Sadist,
        Undying,
        Trader,
        Goliath,
        David,
        Scapegoat,
        Predator
    }

    [SerializeField]
    public eType Name;

    [SerializeField]
    public string Description;

    [SerializeField]
    public Sprite Icon;

    [SerializeField]
    public List<int> LevelValue = new List<int>();

    [SerializeField]
    public int MaximumValue = 1;

    /// <summary>
    /// The level count is the number of entries in LevelValue, so an empty list gives 0 levels.
    /// </summary>
    public int GetMaxLevel()
    {
        return LevelValue.Count;
    }
}
