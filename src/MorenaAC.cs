/// <summary>
/// Moray animations: the trap fish's idle loop and bite, the bite played when a ring touches
/// MorenaTrap.
/// </summary>
public class MorenaAC : FishTrapAC
{
}
