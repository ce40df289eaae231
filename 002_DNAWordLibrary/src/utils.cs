/// <summary>
/// Reads M[j, i] for each row j into a new array of length M.GetLength(0).
/// </summary>
public static class utils
{
    // column i of M
    public static T[] getColumn<T>(int i, T[,] M)
    {
        T[] column = new T[M.GetLength(0)];
        for (int j = 0; j < column.Length; j++)
        {
            column[j] = M[j, i];
        }
        return column;
    }
}
