/// <summary>
/// Shape difficulty tiers used by stage configs, plus a two-way turn direction.
/// </summary>
public enum ShapeDifficulty {
    VeryEasy,
    Easy,
    Medium,
    Hard,
    VeryHard,
    GameKiller
}

public enum TurnDirection {
    Right,
    Left
}
