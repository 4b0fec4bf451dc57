/*
 * Searches a GameObject's descendants by name and selects a toggle. Searches walk the transform
 * tree depth-first, testing a child before its own children and siblings in order. The starting
 * object itself is never tested.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// オブジェクト操作
/// </summary>
public class MyObject : MonoBehaviour {

	// 指定した名前の子供を見つける
	public static GameObject GetChildFromAll(GameObject obj, string nam) {
		// Returns the first match in that order, or null when none is found.
		foreach(Transform tr in obj.transform) {
			if( tr.gameObject.name==nam ) {
				return tr.gameObject;
			}
			if( tr.childCount>0 ) {
				GameObject c = GetChildFromAll( tr.gameObject, nam );
				if( c!=null ) return c;
			}
		}
		return null; // なし
	}
	public static GameObject GetChildFromAll(MyCanvas cmp, string nam) {
		return GetChildFromAll( cmp.gameObject, nam );
	}
	// 指定した名前を含む子供を見つける
	public static GameObject GetChildFromAllContain(GameObject obj, string nam) {
		// Matches substrings via Contains and logs "Match" on a hit.
		foreach(Transform tr in obj.transform) {
			if( tr.gameObject.name.Contains(nam) ) {
				print("Match");
				return tr.gameObject;
			}
			if( tr.childCount>0 ) {
				GameObject c = GetChildFromAllContain( tr.gameObject, nam );
				if( c!=null ) return c;
			}
		}
		return null; // なし
	}
	
	// 指定した名前の対象を全て見つける
	public static GameObject[] GetChildsFromAll(GameObject obj, string nam) {
		// Each subtree's matches are appended right after their child, so the array keeps the
		// depth-first order. When nothing matches, an empty array comes back, not null.
		System.Collections.ArrayList stack = new System.Collections.ArrayList();
		foreach(Transform tr in obj.transform) {
			if( tr.gameObject.name==nam ) {
				stack.Add( tr.gameObject );
			}
			if( tr.childCount>0 ) {
				GameObject[] ary = GetChildsFromAll( tr.gameObject, nam );
				for(int i=0; i<ary.Length; i++) {
					stack.Add( ary[i] );
				}
			}
		}
		GameObject[] list = (GameObject[])stack.ToArray( typeof(GameObject) );
		return list;
	}
	// 指定した名前を含む対象を全て見つける
	public static GameObject[] GetChildsFromAllContain(GameObject obj, string nam) {
		System.Collections.ArrayList stack = new System.Collections.ArrayList();
		foreach(Transform tr in obj.transform) {
			if( tr.gameObject.name.Contains(nam) ) {
				stack.Add( tr.gameObject );
			}
			if( tr.childCount>0 ) {
				GameObject[] ary = GetChildsFromAllContain( tr.gameObject, nam );
				for(int i=0; i<ary.Length; i++) {
					stack.Add( ary[i] );
				}
			}
		}
		GameObject[] list = (GameObject[])stack.ToArray( typeof(GameObject) );
		return list;
	}
	


	// ラジオボタンをオンにする
	public static void ToggleSet(GameObject obj, int index) {
		// Only sets the chosen child's Toggle on. index is a child position under obj, and that
		// child must carry a Toggle.
		obj.transform.GetChild(index).GetComponent<Toggle>().isOn = true;
	}
	public static void ToggleSet(GameObject obj, bool flag) {
		// false picks child 0 and true picks child 1.
		obj.transform.GetChild(flag?1:0).GetComponent<Toggle>().isOn = true;
	}
}
