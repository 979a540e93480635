/// <summary>
/// Lists the two power-up kinds, FIREBALL and FREEZE.
/// </summary>
public enum POWER_UP
{
    FIREBALL,
    FREEZE
}
