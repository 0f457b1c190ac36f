/*
 * Part of the stand-in of the backup engine ("SafetyNet"): the types that the client names.
 */
namespace SafetyNet
{
	public enum BackedUpLevel
	{
		NOT_BACKED_UP = 0,
		MINIMALLY_BACKED_UP = 1,
		FULLY_BACKED_UP = 2,
		BACKUPS_PENDING_DELETION = 3,
	}
}
