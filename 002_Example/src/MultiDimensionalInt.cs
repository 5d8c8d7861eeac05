/// <summary>
/// One row of ints, so that an array of rows shows in the inspector.
/// </summary>
[System.Serializable]
public class MultiDimensionalInt {
	public int[] intArray;
}
