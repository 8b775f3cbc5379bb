namespace drataVio.models.types
{
	public class Achievement
	{
		public int acvID;
		public int stage;

		/// <summary>
		/// Gets the constants entry for this achievement (independent from the user).
		/// </summary>
		public Constants.Achievement GetCon()
		{
			// Throws KeyNotFoundException when acvID is not in the constants table.
			return Models.con.achievements[acvID];
		}

		/// <summary>
		/// Gets the constants entry for achievement with the acvID.
		/// </summary>
		public static Constants.Achievement GetAcvCon(int acvID)
		{
			return Models.con.achievements[acvID];
		}
	}
}
