/*
 * Holds a worker's attributes, learned skills, vitals and timed debuffs, and keeps a health slider
 * in step with them. One of the two Initialize overloads sets everything up: one restores given
 * values, the other rolls a new worker from a level and character data. After that, callers drive
 * XP, levels, energy, hunger, buffs and damage through the update methods. Learning a skill and
 * applying its stat effect are separate calls. A coroutine started at initialization shows mood,
 * tiredness and hunger bubbles until health reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// The random AddNewSkill() picks only from the first count-minus-six members. With the fifty
/// members here, that leaves out Lumberjack through Precision, so adding or reordering members
/// changes which skills can be drawn.
/// </summary>
public enum Skills
{
    //PASSIVE SKILLS
    QuickFooted,
    Protected,
    Follower,
    GloryPursuer,
    Brute,
    Hardened,
    BeastHunter,
    Stealthy,
    Identify,
    Fast_Learner,
    SurvivalGuru,
    HardWorking,
    LongLasting,
    Skillful,
    MasterCrafter,
    Cripple,
    //ACTIVE/COMBAT SKILLS
    NormalAttack,
    Explosive,
    Adrenaline_Rush,
    Invincible,
    Execute,
    Backstab,
    Assassinate,
    Defender,
    Cleave,
    Heroic,
    Berserk,
    Lunge,
    Executioner,
    Barrage,
    Sharpshooter,
    Hipshot,
    Evasion,
    ShieldBreaker,
    //TOOL SKILLS
    Farmer,
    Mason,
    Builder,
    Logger,
    Miner,
    Smith,
    Fisherman,
    Forager,
    Hunter,
    Teacher,
    Lumberjack,
    BeastOfBurden,
    Drunk,
    CritcalStrike,
    CripplingBlow,
    Precision
     
}

public class WorkerStats : MonoBehaviour
{
    //Base Stats
    public float walkSpeed = 1f;
    public int maxLevel = 20;
    public int strength = 10;
    public int agility = 10;
    public int intelligence = 10;
    public int expereience = 100;
    public int level = 1;
    public int maxStomachFill = 4;
    public int maxEnergy = 5;
    public int maxHealth = 100;
    public float maxBuffDuration= 60f;

    public List<Skills> skillsLearned = new List<Skills>();
    public int currentStomachFill;
    public int myEnergy;
    public int myHealth;
    public float bleeding;
    public float pinned;
    public float poisoned;
    public bool immuneToSlow;
    private bool scared;
    private bool happy;
    public Slider healthBar;
    public AgentCanvas SpeechBox;
    private AIAgent mAgent;

    public CharacterDetails mData;
    public bool HasSkill(Skills skill)
    {
        for (int i = 0; i < skillsLearned.Count; ++i)
        {
            if (skillsLearned[i] == skill) return true;
        }

        return false;
    }

    /// <summary>
    /// Every call raises the level by exactly one, whatever amounts are added.
    /// </summary>
    public void AddAttribute(int str, int agi, int intel)
    {
        strength += str;
        agility += agi;
        intelligence += intel;
        level++;
    }
    
    /// <summary>
    /// Duplicates are not stored, but the message is shown even if the skill was already known.
    /// </summary>
    public void AddNewSkill(Skills newSkill, AIAgent agent, Messages.Message messageToShow = Messages.Message.I_have_learnt_a_new_skill)
    {
        if (!skillsLearned.Contains(newSkill))
        {
            skillsLearned.Add(newSkill);
        }
        
        Messages.GetInstance().ShowMessage(messageToShow, agent, Resource.Wood, Building.Bonfire, 0, 0, "", false);
    }

    /// <summary>
    /// The indices follow enum order, so a caller needs at least one unlearned pickable skill left;
    /// with none, indexing the empty list throws. The skill's effect is not applied here; callers
    /// follow with AddSkillEffect.
    /// </summary>
    public Skills AddNewSkill()
    {
        List<Skills> available = new List<Skills>();
        for (int i = 0; i < Enum.GetNames(typeof(Skills)).Length - 6; ++i)
        {
            if(!skillsLearned.Contains((Skills)i)) available.Add((Skills)i);
        }
        var s = available[Random.Range(0, available.Count)];
        skillsLearned.Add(s);
        return s;
    }

    /// <summary>
    /// Linear threshold: at level 12, GainXP reports a level-up only once experience exceeds 360.
    /// </summary>
    public int GetRequiredExperienceAtLevel(int level) { return level * 30; }

    public float GetAttackTime()
    {
        return mData.attackTime;
    }

    public float GetBaseRange()
    {
        return mData.attackRange;
    }
    
    public float GetCurrentWalkSpeed()
    {
        // Being pinned (the Crippled buff) stops movement entirely while its timer is above zero.
        if (pinned > 0) return 0;
        return walkSpeed;
    }
    
    public void BoostMovementSpeed(float value)
    {
        walkSpeed += value;
    }

    public void BruteHealth()
    {
        // Integer division rounds the bonus down: 100 becomes 150, and 101 becomes 151. The bar is
        // widened in proportion, so 150 gives a 1.5 scale.
        maxHealth = maxHealth + maxHealth / 2;
        float healthBarScale = maxHealth / 100f;
        healthBar.transform.localScale = new Vector3(healthBarScale, 1, 1);
    }

    public int GetMeleeDamage()
    {
        int heroicMult = 1;
        // The half-health test uses integer division, so with 150 max health the damage doubles
        // below 75.
        if (myHealth < maxHealth / 2 && HasSkill(Skills.Heroic))
        {
            heroicMult = 2;
        }
        return (mData.damage + strength) * heroicMult;
    }
    
    public int GetRangedDamage()
    {
        int heroicMult = 1;
        if (myHealth < maxHealth / 2 && HasSkill(Skills.Heroic))
        {
            heroicMult = 2;
        }
        return (mData.damage + agility) * heroicMult;
    }

    public int GetBaseArmor()
    {
        return mData.armour;
    }
    
    public void Initialize(AIAgent agent, int str, int agi, int intl, List<Skills> skills, int s, int e, int h, int mh,float bleed, float burn, float poison, int xp, float ws ,CharacterDetails dataArg)
    {
        mData = dataArg;
        mAgent = agent;

        walkSpeed = ws;

        strength = str;
        agility = agi;
        intelligence = intl;
        // A restored worker's level is the sum of its three attributes, so 10/10/10 gives level
        // 30, and more than 900 saved XP immediately offers a level-up.
        level = strength + intelligence + agility;
        expereience = xp;
        
        if (expereience > GetRequiredExperienceAtLevel(level)) mAgent.LevelUpAvailable();

        skillsLearned = skills;
        currentStomachFill = s;
        myEnergy = e;
        myHealth = h;
        maxHealth = mh;
        
        float healthBarScale = maxHealth / 100f;
        healthBar.transform.localScale = new Vector3(healthBarScale, 1, 1);
        healthBar.maxValue = maxHealth;
        healthBar.value = myHealth;
        
        // The slider is shown only while health is strictly between zero and the maximum, and it
        // is clamped into that range.
        if (myHealth <= 0) //If life is negative or zero, 
        {
            myHealth = 0;  //Life should always be set exactly to 0
            healthBar.gameObject.SetActive(false);
        } 
        else if (myHealth >= maxHealth)
        {
            myHealth = maxHealth;
            healthBar.gameObject.SetActive(false);
        }
        else healthBar.gameObject.SetActive(true);
        
        bleeding = bleed;
        // The burn argument feeds the pinned timer.
        pinned = burn;
        poisoned = poison;
        
        if (SpeechBox != null)
        {
            SpeechBox.Init();
            StartCoroutine(showSpeechBox());
        }

    }
    
    public void Initialize(AIAgent agent, int lvl, CharacterDetails dataArg)
    {
        mAgent = agent;
        mData = dataArg;
        
        // With int arguments, Random.Range excludes its upper bound, which keeps the three
        // attributes summing exactly to the level. For example, at level 10, strength is 1..8,
        // agility is 1 up to one less than what remains, and intelligence takes the rest.
        walkSpeed = Random.Range(mData.minSpeed, mData.maxSpeed);
        
        expereience = 0;

        level = lvl;
        int points = level;
        
        //Initial values for basic attributes.
        strength = Random.Range(1, points-1);
        points = points - strength;
        agility = Random.Range(1, points);
        points = points - agility;
        intelligence = points;
        
        skillsLearned = new List<Skills>();
        // Max health is set before skills are rolled, so Brute's bonus builds on the data value
        // and is not overwritten. One skill is granted per five full levels: level 12 gets two.
        maxHealth = mData.health;//DEFAULT
        points = level;
        while (points >= 5)
        {
            points = points - 5;
            Skills newSkill = AddNewSkill();
            AddSkillEffect(newSkill);
        }
        
        currentStomachFill = maxStomachFill;
        myEnergy = maxEnergy;
        myHealth = maxHealth;
        
        if (SpeechBox != null)
        {
            SpeechBox.Init();
            StartCoroutine(showSpeechBox());
        }
        
        float healthBarScale = maxHealth / 100f;
        healthBar.transform.localScale = new Vector3(healthBarScale, 1, 1);
        healthBar.maxValue = maxHealth;
        healthBar.value = myHealth;
        healthBar.gameObject.SetActive(false);

        bleeding = 0;
        pinned = 0;
        poisoned = 0;
    }
    
    public void AddSkillEffect(Skills newSkill)
    {
        // Only these three skills change stats here; all others have no effect in this method.
        switch (newSkill)
        {
            case Skills.QuickFooted:
                BoostMovementSpeed(0.5f);
                break;
            case Skills.Brute:
                BruteHealth();
                break;
            case Skills.Cripple:
                BoostMovementSpeed(-0.5f);
                break;
        }
    }

    /// <summary>
    /// This only reports that a level-up is due; GainLevel does the spending and incrementing.
    /// </summary>
    public bool GainXP(int value)
    {
        expereience += value;
        if (expereience > GetRequiredExperienceAtLevel(level))
        {
            return true;
        }

        return false;
    }
    
    public bool GainLevel(int str, int agi, int itl)
    {
        strength += str;
        agility += agi;
        intelligence +=itl;
        
        // The cost is taken at the current level before incrementing. For example, at level 4 with
        // 130 XP, 120 is spent, leaving 10, and level 5 grants a skill and returns true.
        expereience -= GetRequiredExperienceAtLevel(level);
        level++;

        if (level % 5 == 0)
        {
            Skills newSkill = AddNewSkill();
            AddSkillEffect(newSkill);
            return true;
        }

        return false;
    }

    public bool GetIsAlive()
    {
        return myHealth > 0;
    }
    
    public bool GetIsInjured()
    {
        return myHealth < maxHealth;
    }

    public void ResetHealth()
    {
        myHealth = maxHealth;
        healthBar.value = myHealth;
        healthBar.gameObject.SetActive(false);
    }
    
    public void HideHealthBar()
    {
        healthBar.gameObject.SetActive(false);
    }
    
    public void ReduceHealth(int value, Buff damageType)
    {
        // A negative value heals, and it is capped at max health by the clamp below.
        myHealth -= value;

        // A new hit resets the matching timer to the full duration instead of adding to it.
        switch (damageType)
        {
            case Buff.Bleed:
                bleeding = maxBuffDuration;
                break;
            case Buff.Crippled:
                pinned = maxBuffDuration;
                break;
            case Buff.Poison:
                poisoned = maxBuffDuration;
                break;
        }
        
        if (myHealth <= 0) //If life is negative or zero, 
        {
            myHealth = 0;  //Life should always be set exactly to 0
            healthBar.gameObject.SetActive(false);
        } 
        else if (myHealth >= maxHealth)
        {
            myHealth = maxHealth;
            healthBar.gameObject.SetActive(false);
        }
        else healthBar.gameObject.SetActive(true);
        
        healthBar.value = myHealth;
    }

    public bool CanEat()
    {
        return currentStomachFill < maxStomachFill;
    }

    public void UpdateEnergy(bool isPerformingAction, GoapActions currentAction)
    {
        // Sleeping restores 2 energy per call, capped at the maximum. Any other state drains 1,
        // never below zero.
        if (isPerformingAction && (currentAction == GoapActions.SleepInHut || currentAction == GoapActions.SleepByBonfire))
        {
            myEnergy += 2;
            if (myEnergy > maxEnergy) myEnergy = maxEnergy;
        }
        else
        {
            if (myEnergy > 0) myEnergy--;
        }
    }

    /// <summary>
    /// Both parameters are ignored; each call removes one stomach point and stops at zero.
    /// </summary>
    public void IncreaseHunger(bool isPerformingAction, GoapActions currentAction)
    {
        currentStomachFill -= 1;
        if (currentStomachFill <= 0) currentStomachFill = 0;
    }
    
    public void SetScared(bool value)
    {
        scared = value;
    }

    public void MakeHappy()
    {
        happy = true;
    }
    
    public void UpdateBuff()
    {
        
        // Timers drop by one per call, so a full 60 duration lasts 60 calls. Only the pinned timer
        // clears the crippled visual when it runs out.
        if (bleeding > 0)
        {
            bleeding--;
        }

        if (poisoned > 0)
        {
            poisoned--;
        }
        
        if (pinned > 0)
        {
            pinned--;
            if (pinned <= 0)
            {
                mAgent.ShowCrippled(false);
            }
        }

    }

    IEnumerator showSpeechBox()
    {
        // Each visible cycle waits delay plus (6 − delay), which is 6 seconds, around the tired
        // and hungry checks, plus 3.3 seconds when a scared or happy bubble shows. Hidden workers
        // just poll every 3 seconds.
        while (myHealth > 0)
        {
            if (mAgent.GetIsVisible())
            {
                var delay = Random.Range(2f, 4f);
                var remaining = 6f - delay;
                // Scared takes precedence over happy and stays set until SetScared(false), while
                // happy is cleared after one showing.
                if (scared)
                {
                    mAgent.mySound.Scared();
                    SpeechBox.ShowScared();
                    yield return new WaitForSeconds(3f);
                    SpeechBox.Hide();
                    yield return new WaitForSeconds(0.3f);
                }
                else if (happy)
                {
                    SpeechBox.ShowHappy();
                    mAgent.mySound.Happy();
                    yield return new WaitForSeconds(3f);
                    SpeechBox.Hide();
                    yield return new WaitForSeconds(.3f);
                    happy = false;
                }

                yield return new WaitForSeconds(delay);
                if (myEnergy <= 1 && !mAgent.isSleeping())
                {
                    SpeechBox.ShowTired();
                    mAgent.mySound.Tired();
                    yield return new WaitForSeconds(3f);
                    SpeechBox.Hide();
                }

                yield return new WaitForSeconds(remaining);
                if (currentStomachFill <= 1)
                {
                    SpeechBox.ShowHungry();
                    mAgent.mySound.Hungry();
                    yield return new WaitForSeconds(3f);
                    SpeechBox.Hide();
                }
            }
            else
            {
                yield return new WaitForSeconds(3f);
            }
        }

        SpeechBox.Hide();
    }
    
}
