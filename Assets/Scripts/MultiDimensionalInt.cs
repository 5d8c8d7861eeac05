/// <summary>
/// One row of a table that the inspector edits (EnemyAI.proc_sequence).
/// </summary>
[System.Serializable]
public class MultiDimensionalInt {
}
