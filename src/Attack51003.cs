/*
 * Both attacks draw random damage between atkMin and atkMax once a target and monsterBase exist.
 * Attack1 applies it to the monster, and Attack2 passes it to ApplyDamageToNeighbourOject with
 * 0.1.
 */
using UnityEngine;

public class Attack51003 : SoldierAttackBase {

	public override void Attack1(){
		if(soldier.target != null && soldier.monsterBase != null){
			float t_dmg =  UnityEngine.Random.Range(soldier.atkMin,soldier.atkMax);
			soldier.monsterBase.iHealth.ApplyDamage(t_dmg);
		}
	}

	public override void Attack2(){
		if(soldier.target != null && soldier.monsterBase != null){
			float t_dmg =  UnityEngine.Random.Range(soldier.atkMin,soldier.atkMax);
			soldier.monsterBase.iHealth.ApplyDamageToNeighbourOject(t_dmg, 0.1f);
		}
	}
}
