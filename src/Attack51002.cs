/*
 * When a target and monsterBase exist, hits the monster for random damage between atkMin and
 * atkMax, held as a float.
 */
using UnityEngine;

public class Attack51002 : SoldierAttackBase {

	public override void Attack1(){
		if(soldier.target != null && soldier.monsterBase != null){
			float t_dmg =  UnityEngine.Random.Range(soldier.atkMin,soldier.atkMax);
			soldier.monsterBase.iHealth.ApplyDamage(t_dmg);
		}
	}
}
