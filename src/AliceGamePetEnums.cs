/// <summary>
/// Enums for pet grade, species, type, skill and equipped side; each ends in MaxOrNone, whose value
/// equals the count of members before it.
/// </summary>
public enum AliceGamePetGrade
{
    Normal = 0,
    Rare,
    Unique,
    MaxOrNone,
};

public enum AliceGamePetSpecies
{
    Cat = 0,
    DodoBird,
    Pigeon,
    Squirrels,
    Pig,
    Frog,
    Parrot,
    Mouse,
    Duck,
    MaxOrNone,
};

public enum AliceGamePetType
{
    QuickFire = 0,
    Explosion,
    Magnet,
    MaxOrNone,
}

public enum AliceGamePetSkillType
{
    MorePower = 0,
    MoreGold,
    MoreRing,
    MoreItem,
    MoreCritical,
    MoreLuckyShot,
    MoreScore,
    MoreRingScore,
    MaxOrNone,
};

public enum PetEquippedSide
{
    Left = 0,
    Right,
    MaxOrNone,
};
