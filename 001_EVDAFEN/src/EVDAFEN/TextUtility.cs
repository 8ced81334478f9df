/*
 * Formats integers for text display by passing the value unchanged to StringUtility and returning
 * its result.
 */
using UnityEngine;

namespace EVDAFEN
{
	//	=========================================================================================================================
	/// <summary>
	/// テキスト関連ユーティリティ
	/// </summary>
	public static class TextUtility
	{
		/// <summary>
		/// 数値の桁端数を整数型で出力
		/// </summary>
		public static string FormatInteger(int pValue)
		{
			// Nothing is checked or altered here before the call.
			return StringUtility.FormatInteger(pValue);
		}
	}
}
