using UnityEngine;

public class GameStruct
{
    /// <summary>
    /// One prize, built from its type (0 diamond, 1 map item, 2 runes, 3 skill potion, 4 soldier soul,
    /// 5 hero soul, 6 hero) and title; what is kept is the prefab that shows it and the amount.
    /// </summary>
    public class CardRerward
    {
        public GameObject gameObject;
        public int num;

        public CardRerward(int type, string name, GameObject gameObject, int num)
        {
            this.gameObject = gameObject;
            this.num = num;
        }
    }
}
