/*
 * Saved count of one bag item; GameStatic starts each of the six at 3.
 */
using System;

[Serializable]
public class ItemBagPrefs
{
    public int Quantity;
}
