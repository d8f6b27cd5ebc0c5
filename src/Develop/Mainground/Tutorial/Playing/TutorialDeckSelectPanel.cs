/*
 * Component with an empty Setup method; it holds no state.
 */
using UnityEngine;

namespace SollaVan.Playing
{
	public class TutorialDeckSelectPanel : MonoBehaviour
	{
		public void Setup()
		{
		}
	};
}
