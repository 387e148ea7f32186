/*
 * Quest branches with fixed integer values; the default 0 is Unknown.
 */
namespace EvnoVia
{

	public enum QuestPath
	{
	    Unknown = 0,
	    A = 1,
	    B = 2,
	    C = 3
	}
}
