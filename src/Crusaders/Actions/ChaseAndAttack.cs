/*
 * Attack action for the GOAP planner. The condition check takes the enemy list from the agent's
 * manager and requests a flow field toward monsters when the manager is a worker, or toward
 * workers otherwise; with no enemies it flags any earlier field dirty and fails. The execute
 * coroutine walks that field frame by frame while it tracks the nearest enemy, and stops when an
 * enemy is within range, shares the agent's tile, or the field runs out. It then either strikes
 * the target once or waits and flags the field dirty, and passes 1 or 0 to OnFinishAction
 * depending on which path it took. OnExit resets the weapon and stops all coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChaseAndAttack : GoapAction
{
    GoapActions myType;
    List<AIAgent> enemies;
    AIAgent mAgent;
    /// <summary>
    /// -1 marks that no field has been requested yet, so SetDirty is skipped until GetFlowField has
    /// returned a real key.
    /// </summary>
    int flowFieldKey = -1;

    public ChaseAndAttack(AIAgent agent, GoapActions type)
    {
        this.mAgent = agent;
        this.myType = type;
    }
    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        if(mAgent==null)
        {
            Debug.Log("agent is null");
        }
        if(mAgent.myManager==null)
        {
            Debug.Log("agent manager is null");
        }
        enemies = mAgent.myManager.GetEnemies();
        if (enemies==null)
        {
            if(flowFieldKey!=-1)
            {
                FlowField.GetInstance().SetDirty(flowFieldKey);
            }
            return false;
        }
        if(enemies.Count==0)
        {
            if (flowFieldKey != -1)
            {
                FlowField.GetInstance().SetDirty(flowFieldKey);
            }
            return false;
        }
        FlowFieldType type;
        if (mAgent.myManager.IsWorker())
        {
            type = FlowFieldType.monsters;
        }
        else
        {
            type = FlowFieldType.workers;
        }
        flowFieldKey = FlowField.GetInstance().GetFlowField(type, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, null, null,TileType.Tree,Building.Bonfire, Resource.Wood, Item.Torch,new Vector2Int(),null);
        return true;
    }
    
    public GoapActions GetActionType()
    {
        return myType;
    }
    public void Do()
    {
        mAgent.StartCoroutine(execute());
    }

    public void OnExit()
    {
        mAgent.myInventory.ResetWeapon();
        mAgent.StopAllCoroutines();
    }

    IEnumerator execute()
    {
        bool enemyInRange = false;
        bool isAtDestination = false;
        AIAgent target=null;
        // Range comes from the inventory, adjusted from the base stat; below it is compared
        // against squared world distance.
        float range = mAgent.myInventory.GetAdditionalRange(mAgent.myStats.GetBaseRange());
        Debug.Log(mAgent +" range is "+range);
        float distance=0f;
        float shortestDistance = 1000f;
        while (!isAtDestination)
        {
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            // The nearest distance is reset on every frame, so the target follows whichever enemy
            // is closest now and not on an earlier step.
            shortestDistance = 1000f;
            foreach (AIAgent enemy in enemies)
            {
                // Squared distance avoids a square root: an enemy 3 units away gives 9.
                distance = (mAgent.transform.position - enemy.transform.position).sqrMagnitude;
                if(distance<shortestDistance)
                {
                    shortestDistance = distance;
                    target = enemy;
                }
                // The scan stops at the first enemy within range or on the agent's tile, so later
                // enemies in the list are not examined on that frame.
                if (distance < range)
                {
                    enemyInRange = true;
                    isAtDestination = true;

                    break;
                }
                if(enemy.currentX==mAgent.currentX && enemy.currentY == mAgent.currentY)
                {
                    enemyInRange = true;
                    isAtDestination = true;

                    break;
                }
            }
            // The break above leaves only the foreach, so the field is still sampled here; when
            // the vector is non-zero the agent takes one more step and yields before the while
            // condition ends the loop.
            Vector2 vectorFieldAtPosition = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (vectorFieldAtPosition.sqrMagnitude == 0f)
            {
                // When the field runs out, an enemy closer than 1 squared unit still counts as in
                // range, so the agent attacks instead of giving up.
                if(shortestDistance<1f)
                {
                    enemyInRange = true;
                }
                isAtDestination = true;
                
                break;
            }
            else
            {
                mAgent.flowFieldNextStep(vectorFieldAtPosition,1.6f);
                yield return null;
            }
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        
        if (enemyInRange)
        {
            bool hasWeapon = false;
            float delayAfterAttack = 0.2f;
            Debug.Log("enemy is in range");
            // Holding a right-hand item picks the weapon animations and raises the delay after the
            // hit from 0.2 s to 1 s.
            if (mAgent.myInventory.hasItemInSlot[ItemSlots.RightHand.GetHashCode()])
            {
                Debug.Log("has weapon");
                hasWeapon = true;
                delayAfterAttack = 1f;
                if (mAgent.myInventory.GetSlotItem(ItemSlots.RightHand) == Item.Spear)
                {
                    mAgent.myAnimator.SetTrigger(StringHashID.AttackSpear);
                    yield return new WaitForSeconds(0.5f);
                    // A spear attacks from a distance, using the target's position and the squared
                    // distance after a 0.5 s wind-up.
                    mAgent.myInventory.WeaponAttack(target.transform.position,shortestDistance);
                }
                else
                {
                    mAgent.myAnimator.SetTrigger(StringHashID.AttackMeleeWeapon);
                }
            }
            else
            {
                hasWeapon = false;
                Debug.Log("bare handed");
                mAgent.myAnimator.SetTrigger(StringHashID.AttackBareHanded);
            }

            // Damage is applied only after the attack time, so it lands after the animation rather
            // than when it starts.
            yield return new WaitForSeconds(mAgent.myStats.GetAttackTime());

            int damage = mAgent.myStats.GetMeleeDamage()+mAgent.myInventory.GetAdditionalDamage();
            bool critical = false;
            // A roll above 0.7 gives about a 30% chance; on a critical, 6 base plus 2 from the
            // weapon becomes 16.
            if(mAgent.myStats.HasSkill(Skills.CritcalStrike) && Random.Range(0f,1f)>0.7f)
            {
                critical = true;
                damage *= 2;
                Messages.GetInstance().ShowMessage(Messages.Message.Critical_strike,mAgent , Resource.Wood, Building.Bonfire, 0, 0, "", false);
            }
            Debug.Log(mAgent + " damage is " + damage);
            Buff buff = Buff.Bleed;
            // Crippling can only replace the default Bleed on a hit that is not critical, so a hit
            // never carries both effects.
            if (!critical && mAgent.myStats.HasSkill(Skills.CripplingBlow) && Random.Range(0f, 1f) > 0.7f)
            {
                buff = Buff.Crippled;
                Messages.GetInstance().ShowMessage(Messages.Message.Crippling_blow, mAgent, Resource.Wood, Building.Bonfire, 0, 0, "", false);
            }
            target.TakeDamage(damage, buff,mAgent);
            mAgent.mySound.Attack();
            yield return new WaitForSeconds(delayAfterAttack);

            if(hasWeapon)
            {
                mAgent.myInventory.ResetWeapon();
            }
        }
        else
        {
            // No enemy was reached: after a 2 s pause the field is flagged dirty, as in the
            // condition check.
            yield return new WaitForSeconds(2f);
            Debug.Log("enemy is not in range, closest enemy is at "+shortestDistance);
            FlowField.GetInstance().SetDirty(flowFieldKey);
        }

        int enemyNear = 0;
        if(enemyInRange)
        {
            enemyNear = 1;
        }
        mAgent.OnFinishAction(myType, enemyNear);
    }
}
