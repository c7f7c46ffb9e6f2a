/*
 * Handles a debug stone-add result by storing it through UserStoneApiBroker, then refreshing the
 * main header, then telling ShopStoneController to show completion; each object is found by name.
 */
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api;
using Sugoroku.Api.Debugging;
using Sugoroku.Api.Shop;
using UnityEngine;

namespace Sugoroku.Shop.Stone {
public class DebugStoneAddStrategy : IDebugStoneAddStrategy {

    public void Execute(IDictionary result)    {

        var apibroker = GameObject.Find("User Api Stone").GetComponent<UserStoneApiBroker>();
        apibroker.SetUserStone(result);

        var config = GameObject.Find("MainHeader").GetComponent<HeaderConfig>();
        config.SetParameter();

        var shopManager = GameObject.Find("Shop Stone Controller").GetComponent<ShopStoneController>();
        shopManager.ShowDone();
    }
}
}
