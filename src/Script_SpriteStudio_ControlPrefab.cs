/*
 * On Start, instantiates the assigned prefab as a child of this object. If the new instance has a
 * Script_SpriteStudio_Root, its control object is set to this object, and it gets this object's
 * draw manager unless it already has one.
 */
using UnityEngine;

using Library_SpriteStudio.KeyFrame;
using Library_SpriteStudio.Utility;

[System .Serializable()]
[ExecuteInEditMode()]
public class Script_SpriteStudio_ControlPrefab : MonoBehaviour
{
	// ドローマネージャへの参照
	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;

	// コントロールオブジェクトに設定するプレハブアセット
	public Object PrefabUnderControl;

	// Use this for initialization
	void Start ()
	{
		if(null != PrefabUnderControl)
		{
			GameObject Instance = Library_SpriteStudio.Miscellaneousness.Asset.PrefabInstantiateChild(gameObject, (GameObject)PrefabUnderControl);
			if(null != Instance)
			{
				Script_SpriteStudio_Root Controller = Instance.GetComponent<Script_SpriteStudio_Root>();
				if(null != Controller)
				{
					Controller.InstanceGameObjectControl = gameObject;
					// A draw manager already set on the instantiated root is kept. This object's
					// manager only fills an empty slot.
					if(null == Controller.InstanceManagerDraw)
					{
						Controller.InstanceManagerDraw = InstanceManagerDraw;
					}
				}
			}
		}
	}
}
