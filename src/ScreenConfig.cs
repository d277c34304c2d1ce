/// <summary>
/// Three internal value structs holding screen bounds, map scroll speeds and wave timing as floats;
/// only MapConfig carries a preset.
/// </summary>
internal struct ScreenConfig
{
    public float fHeight;
    public float fWidth;
    public float fLeftLocalPositionX;
    public float fUpLocalPositionY;
    public float fRightLocalPositionX;
    public float fDownLocalPositionY;
    public float fSafeLeftLocalPositionX;
    public float fSafeUpLocalPositionY;
    public float fSafeRightLocalPositionX;
    public float fSafeDownLocalPositionY;
}

internal struct MapConfig
{
    public float fScrollPixelSpeed;
    public float fIncreaseSpeedPerWave;
    /// <summary>
    /// Default gives scroll speed 4 and a per-wave increase of 0.5; being static readonly, the
    /// field itself cannot be reassigned.
    /// </summary>
    public static readonly MapConfig Default = new MapConfig { fScrollPixelSpeed = 4f, fIncreaseSpeedPerWave = 0.5f };
}

internal struct GameConfig
{
    public float fTimePerWaveStage;
    public float fLimitWaveOfIncreaseSpeed;
}
