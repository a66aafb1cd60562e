/*
 * Calls lobby rule code directly, without a scene: USER.UserLevel tiers, LevelInfo locks under
 * USER.RoomInfo, RoomChannelInfo's channel pick and the UTIL formats. Tests that change static
 * tables put them back in finally, so later tests see the usual values.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the lobby jobs rest on: rank tiers, level locks, the channel choice and number formats.
public class LobbyRulesTests
{
	[Fact]
	public void UserLevelTiersGiveRankAndBarBounds()
	{
		try
		{
			// With tiers 1000/100000/2000000, 500 and 50000 give rank 0, 150000 gives 1 and
			// 3000000 gives 2; the minimum for rank 5 is the same 100000 as for rank 1.
			USER.UserLevel.setLevels(new long[] { 1000, 100000, 2000000 });
			Assert.Equal(new[] { 0, 0, 1, 2 }, new[] { 500L, 50000, 150000, 3000000 }.Select(USER.UserLevel.getLevel));
			Assert.Equal(new long[] { 0, 100000, 100000 }, new[] { 0, 1, 5 }.Select(USER.UserLevel.getLevelMoneyMin));
			Assert.Equal(new long[] { 100000, 2000000 }, new[] { 0, 2 }.Select(USER.UserLevel.getLevelMoneyMax));
			Assert.Equal(1000, USER.UserLevel.getLevelBet(7));
		}
		finally
		{
			// The restored tiers give 30000 coins the 20,000 to 100,000 bar that the lobby's user
			// info test expects.
			USER.UserLevel.setLevels(new long[] { 5000, 20000, 100000, 500000 });
		}
	}

	[Fact]
	public void LevelLockHasNoUpperLimitFromTheLastLevelsOn()
	{
		LevelInfo[] before = USER.RoomInfo.List();
		long money = USER.MyInfo.money;
		try
		{
			LevelInfo low = new LevelInfo { level = 1, limitMin = 1000, limitMax = 10000 };
			LevelInfo top = new LevelInfo { level = 2, limitMin = 1000, limitMax = 10000 };
			// Level 99 does not count as the last level, so level 2 is. At 12000 coins, level 1
			// locks above its 10000 top while level 2 stays open; at 999 coins, level 2 locks
			// below its bottom.
			USER.RoomInfo.Init(new[] { low, top, new LevelInfo { level = 99 } });
			USER.MyInfo.money = 12000;
			low.refreshLock();
			top.refreshLock();
			Assert.False(low.isOpen);
			Assert.True(top.isOpen);
			USER.MyInfo.money = 999;
			top.refreshLock();
			Assert.False(top.isOpen);
		}
		finally
		{
			USER.RoomInfo.Init(before);
			USER.MyInfo.money = money;
		}
	}

	static int Pick(string counts)
	{
		RoomChannelInfo info = new GameObject("Channels").AddComponent<RoomChannelInfo>();
		string json = "[";
		string[] c = counts.Split(',');
		// Channel i gets port 9000 + i and the given user count; only channel 0 has a 777 table
		// bet, so it never matches a bet of 5000.
		for (int i = 0; i < c.Length; i++)
			json += (i > 0 ? "," : "") + "{\"idx\":" + i + ",\"ip\":\"10.0.0." + i + "\",\"port\":" + (9000 + i) + ",\"user_num\":" + c[i] + ",\"table_batt\":" + (i == 0 ? 777 : 5000) + ",\"level\":1,\"status\":1}";
		info.setList(SimpleJSON.JSON.Parse(json + "]").AsArray);
		info.setConnectionInfoAuto(1, 5000);
		// The chosen port minus 9000 gives back the channel index.
		return CommOptions.ServerDefine.Port - 9000;
	}

	[Fact]
	public void ChannelChoiceFillsTheFewestFirstThenTheFullestUnderEachLimit()
	{
		Assert.Equal(3, Pick("1,0,5,2"));      // a channel with 1-3 users; the other table bet is skipped
		Assert.Equal(2, Pick("1,12,7,5"));     // under 8 users: the fullest
		Assert.Equal(3, Pick("1,13,9,15"));    // none with 16 or more: the fullest under 16
		Assert.Equal(3, Pick("1,40,33,20"));   // under 24: the fullest
		Assert.Equal(1, Pick("3,0,0"));        // only empty ones: equal, so the first stays first
		// With the only channel skipped, the port becomes PortBase + 10.
		Assert.Equal(CommOptions.ServerDefine.PortBase + 10, Pick("3") + 9000);
	}

	[Fact]
	public void NumberAndTimeFormats()
	{
		// 1,234,567 over 100,000 is 12.3, shown with L; 99,999 stays whole with separators. Zero
		// padding widens but never cuts, so 1234 keeps four digits.
		Assert.Equal("12.3L", UTIL.GetNumberUnit(1234567));
		Assert.Equal("99,999", UTIL.GetNumberUnit(99999));
		Assert.Equal("1,234,567", UTIL.GetNumberString(1234567));
		Assert.Equal("007", UTIL.GetNumberStringZero(7, 3));
		Assert.Equal("1234", UTIL.GetNumberStringZero(1234, 3));
		string f = "yyyy-MM-dd HH:mm:ss.f";
		// Under 24 hours reads "today"; 30 hours reads "1 day ago".
		Assert.Equal("today", UTIL.GetPassTime(DateTime.Now.AddHours(-23).ToString(f)));
		Assert.Equal("1 day ago", UTIL.GetPassTime(DateTime.Now.AddHours(-30).ToString(f)));
		Assert.Equal("3 days ago", UTIL.GetPassTime(DateTime.Now.AddDays(-3).ToString(f)));
	}
}
