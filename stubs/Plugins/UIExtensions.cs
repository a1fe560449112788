// Stand-in for Unity UI Extensions (UnityEngine.EventSystems.Extensions): only the input module type a script keeps a field of.
namespace UnityEngine.EventSystems.Extensions
{
    /// <summary>
    /// Empty and a plain MonoBehaviour here, unlike the library's input module.
    /// </summary>
    public class AimerInputModule : MonoBehaviour
    {
    }
}
