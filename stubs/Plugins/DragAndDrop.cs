// Stand-in for the DragAndDrop asset: the scripts only import its namespaces, so each holds an empty type.
namespace DragAndDrop.Controllers
{
    internal static class ControllersNamespace
    {
    }
}

namespace DragAndDrop.Objects
{
    internal static class ObjectsNamespace
    {
    }
}

namespace DragAndDrop.UI
{
    internal static class UINamespace
    {
    }
}

namespace DragAndDrop.UI.UiVariants
{
    internal static class UiVariantsNamespace
    {
    }
}
