/*
 * Units and limits that the options dialog works with.
 */
namespace bbfrontend
{
	public static class MagicNumbers
	{
		/// <summary>
		/// The lowest bandwidth limit the user may set, in kilobits/second.
		/// </summary>
		public const uint minKbpsLimit = 100;

		/// <summary>
		/// Binary megabytes (1024 x 1024 bytes) as decimal megabytes (1000 x 1000 bytes).
		/// </summary>
		public static uint toMB(uint mebibytes)
		{
			return (uint)(mebibytes * 1048576UL / 1000000UL);
		}
	}
}
