using UnityEngine;

public static class RandomUtils
{
    /// <summary>
    /// Draws an index with chances in proportion to the given weights: Choose(50, 50) gives 0 or 1
    /// equally, Choose(0, 1) always 1.
    /// </summary>
    public static float Choose(params float[] probs)
    {
        float total = 0;
        for (int i = 0; i < probs.Length; i++)
            total += probs[i];

        float randomPoint = Random.Range(0f, total);
        for (int i = 0; i < probs.Length; i++)
        {
            if (randomPoint < probs[i])
                return i;
            randomPoint -= probs[i];
        }

        // Random.Range can return total itself; the last index with weight takes that case.
        for (int i = probs.Length - 1; i > 0; i--)
        {
            if (probs[i] > 0)
                return i;
        }
        return 0;
    }
}
