/// <summary>
/// Trap enumerations for parameter, range and effect type; each set of values starts at zero.
/// </summary>
public enum TrapParamator
{
    Agility = 0,
    Strength = 1,
    Spirit = 2,
    All = 3,
    Unavoidable = 4,
}

public enum TrapRange
{
    All = 0,
    PC = 1
}

public enum TrapType
{
    AddHPVal,
    AddHPPer,
    AddSPVal,
    AddSPPer,
    Encounter,
    BoostItem
}
