// NGUI (UI kit): small working replacement of the members the game calls.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		// NGUI also resets the copy's local rotation and scale; this stub keeps the prefab's.
		go.transform.localPosition = Vector3.zero;
		return go;
	}
}

public class UILabel : MonoBehaviour { public string text = ""; }
public class UISprite : MonoBehaviour { public string spriteName = ""; public Color color = Color.white; }
public class UIToggle : MonoBehaviour { public bool value; }
public class UIButton : MonoBehaviour { public bool isEnabled = true; }
public class UIFollowTarget : MonoBehaviour { public Transform target; }
public class UI2DSprite : MonoBehaviour { }
