/*
 * Declares an interface with per-frame Update, game start and end, and wave-stage hooks, plus an
 * enum numbering controller kinds from zero.
 */
using UnityEngine;

public interface Controller
{
    void Update();
    void StartGame();
    void EndGame();
    void UpdateWaveStage(float fCurrnetWaveStage);
}

internal enum ControllerType
{
    PlayerController = 0,
    DropController,
    HaveItemController,
    UsedItemController,
    EffectController,
    JackController,
    MonsterController,
    SoundController,
}
