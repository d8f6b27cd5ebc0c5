using System;
using System.IO;
using UnityEngine;
using Xunit;

// The shipped master data, read through MasterDB's own loading, and the card model built from it.
public class ModelTest
{
	[Fact]
	public void LoadsTheMasterDataAndBuildsACardWithItsCaps()
	{
		World.Reset();
		Loopback.UseSrc();
		new GameObject("MainObject").AddComponent<WebUtil>();
		MasterDB.DeleteLoadData();
		MasterDB.Initialize();
		Assert.True(Loopback.StepUntil(() => MasterDB.IsLoadEnd));

		CardInfo card = MasterDBUtil.MakeCardInfo(101001014, 1, 1);
		Assert.Equal("真・リュウ", card.name);
		Assert.Equal(CardRarity.SSR, card.rarity);
		Assert.Equal(new[] { 450, 350, 300 }, new[] { card.hp, card.atk, card.def });
		Assert.Equal(25, card.cardMaxLevel);
		Assert.Equal("真・昇龍拳", card.superCombo.name);
		Assert.Equal(1350, MasterDBUtil.MakeCardInfo(101001014, 25, 1).hp);
		Assert.Equal(25, MasterDB.GetCardLevel(card.rarity, card.cardMode, int.MaxValue, card.cardMaxLevel));

		// Rank 5: five more levels a rank, 8% of the base a rank, and the shine from SR up.
		card = MasterDBUtil.MakeCardInfo(101001014, 1, 5);
		Assert.Equal(45, card.cardMaxLevel);
		Assert.Equal(new[] { 594, 462, 396 }, new[] { card.hp, card.atk, card.def });
		Assert.True(card.kira);
		Assert.Equal(45, MasterDB.GetCardLevel(card.rarity, card.cardMode, int.MaxValue, card.cardMaxLevel));
		Assert.False(MasterDBUtil.MakeCardInfo(101001012, 1, 5).kira);
	}
}
