// Stand-in for the maker's Framework.JScriptableObject (framework not available here): base of the config assets.
using UnityEngine;

namespace Framework
{
    public class JScriptableObject : ScriptableObject
    {
    }
}
