using System.Collections.Generic;

/// <summary>
/// Shuffles a list in place; the same seed always gives the same order.
/// </summary>
public class Shuffler<T>
{
	public void ShuffleList(List<T> list, int seed)
	{
		System.Random random = new System.Random(seed);
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = random.Next(i + 1);
			T item = list[i];
			list[i] = list[j];
			list[j] = item;
		}
	}
}
