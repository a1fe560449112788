/*
 * Keeps one reuse pool of disabled agents per AgentType. It hands out a pooled agent when one is
 * available and otherwise instantiates that type's prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// One list per AgentType name, indexed by (int)type, so each AgentType value must lie between
    /// 0 and the count of names minus 1.
    /// </summary>
    public List<AIAgent>[] disableCharactersPool = new List<AIAgent>[System.Enum.GetNames(typeof(AgentType)).Length];
    public CharacterData characterData;

    private void Awake()
    {
        for(int i = 0; i < disableCharactersPool.Length; i++)
        {
            disableCharactersPool[i] = new List<AIAgent>();
        }
    }

    public AIAgent GetAgentInstance(Vector3 pos, AgentType type)
    {
        AIAgent newAgent;

        List<AIAgent> pool = disableCharactersPool[(int)type];

        // Reuses the most recently pooled agent, moving it to pos and reactivating it; its
        // rotation is left as it was.
        if(pool.Count > 0)
        {
            newAgent = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);

            newAgent.transform.position = pos;
            newAgent.gameObject.SetActive(true);
        }
        else
        {
            newAgent = Instantiate(characterData.GetCharacterPrefab(type), pos, Quaternion.identity);
        }

        return newAgent;
    }

    /// <summary>
    /// Only records the agent for reuse; it does not deactivate it. The Contains check stops the
    /// same agent from being pooled twice.
    /// </summary>
    public void AddToDisabledPool(AIAgent agent)
    {
        AgentType type = agent.myType;
        
        if(!disableCharactersPool[(int)type].Contains(agent))
            disableCharactersPool[(int)type].Add(agent);
    }
}
