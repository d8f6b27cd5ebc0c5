using UnityEngine;
using Xunit;

// The asset version table that the start downloads: its hexadecimal versions, its sizes and its failure.
public class AssetBundleVersionTableTest
{
	[Fact]
	public void LoadsTheTableFromTheServer()
	{
		World.Reset();
		using var server = new Loopback(request => request.Url.AbsolutePath == "/table.json"
			? "{\"resourceVersion\":\"r7\",\"table\":[{\"filename\":\"card_001\",\"version\":\"1f\",\"size\":100},{\"filename\":\"bgm\",\"version\":\"a\",\"size\":23}]}"
			: null);
		var table = new AssetBundleVersionTable();
		bool? result = null;
		table.LoadTable(server.Url + "/table.json", ok => result = ok);
		Assert.True(Loopback.StepUntil(() => result != null));

		Assert.True(result);
		Assert.True(table.isReady);
		Assert.Equal("r7", table.resourceVersion);
		Assert.Equal(31, table.GetVersion("card_001.unity3d"));
		Assert.Equal(10, table.GetVersion("bgm"));
		Assert.Equal("card_001.unity3d", table.GetFilenameAt(0));
		Assert.Equal(123, table.GetTotalFileSize());
		Assert.Null(table.error);
	}

	[Fact]
	public void AMissingTableIsAnError()
	{
		World.Reset();
		using var server = new Loopback(request => null);
		var table = new AssetBundleVersionTable();
		bool? result = null;
		table.LoadTable(server.Url + "/table.json", ok => result = ok);
		Assert.True(Loopback.StepUntil(() => result != null));

		Assert.False(result);
		Assert.False(table.isReady);
		Assert.NotNull(table.error);
		Assert.Equal(0, table.tableSize);
	}
}
