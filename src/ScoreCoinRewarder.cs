/*
 * Awards coins for a score: each configured threshold the score reaches adds the increment, 100 by
 * default. For example, 60000 against the default thresholds passes 5000 and 50000 and earns 200.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreCoinRewarder
{
    List<int> _rewardValues;
    int _rewardIncrement;

    public ScoreCoinRewarder()
    {
        Properties config = RemoteConfig.instance.Get("config");

        List<int> values = config.GetList<int>("coin_score_rewards");

        // An empty configured list gets ten default thresholds, from 5,000 to 6,000,000.
        if(values.Count == 0)
        {
            values.Add(5000);
            values.Add(50000);
            values.Add(250000);
            values.Add(500000);
            values.Add(1000000);
            values.Add(2000000);
            values.Add(3000000);
            values.Add(4000000);
            values.Add(5000000);
            values.Add(6000000);
        }

        _rewardValues = values;

        _rewardIncrement = config.GetInt("coin_score_reward_increment", 100);
    }

    /// <summary>
    /// Checks every threshold, so the list need not be sorted; score is passed by ref but only
    /// read.
    /// </summary>
    public int coinsForScore(ref int score)
    {
        int rewards = 0;

        foreach( int rewardBenchmark in _rewardValues )
        {
            if(score >= rewardBenchmark)
            {
                rewards += _rewardIncrement;
            }
        }

        return rewards;
    }
}
