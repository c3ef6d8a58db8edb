using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// A level cloned as CMrBot.sandboxProcess does (editor save, then the stream constructor), in the
/// framework that GraphicsTests' fixture starts in-process. The level is the shipped level 1
/// without its crowd: the crowd reads the game's store, and no game runs here (no scene either).
/// </summary>
[Collection("Framework")]
public class LevelStreamTests
{
	[Fact]
	public void savedLevelLoadsBackTheSame()
	{
		// Level 1 has no parties: it ends with the crowd's name ("auditory"), the last id and the count.
		byte[] file = Fwk.getResMgr().getResource("levels/level1.lvl").getBytes();
		CLevel level = new CLevel(null, "level1", new MemoryStream(file[..^17].Append((byte)0).Concat(file[^8..]).ToArray()));
		SHex hex = new SHex(5, 1);
		CQueueActiveTower tower = new CQueueActiveTower(level, "active_tower");
		Assert.True(level.isHaveGold(tower.getGold()) && level.isCanBuild(hex, tower));
		level.changeGold(-tower.getGold());
		tower.setPosite2(level.getGrid().fromHex(hex));
		tower.activate();

		MemoryStream first = new MemoryStream();
		level.saveToStream(first, true);
		first.Position = 0;
		CLevel loaded = new CLevel(null, "level1", first);
		MemoryStream second = new MemoryStream();
		loaded.saveToStream(second, true);

		CQueueActiveTower copy = Assert.IsType<CQueueActiveTower>(loaded.findParty(E_PARTY.TOWER, tower.getId()));
		Assert.Equal(hex, copy.getHex());
		Assert.False(loaded.isCanBuild(hex, copy));
		Assert.Equal((100, 10, 2), (loaded.getGold(), loaded.getLifes(), loaded.getData().waves.Length));

		// The same bytes but the last party id (2: the cup, then the tower), which only grows: the
		// load makes a new cup, and the loaded tower draws an id before it gets its own back.
		byte[] a = first.ToArray(), b = second.ToArray();
		int at = Enumerable.Range(0, a.Length).First(i => a[i] != b[i]);
		Assert.Equal(2, BitConverter.ToInt32(a, at));
		Assert.True(BitConverter.ToInt32(b, at) > 2);
		Assert.Equal(a[..at].Concat(a[(at + 4)..]), b[..at].Concat(b[(at + 4)..]));
		loaded.release();
		level.release();
	}
}
