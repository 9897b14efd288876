using UnityEngine;

// Shuffle bag over 0..count-1: each index comes once per cycle, then the bag is shuffled anew.
public class UniqueRandomSequence
{
	private int[] order;
	private int next;

	// The bool is always false in the game; its meaning is unknown and it is not used.
	public UniqueRandomSequence(int count, bool unused)
	{
		order = new int[count];
		for (int i = 0; i < count; i++)
		{
			order[i] = i;
		}
		next = count;
	}

	public int GetNext()
	{
		if (next >= order.Length)
		{
			// Fisher-Yates over UnityEngine.Random, so a fixed seed repeats the sequence.
			for (int i = order.Length - 1; i > 0; i--)
			{
				int j = Random.Range(0, i + 1);
				int swap = order[i];
				order[i] = order[j];
				order[j] = swap;
			}
			next = 0;
		}
		return order[next++];
	}
}
