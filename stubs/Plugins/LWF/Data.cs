// Stand-in for LWF's animation data (LWF.Data): what a movie needs to play without the art, namely its
// frame count, its labels (name -> frame, 1-based) and the fscommands that its frames send.
using System.Collections.Generic;

namespace LWF
{
	public class Data
	{
		public string name;
		public int totalFrames;
		public Dictionary<string, int> labels = new Dictionary<string, int>();
		public Dictionary<int, List<string>> fsCommands = new Dictionary<int, List<string>>();

		public Data(string name, int totalFrames)
		{
			this.name = name;
			this.totalFrames = totalFrames > 0 ? totalFrames : 1;
		}
	}
}
