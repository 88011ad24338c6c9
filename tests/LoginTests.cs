/*
 * Runs the Welcome scene through GameRun to check login, a refused sign-up, the once-a-day notice,
 * a lost server and reloading after a change.
 */
using UnityEngine;
using Xunit;

public class LoginTests
{
	[Fact]
	public void KnownAccountLogsInAndEntersTheGame()
	{
		using (GameRun run = new GameRun())
		{
			Engine.Run(1);
			Assert.Equal("进入副本", GameRun.Text("m_LoginLabel"));
			Assert.Equal("Seeded Hero", PlayerData.Instance.m_PlayerName);
			run.Click("m_LoginButtonGO");
			Engine.Run(1);
			Assert.Equal("Game", Engine.loadedLevelName);
			Assert.NotNull(FightController.Instance.monster);
		}
	}

	[Fact]
	public void UnknownAccountSignUpIsRefusedWithTheMessage()
	{
		using (GameRun run = new GameRun("newcomer"))
		{
			Engine.Run(1);
			Assert.True(GameScenes.Find("m_SignButtonGO").activeSelf);
			Assert.False(string.IsNullOrEmpty(GameRun.Find<UIInput>("m_NameInput").value));
			// An activation key the server refuses leaves the player on Welcome and creates no
			// account.
			GameRun.Find<UIInput>("m_JHMInput").value = "FREE-KEY";
			run.Click("m_SignButtonGO");
			Engine.Run(0.5f);
			Assert.Equal("无效的激活码~", GameRun.Text("m_InfoLabel"));
			Assert.Equal("Welcome", Engine.loadedLevelName);
			Assert.Null(run.Server.Account("newcomer"));
		}
	}

	[Fact]
	public void NoticeShowsOnceADay()
	{
		using (new GameRun())
		{
			Engine.Run(3);
			Assert.Contains("Welcome!", GameRun.Find<NGUIHTML>("m_HtmlLable").html);
		}
		using (new GameRun())
		{
			// Today's time, in the format the game reads, marks the notice as already seen, so the
			// second run shows none.
			PlayerPrefs.SetString("lastdatetimestampt", System.DateTime.Now.ToString("yyyy-MM-d HH:mm:ss"));
			Engine.Run(3);
			Assert.Null(GameScenes.Find("m_EverydayUITF"));
		}
	}

	[Fact]
	public void LostServerShowsTheToastAndReloads()
	{
		using (GameRun run = new GameRun())
		{
			run.Server.Dispose();
			// Console output is captured while the server is down, because the toast text is
			// checked in what was printed.
			System.IO.TextWriter console = System.Console.Out;
			System.IO.StringWriter output = new System.IO.StringWriter();
			System.Console.SetOut(output);
			Engine.Run(12);
			System.Console.SetOut(console);
			Assert.Contains("Toast: 连接失败,正在重新进入。。。", output.ToString());
			Assert.Equal("Welcome", Engine.loadedLevelName);
		}
	}

	[Fact]
	public void SecondLoginAnswersWithTheAccountAsItIsNow()
	{
		using (GameRun run = GameRun.InGame())
		{
			// Two clicks on Body0 take the sword off; 1.5 seconds lets the change be saved, and
			// the next login must return the account as changed.
			run.Click("Body0");
			run.Click("Body0");
			Engine.Run(1.5f);
			Application.LoadLevel("Welcome");
			Engine.Run(1);
			Assert.Single(PlayerData.Instance.m_EquipmentLogic.m_EquipmentList);
			Assert.Equal("Oak Sword", PlayerData.Instance.m_EquipmentLogic.m_BagEquipmentList[0].m_Name);
		}
	}
}
