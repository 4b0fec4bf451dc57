/*
 * Static helpers for 2D geometry, random draws, index-returning sorts and stepped level tables; no
 * MonoBehaviour instance is used. The crossing test is built from the side test, and the
 * intersection point should only be taken after that test passes. The sorts return a permutation
 * of indices, so a caller reads list[result[k]] for the k-th item.
 */
using UnityEngine;

public class Mathm : MonoBehaviour {

	// 二点から方位角を求める
	public static float GetAngle(Vector2 p1, Vector2 p2) {
		// Atan2 gives -180..180 degrees counterclockwise from +x. Negating it and adding 270
		// measures clockwise from -y, with results in [90, 450). E.g. p2 right of p1 gives 270,
		// above gives 180, below gives 360, left gives 90.
		float dx = p2.x-p1.x;
		float dy = p2.y-p1.y;
		float th = Mathf.Atan2(dy,dx);
		return -th*Mathf.Rad2Deg+270;
	}

	// 二つの２次元線分が交差するか	p1-v1、p2-v2
	public static bool CheckCrossingOver(Vector2 p1, Vector2 v1, Vector2 p2, Vector2 v2) {
		// The segments cross when each one's endpoints fall on different sides of the other's
		// line. An endpoint exactly on the line gives 0, which differs from ±1, so touching
		// counts. Collinear segments give 0 on both sides and fail.
		if( CheckPointLine(p1, v1, p2) != CheckPointLine(p1, v1, v2)
		   && CheckPointLine(p2, v2, p1) != CheckPointLine(p2, v2, v1) ) {
			return true;
		} else {
			return false;
		}
	}
	// aを基準に p がbの左側にあるか右側にあるか並行か. (-1, 1, 0の値を返す)
	public static int CheckPointLine(Vector2 a, Vector2 b, Vector2 c) {
		Vector2 v = new Vector2( b.x-a.x, b.y-a.y );
		Vector2 w = new Vector2( c.x-a.x, c.y-a.y );
		// This is the z of the cross product (b-a)×(c-a). E.g. a=(0,0), b=(1,0), c=(0,1) gives 1,
		// counterclockwise of a→b.
		if( v.x * w.y - v.y * w.x > 0 ) {
			return 1;
		} else if( v.x * w.y - v.y * w.x < 0 ) {
			return -1;
		} else {
			return 0;
		}
	}

