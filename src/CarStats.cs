/*
 * Serializable set of integer upgrade values; UpgradeManager.UpgradeSet keeps one per set, so they
 * can be edited in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class CarStats {
    public int shieldDurationIncrement,
    magnetDurationIncrement,
    airBoosterDurationIncrement,
    rocketCoinDurationIncrement,
    coinMiltiplierDurationIncrement,
    allPowerupDurationIncrement,
    crashModeDurationIncrement,
    crashFillMultiplier,
    bonusGameFindChance,
    freeRevives,
    multiplier;
}
