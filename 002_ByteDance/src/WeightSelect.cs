/*
 * Picks one target at random, with a chance proportional to its weight.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeightSelect
{
    public struct WeightSelectItem<T>
    {
        public int weight;
        public T target;

        public WeightSelectItem(int itemWeight, T itemTarget)
        {
            weight = itemWeight;
            target = itemTarget;
        }
    }

    /// <summary>
    /// Builds running totals of the positive weights and returns the first item whose total reaches
    /// a random integer from 1 to the sum; for example, weights 3, 0 and 2 give totals 3 and 5, so
    /// 1 to 3 picks the first item and 4 to 5 the third.
    /// </summary>
    public static T Select<T>(WeightSelectItem<T>[] selectList)
    {
        int weightMax = 0;

        List<WeightSelectItem<T>> selectItemList = new List<WeightSelectItem<T>>();
        
        foreach (WeightSelectItem<T> item in selectList)
        {
            if (item.weight > 0)
            {
                weightMax += item.weight;
                selectItemList.Add(new WeightSelectItem<T>(weightMax, item.target));
            }
        }
        if (weightMax > 0)
        {
            int selectIndex = Random.Range(1, weightMax + 1);
            foreach (WeightSelectItem<T> item in selectItemList)
            {
                if (item.weight >= selectIndex)
                    return item.target;
            }
            return default(T);
        }
        else
        {
            // An empty array, or one whose weights are all zero or negative, logs an error and
            // returns default(T).
            Debug.LogError("weight select total weight 0");
            return default(T);
        }
    }
}
