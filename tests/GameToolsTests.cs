using System;
using Xunit;

public class GameToolsTests
{
	[Fact]
	public void UrlEncodeAndTimeTextKeepEveryDigit()
	{
		Assert.Equal("%0a%09%e4%bd%a0", GameTools.UrlEncode("\n\t你"));
		Assert.Equal("25:01:01", GameTools.Format2TimeStr(TimeSpan.FromSeconds(25 * 3600 + 61)));
	}
}
