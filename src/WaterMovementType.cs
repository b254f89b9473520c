/// <summary>
/// Lists water movement modes with explicit values from zero to three.
/// </summary>
public enum WaterMovementType
{
	directional = 0,
	island = 1,
	flowmap = 2,
	still = 3,
}
