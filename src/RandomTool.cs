/*
 * Wraps UnityEngine.Random. After each draw, the global generator is reseeded with an incrementing
 * counter that starts at a random value in 1000..1999, which also changes Random's state for every
 * other caller.
 */
using UnityEngine;

public class RandomTool
{
	static int _seed = Random.Range(1000, 2000);

	public static int Range(int min, int max)
	{	
		int value = Random.Range(min, max);
		
		//使用自己的种子随机
		_seed += 1;
		_seed = _seed >= int.MaxValue ? 1000 : _seed;
		Random.InitState(_seed);
		
		return value;
	}

	public static int ReturnResultIndex(float[] chanceArr, int totalDivisor = 100)
	{
		int len = chanceArr.Length;
		// The draw lands in [1, totalDivisor + 1], and index i wins when the value lies in (sum of
		// weights before i, sum through i]. With weights {30, 70}, a draw of 50 returns 1, and a
		// draw outside every band returns 0.
		float rangeValue = RandomTool.Range(0f, (float)totalDivisor) + 1f;		
		for (int i = 0; i < len; i++)
		{			
			float minValue = 0;
			for (int j = 0; j < i; j++)
			{
				minValue += chanceArr[j];
			}
			float maxValue = 0;
			for (int j = 0; j < i + 1; j++)
			{
				maxValue += chanceArr[j];
			}
			if (rangeValue > minValue && rangeValue <= maxValue)
			{
				return i;
			}
		}
		return 0;
	}

	public static float Range(float min, float max)
	{	
		float value = Random.Range(min, max);
		
		//使用自己的种子随机
		_seed += 1;
		_seed = _seed >= int.MaxValue ? 1000 : _seed;
		Random.InitState(_seed);
		
		return value;
	}
}
