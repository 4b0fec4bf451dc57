/*
 * Converts character widths, extracts bracket contents and formats times for display. Kana
 * conversion maps by matching string positions, while ASCII conversion shifts code points.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class MyText : MonoBehaviour {


	//----------------
	//
	//		半角カタカナ→全角カタカナ変換
	//
	//----------------

	public static string ConvertToZenkakuKana(string txt){
		//変換対象の文字
		string before = "ｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜｦﾝｧｨｩｪｫｯｬｭｮﾞﾟｰ";
		//変換された文字
		string after = "アイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヲンァィゥェォッャュョ゛゜ー";
		
		string beforeD = "ｳﾞｶﾞｷﾞｸﾞｹﾞｺﾞｻﾞｼﾞｽﾞｾﾞｿﾞﾀﾞﾁﾞﾂﾞﾃﾞﾄﾞﾊﾞﾋﾞﾌﾞﾍﾞﾎﾞﾊﾟﾋﾟﾌﾟﾍﾟﾎﾟ";
		string afterD = "ヴガギグゲゴザジズゼゾダヂヅデドバビブベボパピプペポ";
		
		// Voiced pairs go first because each is a half-width base kana plus a separate mark; the
		// single-character pass would otherwise split them into two full-width characters. beforeD
		// holds two characters per afterD entry, hence i*2.
		string tmp = txt;
		
		//濁音, 半濁音は全角2文字分
		for (int i = 0; i < afterD.Length; i++){
			tmp = tmp.Replace(beforeD.Substring(i*2, 2), afterD.Substring(i, 1));
		}
		
		for (int i = 0; i < before.Length; i++){
			tmp = tmp.Replace(before[i], after[i]);
		}
		
		return tmp;
	}


	//----------------
	//
	//		全角→半角に変換
	//
	//----------------

	//全角英数字と一部記号を半角に変換
	public static string ConvertToHankaku(string txt){
		// Each run of full-width digits, letters, colon, hyphen or ideographic space is handed to
		// ToHankaku.
		Regex regex = new Regex(@"[０-９Ａ-Ｚａ-ｚ：－　]+");
		txt = regex.Replace(txt, myReplacer);
		return txt;
	}

	private static string myReplacer(Match m)
	{
		return ToHankaku(m.Value);
	}

	//半角を全角に変換
	private static string ToZenkaku(string txt)
	{
		string tmpStr = null;
		for (int i = 0; i < txt.Length; i++)
			tmpStr += (char)(txt[i] + 0xFEE0);
		
		return tmpStr;
	}
	//全角を半角に変換
	private static string ToHankaku(string txt)
	{
		string tmpStr = null;
		// Full-width forms sit 0xFEE0 above ASCII. The ideographic space lies outside that block,
		// so it maps to ' ' directly.
		for (int i = 0; i < txt.Length; i++)
			tmpStr += txt[i]=='\u3000' ? ' ' : (char)(txt[i] - 0xFEE0);
		
		return tmpStr;
	}

	// 括弧内（最後に見つかったもの）のみ抽出
	public static string GetInParenthesis(string txt) {
		int last = txt.LastIndexOf(')');
		// If there is no ')' or it sits at index 0, there is no room for '('. E.g. "a(b)c(d)"
		// gives "d".
		if( last<=0 ) return string.Empty; // 括弧



		int first = txt.LastIndexOf('(', last-1);
		if( first==-1 ) return string.Empty; // 括弧

		return txt.Substring(first+1, last-first-1);
	}



	//----------------
	//
	//		時間の表示
	//
	//----------------
	public static string GetTimeString(float tim) {
		// Rounded to tenths first, so 59.96 carries into the minutes instead of showing 60.0.
		tim = Mathf.Floor(tim*10+0.5f)/10;
		float sec = tim%60;
		// E.g. 3725.04 rounds to 3725.0: sec 5.0, min 62%60=2, hour 1, giving "01:02:05.0". Hours
		// are not wrapped.
		int min = (int)(tim/60)%60;
		int hour = (int)(tim/3600);
		return
			hour.ToString("00")+":"+
			min.ToString("00")+":"+
			sec.ToString("00.0");
	}
	public static string GetDateString(float tim) {
		tim = Mathf.Floor(tim*10+0.5f)/10;
		float sec = tim%60;
		int min = (int)(tim/60)%60;
		// Hours wrap at 24 and whole days lead. E.g. 90061 gives "01 01:01:01.0".
		int hour = (int)(tim/3600)%24;
		int day = (int)(tim/86400);
		return
			day.ToString("00")+" "+
			hour.ToString("00")+":"+
			min.ToString("00")+":"+
			sec.ToString("00.0");
	}
}
