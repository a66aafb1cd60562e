/*
 * Formats numbers and elapsed time for display, measures wrapped text height and wraps Unity's
 * random ranges. Every method is static and keeps no state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

public static class UTIL 
{
	public static string GetNumberUnit(long number)
	{
		// At 100000 and above, the last five digits are dropped, one of them is kept as a decimal,
		// and L is added. For example, 1234567 has 7 digits, so size is 2 and the result is
		// "12.3L".
		if(number >= 100000 )
		{
			string str = number.ToString();
			int size = str.Length - 5;

			return str.Substring(0, size) + "." + str.Substring(size, 1) + "L";

		}		
		
		// Smaller values, and all negative values, get group separators from the current culture.
		return string.Format("{0:N0}", number); 
	}

	/// <summary>
	/// Builds the digits from the lowest up and puts a comma before every third digit, so 1234567
	/// becomes "1,234,567" and 0 stays "0".
	/// </summary>
	public static string GetNumberString(long number)
	{

		string finalStr = number + "";

		int length = finalStr.Length;

		finalStr = "";

		for (int i = 0; i < length; i++) {
			long remainder = number % 10;
			number /= 10;
			if(i % 3 == 0 && i > 0)
			{
				finalStr = "," + finalStr;
			}
			finalStr  = remainder + finalStr;
		}

		return finalStr;
	}

	/// <summary>
	/// Left-pads with zeros to zeroCount characters, so (7, 3) gives "007". Numbers that are
	/// already long enough come back unchanged.
	/// </summary>
	public static string GetNumberStringZero(int number, int zeroCount)
	{
		string finalStr = number + "";
		int length = finalStr.Length;
		
		string str = "";
		
		if (length < zeroCount) {
			int leftZeroCount = zeroCount - length;
			for(int i = 0; i < leftZeroCount; i++)
			{
				str += "0";
			}
			str += finalStr;
		} else {
			str = finalStr;
		}

		return str;
	}
	
	//min <= 리턴값 <max
	public static int Random(int min, int max)
	{
		return UnityEngine.Random.Range(min, max);
	}

	//min <= 리턴값 <max
	public static float Random(float min, float max)
	{
		return UnityEngine.Random.Range(min, max);
	}


	public static string GetPassTime( string messageTime)
	{
		Debug.Log ("Message Time : " + messageTime);
		string format = "yyyy-MM-dd HH:mm:ss.f";

		DateTime parsedDate;
		// If the text does not match the format, parsedDate stays DateTime.MinValue, and the
		// difference becomes a very large number of days.
		DateTime.TryParseExact(messageTime, format, null, DateTimeStyles.None, out parsedDate);

		Debug.Log ("parsedDate : " + parsedDate);
		Debug.Log ("DateTime.Now : " + DateTime.Now);

		TimeSpan timeDiff = DateTime.Now - parsedDate;

		// Only whole elapsed days count: 23 hours ago reads "today", and 25 hours reads "1 day
		// ago".
		if( timeDiff.Days == 1 )
		{
			return timeDiff.Days + " day ago";
		}
		else if( timeDiff.Days > 0 )
		{
			return timeDiff.Days + " days ago";
		}
		else
		{
			return "today";
		}
	}

	public static float GetTextHeight(Text text)
	{
		// Copies the Text's font settings into an IMGUI style with word wrap, then measures the
		// wrapped height at the rect's current width.
		GUIStyle mStyle = new GUIStyle();
		mStyle.font = text.font;
		mStyle.fontStyle = text.fontStyle;
		mStyle.fontSize = text.fontSize;
		mStyle.alignment = text.alignment;
		mStyle.wordWrap = true;
		
		return mStyle.CalcHeight(new GUIContent(text.text), text.rectTransform.rect.width );
	}
}
