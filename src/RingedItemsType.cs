/// <summary>
/// Items sold in the in-game market. FREEZE is 0, the default of a serialized field, since the
/// freezer is the only item the code gives data for.
/// </summary>
public enum RingedItemsType
{
	FREEZE
}
