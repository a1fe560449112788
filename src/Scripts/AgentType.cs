/// <summary>
/// Lists the seven kinds of agent, with Worker first at index zero.
/// </summary>
public enum AgentType
{
    Worker,
    Deer,
    Boar,
    Titan,
    Thief,
    Raider,
    Slayer
}
