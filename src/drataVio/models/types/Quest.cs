/*
 * Links a quest ID to its entry in Models.con.quests.
 */
namespace drataVio.models.types
{
	public class Quest
	{
		public int questID;

		public Constants.Quest GetCon()
		{
			return Models.con.quests[questID];
		}
	}
}
