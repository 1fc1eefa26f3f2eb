/*
 * Computes stats for soldiers, heroes, monsters, units, skills, towers and gold, mostly as base
 * times rate to the power of level, rounded with Mathf.RoundToInt. It also provides a canvas
 * helper that maps world points to canvas-centred coordinates. Soldier and hero formulas use level
 * minus 1, so level 1 returns the base; monster, unit, skill and tower formulas use level, so
 * level 0 does. Min and max variants scale the grown value by 0.9 and 1.1.
 */
using UnityEngine;


public static class CanvasExtensions
{
    /// <summary>
    /// The result is measured from the canvas centre using sizeDelta: on a 1080 by 1920 canvas,
    /// viewport (0.5, 0.5) gives (0, 0) and viewport (1, 1) gives (540, 960). Camera.main is used
    /// when no camera is passed.
    /// </summary>
    public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 world_position, Camera camera = null)
    {
        if (camera == null)
        {
            camera = Camera.main;
        }

        Vector3 viewport_position = camera.WorldToViewportPoint(world_position);
        RectTransform canvas_rect = canvas.GetComponent<RectTransform>();

        return new Vector2((viewport_position.x * canvas_rect.sizeDelta.x) - (canvas_rect.sizeDelta.x * 0.5f),
            (viewport_position.y * canvas_rect.sizeDelta.y) - (canvas_rect.sizeDelta.y * 0.5f));
    }
}


public class Formula : MonoBehaviour
{
    //calculator soldier

    public static int CalcHpSoldier(int baseHp, int lvl)
    {
        // baseHp 100 at level 11 gives 100 × 1.055^10 ≈ 170.8, which rounds to 171.
        return Mathf.RoundToInt(baseHp * Mathf.Pow(1.055f, lvl - 1));
    }

    public static int CalcAtkSoldier(int baseDmg, int lvl)
    {
        return Mathf.RoundToInt(baseDmg * Mathf.Pow(1.06f, lvl - 1));
    }

    public static int CalcMinAtkSoldier(int baseDmg, int lvl)
    {
        // baseDmg 100 at level 1 gives 90 here and 110 from the max variant; Mathf.RoundToInt
        // sends an exact .5 to the even integer, so 2.5 becomes 2.
        return Mathf.RoundToInt((baseDmg * Mathf.Pow(1.06f, lvl - 1))* 0.9f);
    }

    public static int CalcMaxAtkSoldier(int baseDmg, int lvl)
    {
        return Mathf.RoundToInt((baseDmg * Mathf.Pow(1.06f, lvl - 1)) * 1.1f);
    }

    public static int CalcArmorSoldier(int baseArmor, int lvl)
    {
        return Mathf.RoundToInt(baseArmor * Mathf.Pow(1.04f, lvl - 1));
    }



    //calc hero

    public static int CalcHpHero(int baseHp, float ratio, int lvl)
    {
        // Each hero supplies its own growth rate, while hero armor uses the fixed rate 1.035.
        return Mathf.RoundToInt(baseHp * Mathf.Pow(ratio, lvl - 1));
    }

    public static int CalcAtkHero(int baseDmg, float ratio, int lvl)
    {
        return Mathf.RoundToInt(baseDmg * Mathf.Pow(ratio, lvl - 1));
    }

    public static int CalcAtkMinHero(int baseDmg, float ratio, int lvl)
    {
        return Mathf.RoundToInt((baseDmg * Mathf.Pow(ratio, lvl - 1)) * 0.9f);
    }

    public static int CalcAtkMaxHero(int baseDmg, float ratio, int lvl)
    {
        return Mathf.RoundToInt((baseDmg * Mathf.Pow(ratio, lvl - 1)) * 1.1f);
    }

    public static int CalcArmorHero(int baseArmor, int lvl)
    {
        return Mathf.RoundToInt(baseArmor * Mathf.Pow(1.035f, lvl - 1));
    }

    //calc monster

    public static int CalcHpMonster(int baseHp, int lvl)
    {
        // Level 1 already gives 1.05 times base, so baseHp 200 becomes 210.
        return Mathf.RoundToInt(baseHp * Mathf.Pow(1.05f, lvl));
    }

    public static int CalcAtkMonster(int baseAtk, int lvl)
    {
        return Mathf.RoundToInt(baseAtk * Mathf.Pow(1.05f, lvl));
    }

    public static int CalcAtkMinMonster(int baseAtk, int lvl)
    {
        return Mathf.RoundToInt(baseAtk * Mathf.Pow(1.05f, lvl) * 0.9f);
    }

    public static int CalcAtkMaxMonster(int baseAtk, int lvl)
    {
        return Mathf.RoundToInt((baseAtk * Mathf.Pow(1.05f, lvl)) * 1.1f);
    }

    public static int CalcArmorMonster(int baseArmor, int lvl)
    {
        return Mathf.RoundToInt(baseArmor * Mathf.Pow(1.03f, lvl));
    }

    //calc unit

    public static int CalcHpUnit(int baseHp, int lvl)
    {
        return Mathf.RoundToInt(baseHp * Mathf.Pow(1.05f, lvl));
    }

    public static int CalcAtkUnit(int baseAtk, int lvl)
    {
        return Mathf.RoundToInt(baseAtk * Mathf.Pow(1.04f, lvl));
    }

    public static int CalcAtkMinUnit(int baseAtk, int lvl)
    {
        return Mathf.RoundToInt((baseAtk * Mathf.Pow(1.04f, lvl)) * 0.9f);
    }

    public static int CalcAtkMaxUnit(int baseAtk, int lvl)
    {
        return Mathf.RoundToInt((baseAtk * Mathf.Pow(1.04f, lvl)) * 1.1f);
    }

    public static int CalcArmorUnit(int baseArmor, int lvl)
    {
        return Mathf.RoundToInt(baseArmor * Mathf.Pow(1.04f, lvl));
    }

    //calc skill 
    public static int CalcStatSkill(int baseStat, int lvl)
    {
        return Mathf.RoundToInt(baseStat * Mathf.Pow(1.06f, lvl));
    }

    public static int CalcPotionSkill(int lvl)
    {
        // Starts at 30 at level 0; level 10 gives 30 × 1.06^10 ≈ 53.7, which rounds to 54.
        return Mathf.RoundToInt(30 * Mathf.Pow(1.06f, lvl));
    }

    public static int CalcDiamondSkill(int lvl)
    {
        return Mathf.RoundToInt(600 * Mathf.Pow(1.06f, lvl));
    }

    public static int CalcHpTowerA(int lvl)
    {
        return Mathf.RoundToInt(3121 * Mathf.Pow(1.06f, lvl));
    }

    public static int CalcHpTowerB(int lvlStage)
    {
        return Mathf.RoundToInt(3000 * Mathf.Pow(1.05f, lvlStage));
    }

    public static int CalcMaxGoldInGame(int lvlStage)
    {
        // Grows linearly, not exponentially: stage 4 gives 3000 + 2000 = 5000, and RoundToInt only
        // converts a value that is already whole.
        return Mathf.RoundToInt(3000 + (500 * lvlStage));
    }
}
