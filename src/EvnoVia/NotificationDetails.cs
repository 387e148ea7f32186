/*
 * One notification of notifications.json (profile -> code -> details): the id the phone's
 * notification centre knows it by, and the title and text it shows.
 */
namespace EvnoVia
{
	public class NotificationDetails
	{
		public int Id;
		public string Title;
		public string Text;
	}
}
