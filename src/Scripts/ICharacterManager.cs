/*
 * Contract for handling AIAgent events (attacks, kills, corpses, finished actions) and answering
 * queries on enemies, pillage amounts, flock separation, day phase and jobs.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ICharacterManager
{
    void RemoveCorpse(AIAgent agent);
    int GetTotalPillagedResources();
    int GetMaxPillageQuantity();
    void OnAgentAttacked(AIAgent attacked, AIAgent attacker);
    void OnAgentKilled(AIAgent agent, bool showMessage);
    bool AllEnemiesKilled();
    void OnActionFinish(AIAgent agent, GoapActions action);
    List<AIAgent> GetEnemies();
    Vector2 FlockSeparation(AIAgent agent);
    bool IsWorker();
    DayPhase GetDayPhase();
    bool IsJob(AIAgent agent, Jobs job);
}
