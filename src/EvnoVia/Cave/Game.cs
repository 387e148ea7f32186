/*
 * Once the cave scene loads, Awake hides the loading screen. Start then records the cave as the
 * player's current location and starts the "Enter Cave" conversation.
 */
using UnityEngine;

namespace EvnoVia.Cave
{
	public class Game : MonoBehaviour
	{
		private void Awake()
		{
			LoadingScreen.Instance.Hide();
		}

		private void Start()
		{
			ApplicationManager.Instance.PlayerSessionDAO.Player.currentLocation = LocationType.Cave;

			StoryManager.Instance.StartConversation("Enter Cave");
		}
	}
}
