using LitJson;
using UnityEngine;
using Xunit;

public class MailTests
{
	[Fact]
	public void ListMergesAServerArrayById()
	{
		Engine.Reset();
		MailManager manager = new GameObject("mMailManager").AddComponent<MailManager>();
		// The second update reuses ID 1, so that entry is replaced whole, goods included, while ID
		// 2 stays; mMailList is keyed by mail ID.
		manager.UpdateMailList(JsonMapper.ToObject("[{\"player_id\":1,\"id\":1,\"content\":\"a\",\"type\":2,\"title\":\"Old\",\"createtime\":\"\",\"is_accept\":false,\"goods\":[{\"item\":2,\"count\":3}]},"
			+ "{\"player_id\":1,\"id\":2,\"content\":\"b\",\"type\":1,\"title\":\"Other\",\"createtime\":\"\",\"is_accept\":false}]"));
		manager.UpdateMailList(JsonMapper.ToObject("[{\"player_id\":1,\"id\":1,\"content\":\"c\",\"type\":1,\"title\":\"New\",\"createtime\":\"\",\"is_accept\":true}]"));
		Assert.Equal(2, manager.mMailList.Count);
		Assert.Equal("New", manager.mMailList[1].mTitle);
		Assert.Empty(manager.mMailList[1].mGoodsDictionary);
		Assert.Equal("Other", manager.mMailList[2].mTitle);
		Engine.Reset();
	}

	[Fact]
	public void AcceptingAMailAddsItsGoodsAndRemovesIt()
	{
		using (GameRun run = GameRun.InGame())
		{
			run.Click("mMailButtonGO");
			run.Click("MailListItem");
			// The first mail carries 20 diamonds, so accepting it takes 50 to 70 and leaves one
			// mail on the server; accepting the last one closes the popup.
			Assert.Equal("20", GameRun.Text("MailContent/mCountLabel"));
			run.Click("mAcceptButtonGO");
			Engine.Step();
			Assert.Equal(70UL, PlayerData.Instance.m_Gems);
			Assert.Equal("70", GameRun.Text("DiamondCountLabel"));
			Assert.False(GamePlayUI.Instance.mMailManager.mMailList.ContainsKey(1));
			Assert.Equal(1, run.Account["mails"].Count);
			Assert.Equal("Server news", GameRun.Text("MailListItem/mTitleLabel"));

			run.Click("MailListItem");
			run.Click("mAcceptButtonGO");
			Engine.Step();
			Assert.Null(GameScenes.Find("MailPopup"));
		}
	}

	[Fact]
	public void RefusedAcceptLeavesMailAndGoodsAsTheyWere()
	{
		using (GameRun run = GameRun.InGame())
		{
			run.Click("mMailButtonGO");
			run.Click("MailListItem");
			// Emptying the server's mails after the mail was opened makes the accept fail, so the
			// gems, the list and the content view stay as they were.
			run.Account["mails"] = JsonMapper.ToObject("[]");
			run.Click("mAcceptButtonGO");
			Engine.Step();
			Assert.Equal(50UL, PlayerData.Instance.m_Gems);
			Assert.True(GamePlayUI.Instance.mMailManager.mMailList.ContainsKey(1));
			Assert.NotNull(GameScenes.Find("MailContent"));
		}
	}
}
