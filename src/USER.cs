/*
 * Holds the signed-in user's state as static singletons: a room level table, a notice list and a
 * UserInfo profile, each reached through a read-only property. UserLevel maps an amount of money
 * to a tier through an ascending array of thresholds, and setLevels can replace that array.
 * UserInfo.Deserealize fills the profile fields from JSON after it turns bare nulls into empty
 * strings.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using DigitalRuby.Tween;
using SimpleJSON;

public static class USER
{
	public enum CurrencyType { coin, star, ticket };

	public class UserLevel
	{
		public UserLevel()
		{
		}
		
		public static int levelSize = 3;
		/// <summary>
		/// The thresholds must be ascending. levelSize must equal the array length, and setLevels
		/// keeps the two in step.
		/// </summary>
		private static long[] levels = new long[]{ 1000, 100000,2000000 };
		
		/// <summary>
		/// Returns the index of the highest threshold at or below haveMoney, and also 0 for amounts
		/// below the first threshold. For example, 150000 first falls below levels[2]=2000000 when
		/// i=2, so it returns 1. 5000000 passes every threshold and returns levelSize-1 = 2.
		/// </summary>
		public static int getLevel( long haveMoney)
		{
			if ( haveMoney < levels[0])
			{
				return 0;
			}
			
			for ( int i = 1; i < levels.Length; ++i )
			{
				if ( haveMoney < levels[i])
				{
					return i - 1;
				}
			}
			
			return levelSize - 1;
		}
		
		public static long getLevelBet(int level)
		{
			// A level outside the range falls back to the lowest threshold instead of throwing.
			if(level < 0 || level >= levelSize)
			{
				return levels[0];
			}
			
			return levels[level];
		}


		public static long getLevelMoneyMin(int level)
		{
			// Levels below 1 have a floor of 0, and a valid level returns its own threshold.
			if(level < 1)
			{
				return 0;
			}

			if(level < levelSize)
			{
				return levels[level];
			}

			return levels[1];
		}

		
		public static long getLevelMoneyMax(int level)
		{
			// The next tier's threshold is the ceiling. The top tier uses the last threshold, so
			// its min and max can match.
			if(level < levelSize-1)
			{
				return levels [level + 1];
			}
			
			return levels[levelSize-1];
		}

		/// <summary>
		/// Stores the caller's array by reference, so later changes to that array show up here.
		/// </summary>
		public static void setLevels(long[] values)
		{
			levelSize = values.Length;
			levels = values;
		}
	}

	public class RoomLevel
	{
		/// <summary>
		/// levels stays null until Init runs, so the lookups and GetRoomCount need Init first.
		/// </summary>
		private LevelInfo[] levels = null;
		private int enterLevel = -1;

		public RoomLevel(){}
		public void Init( LevelInfo[] info)
		{
			levels = info;
		}

		public void Enter( int level)
		{
			enterLevel = level;
		}
		public LevelInfo GetLevelInfoByLevel( int level)
		{
			foreach(LevelInfo info in levels )
			{
				if( info.level == level )
				{
					return info;
				}
			}
			return null;
		}
		/// <summary>
		/// Finds the entry whose level equals the value last passed to Enter, or returns null if
		/// there is none.
		/// </summary>
		public LevelInfo GetLevelInfoByEnter()
		{
			foreach(LevelInfo info in levels )
			{
				Debug.Log ("!!!!!!           지수야... 레벨인포값이... "+ info.level );
				Debug.Log ("~~~~~~~~~~       근데 이값이 맞니???   이거 => "+ enterLevel );
				if( info.level == enterLevel )
				{
					return info;
				}
			}
			return null;
		}
		public LevelInfo[] List()
		{
			return levels;
		}
		public void SetPrivate()
		{
			// After this call, GetLevelInfoByEnter finds an entry only if the table contains level
			// 99.
			enterLevel = 99;
		}


		public int GetRoomCount()
		{
			// Counts one fewer than the number of entries, so a table of 4 gives 3.
			return levels.Length - 1;
		}
	}

	public class UNoticeInfo
	{
		public List<noticeInfo> list;
		public UNoticeInfo(){}

		public void Init(List<noticeInfo> nlist)
		{
			list = nlist;
		}
	}

	public class FriendInfo
	{
		public string account_id;
		public string name;
		public string profile_url;
		public int status;
		public FriendInfo(){}
	}

	public class UserInfo
	{
		public long money = 0;
		public string portraitURL = string.Empty;
		public string phone = string.Empty;
		public string name = string.Empty;
		public string loginId = string.Empty;
		public string loginPw = string.Empty;
		public string manager_code = string.Empty;
		public string b_info = string.Empty;
		/// <summary>
		/// The list is private, so AddFriend, ClearFriendList and GetFriendWithloginId are the only
		/// way to reach it.
		/// </summary>
		private List<FriendInfo> friendsList = new List<FriendInfo>();
		public DateTime lastLoginTime;
		public float lastGetTime;

		public UserInfo(){}
		
		public void Init()
		{
			portraitURL = string.Empty;
			phone = string.Empty;
			name = string.Empty;
			loginId = string.Empty;
			loginPw = string.Empty;
			// Resets the credentials and profile text and starts money at 10000. manager_code,
			// b_info and the friends list keep their values.
			money = 10000;
		}
		
		public bool Deserealize(string text)
		{
			try 
			{
				// The regex matches either a whole quoted string, including escapes, or a bare
				// null. Quoted strings pass through unchanged, so a "null" inside text stays as it
				// is, and each bare null becomes "" before parsing.
				String aJson = System.Text.RegularExpressions.Regex.Replace(text, "\"(?:[^\"\\\\]|\\\\.)*\"|null", m => m.Value == "null" ? "\"\"" : m.Value);

				JSONNode root = JSON.Parse(aJson);

				loginId = (string)root["user_id"];
				manager_code = (string)root["manager_code"];
				b_info = (string)root["b_info"];
				money =  root["money"].AsLong;
				phone = (string)root["phone_nm"];
				name = (string)root["nick_name"];
			} 
			catch (Exception e) {
				// Any parse or cast error is logged and reported as false. Fields assigned before
				// the failure keep their new values.
				Debug.Log (e.ToString());
				return false;
			}
			return true;
		}
		public void AddFriend(FriendInfo info)
		{
			friendsList.Add (info);
		}
		public void ClearFriendList()
		{
			friendsList.Clear ();
		}
		public FriendInfo GetFriendWithloginId(string loginId)
		{
			// A linear search with ordinal Equals on account_id. The first match wins, and null
			// means no friend has that id.
			for (int i = 0; i < friendsList.Count; i++) 
			{
				if(friendsList[i].account_id.Equals(loginId))
				{
					return friendsList[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// The three singletons are created once with the type and never replaced. The properties only
	/// expose them.
	/// </summary>
	private static RoomLevel _RoomInfo = new RoomLevel();
	private static UNoticeInfo _Notice = new UNoticeInfo();
	public static RoomLevel RoomInfo { 
		get { return _RoomInfo; }
	}
	public static UNoticeInfo Notice
	{
		get { return _Notice;}
	}
	private static UserInfo _MyInfo = new UserInfo ();
	public static UserInfo MyInfo
	{
		get { return _MyInfo; }
	}
}
