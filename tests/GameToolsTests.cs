/*
 * Checks GameTools text helpers: lowercase percent encoding of each UTF-8 byte, hours past 24 kept
 * whole, and number shortening that keeps a dot under a culture whose decimal separator is a
 * comma.
 */
using System;
using System.Globalization;
using Xunit;

public class GameToolsTests
{
	[Fact]
	public void UrlEncodeAndTimeTextKeepEveryDigit()
	{
		Assert.Equal("%0a%09%e4%bd%a0", GameTools.UrlEncode("\n\t你"));
		Assert.Equal("25:01:01", GameTools.Format2TimeStr(TimeSpan.FromSeconds(25 * 3600 + 61)));
	}

	[Fact]
	public void FormattedNumberKeepsItsDigitsWhateverTheCulture()
	{
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo was = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = comma;
		try { Assert.Equal("1.23M", GameTools.FormatNum(1234567.0)); }
		finally { CultureInfo.CurrentCulture = was; }
	}
}
