using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The PVP shop's stock, kept across sessions by DataManager: item IDs, their prices, and the
/// sold-out marks, one entry per shop slot.
/// </summary>
public class DialogShopPVP : MonoBehaviour
{
    public static List<int> arrItemShop = new List<int>();
    public static List<int> arrPriceItemShop = new List<int>();
    public static List<int> arrOutOf = new List<int>();
}
