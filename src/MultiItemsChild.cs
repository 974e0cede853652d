/*
 * Base for items that MultiItems generates: it holds an index, toggles a separate parent object
 * for visibility, and offers empty virtual hooks for setup and selection.
 */
using UnityEngine;

public class MultiItemsChild : MonoBehaviour
{
	[SerializeField]
	[DisplayWithoutEdit]
	int _index;

	public GameObject parent;

	public int Index{get{ return _index; } }

	public void SetIndex(int i)
	{
		_index = i;
	}

	public virtual void SetActive(bool state)
	{
		parent.SetActive (state);
	}

	public virtual void Setup(object parametter)
	{
	}

	public virtual void OnSelected ()
	{
	}

	public virtual void OnUnSelected ()
	{
	}
		
}
