/*
 * Keeps the localized gameplay hint table. SET_LOCALIZATION points mGamePlayHints at the array for
 * STGS.language, and any code other than zz falls back to English.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LZN {

	
	/// <summary>
	/// Null until SET_LOCALIZATION runs. The zz array has three entries against nine in English, so
	/// an index valid in one need not be valid in the other.
	/// </summary>
	public static string[] mGamePlayHints;//	set from appropriate array of language strings
	static Dictionary<string, int> mAutoReference;
	
	public static string[] mGamePlayHints_en = new string[] {
		"",
		"Jump and Hold [EEEEEE]Space[-] to 'Glide'",
		"Jump and Hold [EEEEEE]Space[-] for easier 'Wall Jumping'",
		"Hold [EEEEEE]Space[-] to 'Air-Brake'",
		"Hold [EEEEEE]TAB[-] to Respawn at Current Waypoint",
		"Press [EEEEEE]Jump[-] twice to 'Double Jump'",
		"[EEEEEE]Right Click[-] to 'Dash'",
		"Hold [EEEEEE]Left Alt[-] for 'Aimed Fall'",
		"Adjust view distance with [EEEEEE]Scroll wheel[-]"
	};

	public static string[] mGamePlayHints_zz = new string[] {
		"",
		"fdfasdfa sdfd adfsdf [EEEEEE]Space[-] adfadsf 'dfasdfd'",
		"asdfdsa fdfd adfadsf [EEEEEE]Space[-] asdfdsf adsfadf 'asdfdsf adfdf'"
	};
	
	public static void SET_LOCALIZATION () {
		switch (STGS.language) {
		case "zz":
			mGamePlayHints = mGamePlayHints_zz;
			break;
		default:
			mGamePlayHints = mGamePlayHints_en;
			break;
		}
	}
	
}
