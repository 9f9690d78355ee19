// Namespaces of the core that the apps import but whose types they do not use: one internal type each, so that `using X;` compiles.

namespace JallaTra.Core.Models.tracking { internal static class NamespaceMarker { } }

namespace JallaTra.Networking.Manager { internal static class NamespaceMarker { } }

namespace JallaTra.Core.Util { internal static class NamespaceMarker { } }

namespace JallaTra.Core.Sites { internal static class NamespaceMarker { } }

namespace JallaTra.Core.Services { internal static class NamespaceMarker { } }

namespace JallaTra.Core.Data
{
    /// <summary>the apps' fonts: LHQPlayerExposureAdapter names it in an alias and uses none.</summary>
    public static class Font { }
}

namespace JallaTra.Core.Models.Projections { internal static class NamespaceMarker { } }

namespace JallaTra.Core.Models.Leaderboard { internal static class NamespaceMarker { } }

namespace JallaTra.Core.Utilities { internal static class NamespaceMarker { } }

namespace JallaTra.Core.Constants { internal static class NamespaceMarker { } }

namespace JallaTra.Core.Networking.Ecr { internal static class NamespaceMarker { } }

namespace JallaTra.Core.Networking.Clayton { internal static class NamespaceMarker { } }
