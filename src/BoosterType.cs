/// <summary>
/// Booster kinds; PlayerDataManager keys its saved booster counts by these.
/// </summary>
public enum BoosterType {
    ColorClear,
    ShapeSimplifier,
    CrossClear,
    SpaceClear
}
