/// <summary>
/// A step an agent can take: a check that also updates cost, Do, OnExit, and its kind.
/// </summary>
public interface GoapAction
{
    bool CheckConditionAndUpdateCost(Jobs myJob);
    void Do();
    void OnExit();
    GoapActions GetActionType();
}
