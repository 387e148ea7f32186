/*
 * Story chapters in declared order, from ThePerson to Unsaid.
 */
namespace EvnoVia
{
	
	public enum StoryChapter
	{
		ThePerson,
		TheHeartOfTheStory,
		TheChallenge,
		Helpers,
		SpecialObject,
		TheLesson,
		Unsaid
	}
}
