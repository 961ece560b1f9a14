// Stand-in for the KGF toolkit's types that the KGF declarations name; no job calls them.
using UnityEngine;

public class KGFObject : MonoBehaviour { }

public class KGFDebug
{
    public class KGFDebugLog { }
}

public class KGFMessageList { }

namespace KGFUtils.Settings
{
    /// <summary>
    /// The toolkit's settings live here; nothing of this program reads them.
    /// </summary>
    internal static class KGFSettings { }
}
