/*
 * Grow-by-one helpers for string, int and bool arrays. Each returns a new array one element longer
 * and leaves the input untouched, so callers must keep the returned reference. Add treats a null
 * list as empty; Ins reads list.Length and needs a non-null list.
 */
using UnityEngine;

public class MyArray : MonoBehaviour {

	//----------------
	//
	//		文字列 配列操作
	//
	//----------------
	
	// 配列の最後に追加
	public static string[] StrAdd(string[] list, string st) {
		string[] n;
		if( list==null ) {
			n = new string[1];
		} else {
			n = new string[list.Length+1];
			System.Array.Copy(list, n, list.Length);
		}
		n[n.Length-1] = st;
		return n;
	}
	// 配列の最後に追加　ユニークならば
	public static string[] StrAddUnique(string[] list, string st) {
		// The duplicate test uses Array.IndexOf equality. On a hit the same array instance is
		// returned, not a copy.
		if( list!=null && System.Array.IndexOf(list, st)>=0 ) {
			return list;
		}
		return StrAdd(list, st);
	}
	// 配列のオフセット位置に挿入
	public static string[] StrIns(string[] list, string st, int ofs) {
		// An offset at or past the end appends; ofs must not be negative.
		if( list.Length<=ofs ) {
			return StrAdd( list, st );
		}
		string[] n = new string[list.Length+1];
		System.Array.Copy(list, n, list.Length);
		// Shifts from the end down to ofs+1. E.g. {a,b,c} with x at ofs 1: a,b,c,_ → a,b,b,c →
		// a,x,b,c.
		for(int i=n.Length-1; ofs<i; i--) n[i] = n[i-1];
		n[ofs] = st;
		return n;
	}
	


	//----------------
	//
	//		整数 配列操作
	//
	//----------------
	
	// 配列の最後に追加
	public static int[] IntAdd(int[] list, int vl) {
		int[] n;
		if( list==null ) {
			n = new int[1];
		} else {
			n = new int[list.Length+1];
			System.Array.Copy(list, n, list.Length);
		}
		n[n.Length-1] = vl;
		return n;
	}
	// 配列のオフセット位置に挿入
	public static int[] IntIns(int[] list, int vl, int ofs) {
		if( list.Length<=ofs ) {
			return IntAdd( list, vl );
		}
		int[] n = new int[list.Length+1];
		System.Array.Copy(list, n, list.Length);
		for(int i=n.Length-1; ofs<i; i--) n[i] = n[i-1];
		n[ofs] = vl;
		return n;
	}




	//----------------
	//
	//		論理 配列操作
	//
	//----------------
	
	// 配列の最後に追加
	public static bool[] BoolAdd(bool[] list, bool flg) {
		bool[] n;
		if( list==null ) {
			n = new bool[1];
		} else {
			n = new bool[list.Length+1];
			System.Array.Copy(list, n, list.Length);
		}
		n[n.Length-1] = flg;
		return n;
	}
	// 配列のオフセット位置に挿入
	public static bool[] BoolIns(bool[] list, bool flg, int ofs) {
		if( list.Length<=ofs ) {
			return BoolAdd( list, flg );
		}
		bool[] n = new bool[list.Length+1];
		System.Array.Copy(list, n, list.Length);
		for(int i=n.Length-1; ofs<i; i--) n[i] = n[i-1];
		n[ofs] = flg;
		return n;
	}

}
