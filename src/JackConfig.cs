/*
 * Holds float tuning values for jack spawning, probabilities, speeds, group intervals and wait
 * time; the struct has no methods.
 */
using UnityEngine;

internal struct JackConfig
{
    public float jackSpawnIntavalTime;
    public float jackIncreaseProba;
    public float jackChasingSpeed;
    public float jackSpeedMagnification;
    public float jackWaitTime;
    public float jackGroupSpawnIntavalTime;
    public float jackGroupIncreaseProba;
    public float jackGroupBetweenIntaval;
    public float jack11IncreaseProba;
    public float jack11SpawnIntavalTime;
}
