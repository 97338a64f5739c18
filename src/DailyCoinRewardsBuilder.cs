/*
 * Reads the daily coin reward amounts and the cooldown from remote config once and caches them. A
 * missing or empty list falls back to 500, 1000, 2000, 3000 and 5000.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyCoinRewardsBuilder
{
    List<int> _list;
    float _cooldown;

    public DailyCoinRewardsBuilder()
    {
    }

    public List<int> createPriceList()
    {
        if (_list == null)
        {
            Properties config = RemoteConfig.instance.Get( "config" );

            List<int> list = config.GetList<int>("coin_rewards"); ;

            if (list == null || list.Count == 0)
            {
                List< int> defaults = new List<int>();

                defaults.Add(500);
                defaults.Add(1000);
                defaults.Add(2000);
                defaults.Add(3000);
                defaults.Add(5000);

                _list = defaults;
            }
            else
            {
                _list = list;
            }
        }

        return _list;
    }

    public float createCoolDown()
    {
        // Zero means not yet loaded, so a configured cooldown of 0 is read again on every call;
        // the default is 24.
        if(_cooldown == 0f)
        {
            Properties config = RemoteConfig.instance.Get( "config" );

            _cooldown = config.GetFloat("coin_rewards_cooldown", 24f);
        }

        return _cooldown;
    }

}
