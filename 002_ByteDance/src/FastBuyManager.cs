/*
 * Plans the cheapest way to get a gun of the current level by comparing a direct purchase with two
 * purchases one level lower, applied recursively. GetOrder copies the stored per-level buy counts,
 * BuyGunFunc builds a binary price tree while bumping those counts as it buys, and TraceTree turns
 * the tree's leaves into the purchase list. Buy keeps only the first purchase's level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Binary node of the purchase plan; a node with both children null is one purchase.
/// </summary>
public class MyTree
{
    public TreeData NodeData;
    public MyTree LeftTree;
    public MyTree RightTree;
    public MyTree(TreeData nodeValue)
    {
        this.NodeData = nodeValue;
        this.LeftTree = null;
        this.RightTree = null;
    }
}

public class FastBuyManager
{
    private static FastBuyManager _instance;

    private int _count = 0;

    public int count
    {
        set
        {
            this._count = value;
        }
        get
        {
            return this._count;
        }
    }

    public int tempLevel = 0;

    public static FastBuyManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FastBuyManager();
                _instance.Init();
            }
                
            return _instance;
        }
    }

    public Dictionary<int, int> updateConfig
    {
        get
        {
            return _updateConfig;
        }
    }

    private Dictionary<int, int> _updateConfig = new Dictionary<int, int>();


    //初始化相关数据
    public void Init()
    {
        // Each value in the JSON object must be a string like "a:b,c:d"; every pair becomes an int
        // key and value, and a repeated key makes Add throw.
        Dictionary<string, object> groups = JsonConvert.DeserializeObject<Dictionary<string, object>>(GameConst.Instance.FastBuyUpadateConfig.ToString());
        foreach (string key in groups.Keys)
        {
            string[] configs = ((string)groups[key]).Split(',');
            foreach (string config in configs)
            {
                string[] parts = config.Split(':');
                _updateConfig.Add(Convert.ToInt32(parts[0]), Convert.ToInt32(parts[1]));
            }
        }
    }

    //存储枪的购买记录
    public int[] StoreBuyNums(int[] buyNums)
    {
        // The copy is always 50 long: shorter input is padded with zeros, and longer input makes
        // the loop throw.
        int[] copy = new int[50];
        for( var i = 0; i < buyNums.Length; i++)
        {
            copy[i] = buyNums[i];
        }

        return copy;
    }

    //增加枪的购买记录
    public void AddBuyNums(int level, int[] buynums)
    {
        buynums[level -1] = buynums[level -1] + 1;
    }

    //恢复枪的购买记录
    public void RestoreBuyNums(int[] buyNums, int[] storedBuyNums)
    {
        for (var i = 0; i < storedBuyNums.Length; i++)
        {
            buyNums[i] = storedBuyNums[i];
        }
    }

    //计算花费金币
    public double CalculateMoney(int level, int[] buynums)
    {
        double currentGunPrice = GetInitialPrice(level);
        double price = 0;
        // Price rises with n, the count already bought at this level. Level 1 uses 100 ×
        // 1.07^(n−1), so n = 3 gives 114.49; other levels scale their shop price by
        // GetGoldRepat^(n−1). With a depreciateGate of 0.1, 114.49 becomes about 103.04.
        if (level == 1)
        {
            price = 100f * Mathf.Pow(1.07f, buynums[level - 1] - 1);
        }
        else
        {
            price = currentGunPrice * Mathf.Pow(GameConst.Instance.GetGoldRepat, buynums[level - 1] - 1);
        }
        return price * (1f - PrivilegeManager.Instance.depreciateGate);
    }

    public double GetInitialPrice(int level)
    {
        return ConfigManager.Instance.shopInfo.goldCost[level - 1];
    }

    /// <summary>
    /// Gives root the cheaper of the two options and leaves buyNums counting every purchase in the
    /// chosen plan, so later prices in the same search include them.
    /// </summary>
    public void BuyGunFunc(int level, int min_level, int[] buyNums, MyTree root, int deep)
    {
        root.NodeData.Level = level;
        // At level 1 or zero depth the gun is bought here at its current price, even above
        // min_level. Depth 8 allows at most 2^8 = 256 leaves.
        if (level == 1 || deep <= 0)
        {
            root.NodeData.Price = CalculateMoney(level, buyNums);
            AddBuyNums(level, buyNums);
            return;
        }
        double price = CalculateMoney(level, buyNums);
        // Levels above min_level must split, because −1 fails the price > 0 test below. With
        // storage level 10 and offset 4, levels 10 to 7 split.
        if (level > min_level)
        {
            price = -1;
        }

        int[] storedBuyNums = StoreBuyNums(buyNums);
        MyTree leftTree = new MyTree(new TreeData() { Price = 0, Level = 0 });
        BuyGunFunc(level-1, min_level, buyNums, leftTree, deep-1);
        {
            MyTree rightTree = new MyTree(new TreeData() { Price = 0, Level = 0 });
            // The right side runs after the left on the same counts, so its prices include the
            // left side's purchases.
            BuyGunFunc(level - 1, min_level, buyNums, rightTree, deep-1);
            if (price > 0 && price < leftTree.NodeData.Price + rightTree.NodeData.Price)
            {
                // Undo both sides' purchases and record the single direct one; the children are
                // not attached, so this node stays a leaf.
                RestoreBuyNums(buyNums, storedBuyNums);
                AddBuyNums(level, buyNums);
                root.NodeData.Price = price;
                if (tempLevel == 0)
                {
                    tempLevel = level;
                }
            }
            else
            {
                // With children attached this node is inner, so TraceTree collects only their
                // leaves.
                root.LeftTree = leftTree;
                root.RightTree = rightTree;
                root.NodeData.Price = leftTree.NodeData.Price + rightTree.NodeData.Price;
                if (tempLevel == 0)
                {
                    tempLevel = leftTree.NodeData.Level;
                }
                    
            }
        }


    }

    public void TraceTree(MyTree root, List<TreeData> buyArray)
    {
        MyTree leftTree = root.LeftTree;
        MyTree rightTree = root.RightTree;
        if (leftTree != null) this.TraceTree(leftTree, buyArray);
        if (rightTree != null) this.TraceTree(rightTree, buyArray);
        // Post-order walk: leaves are added left to right, the order in which they were counted,
        // and leaves priced 0 or less are skipped.
        if (leftTree == null && rightTree == null && root.NodeData.Price > 0)
        {
            buyArray.Add(root.NodeData);
        }
        
    }

    public int Buy()
    {
        List<TreeData> queue = this.GetOrder(4);
        int result_level;
        if (queue.Count > 0)
        {
            result_level = queue[0].Level;
        }
        else
        {
            // With no plan, fall back to four levels below the stored level, but at least 1;
            // stored level 3 gives −1 and so 1.
            result_level = StorageManager.Instance.storage.level - 4;
            if (result_level <= 0) result_level = 1;
        }
        return result_level;

    }

    public List<TreeData> GetOrder(int minLevelOffset)
    {
        // The search simulates purchases, so it works on a copy and the stored counts stay
        // unchanged.
        int[] currentBuyNums = StoreBuyNums(StorageManager.Instance.storage.goldBuyCount);
        MyTree root = new MyTree(new TreeData() { Level = 0, Price = 0 });
        tempLevel = 0;
        List<TreeData> chosedGuns = new List<TreeData>();
        
        this.BuyGunFunc(StorageManager.Instance.storage.level, (StorageManager.Instance.storage.level - minLevelOffset), currentBuyNums, root, 8);
        this.TraceTree(root, chosedGuns);
        return chosedGuns;
    }
}
