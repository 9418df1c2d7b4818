/*
 * Static helpers for the hierarchy under the object named "UI Root". They find descendants by name
 * or slash path, instantiate prefabs and offset their depth through UIPanel, UIWidget or
 * WLUIDepth, wire dialog callbacks, detect WLUIExclusiveLayer objects and destroy UI objects. A
 * null parent falls back to the UI root, and earlier copies of a prefab are spotted by their
 * "(Clone)" name.
 */
using UnityEngine;

[AddComponentMenu("WLUI/Internal/WL UI Tools")]
public class WLUITools : MonoBehaviour
{
	void Start()
	{
	}
	void Update()
	{
	}
	public static WLResolutionSettings FindResolutionSettings()
	{
		GameObject gmobj = GameObject.Find("WLResolutionSettings");
		if(gmobj!=null)
		{
			return gmobj.GetComponent<WLResolutionSettings>();
		}
		return null;
	}
	public static GameObject FindUIRoot()
	{
		return GameObject.Find("UI Root");
	}
	/// <summary>
	/// A null gmobj searches from the UI root. A name containing "/" is matched as a path relative
	/// to gmobj, so "Panel/OK" finds OK only under the direct child Panel. A plain name matches the
	/// first object of that name at any depth.
	/// </summary>
	public static GameObject FindChild(GameObject gmobj,string name)
	{
		string path = string.Empty;
		if(gmobj==null)
		{
			gmobj = FindUIRoot();
		}
		bool isFullMatch = (name.IndexOf("/")>=0);
		return FindChild(gmobj,name,path,isFullMatch);
	}
	/// <summary>
	/// Depth-first search in child order, so a hit in an earlier sibling's subtree wins. path
	/// carries the slash-joined names from the starting object down to gmobj.
	/// </summary>
	private static GameObject FindChild(GameObject gmobj,string name,string path,bool isFullMatch)
	{
		for(int i=0;i<gmobj.transform.GetChildCount();i++)
		{
			Transform tr = gmobj.transform.GetChild(i);
			string myName;
			if(path.Length==0)
			{
				myName = tr.gameObject.name;
			}
			else
			{
				myName = path + "/" + tr.gameObject.name;
			}
			if(isFullMatch)
			{
				if(myName.Equals(name))
				{
					return tr.gameObject;
				}
			}
			else
			{
				if(tr.gameObject.name.Equals(name))
				{
					return tr.gameObject;
				}
			}
			GameObject ret = FindChild(tr.gameObject,name,myName,isFullMatch);
			if(ret!=null)
			{
				return ret;
			}
		}
		return null;
	}
	/// <summary>
	/// Unity appends "(Clone)" to instantiated copies, so this finds the first copy under parent,
	/// or under the UI root when parent is null.
	/// </summary>
	public static GameObject GetOpenedPrefab(GameObject parent,GameObject prefab)
	{
		GameObject newobj = FindChild(parent,prefab.name + "(Clone)");
		return newobj;
	}
	public static bool IsOpenedPrefab(GameObject parent,GameObject prefab)
	{
		return GetOpenedPrefab(parent,prefab)!=null;
	}
	/// <summary>
	/// With once set, an existing clone is returned. Local transform values are copied because
	/// assigning a parent keeps world position. Only the new root's depth changes: with relayDepth,
	/// a parent depth of 10 and an addDepth of 5 give 15; otherwise addDepth is added to its own
	/// depth.
	/// </summary>
	public static GameObject OpenPrefab(GameObject parent,GameObject prefab,bool once,bool relayDepth,int addDepth)
	{
		GameObject newobj = GetOpenedPrefab(parent,prefab);
		if(once && newobj!=null)
		{
			return newobj;
		}
		newobj = (GameObject)Object.Instantiate(prefab);
		if(parent==null)
		{
			parent = FindUIRoot();
		}
		newobj.transform.parent = parent.transform;
		newobj.transform.localPosition = prefab.transform.localPosition;
		newobj.transform.localRotation = prefab.transform.localRotation;
		newobj.transform.localScale = prefab.transform.localScale;
		if(relayDepth)
		{
			int parentDepth = GetDepth(parent);
			SetDepth(newobj,parentDepth + addDepth);
		}
		else
		{
			int childDepth = GetDepth(newobj);
			SetDepth(newobj,childDepth + addDepth);
		}
		return newobj;
	}
	/// <summary>
	/// The method needs at least one parameter, which receives the dialog object, and the prefab
	/// needs a WLDialogResult.
	/// </summary>
	public static GameObject OpenDialog(GameObject parent,GameObject prefab,int addDepth,MonoBehaviour script,string methodName)
	{
		GameObject obj = OpenPrefab(parent,prefab,true,true,addDepth);
		EventDelegate ed = new EventDelegate(script,methodName);
		EventDelegate.Parameter param = ed.parameters[0];
		param.obj = obj;
		WLDialogResult result = obj.GetComponent<WLDialogResult>();
		result.onFinished.Add(ed);
		return obj;
	}
	/// <summary>
	/// Reads the depth from UIPanel, then UIWidget, then WLUIDepth, and returns 0 when none of them
	/// is present.
	/// </summary>
	public static int GetDepth(GameObject obj)
	{
		UIPanel pan = obj.GetComponent<UIPanel>();
		if(pan!=null)
		{
			return pan.depth;
		}
		UIWidget wgt = obj.GetComponent<UIWidget>();
		if(wgt!=null)
		{
			return wgt.depth;
		}
		WLUIDepth wdp = obj.GetComponent<WLUIDepth>();
		if(wdp!=null)
		{
			return wdp.depth;
		}
		return 0;
	}
	public static void SetDepth(GameObject obj,int depth)
	{
		UIPanel pan = obj.GetComponent<UIPanel>();
		if(pan!=null)
		{
			pan.depth = depth;
			return;
		}
		UIWidget wgt = obj.GetComponent<UIWidget>();
		if(wgt!=null)
		{
			wgt.depth = depth;
			return;
		}
		WLUIDepth wdp = obj.GetComponent<WLUIDepth>();
		if(wdp!=null)
		{
			wdp.depth = depth;
			return;
		}
	}
	/// <summary>
	/// Objects without a depth component count as 0, so depths of -3 and -1 plus one plain child
	/// give 0.
	/// </summary>
	public static int GetMaxDepth(GameObject obj)
	{
		int maxdepth = GetDepth(obj);
		for(int i=0;i<obj.transform.GetChildCount();i++)
		{
			Transform child = obj.transform.GetChild(i);
			int tempDepth = GetMaxDepth(child.gameObject);
			if(tempDepth>maxdepth)
			{
				maxdepth = tempDepth;
			}
		}
		return maxdepth;
	}
	/// <summary>
	/// Checks UIWidget before UIPanel, the reverse of GetDepth, and shifts only the first component
	/// it finds.
	/// </summary>
	public static void AddDepth(GameObject obj,int depth)
	{
		if(!obj)
		{
			return;
		}
		UIWidget wgt = obj.GetComponent<UIWidget>();
		if(wgt!=null)
		{
			wgt.depth += depth;
			return;
		}
		UIPanel pan = obj.GetComponent<UIPanel>();
		if(pan!=null)
		{
			pan.depth += depth;
			return;
		}
		WLUIDepth wdp = obj.GetComponent<WLUIDepth>();
		if(wdp!=null)
		{
			wdp.depth += depth;
			return;
		}
	}
	/// <summary>
	/// Shifts the descendants but not obj itself. An exception is logged and swallowed, so children
	/// shifted before it stay shifted.
	/// </summary>
	public static void AddDepthChild(GameObject obj,int depth)
	{
		try
		{
			if(!obj)
			{
				return;
			}
			for(int i=0;i<obj.transform.GetChildCount();i++)
			{
				Transform child = obj.transform.GetChild(i);
				AddDepth(child.gameObject,depth);
				AddDepthChild(child.gameObject,depth);
			}
		}
		catch(System.Exception ex)
		{
			Debug.LogError("AddDepthChild: " + ex.ToString());
		}
	}
	public static void SetLabel(GameObject obj,string text)
	{
		if(obj==null)
		{
			return;
		}
		UILabel label = obj.GetComponent<UILabel>();
		if(label!=null)
		{
			label.text = text;
		}
	}
	public static void SetSpriteName(GameObject obj,string spriteName)
	{
		if(obj==null)
		{
			return;
		}
		UISprite sprite = obj.GetComponent<UISprite>();
		if (sprite != null) 
		{
			sprite.spriteName = spriteName;
		}
	}
	/// <summary>
	/// Does no lookup: returns defMessage if given, else labelName, and always returns an empty
	/// string when labelName is null.
	/// </summary>
	public static string GetLocaleMessage(string labelName,string defMessage)
	{
		if(labelName==null)
		{
			return string.Empty;
		}
		string locale = string.Empty;
		if (defMessage != null) 
		{
			locale = defMessage;
		} else {
			locale = labelName;
		}
		return locale;
	}
	public static bool IsExclusiveLayer(GameObject obj)
	{
		if(obj==null)
		{
			return false;
		}
		WLUIExclusiveLayer exclusive = obj.GetComponent<WLUIExclusiveLayer>();
		if(exclusive==null)
		{
			return false;
		}
		return true;
	}
	public static int GetExclusiveLayerId(GameObject obj)
	{
		if(obj==null)
		{
			return 0;
		}
		WLUIExclusiveLayer exclusive = obj.GetComponent<WLUIExclusiveLayer>();
		if(exclusive==null)
		{
			return 0;
		}
		return exclusive.ExclusiveLayerId;
	}
	public static bool IsOpenedExclusiveLayer()
	{
		GameObject uiRoot = FindUIRoot();
		if(uiRoot==null)
		{
			return false;
		}
		// GetComponentsInChildren includes the root's own Transform, hence the skip, and by
		// default leaves out inactive objects.
		foreach(Transform transform in uiRoot.transform.GetComponentsInChildren<Transform>())
		{
			if(transform.gameObject==uiRoot)
			{
				continue;
			}
			if(IsExclusiveLayer(transform.gameObject)==true)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Layers whose id is 0 or less are passed over here, although IsOpenedExclusiveLayer counts
	/// them.
	/// </summary>
	public static int GetOpenedExclusiveLayerId()
	{
		GameObject uiRoot = FindUIRoot();
		if(uiRoot==null)
		{
			return 0;
		}
		foreach(Transform transform in uiRoot.transform.GetComponentsInChildren<Transform>())
		{
			if(transform.gameObject==uiRoot)
			{
				continue;
			}
			int id = GetExclusiveLayerId(transform.gameObject);
			if(id>0)
			{
				return id;
			}
		}
		return 0;
	}
	/// <summary>
	/// Find checks direct children or a slash path. It returns true once destruction is requested,
	/// and Unity destroys the object at the end of the frame.
	/// </summary>
	public static bool DestroyUI(string name)
	{
		GameObject uiRoot = FindUIRoot();
		if(!uiRoot)
		{
			return false;
		}
		Transform t = uiRoot.transform.Find(name);
		if(t==null)
		{
			return false;
		}
		if(!t.gameObject)
		{
			return false;
		}
		GameObject obj = t.gameObject;
		t = null;
		Object.DestroyObject(obj);
		return true;
	}
	/// <summary>
	/// Destroyed children remain until the end of the frame, so the count taken first stays valid.
	/// </summary>
	public static void DestroyAllChild(GameObject gmobj)
	{
		if(!gmobj)
		{
			return;
		}
		Transform t = gmobj.transform;
		int childCount = t.GetChildCount();
		for(int i=childCount-1;i>=0;i--)
		{
			Transform child = t.GetChild(i);
			Object.DestroyObject(child.gameObject);
		}
	}
}
