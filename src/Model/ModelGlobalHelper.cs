/*
 * Holds the two shared database handles: BaseDB, read by the MR record classes, and PetDB, read
 * and written by MWPetItem. Both open when the class is first used.
 */
namespace Model
{
	public class ModelGlobalHelper
	{
		public const string TALKING_BASE_DB = "TalkingBase.db";

		public const string TALKING_PET_DB = "TalkingPet.db";

		static public SqliteDatabase BaseDB = new SqliteDatabase(TALKING_BASE_DB, true);
		
		static public SqliteDatabase PetDB	= new SqliteDatabase(TALKING_PET_DB, false);
	}
}
