using UnityEngine;
using Xunit;

// The asset version table that the start downloads: its failure.
public class AssetBundleVersionTableTest
{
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
