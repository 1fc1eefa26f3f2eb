/*
 * When a target and monsterBase exist, hits the monster for random damage between atkMin and
 * atkMax.
 */
using UnityEngine;

public class Attack51001 : SoldierAttackBase {

	public override void Attack1(){
		if(soldier.target != null && soldier.monsterBase != null){
			int t_dmg = UnityEngine.Random.Range(soldier.atkMin,soldier.atkMax);
			soldier.monsterBase.iHealth.ApplyDamage(t_dmg);
		}
	}
}
