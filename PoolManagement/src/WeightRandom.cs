using UnityEngine;
using System;
using System.Collections.Generic;

public class WeightRandom
{
	private List<int> values;
	private int index;
	private int last;

	/// <summary>
	/// Index i is added weights[i] times. Weights {2, 1} give [0, 0, 1], so 0 comes up 2 in 3. Zero
	/// or negative weights never appear.
	/// </summary>
	public WeightRandom(int[] weights)
	{
		var temp = new List<int>();

		for (int i = 0; i < weights.Length; i++)
			for (int j = 0; j < weights[i]; j++)
				temp.Add(i);

		values = temp;

		index = 0;
		last = -1;
	}

	public WeightRandom(List<int> weights)
	{
		var temp = new List<int>();
		
		for (int i = 0; i < weights.Count; i++)
			for (int j = 0; j < weights[i]; j++)
				temp.Add(i);
		
		values = temp;
		
		index = 0;
		last = -1;
	}
	
	public int Next(Func<int, int, bool> skip)
	{
		// With a single distinct value there is no draw and skip is not consulted. At least one value is
		// needed.
		if (values.Count > 1 && values.Exists(v => v != values[0]))
		{
			do
			{
				index = UnityEngine.Random.Range(0, values.Count);
			}
			while (skip(values[index], last));
		}
		
		last = values[index];
		return values[index];
	}
}
