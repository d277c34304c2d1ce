/// <summary>
/// Two enums: item kinds numbered from NoneOrEmpty at zero, and ways an item is used, numbered from
/// Instant at zero.
/// </summary>
public enum AliceGameItemType
{
    NoneOrEmpty = 0,
    Money,
    Gold,
    DoubleAttack,
    SpecialAttack,
    WaterShield,
    MagicPotion,
    DoublePoint,
    AliceCharacter,
    RabbitCharacter,
    HatCharacter,
    FirstPetSlot,
    SecondPetSlot,
    Pet,
    TimeRabbit,
    Resurrection,
    DreamingOne,
    DreamingTwo,
    Cake,
    ScoreUp,
    IncreaseCandyDrop,
    IncreaseItemDrop,
    IncreaseCritical,
    IncreaseLuckyShot,
    Magnetic,
    AutoUseResurrection,
    Weapon,
    AutoUseSpecialAttack,
}

/// <summary>
/// Values follow declaration order, so inserting a member shifts every later value.
/// </summary>
public enum TypeHowToUse
{
    Instant = 0,
    DragToUp,
    DragToDown,
    ClickButton,
    AutoUseWhenStartPlay,
    InstantAndDoesNotCreateClass,
}
