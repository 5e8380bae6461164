// Stand-in of Unity namespaces the scripts name in `using` lines but call nothing from: empty (a namespace needs a type to exist in the assembly).
namespace UnityEngine.AI { class Empty { } }
namespace UnityEngine.Purchasing { class Empty { } }
namespace UnityEngine.Rendering { class Empty { } }
namespace UnityEngine.Rendering.RenderGraphModule { class Empty { } }
namespace Unity.Services.Core { class Empty { } }
