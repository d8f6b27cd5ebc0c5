/*
 * Loads the master data and battle tables from the src folder into a fresh engine world. It seats
 * a three-card deck against a one-card deck and plays alternating attacks through
 * BattleTurnManager until one side is all dead, for at most 60 turns. Each final hit is recorded
 * with the damage expected for that turn, so normal hits must equal the simulated damage and
 * critical hits must exceed it. Player 0's AP costs are sampled on each of its own turns.
 */
using System.Collections.Generic;
using MelbeRex;
using UnityEngine;
using Xunit;

// The card battle's own turn logic, on the battle tables and master data that BattleLoader and MasterDB read.
public class BattleTest
{
	/// <summary>
	/// Row r of deck set 1 gets cards[r-1] at level argument 10. The character list starts with one
	/// default CharacterInfo and gets one more per card, typed from that card's master character,
	/// so three cards give four entries.
	/// </summary>
	static void Seat(BattleInfo2.BattleUser user, params long[] cards)
	{
		var deck = new Deck();
		user.Character = new List<CharacterInfo> { new CharacterInfo() };
		for (int row = 1; row <= cards.Length; row++)
		{
			CardInfo card = MasterDBUtil.MakeCardInfo(cards[row - 1], 10);
			deck.SetCardInfo(card, 1, row, 1);
			user.Character.Add(new CharacterInfo(MasterDB.GetCharacterById((int)card.characterID).character_type));
		}
		user.Deck = deck.deckSets[1];
	}

	[Fact]
	public void TwoDecksFightToAKnockOutWithTheTablesDamageAndApCosts()
	{
		World.Reset();
		Loopback.UseSrc();
		new GameObject("MainObject").AddComponent<WebUtil>();
		MasterDB.Initialize();
		BattleLoader.Initialize();
		Assert.True(Loopback.StepUntil(() => MasterDB.IsLoadEnd && BattleLoader.IsInitialized));

		var info = new BattleInfo2();
		info.Parameter.Mode = BATTLE_MODE.QUEST;
		Seat(info.Users[0], 101001012, 101002011, 101003011);
		Seat(info.Users[1], 101003011);
		BattleInfoInternal.Initialize(info);
		List<BattleInfoPlayer> players = BattleInfoInternal.Players;

		var prefab = new GameObject("demo");
		var demo = prefab.AddComponent<BattleLwfDemoPlayer>();
		demo.AtkObject = new GameObject("atk");
		demo.DmgObject = new GameObject("dmg");
		demo.EffObject = new GameObject("eff");
		foreach (GameObject part in new[] { demo.AtkObject, demo.DmgObject, demo.EffObject })
		{
			part.transform.parent = prefab.transform;
		}
		var hits = new List<(int damage, bool critical, int expected)>();
		int expected = 0;
		// The lambda captures the variable expected, not its current value, so each recorded hit
		// carries the value set at the start of the turn that produced it.
		BattleTurnNormal.SetFinalHitEventHandler((player, damage, bc, critical) => hits.Add((damage, critical, expected)));
		BattleTurnNormal.SetSkillHitEventHandler((player, damage, bc, critical) => { });
		BattleTurnNormal.SetBufferChangeEventHandler(() => { });

		var apCosts = new List<string>();
		var manager = new BattleTurnManager();
		int turns = 0;
		for (; turns < 60 && !players[0].IsAllDead() && !players[1].IsAllDead(); turns++)
		{
			// Even turns have player 0 attacking and odd turns player 1; on turn 3, for example,
			// atk is 1 and def is 0.
			int atk = turns % 2, def = 1 - atk;
			BattleLogicUtil.ApplyApCost(players[atk], false);
			if (atk == 0)
			{
				var costs = players[0].Characters.ConvertAll(c => c.ApCost);
				costs.Sort();
				apCosts.Add(string.Join(",", costs));
			}
			players[atk].RotateTurnCharacter();
			players[def].RotateTurnCharacter();
			BattleInfoCharacter a = players[atk].CurrentCharacter, d = players[def].CurrentCharacter;
			BattleEffect effect = BattleLogicUtil.LotCritical(a, a.Cards[0])
				? BattleLogicUtil.CreateCriticalDamage(a, d, players[atk], players[def])
				: BattleLogicUtil.CreateNormalDamage(a, d, players[atk], players[def]);
			// The turn deals the damage over the demo's hits, each hit's share rounded down.
			int hit = BattleLoader.GetLwfDemoHit(a.Cards[0].Card.characterID, effect.DemoLabel);
			// The whole-number division drops the remainder before multiplying back: a simulated
			// 100 over 3 hits gives 100 / 3 * 3 = 99.
			expected = BattleLogicUtil.SimulateNormalDamage(a, d, atk, players[def]) / hit * hit;
			manager.PushTurn(new BattleInfoTurn(atk, 0, def, 0, true, true, false, false, false, new BattleTurnNormal(prefab, prefab, atk, 0, effect, string.Empty)));
			BattleTurnNormal turn = manager.PopTurn().Turn;
			Assert.True(Loopback.StepUntil(() => { turn.Update(); return turn.IsEnd; }));
		}

		Assert.True(players[0].IsAllDead() != players[1].IsAllDead(), "no side fell in " + turns + " turns");
		Assert.Equal(turns, hits.Count);
		Assert.All(hits, h => Assert.True(h.critical ? h.damage > h.expected : h.damage == h.expected, h.ToString()));
		Assert.Contains(hits, h => !h.critical);
		Assert.All(apCosts, c => Assert.Contains(c, new[] { "1,1,2", "1,2,3", "2,2,3" }));
	}
}