	// 互いに交差する２つの線分の交点を求める (a-b, c-d)
	public static Vector2 GetCrossPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 d) {
		// t is the fraction along a-b where the lines meet. The denominator is zero for parallel
		// segments. E.g. a=(0,0), b=(2,0), c=(1,-1), d=(1,1): t=2/4=0.5, which gives the point
		// (1,0).
		float t = ((d.y - c.y)*(c.x - a.x)-(d.x - c.x)*(c.y - a.y))/((b.x - a.x)*(d.y-c.y)-(b.y - a.y)*(d.x - c.x));
		return new Vector2(
			a.x + t * (b.x - a.x),
			a.y + t * (b.y - a.y)
		);
	}

	
	// min-maxのnumこの数値からランダムな整数を返す
	public static int[] GetRandomCard(int min, int max, int num) {
		// num must not exceed max-min+1, because the first num entries of the shuffled list are
		// copied; the values returned are distinct.
		int[] cardList = new int[max-min+1];
		int[] haveCard = new int[num];
		//カードリストの作成
		for(int i = 0; i < cardList.Length; i++) {
			cardList[i] = min + i;
		}
		
		//シャッフル
		for(int i = 0; i < cardList.Length; i++) {
			// Each place takes a random card from those not yet placed, so every order is as likely.
			int secondIndex = Random.Range(i, cardList.Length);
			int temp = cardList[i];
			cardList[i] = cardList[secondIndex];
			cardList[secondIndex] = temp;
		}
		
		for(int i = 0; i < num; i++) {
			haveCard[i] = cardList[i];
		}
		return haveCard;
	}

	//----------------
	//
	//		整列
	//
	//----------------

	// 昇順 要素番号とみなしてよい
	public static int[] SortAscending(int[] list) {
		// Selection sort by repeated full scans, O(n²): each pass takes the smallest unused entry
		// and marks it in flg. Strict < keeps the earlier index among equal values. min_i==-1 lets
		// the first unused entry seed a pass even when it equals int.MaxValue. E.g. {30,10,20}
		// gives {1,2,0}.
		int[] st = new int[list.Length];
		bool[] flg = new bool[list.Length];
		for(int i=0; i<list.Length; i++) {
			int min_i = -1;
			int min_v = int.MaxValue;
			for(int j=0; j<list.Length; j++) {
				if( (min_i==-1 || list[j]<min_v) && !flg[j] ) {
					min_v = list[j];
					min_i = j;
				}
			}
			st[i] = min_i;
			flg[min_i] = true;
		}
		
		return st;
	}
	// 降順 要素番号とみなしてよい
	public static int[] SortDecending(int[] list) {
		// Same scan using >, and ties still keep the earlier index. E.g. {30,10,20} gives {0,2,1}.
		int[] st = new int[list.Length];
		bool[] flg = new bool[list.Length];
		for(int i=0; i<list.Length; i++) {
			int min_i = -1;
			int min_v = int.MinValue;
			for(int j=0; j<list.Length; j++) {
				if( (min_i==-1 || min_v<list[j]) && !flg[j] ) {
					min_v = list[j];
					min_i = j;
				}
			}
			st[i] = min_i;
			flg[min_i] = true;
		}
		
		return st;
	}
	// 昇順
	public static int[] SortAscending(float[] list) {
		int[] st = new int[list.Length];
		bool[] flg = new bool[list.Length];
		for(int i=0; i<list.Length; i++) {
			int min_i = -1;
			float min_v = float.MaxValue;
			for(int j=0; j<list.Length; j++) {
				if( (min_i==-1 || list[j]<min_v) && !flg[j] ) {
					min_v = list[j];
					min_i = j;
				}
			}
			st[i] = min_i;
			flg[min_i] = true;
		}
		
		return st;
	}
	// 降順
	public static int[] SortDecending(float[] list) {
		int[] st = new int[list.Length];
		bool[] flg = new bool[list.Length];
		for(int i=0; i<list.Length; i++) {
			int min_i = -1;
			float min_v = float.MinValue;
			for(int j=0; j<list.Length; j++) {
				if( (min_i==-1 || min_v<list[j]) && !flg[j] ) {
					min_v = list[j];
					min_i = j;
				}
			}
			st[i] = min_i;
			flg[min_i] = true;
		}
		
		return st;
	}
	// 昇順
	public static int[] SortAscending(string[] list) {
		// Same selection using string.CompareTo, which compares under the current culture; a null
		// element throws.
		int[] st = new int[list.Length];
		bool[] flg = new bool[list.Length];
		for(int i=0; i<list.Length; i++) {
			int min_i = -1;
			string min_v = string.Empty;
			for(int j=0; j<list.Length; j++) {
				if( min_i==-1 || list[j].CompareTo(min_v)<0 ) {
					if( !flg[j] ) {
						min_v = list[j];
						min_i = j;
					}
				}
			}
			st[i] = min_i;
			flg[min_i] = true;
		}
		
		return st;
	}
	// 降順
	public static int[] SortDecending(string[] list) {
		int[] st = new int[list.Length];
		bool[] flg = new bool[list.Length];
		for(int i=0; i<list.Length; i++) {
			int min_i = -1;
			string min_v = string.Empty;
			for(int j=0; j<list.Length; j++) {
				if( min_v==string.Empty || 0<list[j].CompareTo(min_v) ) {
					if( !flg[j] ) {
						min_v = list[j];
						min_i = j;
					}
				}
			}
			st[i] = min_i;
			flg[min_i] = true;
		}
		
		return st;
	}



	//----------------
	//
	//		レベルテーブル
	//
	//----------------
	
	// trmStepごとにaddPtsを加算し、trmRestごとにrateRestを掛け、min-maxに収める（整数）
	public static int[] MakeLevelTable(int size, int min, int max, int addPts, int trmStep, int trmRest, float rateRest) {
		// pts starts at 1 within min-max and the floor is stored before updating. E.g. addPts 2,
		// trmStep 3, no rest change: 1,1,1,3,3,3,5...
		int[] list = new int[size];
		float pts = Mathf.Clamp(1.0f,min,max);
		for(int i=0; i<size; i++) {
			list[i] = (int)Mathf.Floor( pts );
			// trmStep and trmRest must be nonzero, because integer % by zero throws. When both
			// periods end on the same step, the addition happens before the multiplication.
			if( (i+1)%trmStep==0 ) pts+=addPts;
			if( (i+1)%trmRest==0 ) pts*=rateRest;
			pts=Mathf.Clamp(pts,min,max);
		}
		return list;
	}
	
	// trmStepごとにaddPtsを加算し、trmRestごとにrateRestを掛け、min-maxに収める（実数）
	public static float[] MakeLevelTable(int size, float min, float max, float addPts, int trmStep, int trmRest, float rateRest) {
		// Same schedule without flooring. E.g. size 4, min 0, max 10, addPts 0.5, trmStep 2,
		// trmRest 4, rateRest 2 gives 1, 1, 1.5, 1.5.
		float[] list = new float[size];
		float pts = Mathf.Clamp(1.0f,min,max);
		for(int i=0; i<size; i++) {
			list[i] = pts;
			if( (i+1)%trmStep==0 ) pts+=addPts;
			if( (i+1)%trmRest==0 ) pts*=rateRest;
			pts=Mathf.Clamp(pts,min,max);
		}
		return list;
	}
}
