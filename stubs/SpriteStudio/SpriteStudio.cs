// Stand-in for SpriteStudio 5 player (Script_SpriteStudio_Root, Script_SpriteStudio_ManagerDraw,
// Library_SpriteStudio): plain holders; nothing is drawn or animated.
using UnityEngine;

/// <summary>Root of an animation object: which control object and draw manager it belongs to.</summary>
public class Script_SpriteStudio_Root : MonoBehaviour
{
    public GameObject InstanceGameObjectControl;
    public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;
}

/// <summary>Draw manager the animation roots point at; it draws nothing here.</summary>
public class Script_SpriteStudio_ManagerDraw : MonoBehaviour
{
}

namespace Library_SpriteStudio
{
    public static class Miscellaneousness
    {
        public static class Asset
        {
            /// <summary>Copies prefab under parent, named like the prefab (without "(Clone)").</summary>
            public static GameObject PrefabInstantiateChild(GameObject gameObjectParent, GameObject prefab)
            {
                if (prefab == null)
                {
                    return null;
                }
                GameObject instance = Object.Instantiate(prefab, gameObjectParent == null ? null : gameObjectParent.transform);
                instance.name = prefab.name;
                return instance;
            }
        }
    }
}

// The game names these two namespaces in using lines only; each needs a type to exist.
namespace Library_SpriteStudio.KeyFrame
{
    public static class KeyFrameNamespace
    {
    }
}

namespace Library_SpriteStudio.Utility
{
    public static class UtilityNamespace
    {
    }
}
