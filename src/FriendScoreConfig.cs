/// <summary>
/// Two plain value structs that only hold float settings and have no behaviour.
/// </summary>
public struct FriendScoreConfig
{
    public float fFriendMonsterBonus;
}

internal struct CharacterConfig
{
    public float fPositionY;
    public float fControllSpeed;
}
