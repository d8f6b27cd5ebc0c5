/*
 * Two in-memory Pipe ends, each pointing at the other, link a host TagNetworkClient and a second
 * client, so each command passes through the game's encode and decode on its way across. The first
 * test follows the start of a battle: the host deals the randoms, both sides reply, a turn starts,
 * and then a stamp is relayed. The second test feeds raw strings straight into a client's queue to
 * check that bad input is dropped, and checks that nothing is written once the link is down.
 */
using System.Collections.Generic;
using MelbeRex.Tag;
using MelbeRex.Tag.Cmd;
using SfsConnection;
using UnityEngine;
using Xunit;

// The tag battle's link: commands cross between the two sides' clients through the game's own encode and decode.
public class TagTest
{
	// One end of an in-memory link: what it writes lands in the other end's read queue.
	class Pipe : IConnectionHandler
	{
		/// <summary>
		/// Must be set before the first Write, or Write throws on a null peer.
		/// </summary>
		public Pipe Peer;
		public bool Connected = true;
		public readonly Queue<string> Inbox = new Queue<string>();
		public bool Useable() { return true; }
		public bool IsConnected() { return Connected; }
		/// <summary>
		/// Write ignores Connected, so any check for a dropped link has to happen in the client.
		/// </summary>
		public void Write(string message) { Peer.Inbox.Enqueue(message); }
		/// <summary>
		/// Queue.Dequeue throws on an empty queue, so a reader must test IsReadExist first.
		/// </summary>
		public string Read() { return Inbox.Dequeue(); }
		public bool IsReadExist() { return Inbox.Count > 0; }
		public void Destroy() { }
		public void Disconnect() { Connected = false; }
	}

	[Fact]
	public void HostDealsRandomsStepsTheTurnAndRelaysAStamp()
	{
		World.Reset();
		var a = new Pipe();
		// The ends are wired in two steps because b has to exist before a can point at it.
		var b = new Pipe { Peer = a };
		a.Peer = b;
		var host = new TagNetworkClient(a, true);
		var sub = new TagNetworkClient(b, false);
		host.Start();
		host.UpdateMessage();
		sub.UpdateMessage();

		var dealt = Assert.IsType<TagCmdStartUp>(Assert.Single(sub.Commands));
		Assert.Equal(1000, dealt.Randoms.Count);
		// The host keeps its own StartUp in its Commands, so both sides hold the same list of
		// randoms.
		Assert.Equal(((TagCmdStartUp)Assert.Single(host.Commands)).Randoms, dealt.Randoms);

		host.SendCommand(new TagCmdStartUpResponse());
		sub.SendCommand(new TagCmdStartUpResponse());
		host.UpdateMessage();
		sub.UpdateMessage();
		// StartTurn sits at index 1 only after both StartUpResponses have crossed and both sides
		// have run UpdateMessage once more.
		Assert.Equal(1, Assert.IsType<TagCmdStartTurn>(host.Commands[1]).Timestamp);
		Assert.Equal(1, Assert.IsType<TagCmdStartTurn>(sub.Commands[1]).Timestamp);

		sub.SendCommand(new TagCmdStamp("se_stamp_01", "stamp_03"));
		host.UpdateMessage();
		var stamp = Assert.IsType<TagCmdStamp>(host.Commands[2]);
		Assert.Equal("se_stamp_01", stamp.SELabel);
		Assert.Equal("stamp_03", stamp.StampSpriteName);
		Assert.Equal(1, stamp.Timestamp);
	}

	[Fact]
	public void BadMessagesAreDroppedAndALostLinkSendsNothing()
	{
		World.Reset();
		var a = new Pipe();
		var b = new Pipe { Peer = a };
		a.Peer = b;
		var sub = new TagNetworkClient(b, false);
		// Both lines before the valid command have to be dropped without stopping the read, since
		// Assert.Single expects exactly the one SelectChara.
		b.Inbox.Enqueue("not json");
		b.Inbox.Enqueue("{\"Type\":99}");
		b.Inbox.Enqueue(new TagCmdSelectChara(2, 3).Encode());
		sub.UpdateMessage();

		var select = Assert.IsType<TagCmdSelectChara>(Assert.Single(sub.Commands));
		Assert.Equal(2, select.CardIndex);
		Assert.Equal(3, select.ApCost);

		b.Disconnect();
		sub.SendCommand(new TagCmdRetry());
		Assert.False(sub.IsConnected);
		// Pipe.Write would still enqueue, so an empty inbox means the client did not write after
		// the disconnect.
		Assert.Empty(a.Inbox);
	}
}
