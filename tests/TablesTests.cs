/*
 * Reads a built table file on the Android path and on the editor path, then checks the per-id
 * lookups of a fresh TablesManager.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TablesTests
{
	[Fact]
	public void BuiltTableFileIsReadAndRowsAnsweredById()
	{
		Assert.StartsWith("jar:file://", FileHelper.GetStreamingAssetsPath());
		Dictionary<uint, LevelTable> levels = FileHelper.Deserialize<LevelTable>("LevelTable");
		Assert.Equal("bg1", levels[1].m_BGName);
		// An unknown table name gives an empty dictionary instead of an exception.
		Assert.Empty(FileHelper.Deserialize<LevelTable>("NoSuchTable"));
		// The finally restores Android so later tests keep the jar:file path.
		Application.platform = RuntimePlatform.WindowsEditor;
		try { Assert.Equal("bg1", FileHelper.Deserialize<LevelTable>("LevelTable")[1].m_BGName); }
		finally { Application.platform = RuntimePlatform.Android; }

		// Reset before and after so the new TablesManager neither finds nor leaves shared engine
		// state.
		Engine.Reset();
		TablesManager tables = new GameObject("TablesManager").AddComponent<TablesManager>();
		Assert.Equal(10, tables.GetTableByID<EventsTable>(1).m_Value);
		Assert.Null(tables.GetTableByID<EventsTable>(99));
		EquipInfo first = tables.GetEquipInfoByID(1);
		first.m_Level = 5;
		// The edit to first must not show up here, so each lookup is expected to return its own
		// object.
		Assert.Equal(0, tables.GetEquipInfoByID(1).m_Level);
		Assert.Equal("TotalMonsterKills", tables.GetTableByID<AchievementTable>((uint)GlobalDefine.Statistics.TotalMonsterKills).m_Variablename);
		Engine.Reset();
	}
}
